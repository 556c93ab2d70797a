/*
 * A small award tile showing a card's or rune's star count and head image, which is loaded
 * asynchronously. Init handles cards and stores the card data so a click opens its details.
 * InitRunes does not set mCardInfo, so on a rune tile a click opens details only if an earlier
 * Init stored a card. IDs with no data leave the tile unchanged. Both init methods hide the chip
 * overlay, so SetChip must come after them.
 */
using UnityEngine;

public class SmallCardAward : MonoBehaviour
{
    public GameObject m_objCardHead;
    public GameObject m_objCardHeadMsg;
    public UITexture m_uitexCardTex;
    public StarNumManager m_StarNumManager;
    public UITexture m_texChip;

    private string m_strID;

    public CardData mCardInfo;

    public void Init(string id)
    {
        CardData cardInfo = Singleton<CardDataBase>.Instance.GetCardForID(id);
        if (cardInfo == null)
            return;
        mCardInfo = cardInfo;
        m_StarNumManager.setStarNum(cardInfo.Star);
        m_StarNumManager.gameObject.SetActive(true);

        ResourceSystem.LoadAsync(Common.GetCardHeadPath(cardInfo.CardId), (texture) =>
            {
                m_uitexCardTex.mainTexture = texture as Texture;
                m_uitexCardTex.gameObject.SetActive(true); 
                // The texture is assigned and shown even when loading returned null; that case
                // only logs a warning with the path.
                if (texture == null)
                    DebugLog.LogWarning("lost res---: " + Common.GetCardHeadPath(cardInfo.CardId));
            });

        m_texChip.gameObject.SetActive(false);
    }

    public void SetChip()
    {
        m_texChip.gameObject.SetActive(true);
    }

    public void InitRunes(string id)
    {
        RuneData runeInfo = Singleton<RuneDataBase>.Instance.GetRuneForID(id);
        if (runeInfo == null)
            return;
        m_StarNumManager.setStarNum(runeInfo.Star);
        m_StarNumManager.gameObject.SetActive(true);
        ResourceSystem.LoadAsync(Common.GetRuneIconPath(runeInfo.RuneId), (texture) =>
        {
            m_uitexCardTex.mainTexture = texture as Texture;
            m_uitexCardTex.gameObject.SetActive(true); 
        });

        m_texChip.gameObject.SetActive(false);
    }

    #region Button Callback
    private void OnClickCard()
    {
        if (mCardInfo != null)
            TiptopCardRuneDetails.ShowBaseCard(mCardInfo.CardId);
    }
    #endregion
}
