/*
 * Fills one battle-record row from a JSON entry: time, opponent, level, optional fight count,
 * avatar, win mark and rank change. The row is highlighted when its Url matches the selected one.
 * Clicks go to PeakArenaRecords.SelectRecord, which moves the highlight. The play button also
 * selects the row and then opens the battle layer to replay the record at that Url. Because rows
 * are reused, Init resets the result sprite and the background on every call.
 */
using System;
using UnityEngine;
using LitJson;
public class PeakArenaRecordTarget : MonoBehaviour
{

    public UISprite m_objBackground;
    public UILabel  m_labelTime;
    public UILabel m_labelName;
    public StringIDLabel m_labelfightcount;
    public UILabel m_labelLevel;
    public UITexture m_objHeaderTex;
    public BoxCollider m_objBigCollider;
    public BoxCollider m_objSmallCollider;
    public UISprite m_objBattleResult;
    public UISprite m_objChange;
    public UILabel m_labelChange;

    JsonData m_JsData;
    /// <summary>
    /// Result sprite captured from the prefab on the first Init and reused as the loss sprite for
    /// every later entry.
    /// </summary>
    private string m_strDefaultResult;
    public string Url
    {
        get { return m_JsData["Url"].ToString(); }
    }
    private PeakArenaRecords m_objInterfaceScript;

    public void Init(JsonData data, string currentUrl, PeakArenaRecords script)
    {
        m_JsData = data;
        m_objInterfaceScript = script;
		m_labelTime.text = Common.GetTime(data["Time"].ToString()).ToString();
        m_labelName.text = data["NickName"].ToString();
        m_labelLevel.text = "LV." + data["Level"].ToString();
        // 天梯榜战斗次数
        if (data.Contains("Times"))
        {
            m_labelfightcount.stringID = "ui_peakArena_fightNum";
            m_labelfightcount.Format(new string[] { data["Times"].ToString() });
        }
        else
        {
            (m_labelfightcount as Component).gameObject.SetActive(false);
        }

        string strFile = Common.GetCardHeadPath(data["Avatar"].ToString(), data["Sex"].ToString());
        ResourceSystem.LoadAsync(strFile, delegate(UnityEngine.Object texture)
        {
            m_objHeaderTex.mainTexture = texture as Texture;
        });
        // IsWin may arrive as a JSON bool or as a string or number; only "1" counts as a win in
        // the second form. A loss shows the sprite the row had before its first Init.
        if (m_strDefaultResult == null)
        {
            m_strDefaultResult = m_objBattleResult.spriteName;
        }
        m_objBattleResult.spriteName = m_strDefaultResult;
        if (data["IsWin"].IsBoolean)
        {//与正常流程的返回值不同，从指定战报中获取的战报里的isWin是bool类型的
            if ((bool)data["IsWin"])
            {
                m_objBattleResult.spriteName = "win";
            }
        }
        else if (data["IsWin"].ToString() == "1")
        {
            m_objBattleResult.spriteName = "win";
        }

         // The sign of Rank picks the arrow and colour: negative is a down arrow in blue, zero a
         // flat arrow in yellow, positive an up arrow in red. The colour code is prefixed to the
         // number, so -3 becomes "[0077ff]-3".
         if (int.Parse(data["Rank"].ToString()) < 0)
        {
            m_objChange.spriteName = "icon_arrow_down";
            m_labelChange.text = "[0077ff]" + data["Rank"].ToString();
        }
        else if (int.Parse(data["Rank"].ToString()) == 0)
        {
            m_objChange.spriteName = "icon_arrow_horiz";
            m_labelChange.text = "[ffff00]" + data["Rank"].ToString();
        }
        else if (int.Parse(data["Rank"].ToString()) > 0)
        {
            m_objChange.spriteName = "icon_arrow_up";
            m_labelChange.text = "[ff0000]" + data["Rank"].ToString();
        }
        // The row is highlighted only if its Url is the current selection, since the list reuses
        // row objects.
        if (this.Url == currentUrl)
        {
            m_objBackground.spriteName = "background3";
        }
        else
        {
            m_objBackground.spriteName = "background4";
        }
    }

    void Update()
    {
        // Keeps both colliders matched to the background every frame, as the ranking row does.
        m_objBigCollider.size = new Vector3(m_objBackground.transform.localScale.x, m_objBackground.transform.localScale.y + 20, m_objBigCollider.size.z);
        m_objBigCollider.center = new Vector3(m_objBackground.transform.localScale.x / 2, 10, m_objBigCollider.center.z);
        m_objSmallCollider.center = new Vector3(m_objSmallCollider.size.x / 2, m_objSmallCollider.center.y, m_objSmallCollider.center.z);
    }

    /// <summary>
    /// 被选时高亮背景图
    /// </summary>
    public void Active()
    {
        m_objBackground.spriteName = "background3";
    }
    /// <summary>
    /// 取消选择
    /// </summary>
    public void Cancel()
    {
        m_objBackground.spriteName = "background4";
    }

    ///////////////////////////////////////////////////////////
    //
    // UI response
    //
    ///////////////////////////////////////////////////////////

	private void OnClickPlay()
	{
		// Selects the row first, so the highlight matches the record being replayed; the replay
		// starts once the battle layer has been created.
		OnClickRecord();
		UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", delegate(UILayer layer)
        {
			BattleGroundBase script = layer.GetComponent<BattleGroundBase>();
            script.StartPeakRecord(m_JsData["Url"].ToString(), null);
        });
	}

	public void OnClickRecord()
	{
		if (m_objInterfaceScript)
		{
			m_objInterfaceScript.SelectRecord(this);
		}
	}
}
