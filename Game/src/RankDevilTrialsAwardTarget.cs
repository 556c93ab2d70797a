/*
 * Displays one rank-award tier: the rank range, plus an icon and a count for the reward chosen by
 * the entry's type. Init resets the card ID, icon scale, detail name, count prefix and cover
 * before the type switch, so values from an earlier call do not linger. Update resizes the
 * colliders every frame to follow the background sprite's scale. OnClickTex acts only for card and
 * chip rewards, the two types that set m_strID.
 */
using UnityEngine;
using LitJson;
using System;

    public class RankDevilTrialsAwardTarget : MonoBehaviour
    {
        public BoxCollider m_objBigCollider;
        public BoxCollider m_objSmallCollider;
        public UISprite m_objBackground;

        public UILabel m_labelRankNum;

        private JsonData m_JsData;

        public UISprite m_sprHeaderPic;
        public UITexture m_texHeaderPic;

        public UILabel m_labelCoin;
        public StringIDLabel m_strlabelType;
        public UILabel m_lblAwardDetailName;
        public UITexture m_texHeadCover;
        public UILabel m_lblAwardCount;
        /// <summary>
        /// Set only for types 4 and 7; it stays null for every other type, so clicks on those rows
        /// do nothing.
        /// </summary>
        private string m_strID;
        /// <summary>
        /// True for type 7, so the detail popup shows the card as a fragment.
        /// </summary>
        private bool m_bIsChip;

        public void Init(LitJson.JsonData data)
        {
            m_strID = null;
            // The scale is restored on every call because type 11 calls MakePixelPerfect, which
            // changes it.
            m_texHeaderPic.transform.localScale = new Vector3(98, 98, 1); //default size
            // A single-rank tier shows one number and a range shows start~end. For example, start
            // 4 and end 10 give 4~10, while 3 and 3 give 3.
            if (data["range"]["start"].ToString().Equals(data["range"]["end"].ToString()))
            {
                m_labelRankNum.text = data["range"]["start"].ToString();
            }
            else
            {
                m_labelRankNum.text = data["range"]["start"].ToString() + "~" + data["range"]["end"].ToString();
            }
            m_JsData = data;

            m_lblAwardDetailName.text = string.Empty;
            // Types 1 to 4 append to this prefix; types 7, 10 and 11 overwrite it with the same
            // prefix.
            m_lblAwardCount.text = "x ";
            m_texHeadCover.gameObject.SetActive(false);

            // A type not listed here leaves the icons and the type label as they were; only the
            // rank, detail name, count prefix and cover are reset.
            switch (int.Parse(data["type"].ToString()))
            {
                // Types 1 to 3 use an atlas sprite, hide the texture, and read the amount from
                // value.
                case 1:
                    m_sprHeaderPic.gameObject.SetActive(true);
                    m_sprHeaderPic.spriteName = "icon_coin_1";
                    m_texHeaderPic.gameObject.SetActive(false);
                    m_lblAwardCount.text += data["value"].ToString();
                    m_strlabelType.stringID = "Award_1";
                    break;
                case 2:
                    m_sprHeaderPic.gameObject.SetActive(true);
                    m_sprHeaderPic.spriteName = "icon_dimond_2";
                    m_texHeaderPic.gameObject.SetActive(false);
                    m_lblAwardCount.text += data["value"].ToString();
                    m_strlabelType.stringID = "Award_2";
                    break;
                case 3:
                    m_sprHeaderPic.gameObject.SetActive(true);
                    m_sprHeaderPic.spriteName = "icon_piece_1";
                    m_texHeaderPic.gameObject.SetActive(false);
                    m_lblAwardCount.text += data["value"].ToString();
                    m_strlabelType.stringID = "Award_3";
                    break;
                case 4:
                    // Types 4 and 7 read the count from num rather than value, and look up the
                    // card to show its name.
                    m_strID = data["id"].ToString();
                    m_bIsChip = false;
                    ResourceSystem.LoadAsync(Common.GetCardHeadPath(m_strID), asset =>
                    {
                        m_texHeaderPic.mainTexture = asset as Texture;
                    });
                    m_sprHeaderPic.gameObject.SetActive(false);
                    // An unknown card blanks both the name and the type label instead of leaving
                    // older text in place.
                    CardData card = Singleton<CardDataBase>.Instance.GetCardForID(m_strID);
                    if (card != null)
                    {
                        m_lblAwardDetailName.text = card.CardName;
                        m_strlabelType.stringID = "Award_4";
                    }
                    else
                    {
                        m_lblAwardDetailName.text = string.Empty;
                        m_strlabelType.text = string.Empty;
                    }
                    m_lblAwardCount.text += data["num"].ToString();
                    m_texHeaderPic.gameObject.SetActive(true);
                    break;
                case 7:
                    m_strID = data["id"].ToString();
                    m_bIsChip = true;
                    ResourceSystem.LoadAsync(Common.GetCardHeadPath(m_strID), asset =>
                    {
                        m_texHeaderPic.mainTexture = asset as Texture;
                    });
                    m_sprHeaderPic.gameObject.SetActive(false);
                    m_texHeadCover.gameObject.SetActive(true);
                    CardData chipCard = Singleton<CardDataBase>.Instance.GetCardForID(m_strID);
                    if (chipCard != null)
                    {
                        m_lblAwardDetailName.text = chipCard.CardName;
                        m_strlabelType.stringID = "chip";
                    }
                    else
                    {
                        m_lblAwardDetailName.text = string.Empty;
                        m_strlabelType.text = string.Empty;
                    }
                    m_lblAwardCount.text = "x " + data["num"].ToString();
                    m_texHeaderPic.gameObject.SetActive(true);
                    break;
                // Type 10 builds both the icon path and the label string ID from id. For example,
                // id 5 gives ICON5 and ui_devilTrials_material5.
                case 10:
                    ResourceSystem.LoadAsync("Imgs/props/ICON" + data["id"].ToString(), asset =>
                    {
                        m_texHeaderPic.mainTexture = asset as Texture;
                    });

                    m_texHeaderPic.gameObject.SetActive(true);
                    m_sprHeaderPic.gameObject.SetActive(false);
                    m_texHeadCover.gameObject.SetActive(false);
                    m_lblAwardCount.text = "x " + data["num"].ToString();
                    m_strlabelType.stringID = "ui_devilTrials_material" + data["id"].ToString();
                    break;
                case 11:
                    // The texture is made pixel-perfect only after it loads, which is why Init
                    // restores the 98 by 98 scale each time.
                    ResourceSystem.LoadAsync("UIAtlas/devilTrials/shilianzhizheng_60", asset =>
                    {
                        m_texHeaderPic.mainTexture = asset as Texture;
                        m_texHeaderPic.MakePixelPerfect();
                    });

                    m_texHeaderPic.gameObject.SetActive(true);
                    m_texHeadCover.gameObject.SetActive(false);
                    m_sprHeaderPic.gameObject.SetActive(false);
                    m_lblAwardCount.text = "x " + data["value"].ToString();
                    m_strlabelType.stringID = "ui_devilTrials_award_11";
                    break;
            }
        }

        void Update()
        {
            // The big collider matches the background's width and is 20 taller, centred at half
            // the width and 10 up, so it spans from x 0 to the full width. For example, a 300 by
            // 80 background gives a 300 by 100 box centred at (150, 10). The small collider's
            // center is likewise set to half its width, so its box also starts at x 0.
            m_objBigCollider.size = new Vector3(m_objBackground.transform.localScale.x, m_objBackground.transform.localScale.y + 20f, m_objBigCollider.size.z);
            m_objBigCollider.center = new Vector3(m_objBackground.transform.localScale.x / 2, 10f, m_objBigCollider.center.z);
            m_objSmallCollider.center = new Vector3(m_objSmallCollider.size.x / 2, m_objSmallCollider.center.y, m_objSmallCollider.center.z);
        }

        void OnClickTex()
        {
            // Returns when no card ID was set, so rows of other types ignore clicks.
            if (string.IsNullOrEmpty(m_strID))
            {
                return;
            }
            // Chip rewards open the same card detail, flagged as a fragment.
            var tipCard = TiptopCardRuneDetails.ShowBaseCard(m_strID, null);
            tipCard.isFragment = m_bIsChip;
        }
    }
