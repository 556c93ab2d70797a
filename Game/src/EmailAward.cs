/*
 * Shows mail attachments and mail list rows. EmailAward switches on AwardType: types 1, 2, 3 and 6
 * show a sprite, and the others show an async-loaded texture, with stars for cards and runes.
 * Input_AutoDrag forwards input changes to Complaint. MailRecord binds one ticket's JSON to a row,
 * shows its Status ("0" unread, "1" read) as an icon, and keeps a "checked" flag in that JSON for
 * Menu_Mail's batch actions.
 */
using UnityEngine;

/// <summary>
/// One award slot in Menu_Mail's grid. Menu_Mail.Clear hides every part and empties the label, so
/// InitEamilAward only needs to switch on the parts its type uses.
/// </summary>
public class EmailAward : MonoBehaviour
{
    public UITexture m_uitexCardTex;
    public UISprite m_uiHeaderSprite;
    public StarNumManager m_StarNumManager;
    public UITexture m_texChip;
    public UILabel m_LabelValue;
    public void InitEamilAward(LitJson.JsonData data)
    {
        Debug.Log(data["AwardType"]);
        // AwardType is compared as a string, so the JSON number 1 and the string "1" both match.
        // An unlisted type sets nothing.
        if (data["AwardType"].ToString() == "1")
        {
            
            // Counted types show " X " plus AwardValue. For example, 500 becomes " X 500".
            m_LabelValue.text = " X " + data["AwardValue"].ToString();
            m_uiHeaderSprite.spriteName = "icon_coin_1";
            m_uiHeaderSprite.gameObject.SetActive(true);
        }
        else if (data["AwardType"].ToString() == "2")
        {
            m_LabelValue.text = " X " + data["AwardValue"].ToString();
            m_uiHeaderSprite.spriteName = "icon_dimond_2";
            m_uiHeaderSprite.gameObject.SetActive(true);
        }
        else if (data["AwardType"].ToString() == "3")
        {
            m_LabelValue.text = " X " + data["AwardValue"].ToString();
            m_uiHeaderSprite.spriteName = "icon_piece_1";
            m_uiHeaderSprite.gameObject.SetActive(true);
        }
        else if (data["AwardType"].ToString() == "6")
        {
            m_LabelValue.text = " X " + data["AwardValue"].ToString();
            m_uiHeaderSprite.spriteName = "button_rect_stimina";
            m_uiHeaderSprite.gameObject.SetActive(true);
        }
        else if (data["AwardType"].ToString() == "4")
        {
            // AwardValue is a card ID. If the ID is unknown, the method returns and the slot stays
            // active but empty.
            CardData curCard = Singleton<CardDataBase>.Instance.GetCardForID(data["AwardValue"].ToString());
            if (curCard == null) return;
            // The localized key is "Award_" plus the type, for example "Award_4", followed by the
            // card name.
            m_LabelValue.text = LanguageSystem.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString()) + " " + curCard.CardName;
            // The texture object is shown right away, and its image is assigned only when the load
            // completes.
            ResourceSystem.LoadAsync(Common.GetCardHeadPath(curCard.CardId), delegate (Object asset) {
                m_uitexCardTex.mainTexture = asset as Texture;
            });
            m_uitexCardTex.gameObject.SetActive(true);
            m_StarNumManager.setStarNum(curCard.Star);
            m_StarNumManager.gameObject.SetActive(true);
        }
        else if (data["AwardType"].ToString() == "5")
        {
            RuneData curRune = Singleton<RuneDataBase>.Instance.GetRuneForID(data["AwardValue"].ToString());
            if (curRune == null) return;
            m_LabelValue.text = LanguageSystem.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString()) + " " + curRune.RuneName;
            ResourceSystem.LoadAsync(Common.GetRuneImgPath(curRune.RuneId), delegate (Object asset) {
                m_uitexCardTex.mainTexture = asset as Texture;
            });
            m_uitexCardTex.gameObject.SetActive(true);
            m_StarNumManager.setStarNum(curRune.Star);
            m_StarNumManager.gameObject.SetActive(true);
        }
        else if (data["AwardType"].ToString() == "7")
        {
            // Type 7 also shows a card, but the label uses AwardNum and the chip overlay is also
            // shown.
            CardData curCard = Singleton<CardDataBase>.Instance.GetCardForID(data["AwardValue"].ToString());
            if (curCard == null) return;
            m_LabelValue.text = " X " + data["AwardNum"].ToString();
            ResourceSystem.LoadAsync(Common.GetCardHeadPath(curCard.CardId), delegate (Object asset) {
                m_uitexCardTex.mainTexture = asset as Texture;
            });
            m_uitexCardTex.gameObject.SetActive(true);
            m_StarNumManager.setStarNum(curCard.Star);
            m_StarNumManager.gameObject.SetActive(true);
            m_texChip.gameObject.SetActive(true);
        }
        else if (data["AwardType"].ToString() == "9")
        {
            m_LabelValue.text = " X " + data["AwardValue"].ToString();
            ResourceSystem.LoadAsync("Imgs/powerBattle/stone", delegate (Object asset) {
                m_uitexCardTex.mainTexture = asset as Texture;
            });
            m_uitexCardTex.gameObject.SetActive(true);
            m_StarNumManager.gameObject.SetActive(false);
        }
        else if (data["AwardType"].ToString() == "10")
        {

            // AwardValue is parsed as an int for the path and key, so "3" gives "Imgs/props/ICON3"
            // and "ui_devilTrials_material3". A non-numeric value throws FormatException.
            ResourceSystem.LoadAsync("Imgs/props/ICON" + int.Parse(data["AwardValue"].ToString()), delegate (Object asset) {
                m_uitexCardTex.mainTexture = asset as Texture;
            });
            m_uitexCardTex.gameObject.SetActive(true);
            m_StarNumManager.gameObject.SetActive(false);
            m_LabelValue.text = LanguageSystem.Instance.IDTable.GetUIString("ui_devilTrials_material" + int.Parse(data["AwardValue"].ToString())) + " " + LanguageSystem.Instance.IDTable.GetUIString("ui_devilTrials_award_10") + " X " + data["AwardNum"].ToString();
        }
        else if (data["AwardType"].ToString() == "11")
        {
            ResourceSystem.LoadAsync("UIAtlas/devilTrials/shilianzhizheng_60", delegate (Object asset) {
                m_uitexCardTex.mainTexture = asset as Texture;
                // MakePixelPerfect runs after the texture is assigned, so the widget takes the
                // loaded texture's size.
                m_uitexCardTex.MakePixelPerfect();
            });
            
            m_uitexCardTex.gameObject.SetActive(true);
            m_StarNumManager.gameObject.SetActive(false);
            m_LabelValue.text = " X " + data["AwardValue"].ToString();
        }
    }
}
/// <summary>
/// Sits on the complaint input and relays its change message. The complaint field must be assigned,
/// or the relay throws.
/// </summary>
public class Input_AutoDrag : MonoBehaviour
{
    public Complaint complaint;
    void OnInputChanged(Object obj)
    {
        complaint.OnInputChanged(obj);
    }
}

public class MailRecord : MonoBehaviour {

	public   UILabel m_objRecordName;
	public   UISprite m_objStatusIcon;
	public	 UICheckbox m_pobjSelected;
	
	/// <summary>
	/// The ticket JSON for this row. checkMailRecord and select-all also store "checked" in it.
	/// </summary>
	private  LitJson.JsonData m_objData;
	private GameObject m_objInterface;
	public void Init(LitJson.JsonData data,GameObject obj)
	{
		m_objInterface = obj;
		// The row shows the part of AddDate before the first space, then the title.
		m_objRecordName.text = data["AddDate"].ToString().Split(' ')[0] + " " + data["Title"].ToString();
		m_objData    = data;
		// Any status other than "0" or "1" leaves the icon unchanged.
		if (data["Status"].ToString() == "1")//已读
        {
            m_objStatusIcon.spriteName = "button_round_down";
            m_objStatusIcon.gameObject.SetActive(false);
        }
        else if (data["Status"].ToString() == "0")//未读
        {
            m_objStatusIcon.spriteName = "icon_new";
            m_objStatusIcon.gameObject.SetActive(true);
        }
		// Syncs the checkbox with any stored flag, so a re-bound row keeps its selection.
		updateCheckStatus ();
	}
	public bool hasRead
    {
		get 
		{
			return GetStatus() == "1";
		}
    }
	public string GetStatus()
	{
		return m_objData["Status"].ToString();
	}
	public void ChangeStatus(string status)
	{
		// Writes into the bound JSON so GetStatus and hasRead reflect it, then applies the icon
		// rule from Init.
		m_objData["Status"] = status;
		if (m_objData["Status"].ToString() == "1")//已读
        {
            m_objStatusIcon.spriteName = "button_round_down";
            m_objStatusIcon.gameObject.SetActive(false);
        }
        else if (m_objData["Status"].ToString() == "0")//未读
        {
            m_objStatusIcon.spriteName = "icon_new";
            m_objStatusIcon.gameObject.SetActive(true);
        }
	}
	public string GetTicketId()
	{
		// Returns empty before Init has bound data.
		return (m_objData == null)? string.Empty:m_objData["TicketPostId"].ToString();
	}
	void OnClickRecord()
    {
        if (m_objInterface == null) 
            return;

        m_objInterface.GetComponent<Menu_Mail>().ShowContent(this, m_objData["Content"].ToString(),  m_objData["Title"].ToString());

		// This overload also refills the award slots. SetRead then marks the mail read if it was
		// unread, and delete-all is hidden while a mail is open.
		m_objInterface.GetComponent<Menu_Mail>().ShowContent(this,m_objData);
		m_objInterface.GetComponent<Menu_Mail>().SetRead();
		m_objInterface.GetComponent<Menu_Mail>().m_objButtonDeleteAll.gameObject.SetActive(false);


	}

	public void checkMailRecord(bool bl)
	{
		if (m_objData != null) {
			// Stores the flag only. The checkbox changes only when updateCheckStatus runs.
			m_objData["checked"] = bl;
		}
	}
	public void updateCheckStatus()
	{
		m_pobjSelected.isChecked = ifChecked ();
	}
	public bool ifChecked()
	{
		// A missing key counts as unchecked. A bool value is written as "True" or "False", which
		// bool.Parse reads back.
		return (m_objData != null && m_objData.Contains("checked") )? bool.Parse (m_objData ["checked"].ToString ()) : false;
	}

}
