/*
 * Fills a popup for a link string of the form "skill:id", "keyword:key" or "card:id", rendering
 * its description through NGUIHTML after setting HTMLEngine's global defaults. Card descriptions
 * are built as HTML links to each of the card's skills, and HTMLLinkNotifier turns a click on such
 * a link into a new popup that replaces the current one.
 */
using UnityEngine;

	public class CardRuneDetailsKeywordPopup : UIMessageBox
	{
		public UILabel label_title;
		public NGUIHTML html_desc;

		public StringIDLabel label_star;
		public StringIDLabel label_race;
		public UILabel label_atk;
		public UILabel label_hp;
		public UILabel label_cost;
		public UILabel label_wait;
		

		/// <summary>
		/// Prefixes are tested in the order skill, keyword, card; text matching none leaves the
		/// popup unfilled.
		/// </summary>
		public void Init(string linkText)
		{
			if (linkText.StartsWith("skill"))
			{
				InitSkill(linkText);
			}
			else if (linkText.StartsWith("keyword"))
			{
				InitKeyword(linkText);
			}
			else if (linkText.StartsWith("card"))
			{
				InitCard(linkText);
			}
		}

		void InitKeyword(string linkText)
		{
			// Replace removes every occurrence of the prefix, not only the leading one. An unknown
			// key still shows the key as the title, but no description.
			string key = linkText.Replace("keyword:", string.Empty);
			SkillKeywordDatabase.Keyword keyword = SkillKeywordDatabase.Instance.GetKeyword(key);
			if (keyword == null)
			{
				label_title.text = key;
				return;
			}

			label_title.text = keyword.title;
			// These are static engine settings, so they also apply to any HTML processed
			// afterwards elsewhere.
			HTMLEngine.HtEngine.DefaultFontFace = "Font_common";
			HTMLEngine.HtEngine.DefaultFontSize = 24;
			HTMLEngine.HtEngine.LinkHoverColor = HTMLEngine.HtEngine.DefaultLinkColor;

			html_desc.html = keyword.desc;
			html_desc.Process();
			html_desc.gameObject.AddComponent<HTMLLinkNotifier>();
		}

		void InitSkill(string linkText)
		{
			string skillID = linkText.Replace("skill:", string.Empty);
			SkillData skill = SkillDataBase.Instance.GetSkillData(skillID);
			if (skill == null)
			{
				label_title.text = "????";
				return;
			}

			label_title.text = skill.Name;
			HTMLEngine.HtEngine.DefaultFontFace = "Font_common";
			HTMLEngine.HtEngine.DefaultFontSize = 24;
			HTMLEngine.HtEngine.LinkHoverColor = HTMLEngine.HtEngine.DefaultLinkColor;

			html_desc.html = skill.DescNew;
			html_desc.Process();
			html_desc.gameObject.AddComponent<HTMLLinkNotifier>();
		}

		void InitCard(string linkText)
		{
			string cardID = linkText.Replace("card:", string.Empty);
			CardData card = CardDataBase.Instance.GetCardForID(cardID);
			if (card == null)
			{
				label_title.text = "????";
				return;
			}

			label_title.text = card.CardName;
			// Star 3 produces the string ID "startLv_3". Attack and HP are taken from the first
			// entry of each per-level array.
			label_star.stringID = "startLv_" + card.Star;
			label_race.stringID = CardDataBase.GetCardRaceStringId(card.Race);
			label_atk.text = card.AttackArray[0].ToString();
			label_hp.text = card.HpArray[0].ToString();
			label_cost.text = card.Cost.ToString();
			label_wait.text = card.Wait.ToString();

			string desc = string.Empty;
			desc += AddSkill(card.Skill);
			desc += AddSkill(card.LockSkill1);
			desc += AddSkill(card.LockSkill2);

			HTMLEngine.HtEngine.DefaultFontFace = "Font_common";
			HTMLEngine.HtEngine.DefaultFontSize = 24;
			HTMLEngine.HtEngine.LinkHoverColor = HTMLEngine.HtEngine.DefaultLinkColor;

			html_desc.html = desc;
			html_desc.Process();
			html_desc.gameObject.AddComponent<HTMLLinkNotifier>();
		}

		/// <summary>
		/// Splits an underscore-joined ID list into underlined skill links separated by
		/// non-breaking spaces. For example, "101_102" gives two anchors with href "skill:101" and
		/// "skill:102", each labelled with the skill name, or "????" if the skill is not found.
		/// </summary>
		string AddSkill(string skills)
		{
			string desc = string.Empty;
			string[] ids = skills.Split('_');
			for (int i = 0; i < ids.Length; i++)
			{
				desc += "<a href=\"skill:" + ids[i] + "\"><u>";
				SkillData skill = SkillDataBase.Instance.GetSkillData(ids[i]);
				if (skill == null)
				{
					desc += "????";
				}
				else
				{
					desc += skill.Name;
				}
				desc += "</u></a>&nbsp;";
			}

			return desc;
		}

		void OnClick()
		{
			Cancel();
		}
	}

    public class HTMLLinkNotifier : MonoBehaviour
	{
        /// <summary>
        /// Any open keyword popup is cancelled before the new one is created, so only one is shown
        /// at a time.
        /// </summary>
        void onLinkClicked(GameObject sender)
		{
			CardRuneDetailsKeywordPopup popup = UISystem.Instance.FindMessageBox<CardRuneDetailsKeywordPopup>();
			if (popup != null)
			{
				popup.Cancel();
			}

            NGUILinkText link_text = sender.GetComponent<NGUILinkText>();
			string path = "GUI/CardRuneObject/CardRuneDetailsKeywordPopup";
			// Card links open the card prefab and every other link opens the keyword prefab; both
			// are filled by the same Init using the clicked link text.
			if (link_text.linkText.StartsWith("card"))
			{
				path = "GUI/CardRuneObject/CardRuneDetailsCardPopup";
			}

			UISystem.Instance.CreateMessageBox(path, UILayer.ZOrder.Layer_MessageBox_Medium, delegate(UIMessageBox layer)
			{
				popup = layer as CardRuneDetailsKeywordPopup;
				popup.Init(link_text.linkText);
			});
		}
    }
