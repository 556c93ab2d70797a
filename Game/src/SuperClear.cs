/*
 * Screen for the super wash of one card. On load it requests the player's coins, cash, wash state
 * and prop counts, plus the list of cards eligible for a wash. The player picks a card in a
 * SelectBase window, which writes into the shared SelectElementData. Each refresh then rebuilds a
 * preview of that card and fetches its wash cost. Washing can ask for confirmation, then sends the
 * Wash request and opens CardRuneBornInterface. When that reports back through OnEnchantOver, the
 * next refresh shows the result and reloads the figures.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SuperClear : UILayer {
	public UILabel m_labelClearTime;
	public UILabel m_labelGold;
	public UILabel m_labelGen;
	public UILabel m_labelIcon1;
	public UILabel m_labelIcon2;
	public UILabel m_labelIcon3;
	public UILabel m_labelIcon4;
	/// <summary>
	/// Filled in OnLoad from the four icon labels and textures, so refreshClearItemsData can
	/// address the prop slots by index.
	/// </summary>
	public UILabel[] labelIconArr;
	public UITexture[] textTureIconArr;
	public UITexture m_textureItem1;
	public UITexture m_textureItem2;
	public UITexture m_textureItem3;
	public UITexture m_textureItem4;

	public UILabel m_labelUserGold;
	public UILabel m_labelUserGen;

	public UIButton m_pobjButtonClearon;

	/// <summary>
	/// The preview card currently shown under m_pobjParent; it is destroyed before each rebuild so
	/// only one preview exists.
	/// </summary>
	private GameObject m_pobjElement;

	public GameObject m_objCardElement;
	public Transform m_pobjParent;
	/// <summary>
	/// Shared with the SelectBase window, which writes the chosen ids into m_strIDs; every request
	/// here uses the first id.
	/// </summary>
	private SelectElementData m_SelectElementData = new SelectElementData (); 

	/// <summary>
	/// User card ids from the SelectCard response; OnCanShow hides any card not listed here.
	/// </summary>
	[HideInInspector]
	public List<string> showUserCardId;

	/// <summary>
	/// Set when the Default response reports WashState 1; together with hasTarget it gates the wash
	/// button.
	/// </summary>
	private bool isClear = false;

	/// <summary>
	/// SkillNew from the Wash response, kept until showWashResult passes it to the result window.
	/// </summary>
	string skillNew;

	 /// <summary>
	 /// Set by OnEnchantOver and consumed by the next OnRefresh, which then shows the wash result
	 /// instead of the card preview.
	 /// </summary>
	 bool isEnchantOver = false;

	protected override void OnLoad (UISystem.Navigation op)
	{
		labelIconArr = new UILabel[]{m_labelIcon1,m_labelIcon2,m_labelIcon3,m_labelIcon4};
		textTureIconArr = new UITexture[]{m_textureItem1,m_textureItem2,m_textureItem3,m_textureItem4};
		GameServer.Instance.Request ("superwash.php?do=Default", null, OnSuperMesRes);
		GameServer.Instance.Request ("superwash.php?do=SelectCard", null, OnSuperSelectRes);
	}

	/// <summary>
	/// A pending enchant result takes priority over rebuilding the card preview.
	/// </summary>
	protected override void OnRefresh (UISystem.Navigation op)
	{

		if (isEnchantOver) {
			isEnchantOver = false;
			showWashResult ();
			return;
		}

		ShowSelectCard ();
	}

	/// <summary>
	/// The card is looked up in Cards first and then in CardGroup. When nothing is selected or the
	/// id is found in neither, the cost labels are reset to "0" and the button state is updated
	/// without a preview.
	/// </summary>
	void ShowSelectCard ()
	{
	    bool selectCard = true;

		if (m_pobjElement != null) {
			GameObject.Destroy (m_pobjElement);
			m_pobjElement = null;
		}
	

		if (m_SelectElementData == null || m_SelectElementData.m_strIDs.Count == 0) {
			selectCard = false;
		}
		UserCardInfo obj = null;
		if (null != UserData.Instance.Cards && 0 < m_SelectElementData.m_strIDs.Count)
			obj = UserData.Instance.Cards.GetUserCardInfo (m_SelectElementData.m_strIDs [0]);
		if (obj == null && null != UserData.Instance.CardGroup && 0 < m_SelectElementData.m_strIDs.Count)
			obj = UserData.Instance.CardGroup.GetUserCardInfo (m_SelectElementData.m_strIDs [0]);
		if (obj == null) {
		    selectCard = false;
		}
		if (!selectCard) {
			m_labelGold.text = "0";
			m_labelGen.text = "0";
			m_labelClearTime.text = "0";
			clearBtnState();
			return;
		}

		// Placed at z -100 within the parent. Its collider is turned off, so the preview does not
		// take clicks meant for the screen.
		GameObject objElement = GameObject.Instantiate (m_objCardElement) as GameObject;
		m_pobjElement = objElement;

		objElement.transform.parent = m_pobjParent;
		objElement.transform.localPosition = new Vector3 (0, 0, -100.0f);
		objElement.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		objElement.name = "CardElement_" + m_SelectElementData.m_strIDs [0];
		m_pobjElement.GetComponent<BoxCollider> ().enabled = false;
		UICardElement services = objElement.GetComponent<UICardElement> ();
		services.setCard (obj.UserCardId, obj.Level, false, false);
		clearBtnState();
		// The cost of a wash depends on the card, so it is fetched after each preview rebuild.
		WWWForm form = new WWWForm ();
		form.AddField ("UserCardId", m_SelectElementData.m_strIDs [0] + "");
		GameServer.Instance.Request ("superwash.php?do=WashCost", form, onWashCostResd);
	}

	void onWashCostResd (GameServer.Response ret)
	{
		if (ret.Success) {
			m_labelGold.text = ret.Data["Coins"].ToString();
			m_labelGen.text = ret.Data["Cash"].ToString();
			m_labelClearTime.text = ret.Data["SuperWashTime"].ToString();
		} else {
			UISystem.Instance.OnLoadOK (gameObject);
		}
	}

	void OnSuperSelectRes (GameServer.Response ret)
	{
		if (ret.Success) {
			// Replaced on each successful response; ids are trimmed so they compare equal to
			// UserCardId in OnCanShow.
			showUserCardId = new List<string>();
			if (ret.Data ["Cards"] != null) {
				for (int i = 0; i < ret.Data ["Cards"].Count; i++) {
					showUserCardId.Add (ret.Data ["Cards"] [i] ["UserCardId"].ToString ().Trim ());
				}
			}

		} else {
			UISystem.Instance.OnLoadOK (gameObject);
		}
	}


	public bool hasTarget { 
		get {
			return m_SelectElementData.m_strIDs.Count > 0;
		}
	}
	void OnSuperMesRes (GameServer.Response ret)
	{
		
		if (ret.Success) {
			m_labelUserGold.text = ret.Data ["Coins"].ToString ();
			m_labelUserGen.text = ret.Data ["Cash"].ToString ();
			m_labelGold.text = "0";
			m_labelGen.text = "0";
			m_labelClearTime.text = "0";
			// WashState must parse as an integer; only the value 1 enables washing.
			int state = int.Parse(ret.Data ["WashState"].ToString ());
			if(state == 1){
				isClear = true;
			}
			clearBtnState();
			refreshClearItemsData(ret.Data ["Props"]);
		} else {
			UISystem.Instance.OnLoadOK (gameObject);
		}
	}

	/// <summary>
	/// Fills up to four slots, each as "Cnt/Num". For example, Cnt 2 and Num 5 show "2/5". Slots
	/// beyond the data show "0" and keep their old texture.
	/// </summary>
	void refreshClearItemsData (LitJson.JsonData data)
	{
		for (int i = 0; i < labelIconArr.Length; i++) {
			labelIconArr [i].text = "0";
			if (i < data.Count) {
				labelIconArr[i].text = data[i]["Cnt"].ToString() + "/" + data[i]["Num"].ToString();
				int id = int.Parse(data[i]["PropId"].ToString());;
				string strImagePath = "Imgs/props/ICON" + id.ToString();
				// The loop index is copied, so each async load callback writes to its own slot.
				int index = i;
                ResourceSystem.LoadAsync(strImagePath, (UnityEngine.Object asset) => {
                    textTureIconArr[index].mainTexture = asset as Texture;
                });
			}
		}
	}

	/// <summary>
	/// Enabled only when washing is allowed and a card is selected.
	/// </summary>
	void clearBtnState(){
		m_pobjButtonClearon.isEnabled = isClear && hasTarget;

	}

	void OnClose ()
	{
		UISystem.Instance.Backward (gameObject);
	}
	void onSelectCard ()
	{
		UISystem.Instance.CreateWindow ("GUI/StrengthenRoom/SelectBase", layer => {
			SelectBase select = layer.GetComponent<SelectBase> ();
			// The filters are set on the shared data before Init, so SelectBase can use them while
			// it builds its list; the completion delegate only logs the count.
			m_SelectElementData.m_IsCanSelectCallback = new SelectElementData.IsCanSure (OnCanSelect);
			m_SelectElementData.m_IsCanShowCallback = new SelectElementData.IsCanSure(OnCanShow);
			select.Init (m_SelectElementData, false , true , SelectBase.InterfaceType.eCard, delegate (SelectElementData data) {
				DebugLog.Log(data.m_strIDs.Count);
			});
		});
	}

	/// <summary>
	/// bCheckbox chooses where the card is looked up: CardGroup when true, Cards otherwise. The
	/// card needs base card data and must appear in showUserCardId to be listed.
	/// </summary>
	bool OnCanShow (string userID, bool bCheckbox)
	{
		UserCardInfo obj;
		if (bCheckbox)
			obj = UserData.Instance.CardGroup.GetUserCardInfo (userID);
		else
			obj = UserData.Instance.Cards.GetUserCardInfo (userID);

		if (obj == null)
			return false;
			
		//基础卡牌
		CardData cData = Singleton<CardDataBase>.Instance.GetCardForID (obj.CardId);

		if (obj == null || cData == null)
			return false;

		if (!showUserCardId.Contains(obj.UserCardId)) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Any listed card may be selected.
	/// </summary>
	bool OnCanSelect (string userID, bool bCheckbox)
	{

		return true;
	}

	void OnExplain ()
	{
		UISystem.Instance.CreateMessageBox ("GUI/StrengthenRoom/SuperClearRule", box => {
		});
	}

	/// <summary>
	/// When the card has a SkillNew with known skill data, a confirmation formatted with the card
	/// and skill names comes first. There a result of 1 washes and 0 only logs; in every other case
	/// the card is washed at once.
	/// </summary>
	void OnClearON ()
	{
		Debug.Log ("current Card Id" + m_SelectElementData.m_strIDs [0] + "");
		UserCardInfo userCardInfo =UserData.Instance.Cards.GetUserCardInfo (m_SelectElementData.m_strIDs [0] + "");
		if (userCardInfo == null && null != UserData.Instance.CardGroup)
			userCardInfo = UserData.Instance.CardGroup.GetUserCardInfo (m_SelectElementData.m_strIDs [0] + "");


		if (isClear && hasTarget) {

				if(userCardInfo.SkillNew != null){
					SkillData skillVo = Singleton<SkillDataBase>.Instance.GetSkillData (userCardInfo.SkillNew);
					if (skillVo != null) {
						UISystem.Instance.CreateMessageBox ("GUI/CommonWindows/Agree_Cancel_MsgBox", layer => {
							Agree_Cancel_MsgBox obj = layer.GetComponent<Agree_Cancel_MsgBox> ();
							obj.Init ("superClearWashTips");
							obj.Format (userCardInfo.BaseCard.CardName, skillVo.Name);
							obj.SetCallback (ret => {
								if (ret == 0) {
									Debug.Log("click Cancel");
								} else if (ret == 1) {
									Debug.Log("click sure");
									washCard();
								}
							});
						});
					}else{
						washCard ();
					}
				}else{
					washCard ();
				}
		}


	}

	/// <summary>
	/// Posts the first selected id; washCardRes handles the reply.
	/// </summary>
	void washCard(){
		WWWForm form = new WWWForm ();
		form.AddField ("UserCardId", m_SelectElementData.m_strIDs [0] + "");
		GameServer.Instance.Request ("superwash.php?do=Wash", form, washCardRes);
	}

	/// <summary>
	/// Re-requests the Default state and the wash cost, and reloads the user cards. It then opens
	/// StrengthenResult with the wash response's skill and the card's SkillNew and SuperWashTime.
	/// </summary>
	void showWashResult ()
	{
		GameServer.Instance.Request ("superwash.php?do=Default", null, OnSuperMesRes);
		WWWForm form = new WWWForm ();
		form.AddField ("UserCardId", m_SelectElementData.m_strIDs [0] + "");
		GameServer.Instance.Request ("superwash.php?do=WashCost", form, onWashCostResd);
		UserData.Instance.RequestUserCards();
		UserCardInfo userCard = UserData.Instance.Cards.GetUserCardInfo (m_SelectElementData.m_strIDs [0]);


		UISystem.Instance.CreateWindow ("GUI/StrengthenRoom/StrengthenResult", layer => {
			StrengthenResult result = layer.GetComponent<StrengthenResult> ();
			result.InitWashCard (userCard.UserCardId, skillNew, "S", userCard.SkillNew, userCard.SuperWashTime, false);
		});
	}

	/// <summary>
	/// The loading overlay is closed before the result is checked, so it also closes on failure.
	/// </summary>
	void washCardRes (GameServer.Response ret)
	{
		UISystem.Instance.OnLoadOK (gameObject);
		if (!ret.Success) {
			return;
		}
		skillNew = ret.Data ["SkillNew"].ToString ();
		UserCardInfo userCard = UserData.Instance.Cards.GetUserCardInfo (m_SelectElementData.m_strIDs [0]);


		// The enchant window is opened with the card; its completion comes back through
		// OnEnchantOver.
		UISystem.Instance.CreateWindow ("GUI/CardRuneObject/CardRuneBornInterface", layer => {
			CardRuneBornInterface bornInterface = layer as CardRuneBornInterface;
			bornInterface.InitEnchant (userCard);
		});
	}

	void OnEnchantOver(){
		isEnchantOver = true;
	}
}
