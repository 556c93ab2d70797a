/*
 * Mystic maze screen: it requests the maze state from the server, places one big item under
 * m_MyMaze and one small item per m_Mazes slot, and runs a countdown for the open period. The
 * first response instantiates items from prefabs into m_objs, with index 0 for the big one and i+1
 * for slot i; refreshes reuse those items through OnAckGetMysticMaze2. The maze counts as open
 * only when every sub-maze flag is non-zero, and in that case the open animation and timer start.
 * Update drives the countdown from real time and closes every item when it runs out, and buying
 * time extends it.
 */
using UnityEngine;

public class MysticMazeUI : UILayer 
{   


	//等待类，用于UI上的显示谜城的类
	public GameObject m_objT;
	public StringIDLabel	m_labelT;
	public GameObject[] m_Mazes = new GameObject[7];
	public GameObject m_MyMaze;
	public UITexture m_bk;

	//obj数组，现在是8个
	private GameObject[] m_objs = new GameObject[8];
	/// <summary>
	/// Remaining purchase count from "restTime"; OnClickAdd refuses to buy when it is zero or
	/// below.
	/// </summary>
	private int    m_n32M;
	private string m_strCash;
	/// <summary>
	/// Real time when the current countdown started; together with m_n32Total it lets Update
	/// recompute the remaining seconds in m_n32Time.
	/// </summary>
	private float 	m_fSTime;
	private int 	m_n32Time;
	private int     m_n32Total;
	private int 	m_n32Buy;
	//检测是否是可以进入界面
	private bool 	m_bEnter = false;
    private int m_n32Layer = 1;
	
	private int     m_n32lastAddTime;//record the last buytime
    private Effect m_pobjEffect;
	
	public int GetLayer()
	{
		return m_n32Layer;
	}
	
	override protected void OnLoad(UISystem.Navigation op)
	{
		op.startLoading = true;
		GameServer.Instance.Request("maze.php?do=ShowMysticMaze", null, OnAckGetMysticMaze);

	    // Marks guide steps 7 and 8 as finished on the server and locally, so each guide is
	    // removed only while its step is still below the final value.
	    if (UserData.Instance.Info.GetFreshStep("7") < 7)
	    {
	        WWWForm post_form = new WWWForm();
	        post_form.AddField("FreshStep", 7 + "_" + 7);
	        GameServer.Instance.Request("user.php?do=EditFresh", post_form, delegate(GameServer.Response res) { });
	        Singleton<GuideSystem>.Instance.RemoveGuide("7");
            UserData.Instance.Info.SetFreshStep("7", 7);
	    }

        if (UserData.Instance.Info.GetFreshStep("8") < 3)
        {
            WWWForm post_form = new WWWForm();
            post_form.AddField("FreshStep", 8 + "_" + 3);
            GameServer.Instance.Request("user.php?do=EditFresh", post_form, delegate(GameServer.Response res) { });
            Singleton<GuideSystem>.Instance.RemoveGuide("8");
            UserData.Instance.Info.SetFreshStep("8", 3);
        }
	}

	override protected void OnRefresh(UISystem.Navigation op)
	{
		GameServer.Instance.Request("maze.php?do=ShowMysticMaze", null, OnAckGetMysticMaze2);
		UISystem.Instance.StartLoading( gameObject );
	}

    override protected void OnHide(UISystem.Navigation op)
    {
        // Destroys the opening effect if it is still playing; the effect's finish callback clears
        // m_pobjEffect, so a finished effect is not touched here.
        if (m_pobjEffect != null)
        {
            Object.Destroy(m_pobjEffect.gameObject);
            m_pobjEffect = null;
        }
    }
	/// <summary>
	/// Dims the background, plays the effect under m_MyMaze and, once the effect finishes, tweens
	/// the background back to white.
	/// </summary>
	void Open()
	{
		//打开时用TweenColor，颜色从暗到亮
		m_bk.color = new Color(0.5f,0.5f,0.5f);
        Effect.Create("Skill/EF_ShenMiZhiTa01", delegate(Effect effect)
        {
           effect.transform.parent = m_MyMaze.transform;
           m_pobjEffect = effect;
           effect.transform.localPosition = new Vector3(0, 0, -5);
           effect.SetCallback(delegate()
           {
               m_pobjEffect = null;
               TweenColor tweenc = m_bk.gameObject.AddComponent<TweenColor>();
               tweenc.from = new Color(0.5f, 0.5f, 0.5f);
               tweenc.to = new Color(1f, 1f, 1f);
               tweenc.callWhenFinished = "CCalled";
           });
        });
	}
    /// <summary>
    /// Removes the finished tween so that a later Open adds a fresh TweenColor.
    /// </summary>
    void CCalled()
    {
        Destroy(m_bk.gameObject.GetComponent<TweenColor>());
    }


	void OnAckGetMysticMaze(GameServer.Response res)
	{
		if(!res.Success || res.NetError)
		{
			UISystem.Instance.OnLoadOK( gameObject );
			UISystem.Instance.Backward(gameObject);
			return;
		}

		//初始化均为未开启，显示0；
		ResourceSystem.LoadAsync("GUI/MysticMaze/myMazeItem", delegate(UnityEngine.Object prefab)
		{
			m_objs[0] = UnityEngine.Object.Instantiate(prefab) as GameObject;
			m_objs[0].transform.parent = m_MyMaze.transform;
			m_objs[0].transform.localScale = Vector3.one;
			m_objs[0].transform.localPosition = new Vector3(0, 0, -5);
		});

		//遍历查看是否是开启状态，如果有一个没开启，则全部表现为没开启，显示0，反之显示 1
		bool IsOpen = true;
		for (int i=0;i<m_Mazes.Length;i++)
		{
			// Copy of the loop index, so each async callback sees its own slot rather than the
			// shared loop variable.
			int z = i;
			GameObject mazeSlot = m_Mazes[i];
			// Sub-maze flags are keyed "2" to "8", that is, slot index plus 2, and the same number
			// is passed to the item as its map ID.
			if (int.Parse(res.Data["subMazeInfo"][(z+2).ToString()].ToString())==0)
			{
				IsOpen = false;
			}

			//异步初始化mazeItem
			ResourceSystem.LoadAsync("GUI/MysticMaze/mazeItem", delegate(UnityEngine.Object prefab)
			{
				m_objs[z+1] = UnityEngine.Object.Instantiate(prefab) as GameObject;
				m_objs[z+1].transform.parent = mazeSlot.transform;
				m_objs[z+1].transform.localScale = Vector3.one;
				m_objs[z+1].transform.localPosition = new Vector3(0, 0, -5);
				m_objs[z+1].GetComponent<mazeItem>().Init(int.Parse(res.Data["subMazeInfo"][(z+2).ToString()].ToString()),z+2,gameObject);
				
				//检测是否有开启
				if (int.Parse(res.Data["subMazeInfo"][(z+2).ToString()].ToString())==0)
				{
					IsOpen = false;
				}

			});
		}
		if (!IsOpen)
		{
			//全部显示没开启
			m_objT.SetActive(false);
			// m_objs[0] comes from an async load and may not exist yet here; both branches
			// check for null.
			if(m_objs[0]!=null)
			{
				m_objs[0].GetComponent<mazeItem>().Init(false,gameObject);
			}
		}
		else
		{
			//打开的动画
			Open ();

			//获取时间
			m_objT.SetActive (true);

			// "expire" is the number of seconds left; zero or less hides the timer.
			SetT(int.Parse(res.Data["expire"].ToString()));

			if(m_objs[0]!=null)
			{
				m_objs[0].GetComponent<mazeItem>().Init(true,gameObject);
			}
		}
		//得到已经获取的到谜城挑战次数
		m_n32M = int.Parse (res.Data["restTime"].ToString ());
		//得到分钟/次  价格
		m_strCash = res.Data ["cash"].ToString ();

        // Layer number that mazeItem later reads through GetLayer when it opens MazeShow.
        m_n32Layer = int.Parse(res.Data["layer"].ToString());

		//上次添加时间
		m_n32lastAddTime = int.Parse (res.Data ["addTime"].ToString ());

		UISystem.Instance.OnLoadOK( gameObject );
	}

	//计算时间并转换时间于显示
	void SetT(int t)
	{
		// Restarts the countdown: t becomes the total and the current real time becomes the start,
		// so Update measures elapsed time from here.
		if(t<=0)
		{
			m_objT.SetActive(false);
			return;
		}
		m_objT.SetActive(true);
		m_n32Time  = t;
		m_n32Total = t;
		m_fSTime = Time.realtimeSinceStartup;
		m_labelT.text = ShowTime(t);
	}

	string ShowTime(int t)
	{
		string strT = null;
		// Hours are left out when zero and padded to two digits otherwise; minutes and seconds are
		// always two digits. E.g. 3725 gives "01:02:05" and 125 gives "02:05", because
		// concatenating onto the null start yields an empty prefix.
		string h = (t/3600).ToString();
		string m = (t%3600/60).ToString ();
		string s = (t%3600%60).ToString ();
		
		if (h.Length>= 2)
		{
			strT = h + ":";
		}
		else if (h != "0" && h.Length == 1)
		{
			strT = "0" + h +":";
		}
		
		if (m.Length == 2)
		{
			strT = strT + m + ":";
		}
		else 
		{
			strT = strT + "0" + m + ":";
		}
		
		if (s.Length == 2)
		{
			strT = strT + s;
		}
		else 
		{
			strT = strT + "0" + s;
		}

		return strT;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () 
	{
		if(!m_objT.activeSelf)
		{
			return;
		}
		// Remaining seconds are truncated toward zero; e.g. a total of 100 after 30.6 s elapsed
		// shows 69.
		m_n32Time = (int)(m_n32Total - (Time.realtimeSinceStartup - m_fSTime));
		//计算时间，显示时间
		if(m_n32Time >0)
		{
			m_objT.SetActive (true);
			m_labelT.text = ShowTime(m_n32Time);
		}
		else
		{
			//并显示X模块不能挑战
			m_n32Total = 0;
			m_n32Time = 0;
			m_objT.SetActive (false);
			
			// Once m_objT is hidden, the early return above stops Update, so this closing pass
			// runs once per expiry; it needs every item in m_objs to exist already.
			for (int i=0;i<m_Mazes.Length;i++)
			{
				m_objs[i+1].GetComponent<mazeItem>().Init(0,i+2,gameObject);
			}
			m_objT.SetActive(false);
			m_objs[0].GetComponent<mazeItem>().Init(false,gameObject);
		}
	}
	/// <summary>
	/// Refresh path: it parses the same fields as OnAckGetMysticMaze but updates the existing
	/// items, so it depends on the first response having created them.
	/// </summary>
	void OnAckGetMysticMaze2(GameServer.Response res)
	{
		if(!res.Success || res.NetError)
		{
			UISystem.Instance.OnLoadOK( gameObject );
			UISystem.Instance.Backward(gameObject);
			return;
		}

		//遍历查看是否是开启状态，如果有一个没开启，则全部表现为没开启，显示0，反之显示 1
		bool IsOpen = true;
		for (int i=0;i<m_Mazes.Length;i++)
		{
			m_objs[i+1].GetComponent<mazeItem>().Init(int.Parse(res.Data["subMazeInfo"][(i+2).ToString()].ToString()),i+2,gameObject);
			
			//检测是否有开启
			if (int.Parse(res.Data["subMazeInfo"][(i+2).ToString()].ToString())==0)
			{
				IsOpen = false;
			}
		}
		if (!IsOpen)
		{
			//全部显示没开启
			m_objT.SetActive(false);
			m_objs[0].GetComponent<mazeItem>().Init(false,gameObject);
		}
		else
		{
			//打开的动画
			Open ();

			//获取时间
			m_objT.SetActive (true);
			
			SetT(int.Parse(res.Data["expire"].ToString()));

			if(m_objs[0]!=null)
			{
				m_objs[0].GetComponent<mazeItem>().Init(true,gameObject);
			}
		}
		//得到已经获取的到谜城挑战次数
		m_n32M = int.Parse (res.Data["restTime"].ToString ());
		//得到分钟/次  价格
		m_strCash = res.Data ["cash"].ToString ();
        
        m_n32Layer = int.Parse(res.Data["layer"].ToString());
		
		//上次添加时间
		m_n32lastAddTime = int.Parse (res.Data ["addTime"].ToString ());
		UISystem.Instance.OnLoadOK( gameObject );
	}

    void OnClickMysticMaze()
    {
        if (!m_bEnter)
        {
            return;
        }

    }
	
	void OnClickAdd()
	{
		//如果次数为0
		if(m_n32M<=0)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
			{
                var layerInstance = layer.GetComponent<Alpha_MsgBox>();
                layerInstance.Init("mystic_nochance", "dialog_sclose");
			});
			return ;
		}
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_Buy_MsgBox", delegate(UIMessageBox layer)
		{
			var layerInstance = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
			// Shows the purchase length in whole minutes, since m_n32lastAddTime is counted in
			// seconds, along with the price from "cash".
			layerInstance.Init("mystic_buytime",new string[] { (m_n32lastAddTime/60).ToString(),m_strCash});
			layerInstance.SetCallback(delegate(int ret)
			{
				// Only result 1 confirms the purchase; the request then runs behind a loading
				// state that OnAckAdd ends.
				if (ret == 1)
				{
					UISystem.Instance.StartLoading( gameObject );				
					GameServer.Instance.Request("maze.php?do=BuyTime",null,OnAckAdd);
				}
			});
		});
	}
	void OnAckAdd(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK( gameObject );
		
		if(!res.Success || res.NetError)
		{
			return;
		}

		// Extends from the current remaining time using the previous addTime, before the new one
		// is read; e.g. 300 s left plus 1800 restarts the countdown at 2100.
		SetT(m_n32Time + m_n32lastAddTime);
		m_n32M = int.Parse(res.Data["restTime"].ToString());
		m_strCash = res.Data ["cash"].ToString ();
		m_n32lastAddTime = int.Parse (res.Data ["addTime"].ToString ());
		//更新自己的信息
		UserData.Instance.RequestUserInfo ();
	}
    void OnBackButton()
    {
        UISystem.Instance.Backward(gameObject);
    }
	
}
