/*
 * Shows one award icon chosen by a type string and a value. Types 1 to 3 set a sprite, 4 and 7
 * create a card head, 5 a rune head, and 10 loads an item texture whose path is built from the
 * value. ShowFlag and SetAnimation both reveal the flag object, and SetAnimation also enables its
 * TweenScale.
 */
using UnityEngine;

public class CommonAward : MonoBehaviour
{
    public GameObject m_objFlag;
    public UISprite m_objGoods;
    public GameObject m_objProp;
    public UITexture m_texItem;

    private bool m_bAnimation = false;
    private Vector3 m_Vec3FlagScale;
    private float m_fScale = 1.5f;

    public void Init(string type, string v)
    {
        // Returns early only when both are null; a type that matches no branch falls through and
        // changes nothing.
        if (type == null && v == null)
            return;
        if (type == "1")
        {
            m_objGoods.spriteName = "icon_coin_1";
            m_objGoods.gameObject.SetActive(true);
        }
        else if (type == "2")
        {
            m_objGoods.spriteName = "icon_dimond_2";
            m_objGoods.gameObject.SetActive(true);
        }
        else if (type == "3")
        {
            m_objGoods.spriteName = "icon_piece_1";
            m_objGoods.gameObject.SetActive(true);
        }
        else if (type == "4")
        {
            CardObject cardObject = CardObject.Create(CardObject.Type.Head, this.transform);
            // The head is placed as a child of this award at 0.95 scale with a local z of -1.
            cardObject.transform.parent = this.gameObject.transform;
            cardObject.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
            cardObject.transform.localPosition = new Vector3(0, 0, -1);
            cardObject.Init(Singleton<CardDataBase>.Instance.GetCardForID(v));
            cardObject.showWait = false;
        }
        else if (type == "5")
        {
            RuneObject runeObject = RuneObject.Create(RuneObject.Type.Head, this.transform);
            runeObject.transform.parent = this.gameObject.transform;
            runeObject.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
            runeObject.transform.localPosition = new Vector3(0, 0, -1);
            runeObject.Init(Singleton<RuneDataBase>.Instance.GetRuneForID(v));
        }
        else if (type == "7")
        {
            CardObject cardObject = CardObject.Create(CardObject.Type.Head, this.transform);
            cardObject.transform.parent = this.gameObject.transform;
            cardObject.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
            cardObject.transform.localPosition = new Vector3(0, 0, -1);
            cardObject.Init(Singleton<CardDataBase>.Instance.GetCardForID(v));
            cardObject.showWait = false;
            // Same card head as type 4, marked as a fragment.
            cardObject.isFragment = true;
        }
        else if (type == "10")
        {
            // Here v is used directly in the path, so v "12" loads "Imgs/props/ICON12"; the
            // texture is set in the callback after m_objProp is already shown.
            ResourceSystem.LoadAsync("Imgs/props/ICON" + v, delegate(Object asset)
            {
                m_texItem.mainTexture = asset as Texture;
            });
            m_objProp.SetActive(true);
        }
    }

    public void ShowFlag()
    {
        m_objFlag.SetActive(true);
    }

    public void SetAnimation()
    {
        m_objFlag.SetActive(true); 
        // Enabling the TweenScale starts it; m_objFlag must carry one, or GetComponent returns
        // null and this line throws.
        m_objFlag.GetComponent<TweenScale>().enabled = true;
    }
}
