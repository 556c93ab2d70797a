/*
 * Shows a single chosen card or rune from the user's collection with name, level, stars and icon,
 * and removes itself when clicked. Whichever of SetCard or SetRune ran last decides which removal
 * message the click sends.
 */
using UnityEngine;
using LitJson;

public class PreyCardRune : MonoBehaviour
{
	public StringIDLabel m_labelName;
	public UILabel m_labelLevel;
	public StarNumManager m_StarNumManager;
	public UITexture m_texIcon;
	private string m_strID;
	private bool m_bIsCard = true;

    void Awake()
    {
        // Removes any UIPanel on this object so it is drawn by its parent's panel.
        UIPanel panel = transform.GetComponent<UIPanel>();
        if (panel != null)
            Destroy(panel);
    }

	public void Init(JsonData id)
	{
		SetCard(id.ToString());
	}

	public void SetCard(string id)
	{
		m_bIsCard = true;
		// An unknown user card leaves the display and m_strID unchanged, yet the click mode is
		// still switched to card.
		UserCardInfo userCard = UserData.Instance.Cards.GetUserCardInfo(id);
		if (userCard != null)
		{
			m_strID = id;
			CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(userCard.CardId);
			m_labelName.text = cardData.CardName;
			m_labelLevel.text = userCard.Level.ToString();
			m_StarNumManager.setStarNum(cardData.Star);
			// The icon arrives asynchronously, so the texture may appear after the labels.
			ResourceSystem.LoadAsync(Common.GetCardHeadPath(userCard.CardId), delegate(Object asset)
			{
				m_texIcon.mainTexture = asset as Texture;
			});
		}
	}

	/// <summary>
	/// Sets the rune.
	/// </summary>
	/// <param name="id">UserRuneInfo id.</param>
	public void SetRune(string id)
	{
        m_bIsCard = false;
        UserRuneInfo userRune = UserData.Instance.Runes.GetUserRuneInfo(id);
        if (userRune != null)
        {
            m_strID = id;
            RuneData runeData = Singleton<RuneDataBase>.Instance.GetRuneForID(userRune.RuneId);
            m_labelName.text = runeData.RuneName;
            m_labelLevel.text = userRune.Level.ToString();
            m_StarNumManager.setStarNum(runeData.Star);
            ResourceSystem.LoadAsync(Common.GetRuneImgPath(userRune.RuneId), delegate(Object asset)
            {
                m_texIcon.mainTexture = asset as Texture;
            });
        }
	}

	void OnClick()
	{
        if (m_bIsCard)
            gameObject.SendMessageUpwards("OnRemoveCard", m_strID);
        else
            gameObject.SendMessageUpwards("OnRemoveRune", m_strID);
        // Ancestors are notified before destruction; detaching drops the object from its parent at
        // once, since Destroy only takes effect at the end of the frame.
        this.transform.parent = null;
        Destroy(this.gameObject);
	}
}
