/*
 * Runs a card screen with two modes, evolution and wash, where the player picks one target card
 * and one material card and asks the game server to preview or perform the operation. OnLoad
 * fetches the star cap and the wash settings, and OnEvolution and OnWash switch mode and reset
 * both selections. Picker windows filter cards through OnCanShow_Select and OnCanShow_Material,
 * and each OnRefresh rebuilds the panels through SetStrengthenOpData and then requests a preview.
 * A successful operation deducts coins, updates the local card, opens the enchant window and
 * clears the material; the result window appears on the refresh after OnEnchantOver.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// m_bIsEvolution holds the current mode; setFlagStatus copies it into the static isEvo, the only
/// place this class writes that field.
/// </summary>
public class CardEvolutionWash : UILayer
{
	public Transform m_CardparentLeft;

	public Transform m_CardparentRight;

	public GameObject m_objCardElement;

	public GameObject m_objRuneElement;

	public GameObject m_objCardLeftDetails;

	public GameObject m_objCardRightDetails;

	public GameObject m_objMaterialCard;

	public UIGrid m_MaterialCardGrid;

	public GameObject m_objExpLine;

	public UISprite m_uisprExpRed;

	public UILabel m_uilabLevel;

	public UILabel m_labeExpNum;

	public UILabel m_uilabCoin;

	public UILabel m_uilabPrice;

	private float m_f32Price;

	private int m_n32LegionExpAdd;

	private GameObject m_pobjLeftElement;

	private GameObject m_pobjRightElement;

	public UIButton btn_strengthen;

	public UIButton btn_wash;

	public UIButton btn_evolution;

	public UIButton btn_canSelectSkills;

	public UITexture tex_evoCard;

	public UITexture tex_washCard;

	public UIButton btn_evo_flag;

	public UIButton btn_wash_flag;

	public StringIDLabel lb_needCoin;

	public StringIDLabel lb_number;

	public StringIDLabel m_coins;

	public StringIDLabel m_skillName;

	public StringIDLabel m_washLevel;

	public StringIDLabel m_washTime;

	/// <summary>
	/// Wash count of the last target shown in wash mode, parsed in showLeftElement; OnEvolution
	/// resets it to 0, but OnWash keeps it when choosing buttons.
	/// </summary>
	private int m_nWashNum;

	private int m_nRefreshCashs;

	private bool m_bIsSelSkill;

	/// <summary>
	/// Cached preview or result values from the server. A null or empty m_strSkillNew means no
	/// preview is cached, so OnButtonPreview requests one; clearLeftElement nulls the skill and the
	/// level but leaves m_strCoins.
	/// </summary>
	private string m_strSkillNew;

	private string m_strCoins;

	private string m_strSkillLevel;

	/// <summary>
	/// Highest card star either picker allows, taken from the getcolor response; it is 0 until that
	/// arrives, so every card with a star above 0 is hidden.
	/// </summary>
	private int m_n32MaxStar;

	/// <summary>
	/// Target selection; only m_strIDs[0] is read.
	/// </summary>
	private SelectElementData m_SelectData = new SelectElementData();

	/// <summary>
	/// Material selection; every operation requires exactly one id here.
	/// </summary>
	private SelectElementData m_MaterialData = new SelectElementData();

	/// <summary>
	/// Wash count at which the skill-select path replaces the plain wash. Starting at int.MaxValue
	/// keeps that path closed until the settings arrive: 5 washes compares 5 &gt;= 2147483647,
	/// which is false, so the wash button shows.
	/// </summary>
	private int m_nWashSelectNum = int.MaxValue;

	private bool m_bIsEvolution = true;

	/// <summary>
	/// Snapshot of the target taken before an operation updates it; ShowEnchantResultWindow reads
	/// it to show old values against new ones.
	/// </summary>
	private string pendingShowCardId = string.Empty;

	private string skillOld;

	private int washTimeOld;

	/// <summary>
	/// Set by OnEnchantOver and consumed by the next OnRefresh, which then shows the result window
	/// instead of rebuilding the panels.
	/// </summary>
	private bool isEnchantOver;

	public static bool isEvo;

	protected override void OnLoad(UISystem.Navigation op)
	{
		// Keeps the layer in its loading state; RNetColor ends it only on failure, and
		// OnGetUserCardGroup ends it in either case.
		op.startLoading = true;
		btn_canSelectSkills.gameObject.SetActive(false);
		m_bIsEvolution = true;
		BroadcastMessage("OnMsgType", 0, SendMessageOptions.DontRequireReceiver);
		GameServer.Instance.Request("evolution.php?do=getcolor", null, RNetColor);
		GameServer.Instance.Request("evolution.php?do=GetSetSkillSetting", null, RNetSkillSetting);
		setFlagStatus(true);
		btn_strengthen.gameObject.SetActive(false);
	}

	protected override void OnRefresh(UISystem.Navigation op)
	{
		// An enchant has just finished, so show its result and skip the rebuild;
		// SetStrengthenOpData would otherwise null the cached skill values that the window needs.
		if (isEnchantOver)
		{
			isEnchantOver = false;
			ShowEnchantResultWindow();
			return;
		}
		SetStrengthenOpData();
		Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.EnterStrengthCard);
		// A preview is requested only when there is both a target and a material, so SendPreview
		// reaches its request instead of showing a message box.
		if (m_SelectData.m_strIDs.Count > 0 && m_MaterialData.m_strIDs.Count > 0)
		{
			op.startLoading = true;
			SendPreview(delegate(GameServer.Response ret)
			{
				UISystem.Instance.OnLoadOK(base.gameObject);
				Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.EnterStrengthCard);
				if (ret.Success)
				{
					m_strSkillNew = ret.Data["SkillNew"].ToString();
					m_strCoins = ret.Data["Coins"].ToString();
					m_strSkillLevel = ret.Data["SkillLevel"].ToString();
					m_coins.text = m_strCoins;
					m_washLevel.text = m_strSkillLevel;
				}
				else
				{
					// On failure the cache is emptied, so OnButtonPreview asks the server again
					// instead of showing stale values.
					m_strSkillNew = null;
					m_strCoins = null;
					m_strSkillLevel = null;
				}
			});
		}
	}

	private void RNetColor(GameServer.Response ret)
	{
		if (ret.Success)
		{
			m_n32MaxStar = int.Parse(ret.Data["Color"].ToString());
			UserData.Instance.RequestUserCardGroup();
		}
		else
		{
			UISystem.Instance.OnLoadOK(base.gameObject);
			UISystem.Instance.Backward(base.gameObject);
		}
	}

	private void RNetSkillSetting(GameServer.Response ret)
	{
		// If this request fails, m_nWashSelectNum stays at int.MaxValue and m_nRefreshCashs stays
		// at 0.
		if (ret.Success)
		{
			m_nWashSelectNum = int.Parse(ret.Data["WashTime"].ToString());
			m_nRefreshCashs = int.Parse(ret.Data["RefreshCash"].ToString());
		}
	}

	private void OnGetUserCardGroup(GameServer.Response ret)
	{
		UISystem.Instance.OnLoadOK(base.gameObject);
		if (ret.NetError || !ret.Success)
		{
			UISystem.Instance.Backward(base.gameObject);
		}
	}

	/// <summary>
	/// Rebuilds the left (target) and right (material) panels from the two selection lists and
	/// clears any selection that does not fit the current mode. An empty target list also empties
	/// the material list.
	/// </summary>
	public void SetStrengthenOpData()
	{
		clearLeftElement();
		clearRightElement();
		if (m_SelectData.m_strIDs.Count <= 0)
		{
			m_SelectData.m_strIDs.Clear();
			m_MaterialData.m_strIDs.Clear();
			return;
		}
		UserCardInfo userCardInfo = null;
		// Looks the card up in Cards first and falls back to CardGroup only when Cards is null;
		// when both are null the result is null.
		userCardInfo = ((UserData.Instance.Cards != null) ? UserData.Instance.Cards.GetUserCardInfo(m_SelectData.m_strIDs[0]) : ((UserData.Instance.CardGroup == null) ? null : UserData.Instance.CardGroup.GetUserCardInfo(m_SelectData.m_strIDs[0])));
		if (userCardInfo == null)
		{
			DebugLog.LogError("userCard == null");
		}
		else if (m_bIsEvolution && (userCardInfo.Level < CardData.MaxLevel || userCardInfo.Evolution))
		{
			m_SelectData.m_strIDs.Clear();
			m_MaterialData.m_strIDs.Clear();
		}
		else if (!m_bIsEvolution && !userCardInfo.Evolution)
		{
			m_SelectData.m_strIDs.Clear();
			m_MaterialData.m_strIDs.Clear();
		}
		else
		{
			showLeftElement(userCardInfo);
			// A card cannot be its own material, so the target id is removed from the material
			// list.
			if (m_MaterialData.m_strIDs.Contains(m_SelectData.m_strIDs[0]))
			{
				m_MaterialData.m_strIDs.Remove(m_SelectData.m_strIDs[0]);
			}
			// More than one material is logged and nothing is shown on the right, but the list is
			// kept; every operation then refuses with rushNoStuff, because each requires exactly
			// one.
			if (m_MaterialData.m_strIDs.Count > 1)
			{
				DebugLog.LogError("have err..card Evolution Wash");
			}
			else if (m_MaterialData.m_strIDs.Count == 1)
			{
				UserCardInfo userCardInfo2 = null;
				userCardInfo2 = ((UserData.Instance.Cards == null) ? ((UserData.Instance.CardGroup == null) ? null : UserData.Instance.CardGroup.GetUserCardInfo(m_MaterialData.m_strIDs[0])) : UserData.Instance.Cards.GetUserCardInfo(m_MaterialData.m_strIDs[0]));
				if (userCardInfo2 == null)
				{
					DebugLog.LogError("userCard == null: " + m_MaterialData.m_strIDs[0]);
					m_MaterialData.m_strIDs.Clear();
				}
				else
				{
					// The material must share the target's CardId or be one of the fixed ids
					// allowed for the target's race. A target whose Race is not "5" accepts
					// material "6002" but clears the list for "6004"; a Race "5" target accepts
					// only "6004" besides its own CardId.
					if (userCardInfo.BaseCard.Race == "5")
					{
						if (userCardInfo2.CardId != userCardInfo.CardId && userCardInfo2.CardId != "6004")
						{
							m_MaterialData.m_strIDs.Clear();
							return;
						}
					}
					else if (userCardInfo2.CardId != userCardInfo.CardId && userCardInfo2.CardId != "6001" && userCardInfo2.CardId != "6002" && userCardInfo2.CardId != "6003")
					{
						m_MaterialData.m_strIDs.Clear();
						return;
					}
					showRightElement(userCardInfo2);
				}
			}
			else
			{
				m_MaterialData.m_strIDs.Clear();
			}
		}
	}

	/// <summary>
	/// Removes the target card instance and the preview text tied to it.
	/// </summary>
	private void clearLeftElement()
	{
		m_objCardLeftDetails.SetActive(false);
		if (m_pobjLeftElement != null)
		{
			Object.Destroy(m_pobjLeftElement);
			m_pobjLeftElement = null;
		}
		m_coins.text = string.Empty;
		m_washLevel.text = string.Empty;
		m_strSkillNew = null;
		m_strSkillLevel = null;
	}

	private void clearRightElement()
	{
		m_objCardRightDetails.SetActive(false);
		if (m_pobjRightElement != null)
		{
			Object.Destroy(m_pobjRightElement);
			m_pobjRightElement = null;
		}
		m_skillName.text = string.Empty;
		m_washTime.text = string.Empty;
	}

	/// <summary>
	/// Instantiates the card template under the left anchor. In wash mode it also shows the
	/// target's skill name and wash count and chooses which action button is visible.
	/// </summary>
	private void showLeftElement(UserCardInfo usercardInfo)
	{
		if (usercardInfo == null)
		{
			return;
		}
		m_objCardLeftDetails.SetActive(true);
		GameObject element = (GameObject)Object.Instantiate(m_objCardElement);
		m_pobjLeftElement = element;
		element.transform.parent = m_CardparentLeft;
		// Position and scale are set after reparenting, so the element sits at the anchor origin
		// with z -1 and unit scale, whatever its earlier transform was.
		element.transform.localPosition = new Vector3(0f, 0f, -1f);
		element.transform.localScale = new Vector3(1f, 1f, 1f);
		element.name = "CardElement_" + usercardInfo.UserCardId;
		UICardElement component = element.GetComponent<UICardElement>();
		component.setCard(usercardInfo.UserCardId, usercardInfo.Level, false, false);
		if (!m_bIsEvolution)
		{
			if (!string.IsNullOrEmpty(usercardInfo.SkillNew) && Singleton<SkillDataBase>.Instance.GetSkillData(usercardInfo.SkillNew) != null)
			{
				m_skillName.text = Singleton<SkillDataBase>.Instance.GetSkillData(usercardInfo.SkillNew).Name;
			}
			m_nWashNum = int.Parse(usercardInfo.WashTime.ToString());
			m_washTime.text = m_nWashNum.ToString();
			// With 3 washes and a threshold of 3, only the select-skill button shows; with 2
			// washes, only the wash button shows.
			if (m_nWashNum >= m_nWashSelectNum)
			{
				btn_canSelectSkills.gameObject.SetActive(true);
				btn_strengthen.gameObject.SetActive(false);
				btn_wash.gameObject.SetActive(false);
				btn_evolution.gameObject.SetActive(false);
			}
			else
			{
				btn_canSelectSkills.gameObject.SetActive(false);
				btn_strengthen.gameObject.SetActive(false);
				btn_wash.gameObject.SetActive(true);
				btn_evolution.gameObject.SetActive(false);
			}
		}
	}

	private void showRightElement(UserCardInfo usercardInfo)
	{
		if (usercardInfo == null)
		{
			return;
		}
		m_objCardRightDetails.SetActive(true);
		GameObject element = (GameObject)Object.Instantiate(m_objCardElement);
		m_pobjRightElement = element;
		element.transform.parent = m_CardparentRight;
		element.transform.localPosition = new Vector3(0f, 0f, -1f);
		element.transform.localScale = new Vector3(1f, 1f, 1f);
		element.name = "CardElement_" + usercardInfo.UserCardId;
		UICardElement component = element.GetComponent<UICardElement>();
		component.setCard(usercardInfo.UserCardId, usercardInfo.Level, false, false);
	}

	private void OnGUIClickDefDetailsLeft()
	{
		if (m_pobjLeftElement != null)
		{
			UICardElement component = m_pobjLeftElement.GetComponent<UICardElement>();
			TiptopCardRuneDetails.ShowUserCard(component.cardId);
		}
	}

	private void OnGUIClickDefDetailsRight()
	{
		if (m_pobjRightElement != null)
		{
			UICardElement component = m_pobjRightElement.GetComponent<UICardElement>();
			TiptopCardRuneDetails.ShowUserCard(component.cardId);
		}
	}

	/// <summary>
	/// Opens the picker for the target card, with OnCanShow_Select as the show filter and the
	/// select filter cleared before Init runs.
	/// </summary>
	private void OnClickSelectCard()
	{
		UISystem.Instance.CreateWindow("GUI/StrengthenRoom/SelectBase", delegate(UILayer layer)
		{
			SelectBase component = layer.gameObject.GetComponent<SelectBase>();
			m_SelectData.m_IsCanSelectCallback = null;
			m_SelectData.m_IsCanShowCallback = OnCanShow_Select;
			component.Init(m_SelectData, false, true, SelectBase.InterfaceType.eCard);
		});
	}

	/// <summary>
	/// The material picker opens only after a target is chosen, because OnCanShow_Material compares
	/// each candidate with the target.
	/// </summary>
	private void OnClickSelectMaterial()
	{
		if (m_SelectData.m_strIDs.Count == 0)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
			{
				Alpha_MsgBox component = layer.gameObject.GetComponent<Alpha_MsgBox>();
				component.Init("evoNoTarget", "dialog_sclose");
			});
		}
		else
		{
			UISystem.Instance.CreateWindow("GUI/StrengthenRoom/SelectBase", delegate(UILayer layer)
			{
				SelectBase component = layer.gameObject.GetComponent<SelectBase>();
				m_MaterialData.m_IsCanSelectCallback = null;
				m_MaterialData.m_IsCanShowCallback = OnCanShow_Material;
				component.Init(m_MaterialData, false, false, SelectBase.InterfaceType.eCard);
			});
		}
	}

	private void OnClickBackButton()
	{
		UISystem.Instance.Backward(base.gameObject);
	}

	/// <summary>
	/// Routes the single action button. Evolution mode evolves; in wash mode a count at or above
	/// m_nWashSelectNum opens skill selection (10 against 10 does), and otherwise a plain wash is
	/// sent.
	/// </summary>
	private void OnButtonEvolution()
	{
		if (m_bIsEvolution)
		{
			m_bIsSelSkill = false;
			OnButtonEvolutionCard();
		}
		else if (m_nWashNum >= m_nWashSelectNum)
		{
			m_bIsSelSkill = true;
			OnButtonWashSelSkill();
		}
		else
		{
			m_bIsSelSkill = false;
			OnButtonWashCard();
		}
	}

	/// <summary>
	/// Shows the result window in preview form (last argument true). A cached m_strSkillNew is
	/// shown at once; otherwise a preview is requested and cached before the window opens.
	/// </summary>
	private void OnButtonPreview()
	{
		if (m_SelectData.m_strIDs.Count == 0)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
			{
				Alpha_MsgBox component = layer.gameObject.GetComponent<Alpha_MsgBox>();
				component.Init("evoNoTarget", "dialog_sclose");
			});
		}
		else if (!string.IsNullOrEmpty(m_strSkillNew))
		{
			UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(m_SelectData.m_strIDs[0]);
			UISystem.Instance.CreateWindow("GUI/StrengthenRoom/StrengthenResult", delegate(UILayer layer)
			{
				StrengthenResult component = layer.gameObject.GetComponent<StrengthenResult>();
				if (m_bIsEvolution)
				{
					component.InitEvolutionCard(userCardInfo.UserCardId, m_strSkillNew, m_strSkillLevel, userCardInfo.SkillNew, userCardInfo.WashTime, true);
				}
				else
				{
					component.InitWashCard(userCardInfo.UserCardId, m_strSkillNew, m_strSkillLevel, userCardInfo.SkillNew, userCardInfo.WashTime, true);
				}
			});
		}
		else
		{
			SendPreview(delegate(GameServer.Response ret)
			{
				DebugLog.Log("PreviewCard " + ret.ToJson());
				UISystem.Instance.OnLoadOK(base.gameObject);
				if (ret.Success)
				{
					UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(m_SelectData.m_strIDs[0]);
					m_strSkillNew = ret.Data["SkillNew"].ToString();
					m_strCoins = ret.Data["Coins"].ToString();
					m_strSkillLevel = ret.Data["SkillLevel"].ToString();
					UISystem.Instance.CreateWindow("GUI/StrengthenRoom/StrengthenResult", delegate(UILayer layer)
					{
						StrengthenResult component = layer.gameObject.GetComponent<StrengthenResult>();
						if (m_bIsEvolution)
						{
							component.InitEvolutionCard(userCardInfo.UserCardId, m_strSkillNew, m_strSkillLevel, userCardInfo.SkillNew, userCardInfo.WashTime, true);
						}
						else
						{
							component.InitWashCard(userCardInfo.UserCardId, m_strSkillNew, m_strSkillLevel, userCardInfo.SkillNew, userCardInfo.WashTime, true);
						}
					});
				}
			});
		}
	}

	/// <summary>
	/// Checks for one target and exactly one material, then posts them with Type 1 for evolution or
	/// 2 for wash. When a check fails, a message box appears, loading is not started and callback
	/// never runs.
	/// </summary>
	private void SendPreview(System.Action<GameServer.Response> callback)
	{
		if (m_SelectData.m_strIDs.Count == 0)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
			{
				Alpha_MsgBox component = layer.gameObject.GetComponent<Alpha_MsgBox>();
				component.Init("evoNoTarget", "dialog_sclose");
			});
		}
		else if (m_MaterialData.m_strIDs.Count != 1)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
			{
				Alpha_MsgBox component = layer.gameObject.GetComponent<Alpha_MsgBox>();
				component.Init("rushNoStuff", "dialog_sclose");
			});
		}
		else
		{
			UISystem.Instance.StartLoading(base.gameObject);
			WWWForm form = new WWWForm();
			// UserCardId1 is the target and UserCardId2 the material in every form this class
			// builds.
			form.AddField("UserCardId2", m_MaterialData.m_strIDs[0]);
			form.AddField("UserCardId1", m_SelectData.m_strIDs[0]);
			form.AddField("Type", m_bIsEvolution ? 1 : 2);
			GameServer.Instance.Request("evolution.php?do=Preview", form, callback);
		}
	}

	private void OnButtonEvolutionCard()
	{
		if (m_SelectData.m_strIDs.Count == 0)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
			{
				Alpha_MsgBox component = layer.gameObject.GetComponent<Alpha_MsgBox>();
				component.Init("evoNoTarget", "dialog_sclose");
			});
		}
		else if (m_MaterialData.m_strIDs.Count != 1)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
			{
				Alpha_MsgBox component = layer.gameObject.GetComponent<Alpha_MsgBox>();
				component.Init("rushNoStuff", "dialog_sclose");
			});
		}
		else
		{
			UISystem.Instance.StartLoading(base.gameObject);
			WWWForm form = new WWWForm();
			form.AddField("UserCardId2", m_MaterialData.m_strIDs[0]);
			form.AddField("UserCardId1", m_SelectData.m_strIDs[0]);
			GameServer.Instance.Request("evolution.php?", form, OnAckEvolutionCard);
		}
	}

	private void OnButtonWashCard()
	{
		if (m_SelectData.m_strIDs.Count == 0)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
			{
				Alpha_MsgBox component = layer.gameObject.GetComponent<Alpha_MsgBox>();
				component.Init("evoNoTarget", "dialog_sclose");
			});
		}
		else if (m_MaterialData.m_strIDs.Count != 1)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
			{
				Alpha_MsgBox component = layer.gameObject.GetComponent<Alpha_MsgBox>();
				component.Init("rushNoStuff", "dialog_sclose");
			});
		}
		else
		{
			UISystem.Instance.StartLoading(base.gameObject);
			WWWForm form = new WWWForm();
			form.AddField("UserCardId2", m_MaterialData.m_strIDs[0]);
			form.AddField("UserCardId1", m_SelectData.m_strIDs[0]);
			GameServer.Instance.Request("evolution.php?do=Wash", form, OnAckWashCard);
		}
	}

	/// <summary>
	/// After the same checks, opens StrengthenSetSkill with both ids and the refresh cost instead
	/// of contacting the server here.
	/// </summary>
	private void OnButtonWashSelSkill()
	{
		if (m_SelectData.m_strIDs.Count == 0)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
			{
				Alpha_MsgBox component = layer.gameObject.GetComponent<Alpha_MsgBox>();
				component.Init("evoNoTarget", "dialog_sclose");
			});
		}
		else if (m_MaterialData.m_strIDs.Count != 1)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
			{
				Alpha_MsgBox component = layer.gameObject.GetComponent<Alpha_MsgBox>();
				component.Init("rushNoStuff", "dialog_sclose");
			});
		}
		else
		{
			UISystem.Instance.CreateWindow("GUI/StrengthenRoom/StrengthenSetSkill", delegate(UILayer layer)
			{
				StrengthenSetSkill component = layer.gameObject.GetComponent<StrengthenSetSkill>();
				component.Init(m_SelectData.m_strIDs[0], m_MaterialData.m_strIDs[0], m_nRefreshCashs);
			});
		}
	}

	/// <summary>
	/// Applies the given skill locally, in the same steps the server acknowledgements use: it
	/// deducts the cached preview cost, fixes the level to "S", snapshots the card, opens the
	/// enchant window, updates the card and clears the material. With m_strCoins "500", Coins drops
	/// by 500; with no cached cost, nothing is deducted.
	/// </summary>
	public void setSkillBackward(string skillNew)
	{
		if (m_SelectData.m_strIDs.Count == 0 || m_MaterialData.m_strIDs.Count != 1)
		{
			return;
		}
		if (!string.IsNullOrEmpty(m_strCoins))
		{
			UserData.Instance.Info.Coins -= int.Parse(m_strCoins);
		}
		UserCardInfo tempUserCardInfo = UserData.Instance.Cards.GetUserCardInfo(m_SelectData.m_strIDs[0]);
		m_strSkillNew = skillNew;
		m_strSkillLevel = "S";
		// The old skill and wash count are read before UpdateCard runs, so the result window can
		// show them next to the new ones.
		skillOld = tempUserCardInfo.SkillNew;
		washTimeOld = tempUserCardInfo.WashTime;
		pendingShowCardId = tempUserCardInfo.UserCardId;
		UISystem.Instance.CreateWindow("GUI/CardRuneObject/CardRuneBornInterface", delegate(UILayer layer)
		{
			CardRuneBornInterface cardRuneBornInterface = layer as CardRuneBornInterface;
			cardRuneBornInterface.InitEnchant(tempUserCardInfo);
		});
		UserData.Instance.UpdateCard(tempUserCardInfo.UserCardId, m_strSkillNew);
		m_MaterialData.m_strIDs.Clear();
	}

	/// <summary>
	/// Loading ends whatever the outcome. On success the server's Coins value is deducted locally
	/// and the result fields are cached for ShowEnchantResultWindow; a failed reply changes
	/// nothing.
	/// </summary>
	private void OnAckEvolutionCard(GameServer.Response ret)
	{
		UISystem.Instance.OnLoadOK(base.gameObject);
		DebugLog.Log("UserCards " + ret.ToJson());
		if (ret.Success)
		{
			UserData.Instance.Info.Coins -= int.Parse(ret.Data["Coins"].ToString());
			UserCardInfo tempUserCardInfo = UserData.Instance.Cards.GetUserCardInfo(m_SelectData.m_strIDs[0]);
			m_strSkillNew = ret.Data["SkillNew"].ToString();
			m_strCoins = ret.Data["Coins"].ToString();
			m_strSkillLevel = ret.Data["SkillLevel"].ToString();
			skillOld = tempUserCardInfo.SkillNew;
			washTimeOld = tempUserCardInfo.WashTime;
			pendingShowCardId = tempUserCardInfo.UserCardId;
			UISystem.Instance.CreateWindow("GUI/CardRuneObject/CardRuneBornInterface", delegate(UILayer layer)
			{
				CardRuneBornInterface cardRuneBornInterface = layer as CardRuneBornInterface;
				cardRuneBornInterface.InitEnchant(tempUserCardInfo);
			});
			UserData.Instance.UpdateCard(tempUserCardInfo.UserCardId, m_strSkillNew);
			m_MaterialData.m_strIDs.Clear();
		}
	}

	/// <summary>
	/// Only records that the enchant ended; the result window waits for the next refresh of this
	/// layer.
	/// </summary>
	private void OnEnchantOver()
	{
		isEnchantOver = true;
	}

	/// <summary>
	/// Opens the final result window (last argument false) from the snapshot and the cached values;
	/// the mode decides between the evolution and the wash layout.
	/// </summary>
	private void ShowEnchantResultWindow()
	{
		UISystem.Instance.CreateWindow("GUI/StrengthenRoom/StrengthenResult", delegate(UILayer layer)
		{
			StrengthenResult component = layer.gameObject.GetComponent<StrengthenResult>();
			if (m_bIsEvolution)
			{
				component.InitEvolutionCard(pendingShowCardId, m_strSkillNew, m_strSkillLevel, skillOld, washTimeOld, false);
			}
			else
			{
				component.InitWashCard(pendingShowCardId, m_strSkillNew, m_strSkillLevel, skillOld, washTimeOld, false);
			}
		});
	}

	private void OnAckWashCard(GameServer.Response ret)
	{
		DebugLog.Log("UserCards " + ret.ToJson());
		UISystem.Instance.OnLoadOK(base.gameObject);
		if (ret.Success)
		{
			UserData.Instance.Info.Coins -= int.Parse(ret.Data["Coins"].ToString());
			UserCardInfo tempUserCardInfo = UserData.Instance.Cards.GetUserCardInfo(m_SelectData.m_strIDs[0]);
			m_strSkillNew = ret.Data["SkillNew"].ToString();
			m_strCoins = ret.Data["Coins"].ToString();
			m_strSkillLevel = ret.Data["SkillLevel"].ToString();
			skillOld = tempUserCardInfo.SkillNew;
			washTimeOld = tempUserCardInfo.WashTime;
			pendingShowCardId = tempUserCardInfo.UserCardId;
			UISystem.Instance.CreateWindow("GUI/CardRuneObject/CardRuneBornInterface", delegate(UILayer layer)
			{
				CardRuneBornInterface cardRuneBornInterface = layer as CardRuneBornInterface;
				cardRuneBornInterface.InitEnchant(tempUserCardInfo);
			});
			UserData.Instance.UpdateCard(tempUserCardInfo.UserCardId, m_strSkillNew);
			m_MaterialData.m_strIDs.Clear();
		}
	}

	/// <summary>
	/// Switches to evolution: clears both selections, the panels and the labels, resets the wash
	/// count and shows only the evolution button.
	/// </summary>
	private void OnEvolution()
	{
		m_bIsEvolution = true;
		m_SelectData.m_strIDs.Clear();
		m_MaterialData.m_strIDs.Clear();
		clearLeftElement();
		clearRightElement();
		m_nWashNum = 0;
		btn_canSelectSkills.gameObject.SetActive(false);
		btn_strengthen.gameObject.SetActive(false);
		btn_wash.gameObject.SetActive(false);
		btn_evolution.gameObject.SetActive(true);
		tex_evoCard.gameObject.SetActive(true);
		tex_washCard.gameObject.SetActive(false);
		m_coins.text = string.Empty;
		m_skillName.text = string.Empty;
		m_washLevel.text = string.Empty;
		m_washTime.text = string.Empty;
		setFlagStatus(true);
	}

	/// <summary>
	/// Applies the same resets except for m_nWashNum, so the button choice below uses the count
	/// from the last target shown in wash mode, or 0 after OnEvolution.
	/// </summary>
	private void OnWash()
	{
		m_bIsEvolution = false;
		m_SelectData.m_strIDs.Clear();
		m_MaterialData.m_strIDs.Clear();
		clearLeftElement();
		clearRightElement();
		if (m_nWashNum >= m_nWashSelectNum)
		{
			btn_canSelectSkills.gameObject.SetActive(true);
			btn_strengthen.gameObject.SetActive(false);
			btn_wash.gameObject.SetActive(false);
			btn_evolution.gameObject.SetActive(false);
		}
		else
		{
			btn_canSelectSkills.gameObject.SetActive(false);
			btn_strengthen.gameObject.SetActive(false);
			btn_wash.gameObject.SetActive(true);
			btn_evolution.gameObject.SetActive(false);
		}
		tex_evoCard.gameObject.SetActive(false);
		tex_washCard.gameObject.SetActive(true);
		m_coins.text = string.Empty;
		m_skillName.text = string.Empty;
		m_washLevel.text = string.Empty;
		m_washTime.text = string.Empty;
		setFlagStatus(false);
	}

	/// <summary>
	/// Brightens the active tab, grays the other, swaps the string ids of the coin and count labels
	/// and sets isEvo. Each flag button needs children named txt and Checkmark, or Find returns
	/// null.
	/// </summary>
	private void setFlagStatus(bool ifEvolution)
	{
		btn_wash_flag.transform.Find("txt").GetComponent<UITexture>().color = (ifEvolution ? Color.gray : Color.white);
		btn_wash_flag.transform.Find("Checkmark").GetComponent<UISprite>().color = (ifEvolution ? Color.gray : Color.white);
		btn_evo_flag.transform.Find("txt").GetComponent<UITexture>().color = (ifEvolution ? Color.white : Color.gray);
		btn_evo_flag.transform.Find("Checkmark").GetComponent<UISprite>().color = (ifEvolution ? Color.white : Color.gray);
		lb_needCoin.stringID = (ifEvolution ? "ui_evo_needCoin" : "ui_wash_needCoin");
		lb_number.stringID = (ifEvolution ? "ui_evo_Num" : "ui_wash_Num");
		isEvo = ifEvolution;
	}

	/// <summary>
	/// Filters the target picker; bCheckbox selects CardGroup instead of Cards. Cards with Race
	/// "98" or a star above the cap are hidden. An unevolved card at exactly MaxLevel shows only in
	/// evolution mode, and an evolved card at MaxLevel or above only in wash mode.
	/// </summary>
	private bool OnCanShow_Select(string userID, bool bCheckbox)
	{
		UserCardInfo userCardInfo = null;
		userCardInfo = ((!bCheckbox) ? UserData.Instance.Cards.GetUserCardInfo(userID) : UserData.Instance.CardGroup.GetUserCardInfo(userID));
		if (userCardInfo == null)
		{
			return false;
		}
		CardData cardForID = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);
		if (userCardInfo == null || cardForID == null)
		{
			return false;
		}
		if (cardForID.Race == "98")
		{
			return false;
		}
		if (m_bIsEvolution)
		{
			if (cardForID.Star > m_n32MaxStar)
			{
				return false;
			}
			if (userCardInfo.Level == CardData.MaxLevel && !userCardInfo.Evolution)
			{
				return true;
			}
		}
		else
		{
			if (cardForID.Star > m_n32MaxStar)
			{
				return false;
			}
			if (userCardInfo.Level >= CardData.MaxLevel && userCardInfo.Evolution)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Filters the material picker against the current target. Candidates must be in Cards and not
	/// in CardGroup, and the target itself is never accepted.
	/// </summary>
	private bool OnCanShow_Material(string userID, bool bCheckbox)
	{
		if (m_SelectData.m_strIDs.Count == 0)
		{
			return false;
		}
		UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(userID);
		if (userCardInfo == null)
		{
			return false;
		}
		CardData cardForID = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);
		if (userCardInfo == null || cardForID == null)
		{
			return false;
		}
		if (UserData.Instance.CardGroup.GetUserCardInfo(userID) != null)
		{
			return false;
		}
		// Evolution mode also rejects evolved materials and materials above the star cap, and
		// requires the material to be at exactly MaxLevel.
		if (m_bIsEvolution)
		{
			if (userCardInfo.Evolution)
			{
				return false;
			}
			UserCardInfo userCardInfo2 = UserData.Instance.Cards.GetUserCardInfo(m_SelectData.m_strIDs[0]);
			if (userCardInfo2 != null)
			{
				CardData cardForID2 = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo2.CardId);
				CardData cardForID3 = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);
				if (cardForID3.Star > m_n32MaxStar)
				{
					return false;
				}
				if (cardForID2 != null && cardForID3 != null && userCardInfo.Level == CardData.MaxLevel)
				{
					// For a Race "5" target, "6001", "6002" and "6003" are refused, and "6004" is
					// accepted only with the target's star; otherwise the same CardId is required.
					if (cardForID2.Race == "5")
					{
						if (cardForID3.CardId == "6001" || cardForID3.CardId == "6002" || cardForID3.CardId == "6003")
						{
							return false;
						}
						if (cardForID3.CardId == "6004" && m_SelectData.m_strIDs[0] != userID)
						{
							if (cardForID2.Star == cardForID3.Star)
							{
								return true;
							}
							return false;
						}
						if (m_SelectData.m_strIDs[0] != userID && cardForID2.CardId == cardForID3.CardId)
						{
							return true;
						}
					}
					// Other targets accept "6001", "6002" and "6003" at an equal star, so a 4-star
					// target takes a 4-star "6002" but not a 3-star one; anything else needs the
					// target's CardId.
					if (cardForID3.CardId == "6001" || cardForID3.CardId == "6002" || cardForID3.CardId == "6003")
					{
						if (m_SelectData.m_strIDs[0] != userID)
						{
							if (cardForID2.Star == cardForID3.Star)
							{
								return true;
							}
							return false;
						}
					}
					if (m_SelectData.m_strIDs[0] != userID && cardForID2.CardId == cardForID3.CardId)
					{
						return true;
					}
				}
			}
		}
		else
		{
			// Wash mode applies the same id and star rules, without the evolution, level and
			// star-cap checks on the material.
			UserCardInfo userCardInfo3 = UserData.Instance.Cards.GetUserCardInfo(m_SelectData.m_strIDs[0]);
			if (userCardInfo3 != null)
			{
				CardData cardForID4 = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo3.CardId);
				CardData cardForID5 = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);
				if (cardForID4 != null && cardForID5 != null)
				{
					if (cardForID4.Race == "5")
					{
						if (cardForID5.CardId == "6001" || cardForID5.CardId == "6002" || cardForID5.CardId == "6003")
						{
							return false;
						}
						if (cardForID5.CardId == "6004" && m_SelectData.m_strIDs[0] != userID)
						{
							if (cardForID4.Star == cardForID5.Star)
							{
								return true;
							}
							return false;
						}
						if (m_SelectData.m_strIDs[0] != userID && cardForID4.CardId == cardForID5.CardId)
						{
							return true;
						}
					}
					if (cardForID5.CardId == "6001" || cardForID5.CardId == "6002" || cardForID5.CardId == "6003")
					{
						if (m_SelectData.m_strIDs[0] != userID)
						{
							if (cardForID4.Star == cardForID5.Star)
							{
								return true;
							}
							return false;
						}
					}
					if (cardForID4.CardId == cardForID5.CardId && m_SelectData.m_strIDs[0] != userID)
					{
						return true;
					}
				}
			}
		}
		return false;
	}
}
