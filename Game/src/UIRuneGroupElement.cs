/*
 * One rune slot in a group display, which is either locked, empty or holding a rune shown as a
 * head icon. setRuneID fills or clears the slot, unlocking it first, and creates the icon object
 * once and reuses it afterwards. Clicking a filled slot opens the rune details with a
 * deck-configure button that sends OnGUIShowRunesSet up the hierarchy.
 */
using UnityEngine;

public class UIRuneGroupElement : MonoBehaviour {	
	public Transform m_transParent;
	public GameObject m_objLock;
	public GameObject m_objLockFrame;
	public GameObject m_objNormalFrame;
	public StringIDLabel m_labelNextLevel;
	
	public string runeId { get; protected set; }
	public int Pos { get; set; }
	public bool isEquiped { 
		get {
			return !string.IsNullOrEmpty(runeId);
		}
	}
	public bool isLock { get; protected set; }


    RuneObject runeObject;

    /// <summary>
    /// Starts with the lock shown and the lock frame greyed until setLock is called.
    /// </summary>
    void Awake()
	{
		m_objLock.SetActive(true);
		Common.setGrayColor(m_objLockFrame, true);
	}

	/// <summary>
	/// Any lock change also clears the held id and hides the icon and the next-level hint, so
	/// locking or unlocking always leaves the slot empty.
	/// </summary>
	public void setLock(bool bLock)
	{
		isLock = bLock;
		m_objLock.SetActive(isLock);
		m_objNormalFrame.SetActive(!isLock);
		m_labelNextLevel.gameObject.SetActive(false);

        if (runeObject)
            runeObject.gameObject.SetActive(false);

        runeId = null;
	}

	/// <summary>
	/// Shows the level at which this slot opens; the next setLock hides it again.
	/// </summary>
	public void SetNextLevel(int level)
	{
		m_labelNextLevel.gameObject.SetActive(true);
		m_labelNextLevel.Format(new string[]{ level.ToString() });
	}

	public void setRuneID(string id)
	{
		if (isLock)
			setLock(false);
		
		if (string.IsNullOrEmpty(id))
		{
			runeId = null;
			return ;
		}
		
		runeId = id;
		// Looks the rune up in the card-group data and logs an error when it is not found.
		UserRuneInfo userRuneInfo =  UserData.Instance.CardGroup.GetUserRuneInfo(runeId.ToString());
        if(userRuneInfo == null)
        {
            DebugLog.LogError("userruneInfo == null---: " + runeId.ToString());
        }
        if(!runeObject)
            runeObject = RuneObject.Create(RuneObject.Type.Head, m_transParent);

        runeObject.gameObject.SetActive(true);
        runeObject.Init(userRuneInfo);
    }

	
	/// <summary>
	/// Only a filled slot responds, and the guide receives ClickRune before the popup opens.
	/// </summary>
	void OnClick()
    {
		if (!string.IsNullOrEmpty (runeId))
        {
            Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.ClickRune);

            TiptopCardRuneDetails.ShowUserRune(runeId, TiptopCardRuneDetails.ButtonType.ConfigureDeck, TiptopCardRuneDetails.ButtonType.None, delegate(TiptopCardRuneDetails.ButtonType btn) {
                if (btn == TiptopCardRuneDetails.ButtonType.ConfigureDeck) {
                    SendMessageUpwards("OnGUIShowRunesSet");
                }
            });
        }
	}
}
