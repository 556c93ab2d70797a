/*
 * Lets the player pick a new skill for an arena-king card. Init shows the card and asks the server
 * for candidate skills through GetSkill. Each ArenakingSkillElement reports clicks as OnSelect,
 * which marks one index. OnSaveSkill sends that skill through SelectNewSkill, updates both card
 * stores and returns to the configure screen. OnUpdateSkill asks for confirmation and rerolls the
 * candidates through FreshSkill for the quoted cash price. m_strID, m_selectIndex and m_strCash
 * carry state between these steps.
 */
using UnityEngine;
using LitJson;

public class ArenakingSetSkill : UILayer {

	public Transform m_tranParent;
	public ArenakingSkillElement[] m_skillEle;

	private string m_strID;
	private CardObject cardObject;

	/// <summary>
	/// Holds the server's cash price for the next refresh as a string; it is subtracted from the
	/// player's cash after a successful refresh.
	/// </summary>
	private string m_strCash = "0";
	/// <summary>
	/// -1 means no skill is chosen; OnSaveSkill ignores any index outside the element array.
	/// </summary>
	private int m_selectIndex = -1;

	protected override void OnLoad(UISystem.Navigation op)
	{
		op.startLoading = true;
	}

	public void Init(string id)
	{
		UserCardInfo userCard = UserData.Instance.ArenaKingCards.GetUserCardInfo (id);
		// For an unknown card id, the loading state is started and no request is made.
		if (userCard == null) {
			UISystem.Instance.StartLoading(this.gameObject);
			return;
		}
		m_strID = id;
		// The previous card object is destroyed first, so a repeated Init leaves only one.
		CardObject.Destroy (cardObject);
		cardObject = CardObject.Create (CardObject.Type.Middle, m_tranParent);
		cardObject.transform.localPosition = new Vector3 (cardObject.transform.localPosition.x - 730,cardObject.transform.localPosition.y, -8);
		cardObject.Init (userCard);
		cardObject.level = 15;


		WWWForm form = new WWWForm();
		form.AddField ("UserCardId", m_strID);

		GameServer.Instance.Request("arenaking.php?do=GetSkill", form, delegate(GameServer.Response ret){
			UISystem.Instance.OnLoadOK(this.gameObject);

			if(ret.Success)
			{
				UserCardInfo card = UserData.Instance.ArenaKingCards.GetUserCardInfo(m_strID);
				m_strCash = ret.Data["Cash"].ToString();
				// Skills arrive underscore-separated, and skill i fills m_skillEle[i], so the
				// server's count must not exceed the array length.
				string[] skills = ret.Data["Skills"].ToString().Split('_');
				int refresh = int.Parse(ret.Data["Refresh"].ToString());
				for(int i = 0; i < skills.Length; ++i)
				{

					m_skillEle[i].Init(skills[i],i);
					// Element Init has already reset the selection and enabled the button. When
					// Refresh is 0 and the card already has a SkillNew other than "0", every
					// button is greyed and only the matching skill is marked; otherwise all stay
					// selectable.
					if(refresh == 0 && !string.IsNullOrEmpty(card.SkillNew) && card.SkillNew != "0")
					{
						m_skillEle[i].showBtn(false);
						if(card.SkillNew == skills[i]) {
							m_skillEle[i].SetSelect(i);
						}
					}
					else
					{
						m_skillEle[i].showBtn(true);
					}
				}
			
			}
			else
			{
				UISystem.Instance.Backward(this.gameObject);
			}
			
		});
	}

	void OnGUICancel()
	{
		UISystem.Instance.Backward(this.gameObject);
	}

	void OnClickCard()
	{
		TiptopCardRuneDetails.ShowUserCard(m_strID, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, null);
	}
	void OnSelect(int index)
	{
		// Clicking the already selected index changes nothing; each element shows its mark only
		// when the index equals its own.
		if (m_selectIndex == -1 || m_selectIndex != index) {
			m_selectIndex = index;
			for(int i = 0; i < m_skillEle.Length; ++i)
			{
				m_skillEle[i].SetSelect(m_selectIndex);
			}
		} 
	}
	void OnSaveSkill()
	{
		if (m_selectIndex < 0 || m_selectIndex >= m_skillEle.Length) {
			return;
		}

		NetSSelectNewSkill (m_skillEle [m_selectIndex].ID);
	}
	public void NetSSelectNewSkill(string id)
	{
		UISystem.Instance.StartLoading(this.gameObject);
		WWWForm form = new WWWForm();
		form.AddField("UserCardId", m_strID);
		form.AddField("Skill", id);
		GameServer.Instance.Request("arenaking.php?do=SelectNewSkill", form, delegate(GameServer.Response ret){
			UISystem.Instance.OnLoadOK(this.gameObject);
			if(ret.Success)
			{
				for(int i = 0; i < m_skillEle.Length; ++i)
				{
					m_skillEle[i].showBtn(false);
				}
				// m_selectIndex is read when the response arrives, so it must still point at the
				// saved skill.
				UserData.Instance.ArenaKingCards.UpdateCard(m_strID, m_skillEle[m_selectIndex].ID);
				UserData.Instance.ArenaKingCardGroup.UpdateCard(m_strID, m_skillEle[m_selectIndex].ID);
				// Backward returns the layer now on top, which is cast to UIArenakingConfigureCard
				// and told to refresh its effect.
				UILayer layer = UISystem.Instance.Backward (this.gameObject);
				UIArenakingConfigureCard t = layer as UIArenakingConfigureCard;
				t.UpdateEffect();
			}
			else
			{
				UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
				                                   {
					Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
					mb.Init("http_io", "dialog_sclose");
				});

			}
		});

	}

	void OnUpdateSkill()
	{
		// The message's placeholders get the refresh price and the player's current cash, e.g.
		// "50" and "120".
		string[] values = new string[2];
		values [0] = m_strCash;
		values [1] = UserData.Instance.Info.Cash.ToString ();


		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", delegate(UIMessageBox layer)
		                                   {
			Agree_Cancel_MsgBox mb = layer.GetComponent<Agree_Cancel_MsgBox>();
			mb.Init("pvpRefreshSkillTips$0");
			mb.Format(values);
			mb.SetCallback(delegate(int ret) 
			               {
				// 1 is the agree button; any other result does nothing.
				if(ret == 1)
				{
					NetSFreshSkill();
				}
			});
		});


	
	}
	public void NetSFreshSkill()
	{
		UISystem.Instance.StartLoading(this.gameObject);
		WWWForm form = new WWWForm();
		form.AddField("UserCardId", m_strID);
		GameServer.Instance.Request("arenaking.php?do=FreshSkill", form, delegate(GameServer.Response ret){
			UISystem.Instance.OnLoadOK(this.gameObject);
			if(ret.Success)
			{
				// The selection is cleared because the candidates change, and the old price is
				// deducted before the new price is stored.
				m_selectIndex = -1;
				UserCardInfo card = UserData.Instance.ArenaKingCards.GetUserCardInfo(m_strID);
				UserData.Instance.Info.Cash -= int.Parse(m_strCash);
				m_strCash = ret.Data["Cash"].ToString();
				string[] skills = ret.Data["Skills"].ToString().Split('_');
				for(int i = 0; i < skills.Length; ++i)
				{
					m_skillEle[i].Init(skills[i],i);
					m_skillEle[i].showBtn(true);
				}
				
			}
		});
	}

}
