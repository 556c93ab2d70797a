/*
 * Renders one exchange award row from a JSON entry and reports clicks to the
 * ExchangeAwardInterface given to Init. Init fills in the token cost and an optional
 * remaining-count hint. Based on the entry's type field, it also shows a card, a rune or a coin
 * reward with its icon, title and description. The parent selects a row through OnClickItem,
 * switches its background with Active and Cancel, and reads the stored entry back through GetID,
 * Gettype and GoldNum. Update keeps the click colliders sized to the row every frame.
 */
using UnityEngine;

public class TokenAwardPrefab : MonoBehaviour
{
    public BoxCollider m_boxColliderBig;

    public StringIDLabel m_strlabelContent;

    public UISprite m_uiSpriteBackground;

    public StringIDLabel m_strlabelTitle;

    public StringIDLabel m_strlabelHint;

    public UILabel m_labelTokens;

    public UISprite m_sprite;

    public UITexture m_Tex;

    public BoxCollider m_boxCollider;

    public float m_fStart;

    private ExchangeAwardInterface m_ParentScript;

    private LitJson.JsonData m_JsData;

    public void Init(ExchangeAwardInterface script, LitJson.JsonData data)
    {
        this.m_ParentScript = script;
        this.m_JsData = data;
        this.m_labelTokens.text = data["token"].ToString();
        this.m_strlabelHint.gameObject.SetActive(false);
        // The hint shows for any string leftnum or any int other than -1; an int of -1 leaves it
        // hidden.
        if ((data["leftnum"].IsInt && (int)data["leftnum"] != -1) || data["leftnum"].IsString)
        {
            string[] formatValues = new string[]
            {
                data["leftnum"].ToString()
            };
            // The stringID is used only to format the count and is then cleared. The final text is
            // the arcade_today string followed by that count, wrapped in NGUI's [ff0000]...[-] red
            // color markup.
            this.m_strlabelHint.stringID = "arcade_left";
            this.m_strlabelHint.Format(formatValues);
            this.m_strlabelHint.gameObject.SetActive(true);
            string text = "[ff0000]" + this.m_strlabelHint.text + "[-]";
            this.m_strlabelHint.text = LanguageSystem.Instance.IDTable.GetUIString("arcade_today") + text;
            this.m_strlabelHint.stringID = string.Empty;
            this.m_strlabelHint.gameObject.SetActive(true);
        }
        // Type is compared as a string; entries whose type is not "1", "2" or "3" get only the
        // token and hint labels set.
        if (data["type"].ToString() == "1")
        {
            this.m_sprite.gameObject.SetActive(false);
            this.m_Tex.gameObject.SetActive(true);
            // The icon is set in the callback once loading completes; the rest of Init does not
            // wait for it.
            ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["tid"].ToString()), delegate(UnityEngine.Object texture)
            {
                this.m_Tex.mainTexture = (texture as Texture);
            });
            CardData cardForID = Singleton<CardDataBase>.Instance.GetCardForID(data["tid"].ToString());
            // Unknown card IDs leave the title and description as they were.
            if (cardForID != null)
            {
                this.m_strlabelTitle.text = cardForID.CardName;
                string starText = LanguageSystem.Instance.IDTable.GetUIString("startLv_" + cardForID.Star.ToString());
                string raceText = string.Empty;
                // Race must parse as an int or this throws; values outside 1 to 5 leave the race
                // text empty. For star 3 and race 2, the text is the startLv_3 string, then the
                // senlin string, then the Award_4 string.
                switch (int.Parse(cardForID.Race))
                {
                    case 1:
                        raceText = LanguageSystem.Instance.IDTable.GetUIString("kindom");
                        break;
                    case 2:
                        raceText = LanguageSystem.Instance.IDTable.GetUIString("senlin");
                        break;
                    case 3:
                        raceText = LanguageSystem.Instance.IDTable.GetUIString("manghuan");
                        break;
                    case 4:
                        raceText = LanguageSystem.Instance.IDTable.GetUIString("hell");
                        break;
                    case 5:
                        raceText = LanguageSystem.Instance.IDTable.GetUIString("mozu");
                        break;
                }
                this.m_strlabelContent.text = starText + raceText + LanguageSystem.Instance.IDTable.GetUIString("Award_4");
            }
        }
        else if (data["type"].ToString() == "2")
        {
            this.m_sprite.gameObject.SetActive(false);
            this.m_Tex.gameObject.SetActive(true);
            ResourceSystem.LoadAsync(Common.GetRuneImgPath(data["tid"].ToString()), delegate(UnityEngine.Object texture)
            {
                this.m_Tex.mainTexture = (texture as Texture);
            });
            RuneData runeForID = Singleton<RuneDataBase>.Instance.GetRuneForID(data["tid"].ToString());
            if (runeForID != null)
            {
                this.m_strlabelTitle.text = runeForID.RuneName;
                string starText = LanguageSystem.Instance.IDTable.GetUIString("startLv_" + runeForID.Star.ToString());
                string elementText = string.Empty;
                // Property follows the same pattern with four values: unmatched values give an
                // empty element text, and a non-numeric one throws.
                switch (int.Parse(runeForID.Property))
                {
                    case 1:
                        elementText = LanguageSystem.Instance.IDTable.GetUIString("g_grop");
                        break;
                    case 2:
                        elementText = LanguageSystem.Instance.IDTable.GetUIString("w_grop");
                        break;
                    case 3:
                        elementText = LanguageSystem.Instance.IDTable.GetUIString("wi_grop");
                        break;
                    case 4:
                        elementText = LanguageSystem.Instance.IDTable.GetUIString("f_grop");
                        break;
                }
                this.m_strlabelContent.text = starText + elementText + LanguageSystem.Instance.IDTable.GetUIString("Award_5");
            }
        }
        else if (data["type"].ToString() == "3")
        {
            // Coin rewards use the sprite instead of the texture, and the description is num
            // followed by the Award_1 string.
            this.m_sprite.gameObject.SetActive(true);
            this.m_Tex.gameObject.SetActive(false);
            this.m_sprite.spriteName = "icon_coin_1";
            this.m_strlabelTitle.text = LanguageSystem.Instance.IDTable.GetUIString("Award_1");
            this.m_strlabelContent.text = string.Concat(new string[]
            {
                data["num"].ToString(),
                LanguageSystem.Instance.IDTable.GetUIString("Award_1")
            });
        }
    }

    private void Update()
    {
        // Centering at half the width makes the collider start at the local origin and extend to
        // the right. The big collider follows the background's scale with 40 extra in height; for
        // example, a 300 by 80 background gives a 300 by 120 collider centered at x 150.
        this.m_boxCollider.center = new Vector3(this.m_boxCollider.size.x / 2f, 0f, -1f);
        this.m_boxColliderBig.center = new Vector3(this.m_uiSpriteBackground.gameObject.transform.localScale.x / 2f, 0f, 0f);
        this.m_boxColliderBig.size = new Vector3(this.m_uiSpriteBackground.gameObject.transform.localScale.x, this.m_uiSpriteBackground.gameObject.transform.localScale.y + 40f, 1f);
    }

    public void Cancel()
    {
        // Switches the background to the black sprite, the counterpart of the blue one set by
        // Active.
        this.m_uiSpriteBackground.spriteName = "black";
    }

    public void Active()
    {
        this.m_uiSpriteBackground.spriteName = "blue";
    }

    public string GetID()
    {
        // Before Init there is no entry, so the getters return empty or zero.
        if (this.m_JsData == null)
        {
            return string.Empty;
        }
        return this.m_JsData["id"].ToString();
    }

    public string Gettype()
    {
        if (this.m_JsData == null)
        {
            return string.Empty;
        }
        return this.m_JsData["type"].ToString();
    }

    public int GoldNum()
    {
        if (this.m_JsData == null)
        {
            return 0;
        }
        // int.Parse throws if num is missing or not an integer string.
        return int.Parse(this.m_JsData["num"].ToString());
    }

    private void OnClickItem()
    {
        this.m_ParentScript.Select(this);
    }

    private void OnClickTex()
    {
        // Only card and rune entries open a details popup; coin entries ignore texture clicks.
        if (this.m_JsData["type"].ToString() == "1")
        {
            TiptopCardRuneDetails.ShowBaseCard(this.m_JsData["tid"].ToString(), null);
        }
        else if (this.m_JsData["type"].ToString() == "2")
        {
            TiptopCardRuneDetails.ShowBaseRune(this.m_JsData["tid"].ToString(), null);
        }
    }
}
