/*
 * Nickname and sex selection screen. OnLoad sends LostPoint 1, loads three name tables one after
 * another and selects man. OnClickRandom builds a name from a surname plus a man or woman given
 * name, but only once all tables are loaded. OnClickStart submits the nickname, the sex and any
 * invitation code. On success, after a Pcheck when isMaster is set, it saves loginedGame, sends
 * LostPoint 2 and goes back, sending OnSetNicknameFinished to the previous window.
 */
using UnityEngine;
using LitJson;

public class SetNickInterface : UILayer
{
	public UISprite m_objWomanBackground;
	public UISprite m_objManBackground;
	public UITexture m_objIconSex;
	public UIInput m_objName;
	public UIInput m_objCode;
	public GameObject m_objRandomButton;
	public GameObject m_objLeft;
	public GameObject m_objRight;
	/// <summary>
	/// Local y used while the name input is selected; otherwise y is 0.
	/// </summary>
	public float m_fKeyboardHeight = 250f;
	
	/// <summary>
	/// Each table holds a "name" array and stays null until its load succeeds.
	/// </summary>
	private JsonData m_objLastNameTable;
	private JsonData m_objManNameTable;
	private JsonData m_objWomanNameTable;
	
	/// <summary>
	/// 0 for man and 1 for woman. It is sent as Sex and picks the given-name table.
	/// </summary>
	private int m_n32Sex;
	
	protected override void OnLoad(UISystem.Navigation op)
	{
		m_objCode.text = string.Empty;
		if( GameClient.Instance.m_strLanguage == "chs" )
		{
			// Only turned on for chs, and nothing here turns it off.
			m_objRandomButton.SetActive(true);
		}
		
		string filename = GameClient.Instance.m_strLanguage + "/last_name_" + GameClient.Instance.m_strLanguage;
		
		// Start LoadRandomName
		ResourceSystem.LoadAsync("Localization/" + filename,delegate (Object asset) 
		{
			if( asset == null )
				return;
			
			TextAsset objTextAsset = asset as TextAsset;
			m_objLastNameTable = JsonMapper.ToObject(objTextAsset.text );
			Resources.UnloadAsset(objTextAsset);
			
			filename = GameClient.Instance.m_strLanguage + "/man_name_" + GameClient.Instance.m_strLanguage;
			ResourceSystem.LoadAsync("Localization/" + filename,delegate (Object asset1) 
			{
				if( asset1 == null )
					return;
				
				objTextAsset = asset1 as TextAsset;
				m_objManNameTable = JsonMapper.ToObject(objTextAsset.text );
				Resources.UnloadAsset(objTextAsset);
				
				filename = GameClient.Instance.m_strLanguage + "/woman_name_" + GameClient.Instance.m_strLanguage;
				ResourceSystem.LoadAsync("Localization/" + filename,delegate (Object asset2) 
				{							
					if( asset2 == null )
						return;
					
					objTextAsset = asset2 as TextAsset;
					m_objWomanNameTable = JsonMapper.ToObject(objTextAsset.text );
					Resources.UnloadAsset(objTextAsset);
				});
			});
		});
		// End LoadRandomName
		OnClickMan();
		
		WWWForm form = new WWWForm();
		form.AddField("LostPoint","1");
		GameServer.Instance.Request("user.php?do=EditLostPoint",form,OnAckLostPoint);
	}
                                            
    void OnAckLostPoint(GameServer.Response res)
	{
        DebugLog.Log("Receive Lost Point ");
	}
	
	/// <summary>
	/// Every frame, y and the side objects follow whether the name input is selected.
	/// </summary>
	void Update()
	{
		Vector3 position = transform.localPosition;
		if( m_objName.selected == true )
		{
			position.y = m_fKeyboardHeight;
			m_objLeft.SetActive(false);
			m_objRight.SetActive(false);
		}
		else
		{
			m_objLeft.SetActive(true);
			m_objRight.SetActive(true);
			position.y = 0f;
		}
		transform.localPosition = position;
	}
	
	void OnClickStart()
	{
        WWWForm form = new WWWForm();
        form.AddField("NickName",m_objName.text);
		// The invitation code is sent only when it is non-empty.
		if( !string.IsNullOrEmpty(UserPassportData.Invitation) )
		{
			form.AddField("InviteCode",UserPassportData.Invitation);
		}
        form.AddField("Sex",m_n32Sex.ToString());
        GameServer.Instance.Request("user.php?do=EditNickName",form,OnAckEnterGame);
		// Loading is started after the request; OnAckEnterGame ends it.
		UISystem.Instance.StartLoading(gameObject);
	}
	
	void OnAckEnterGame(GameServer.Response res)
    {
		UISystem.Instance.OnLoadOK(gameObject);
		
		// On failure the name is cleared for another try.
		if(!res.Success)
		{
			m_objName.text = string.Empty;
			return;
		}
        
		// When hasPlatform reports that platform value, PluginConnect is flagged as having created
		// a role.
		if( GameClient.Instance.hasPlatform(GameClient.AuthPlatform.Qihoo360) )
		{
			PluginConnect.Instance.isCreateRole = true;
		}
		
		// With isMaster, a Pcheck must succeed before the completion steps; the else branch runs
		// the same steps directly.
		if(GameClient.Instance.isMaster)
		{
			MasterServer.Instance.Pcheck(delegate(GameServer.Response retPcheck){
				UISystem.Instance.OnLoadOK(gameObject);
				
				if(!retPcheck.Success)
				{
					m_objName.text = string.Empty;
					return;
				}
				
				UISystem.Instance.OnLoadOK(gameObject);
				
				//Register successfully, the user started the game
				PlayerPrefs.SetString("loginedGame", "true");
				PlayerPrefs.Save();
				
				WWWForm form = new WWWForm();
				form.AddField("LostPoint","2");
				GameServer.Instance.Request("user.php?do=EditLostPoint",form,null);
				
				// Backward returns the previous window, and SendMessage calls its
				// OnSetNicknameFinished, such as LoginRegisterUI's, which runs the update check.
				UISystem.Instance.Backward(gameObject).SendMessage("OnSetNicknameFinished");
                
				
			});
		}
		else
		{
			//Register successfully, the user started the game
			PlayerPrefs.SetString("loginedGame", "true");
			PlayerPrefs.Save();
			
			WWWForm form = new WWWForm();
			form.AddField("LostPoint","2");
			GameServer.Instance.Request("user.php?do=EditLostPoint",form,null);
			
			UISystem.Instance.Backward(gameObject).SendMessage("OnSetNicknameFinished");
			DebugLog.LogWarning("--------Register-----------");
		}
    }

	/// <summary>
	/// Sets sex 1, swaps the highlight sprites and loads the label texture asynchronously. For chs
	/// it re-rolls the name so the given name matches the new sex.
	/// </summary>
	void OnClickWoman()
	{
		m_n32Sex = 1;
		m_objManBackground.spriteName = "renwukuang";
		m_objWomanBackground.spriteName = "xuanzhongguang";
		
		ResourceSystem.LoadAsync("Localization/" + GameClient.Instance.m_strLanguage + "/textures/text/text_nichengnv",delegate (Object asset){
			m_objIconSex.mainTexture = asset as Texture;
		});
		
		m_objWomanBackground.MakePixelPerfect();
		m_objManBackground.MakePixelPerfect();
		
		if( GameClient.Instance.m_strLanguage == "chs" )
		{
			OnClickRandom();
		}
	}

	void OnClickRandom()
	{
		// Leaves the field unchanged until all three tables are loaded.
		if( m_objLastNameTable == null || m_objManNameTable == null || m_objWomanNameTable == null )
			return;
		// Integer Random.Range excludes its maximum, so a Count of 50 gives an index from 0 to 49.
		string name = m_objLastNameTable["name"][Random.Range(0, m_objLastNameTable["name"].Count)].ToString();
		
		if( m_n32Sex == 0 )
		{
			name += m_objManNameTable["name"][Random.Range(0, m_objManNameTable["name"].Count)].ToString();
		}
		else
		{
			name += m_objWomanNameTable["name"][Random.Range(0, m_objWomanNameTable["name"].Count)].ToString();
		}
		
		m_objName.text = name;
	}
	
	/// <summary>
	/// Mirrors OnClickWoman with sex 0 and the opposite highlight.
	/// </summary>
	void OnClickMan()
	{
		m_n32Sex = 0;
		ResourceSystem.LoadAsync("Localization/" + GameClient.Instance.m_strLanguage + "/textures/text/text_nichengnan",delegate (Object asset){
			m_objIconSex.mainTexture = asset as Texture;
		});
		
		m_objManBackground.spriteName = "xuanzhongguang";
		m_objWomanBackground.spriteName = "renwukuang";
		
		m_objWomanBackground.MakePixelPerfect();
		m_objManBackground.MakePixelPerfect();
		
		if( GameClient.Instance.m_strLanguage == "chs" )
		{
			OnClickRandom();
		}
	}
}
