/*
 * Fills one award record row from a JSON entry: a title from its Type field, and a value text plus
 * icon from its AwardType and AwardValue fields. Titles come from the language table.
 * Currency-like awards use a header sprite, while card, rune and the other item types load a
 * texture asynchronously, and some of them show a star count. Unknown AwardType values leave only
 * the title set.
 */
using UnityEngine;
using System;
using LitJson;

public class AwardPrefab : MonoBehaviour {

    public UITexture m_uitexCardTex;
    public UISprite m_uiHeaderSprite;
    public StarNumManager m_StarNumManager;
    public UITexture m_texChip;
    public UILabel m_LabelName;
    public UILabel m_LabelValue;

    public void Init(JsonData data)
    {
        if (m_LabelName == null)
        {
            m_LabelName = new UILabel();
        }
        if (m_LabelValue == null)
        {
            m_LabelValue = new UILabel();
        }

        // Cleared first so an entry without Type shows no title.
        m_LabelName.text = string.Empty;

        // Title logic runs only when Type exists, but AwardType below is read unconditionally and
        // must be present.
        if (data.Contains("Type"))
        {
            // Types 1, 2, 3 and 6 start the title with month/day (no zero padding) from the Time
            // field, followed by the Award_login text and two spaces.
            if (data["Type"].ToString() == "1" || data["Type"].ToString() == "2" || data["Type"].ToString() == "3" || data["Type"].ToString() == "6")
            {
                DateTime vaildTime = Common.GetTime(data["Time"].ToString());
                m_LabelName.text = vaildTime.Month.ToString() + "/" + vaildTime.Day.ToString() + LanguageSystem.Instance.IDTable.GetUIString("Award_login") + "  ";
            }
            else if (data["Type"].ToString() == "24")
            {
                m_LabelName.text = LanguageSystem.Instance.IDTable.GetUIString("Award_24");
            }
            else if (data["Type"].ToString() == "25")
            {
                m_LabelName.text = LanguageSystem.Instance.IDTable.GetUIString("Award_25");
            }
            else if (data["Type"].ToString() == "26")
            {
                m_LabelName.text = LanguageSystem.Instance.IDTable.GetUIString("Award_26");
            }

            // Every typed entry then appends the Award_type_<Type> string to any prefix above; for
            // example, Type 24 yields the Award_24 text followed by the Award_type_24 text.
            m_LabelName.text += LanguageSystem.Instance.IDTable.GetUIString("Award_type_" + data["Type"].ToString());
            // Types 31, 41 and 42 overwrite the whole title, dropping the appended text.
            if (data["Type"].ToString() == "31")
            {
                m_LabelName.text = LanguageSystem.Instance.IDTable.GetUIString("ui_devilTrials_award_type_31");
            }

            if (data["Type"].ToString() == "41")
            {
                m_LabelName.text = LanguageSystem.Instance.IDTable.GetUIString("Award_type_41");
            }
            if (data["Type"].ToString() == "42")
            {
                m_LabelName.text = LanguageSystem.Instance.IDTable.GetUIString("Award_type_42");
            }
        }

        // AwardType 1, 2, 3 and 6 share one layout: the amount, then the Award_<AwardType> unit
        // text, plus a fixed header sprite per type; for example, value 500 of type 1 reads 500
        // followed by the Award_1 text.
        if (data["AwardType"].ToString() == "1")
        {
            m_LabelValue.text = data["AwardValue"].ToString() + LanguageSystem.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString());
            m_uiHeaderSprite.spriteName = "icon_coin_1";
            m_uiHeaderSprite.gameObject.SetActive(true);
        }
        else if (data["AwardType"].ToString() == "2")
        {
            m_LabelValue.text = data["AwardValue"].ToString() + LanguageSystem.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString());
            m_uiHeaderSprite.spriteName = "icon_dimond_2";
            m_uiHeaderSprite.gameObject.SetActive(true);
        }
        else if (data["AwardType"].ToString() == "3")
        {
            m_LabelValue.text = data["AwardValue"].ToString() + LanguageSystem.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString());
            m_uiHeaderSprite.spriteName = "icon_piece_1";
            m_uiHeaderSprite.gameObject.SetActive(true);
        }
        else if (data["AwardType"].ToString() == "6")
        {
            m_LabelValue.text = data["AwardValue"].ToString() + LanguageSystem.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString());
            m_uiHeaderSprite.spriteName = "button_rect_stimina";
            m_uiHeaderSprite.gameObject.SetActive(true);
        }
        else if (data["AwardType"].ToString() == "4")
        {
            // For cards, AwardValue is a card ID rather than an amount; an unknown ID returns
            // early and leaves the value label as it was.
            CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(data["AwardValue"].ToString());
            if (cardData == null)
            {
                return;
            }
            m_LabelValue.text = LanguageSystem.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString()) + " " + cardData.CardName;

            // The head texture arrives asynchronously, so the texture object is shown before its
            // image is set.
            ResourceSystem.LoadAsync(Common.GetCardHeadPath(cardData.CardId), delegate(UnityEngine.Object asset)
            {
                m_uitexCardTex.mainTexture = asset as Texture;
            });
            m_uitexCardTex.gameObject.SetActive(true);

            m_StarNumManager.setStarNum(cardData.Star);
            m_StarNumManager.gameObject.SetActive(true);
        }
        else if (data["AwardType"].ToString() == "5")
        {
            // Runes mirror the card branch, looking AwardValue up as a rune ID and using the rune
            // image path.
            RuneData runeData = Singleton<RuneDataBase>.Instance.GetRuneForID(data["AwardValue"].ToString());
            if (runeData == null)
            {
                return;
            }
            m_LabelValue.text = LanguageSystem.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString()) + " " + runeData.RuneName;

            ResourceSystem.LoadAsync(Common.GetRuneImgPath(runeData.RuneId), delegate(UnityEngine.Object asset)
            {
                m_uitexCardTex.mainTexture = asset as Texture;
            });
            m_uitexCardTex.gameObject.SetActive(true);
            m_StarNumManager.setStarNum(runeData.Star);
            m_StarNumManager.gameObject.SetActive(true);
        }
        else if (data["AwardType"].ToString() == "7")
        {
            // Type 7 also names a card by ID in AwardValue, but shows its count from AwardAmount
            // and turns on the chip overlay.
            CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(data["AwardValue"].ToString());
            if (cardData == null)
            {
                return;
            }
            m_LabelValue.text = cardData.CardName + " " + LanguageSystem.Instance.IDTable.GetUIString("chip") + " X " + data["AwardAmount"].ToString();

            ResourceSystem.LoadAsync(Common.GetCardHeadPath(cardData.CardId), delegate(UnityEngine.Object asset)
            {
                m_uitexCardTex.mainTexture = asset as Texture;
            });
            m_uitexCardTex.gameObject.SetActive(true);
            m_StarNumManager.setStarNum(cardData.Star);
            m_StarNumManager.gameObject.SetActive(true);
            m_texChip.gameObject.SetActive(true);
        }
        else  if (data["AwardType"].ToString() == "9")
        {
            m_LabelValue.text = data["AwardValue"].ToString() + LanguageSystem.Instance.IDTable.GetUIString("Award_" + data["AwardType"].ToString());
            // Type 9 uses a fixed image path and hides the star row.
            ResourceSystem.LoadAsync("Imgs/powerBattle/stone", delegate(UnityEngine.Object asset)
            {
                m_uitexCardTex.mainTexture = asset as Texture;
            });
            m_uitexCardTex.gameObject.SetActive(true);
            m_StarNumManager.gameObject.SetActive(false);
        }
        else if (data["AwardType"].ToString() == "10")
        {
            // The icon path is built from AwardValue parsed as an int, so a value of 07 loads
            // Imgs/props/ICON7; the same value is also the prop ID, and AwardAmount is the count.
            ResourceSystem.LoadAsync("Imgs/props/ICON" + int.Parse(data["AwardValue"].ToString()), delegate(UnityEngine.Object asset)
            {
                m_uitexCardTex.mainTexture = asset as Texture;
            });
            m_uitexCardTex.gameObject.SetActive(true);
            m_StarNumManager.gameObject.SetActive(false);
            PropData prop = Singleton<PropDataBase>.Instance.GetPropDataForID(data["AwardValue"].ToString());
            m_LabelValue.text = prop.Name + " X " + data["AwardAmount"].ToString();
        }
        else if (data["AwardType"].ToString() == "11")
        {
            ResourceSystem.LoadAsync("UIAtlas/devilTrials/shilianzhizheng_60", delegate(UnityEngine.Object asset)
            {
                m_uitexCardTex.mainTexture = asset as Texture;
                // MakePixelPerfect runs inside the callback because the texture's size is only
                // known once it has loaded.
                m_uitexCardTex.MakePixelPerfect();
            });
            m_uitexCardTex.gameObject.SetActive(true);
            m_StarNumManager.gameObject.SetActive(false);
            // Here AwardValue is the count, not an ID.
            m_LabelValue.text = LanguageSystem.Instance.IDTable.GetUIString("ui_devilTrials_award_11") + " X " + data["AwardValue"].ToString();
        }
    }
}
