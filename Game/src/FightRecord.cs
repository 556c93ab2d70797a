/*
 * One row of the fight record list. Init fills the labels, win rate, avatar, result texture and
 * mode label from a record's JSON and keeps the owning menu. Clicking the row shows its selection
 * flag and reports to the menu, which calls Cancel on the previously selected row. OnClickPlay
 * also replays the record's Url in the battle window, and OnClickAvatar opens the opponent's info
 * by Uid.
 */
using UnityEngine;
using LitJson; //Json库，用于构建和读取Json结构。

//战斗记录单元
public class FightRecord : MonoBehaviour
{
	//表面
    public UISprite m_objBackground;
    public UILabel  m_labelTime;
    public UILabel  m_labelName;
    public UILabel  m_labelLevel;
    public UILabel  m_labelRate;
    public UILabel  m_labelCnt;
    public UITexture m_objHeaderTex;
	public BoxCollider m_objBigCollider;
	public BoxCollider m_objSmallCollider;
	public UITexture		m_objBattleResult;
	public StringIDLabel m_objRecordType;

    public GameObject selectedFlag;

    //数据
    private JsonData   m_JsData; //记录的数据库索引。
    private Menu_FightRecord m_objInterfaceScript; //界面逻辑回调。
    //Uid
    public string GetUid()
    {
        return m_JsData["Uid"].ToString();
    }
    public string GetRecordType()
    {
        return m_JsData["Type"].ToString();
    }

    // Use this for initialization
    public void Init(JsonData data,Menu_FightRecord script)
    {
        // Hides the flag first, so a reinitialised row starts unselected.
        Cancel();
        // Any exception, such as a missing key or a non-numeric Total, is swallowed. Fields set
        // before the throw keep their values.
        try
        {
            //保存引用.
            m_JsData = data;
            m_objInterfaceScript = script;

            
			m_labelTime.text = Common.GetTime(data[ "Time" ].ToString()).ToString();
            
            //记录获取.
            m_labelName.text = data["NickName"].ToString();
            m_labelLevel.text = data["Level"].ToString();
            if (int.Parse(data["Total"].ToString()) == 0)
            {
                m_labelRate.text = "--";
            }
            else
            {
                // Integer percent, truncated: 7 wins of 9 give 700/9 = 77%. A Total of 0 shows
                // "--" instead, avoiding division by zero.
                m_labelRate.text = (int.Parse(data["Win"].ToString()) * 100 / int.Parse(data["Total"].ToString())).ToString() + "%";
            }
            m_labelCnt.text = data["Total"].ToString();
            //加载头像.
			ResourceSystem.LoadAsync( Common.GetCardHeadPath( data["Avatar"].ToString(), data["Sex"].ToString() ), delegate (Object asset) {
                m_objHeaderTex.mainTexture = asset as Texture;
                });
			// IsWin may be a JSON bool or a string or number. Only true or "1" sets the win
			// texture; otherwise the texture is left as it was.
			if ( data["IsWin"].IsBoolean )
			{
				if ( (bool) data["IsWin"] ){
					m_objBattleResult.mainTexture = Resources.Load("Localization/" + GameClient.Instance.m_strLanguage + "/textures/text/text_win", typeof(Texture)) as Texture;
				}
			}
			else if( data["IsWin"].ToString() == "1" )
			{
				m_objBattleResult.mainTexture = Resources.Load("Localization/" + GameClient.Instance.m_strLanguage + "/textures/text/text_win", typeof(Texture)) as Texture;
			}
			// Types "1" to "4" use the same keys as Menu_FightRecord's filter list, at the same
			// indices.
			if (data["Type"].ToString() == "1")
			{
				m_objRecordType.stringID = "Label_ziqc";
			}
			else if (data["Type"].ToString() == "2")
			{
				m_objRecordType.stringID = "Label_pwz";
			}else if (data["Type"].ToString() == "3")
            {
                m_objRecordType.stringID = "xiuxianmoshi";
            }else if (data["Type"].ToString() == "4")
            {
                m_objRecordType.stringID = "jingjimoshi";
            }
            else
			{
				m_objRecordType.stringID = string.Empty;
			}
        }
        catch (System.Exception)
        {

        }
    }

    //逻辑
    void Update()
    {
    }

    public void Cancel()
    {
        UISprite[] sprites =selectedFlag.GetComponentsInChildren<UISprite>();
        foreach (UISprite item in sprites)
        {
            Color c = item.color;
            c.a = 0;
            item.color = c;
        }
    }

    void OnClickPlay()
    {
        OnClickRecord();

        UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", delegate(UILayer layer){
            //启动战斗.
            BattleGroundBase script = layer.GetComponent<BattleGroundBase>();
            // The battle window replays the stored Url. This row's OnBattleResult does nothing
            // with the outcome.
            script.StartStageRecord( m_JsData["Url"].ToString(), OnBattleResult );
        });
    }

	void OnBattleResult( bool bWin, JsonData result )
	{
	}

    void OnClickRecord()
    {
        UISprite[] sprites =selectedFlag.GetComponentsInChildren<UISprite>();
        foreach (UISprite item in sprites)
        {
            Color c = item.color;
            c.a = 255;
            item.color = c;
        }
        // The menu cancels the previous row's flag and ignores a click on the row that is already
        // selected.
        m_objInterfaceScript.SelectRecord(this); //选中我。
    }

    void OnClickAvatar()
    {
        PlayerInfo.ShowOther(GetUid(), true);
    }
}
