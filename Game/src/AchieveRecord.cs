/*
 * Drives one achievement row. Init fills it from a definition: the row starts gray and marked not
 * achieved, and hidden achievements (Type "2") show a "0000" placeholder texture and a localized
 * hint. Select applies the user's progress and restores the background when the goal is met.
 * IsReward then switches between the claim button and the received marker, and reveals the real
 * details of a hidden achievement. OnClickPoint claims this single reward, and OnAckGetPoint
 * applies it and marks the row received. Update refits the collider and text width whenever the
 * screen width changes.
 */
using System;
using UnityEngine;
using LitJson;
public class AchieveRecord : MonoBehaviour
{
    public UILabel m_objRecordName;
    public UITexture m_objTex;
    public UILabel m_objContent;
    public UISprite m_objBackground;
    public GameObject m_objFrame;
    public BoxCollider m_objColider;
    public UILabel m_objAmount;
    /// <summary>
    /// The definition is kept for the claim request and for the reveal in IsReward.
    /// </summary>
    private JsonData m_JsData;
    /// <summary>
    /// Required count as text; Select parses it on every call.
    /// </summary>
    private string m_strAmount;
	public GameObject m_objRecieced;
	public GameObject m_objNotAchieved;
	public GameObject m_objBtn;

    /// <summary>
    /// Last screen width Update acted on. It starts at 0, so the first Update performs the resize
    /// for any nonzero width.
    /// </summary>
    private int m_nWidthRecord;
    public void Init(JsonData data)
    {
        m_JsData = data;
        m_strAmount = data["Amount"].ToString();

        // A required amount of "1" hides the progress label. Select then treats the row as done on
        // any call, because it checks activeSelf first.
        if (data["Amount"].ToString() == "1")
        {
            m_objAmount.gameObject.SetActive(false);
        }

		// The claim button stays hidden until IsReward decides the reward state.
		m_objBtn.SetActive(false);

        // Hidden achievements show the "0000" placeholder texture. IsReward later checks for that
        // texture name to decide whether to reveal the real one.
        if (data["Type"].ToString() == "2")
        {
            ResourceSystem.LoadAsync("Imgs/AchievementTex/0000", delegate(UnityEngine.Object asset) { m_objTex.mainTexture = asset as Texture; });
            m_objRecordName.text = data["Name"].ToString();
            m_objContent.text = LanguageSystem.Instance.IDTable.GetUIString("yincangchengjiushuoming");
        }
        else
        {
            ResourceSystem.LoadAsync("Imgs/AchievementTex/" + data["AchievementId"].ToString(), delegate(UnityEngine.Object asset) { m_objTex.mainTexture = asset as Texture; });
            m_objRecordName.text = data["Name"].ToString();
            m_objContent.text = data["Condition"].ToString();
        }
        Common.setGrayColor(m_objBackground.gameObject, true);//设置背景为灰色，未达成状态

		m_objNotAchieved.SetActive(true);
    }

    void Update()
    {
        // The resize work runs only when the screen width differs from the last recorded width.
        if (Screen.width == m_nWidthRecord)
        {
            return;
        }
        m_nWidthRecord = Screen.width;
        GameClient.Instance.NextTick(delegate
        {
            // The collider width is background width plus frame width, and its height is
            // background height plus 7. Centering x at half the width makes the box span rightward
            // from local x 0. For example, background 800 and frame 40 give size 840 and center
            // 420.
            m_objColider.size = new Vector3(m_objBackground.transform.localScale.x + m_objFrame.transform.localScale.x, m_objBackground.transform.localScale.y+7, m_objBackground.transform.localScale.z);
            m_objColider.center = new Vector3(m_objColider.size.x / 2, m_objColider.center.y, m_objColider.center.z);
            // Text wraps at the background width minus 365; for example, 800 gives 435.
            m_objContent.lineWidth = (int)(m_objBackground.transform.localScale.x - 365);
        });
    }
    public bool Select(string num)
    {
        m_objAmount.text = num + "/" + m_strAmount;
        // Both values go through int.Parse. For example, "3" of "5" returns false, while "5" or
        // "7" returns true and takes the gray off the background.
        if (!m_objAmount.gameObject.activeSelf || int.Parse(m_strAmount) <= int.Parse(num))
        {
            Common.setGrayColor(m_objBackground.gameObject, false);
            return true;
        }
        return false;
    }
    void OnClickPoint()
    {
        WWWForm form = new WWWForm();
        // Claims only this row's reward by its id. Loading starts with a null owner, which
        // OnLoadOK(null) in the callback matches.
        form.AddField("AchievementId", m_JsData["AchievementId"].ToString());
        GameServer.Instance.Request("achievement.php?do=GetAchievementReward", form, OnAckGetPoint);
        UISystem.Instance.StartLoading(null);
    }
    void OnAckGetPoint(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(null);
        // On failure the row keeps its claim button, so the player can retry.
        if (res.NetError || !res.Success)
            return;

        // Same reward handling as the list's bulk claim, except that Card and Rune entries here
        // are objects read through their CardId and RuneId keys.
        if (res.Data.Contains("reward")
            && res.Data["reward"].Contains("Coins")
            && int.Parse(res.Data["reward"]["Coins"].ToString()) > 0) {

            UserData.Instance.Info.Coins += int.Parse(res.Data["reward"]["Coins"].ToString());
            BonusShow.AddBonus("Coins_" + res.Data["reward"]["Coins"].ToString());
        }
        if (res.Data.Contains("reward")
            && res.Data["reward"].Contains("Cash")
            && int.Parse(res.Data["reward"]["Cash"].ToString()) > 0) {

            UserData.Instance.Info.Cash += int.Parse(res.Data["reward"]["Cash"].ToString());
            BonusShow.AddBonus("Cash_" + res.Data["reward"]["Cash"].ToString());
        }
        if (res.Data.Contains("reward")
            && res.Data["reward"].Contains("Ticket")
            && int.Parse(res.Data["reward"]["Ticket"].ToString()) > 0) {

            UserData.Instance.Info.Ticket += int.Parse(res.Data["reward"]["Ticket"].ToString());
            BonusShow.AddBonus("Ticket_" + res.Data["reward"]["Ticket"].ToString());
        }

        bool isShare=false;
		string[] cards = new string[3]{string.Empty,string.Empty,string.Empty};
        if (res.Data.Contains("reward")
            && res.Data["reward"].Contains("Card")
            && res.Data["reward"]["Card"].Count > 0) {

            for (int i = 0; i < res.Data["reward"]["Card"].Count; i++) {
				var cData=Singleton<CardDataBase>.Instance.GetCardForID(res.Data["reward"]["Card"][i]["CardId"].ToString());
                if(cData!=null){
				if(cData.Star>=Common.Elite_Star_For_Share){
                        isShare=true;
						cards[0]=cData.Star.ToString();
						cards[1]=cData.CardName;
						cards[2]=UserData.Instance.Info.InviteCode;
				}
					BonusShow.AddBonus("Card_" + res.Data["reward"]["Card"][i]["CardId"].ToString());
                }
            }
        }
        if (res.Data.Contains("reward")
            && res.Data["reward"].Contains("Rune")
            && res.Data["reward"]["Rune"].Count > 0) {

            for (int i = 0; i < res.Data["reward"]["Rune"].Count; i++) {
                BonusShow.AddBonus("Rune_" + res.Data["reward"]["Rune"][i]["RuneId"].ToString());
            }
        }
        if (res.Data.Contains("reward")
            && res.Data["reward"].Contains("CardChips")
            && res.Data["reward"]["CardChips"].Count > 0) {

            for (int i = 0; i < res.Data["reward"]["CardChips"].Count; i++) {
                BonusShow.AddBonus("CardChip_" + res.Data["reward"]["CardChips"][i]["ChipId"].ToString()+"_"+res.Data["reward"]["CardChips"][i]["Num"].ToString());
            }
        }
        // The bonus popup appears only if something was queued.
        if (BonusShow.GetCount() == 0) {
        } else {
            BonusShow.Show(delegate(int t)
            {
            });
        }
        // After a successful claim, the row switches to its received state.
        IsReward("1");
    }

    /// <summary>
    /// "1" means the reward is claimed: the received marker shows and the button hides. Any other
    /// value shows the button. The not-achieved marker is hidden in both cases.
    /// </summary>
    public void IsReward(string t)
    {
        m_objNotAchieved.SetActive(false);

        bool isRecieved=t=="1";
		m_objBtn.SetActive(!isRecieved);
        m_objRecieced.SetActive(isRecieved);
        // A hidden achievement still showing the placeholder gets its real texture, its name, and
        // its condition followed by a localized suffix.
        if (m_JsData["Type"].ToString() == "2"
            && m_objTex.mainTexture.name == "0000")
        {
            ResourceSystem.LoadAsync("Imgs/AchievementTex/" + m_JsData["AchievementId"].ToString(), delegate(UnityEngine.Object asset) { m_objTex.mainTexture = asset as Texture; });
            m_objRecordName.text = m_JsData["Name"].ToString();
            m_objContent.text = m_JsData["Condition"].ToString() + LanguageSystem.Instance.IDTable.GetUIString("yincangjiangli");
        }
    }
}
