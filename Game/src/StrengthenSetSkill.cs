/*
 * Lets the player pick a new skill for a card from choices offered by the server and save it. Init
 * shows the card and requests the choices from evolution.php, and each reply fills m_skillEle by
 * index. OnSelect tracks one chosen index, and OnSaveSkill sends it along with the material card
 * id. On success the cash is deducted locally and the skill is handed back to the
 * CardEvolutionWash layer beneath.
 */
using UnityEngine;

public class StrengthenSetSkill : UILayer
{
	public Transform m_tranContent;
	public Transform m_tranParent;
	public ArenakingSkillElement[] m_skillEle;

    private string m_strID = null;  // user card id
    private string m_strMatID = null;
	private string m_strCash = "0";
	private int m_selectIndex = -1;
	private CardObject cardObject = null;
	private int m_nWidthRecord = 0;

	protected override void OnLoad (UISystem.Navigation op)
	{
		// The layer opens in a loading state; NetRGetSkill ends it with OnLoadOK once the skill
		// list arrives.
		op.startLoading = true;
	}

	public void Init(string id,string matID,int cash) {
		// Any card view from an earlier Init is destroyed before a new one is made.
		CardObject.Destroy(cardObject);
		m_strMatID = matID;
		m_strCash = cash.ToString();
		UserCardInfo userCards = UserData.Instance.Cards.GetUserCardInfo(id);
		if (userCards == null) {
			UISystem.Instance.StartLoading(gameObject);
			return;
		}
        m_strID = id;
		cardObject = CardObject.Create(CardObject.Type.Middle, m_tranParent);
		cardObject.Init(userCards);
		
		WWWForm form = new WWWForm();
		form.AddField("UserCardId",m_strID);
		
		GameServer.Instance.Request( "evolution.php?do=GetSKills", form, NetRGetSkill );
    }

	void NetRGetSkill(GameServer.Response ret) {
		UISystem.Instance.OnLoadOK(gameObject);
		if(ret.Success) {
			// Entry i goes to m_skillEle[i], so the reply must hold no more entries than that
			// array; a failed request closes this layer.
			for(int index=0; index<ret.Data["SkillNews"].Count; index++) {
				m_skillEle[index].Init(ret.Data["SkillNews"][index].ToString(), index);
				m_skillEle[index].showBtn(true);
			}
		} else {
			UISystem.Instance.Backward(gameObject);
		}
	}

	void OnGUICancel() {
		UISystem.Instance.Backward(gameObject);
	}

	void OnClickCard() {
		TiptopCardRuneDetails.ShowUserCard(m_strID, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, null);
	}

	void OnSelect(int index) {

		// Reselecting the current index does nothing; otherwise every element is told the new
		// index.
		if(m_selectIndex == -1 || m_selectIndex != index ) {
			m_selectIndex = index;
			for(int indexTmp = 0; indexTmp<m_skillEle.Length; indexTmp++) {
				m_skillEle[indexTmp].SetSelect(m_selectIndex);
			}
		}
	}

	void OnSaveSkill(){
		if(m_selectIndex < 0 || m_selectIndex >= m_skillEle.Length) {
			return;
		}
		NetSSelectNewSkill(m_skillEle[m_selectIndex].ID);
	}
	
	public void NetSSelectNewSkill(string id)
	{
		UISystem.Instance.StartLoading(gameObject);
		
		WWWForm form = new WWWForm ();
		form.AddField ("UserCardId1", m_strID);
		form.AddField ("UserCardId2", m_strMatID);
		form.AddField("SkillId",id);
		
		GameServer.Instance.Request( "evolution.php?do=SetSkill", form, NetRSelectNewSkill );
	}
	
	private void NetRSelectNewSkill( GameServer.Response ret )
	{
		UISystem.Instance.OnLoadOK(gameObject);
		
		if(!ret.Success)
			return;

		for(int indexTmp = 0; indexTmp < m_skillEle.Length; indexTmp++) {
			m_skillEle[indexTmp].showBtn(false);
		}
		
		// m_strCash is the cash value given to Init, kept as a string and parsed back here.
		UserData.Instance.Info.Cash -= int.Parse(m_strCash);
		// The layer returned by Backward is expected to be a CardEvolutionWash; m_selectIndex
		// still holds the saved choice when its ID is passed on.
		UILayer layer = UISystem.Instance.Backward(gameObject) as UILayer;
		CardEvolutionWash evolutionWashObject = layer as CardEvolutionWash;
		evolutionWashObject.setSkillBackward(m_skillEle[m_selectIndex].ID);
	}

	void OnUpdateSkill(){
		NetSFreshSkill();
	}
	public void NetSFreshSkill()
	{
		UISystem.Instance.StartLoading(gameObject);

		WWWForm form = new WWWForm ();
		form.AddField ("UserCardId", m_strID);
		GameServer.Instance.Request( "evolution.php?do=RefreshSkills", form, NetRFreshSkill );
	}
	private void NetRFreshSkill( GameServer.Response ret )
	{

		UISystem.Instance.OnLoadOK(gameObject);
		if(ret.Success) {
			// A refreshed list clears the selection, so a skill must be picked again before
			// saving.
			m_selectIndex = -1;
			for(int index=0; index<ret.Data["SkillNews"].Count; index++) {
				m_skillEle[index].Init(ret.Data["SkillNews"][index].ToString(), index);
				m_skillEle[index].showBtn(true);
			}
		}else {
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer) {
				Alpha_MsgBox window = layer.GetComponent<Alpha_MsgBox>();
				window.Init("http_io", "dialog_sclose");
			});
		}
	}

	void Update() {
		// m_nWidthRecord starts at 0, so the first Update applies a scale. A height/width ratio
		// above 0.59375 gives 0.9, otherwise 1.0: 1024x768 gives 0.75 and 0.9, while 1920x1080
		// gives 0.5625 and 1.0.
		if(Screen.width!=m_nWidthRecord) {
			m_nWidthRecord = Screen.width;
			float screenScale = (float)Screen.height/(float)Screen.width;
			screenScale = screenScale>0.59375 ? 0.9f : 1.0f;
			m_tranContent.localScale = new Vector3(screenScale, screenScale, 1);
		}
	}
}
