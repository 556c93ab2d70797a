/*
 * Result screen after fragment composition: OnLoad hides every result slot, and Init reveals one
 * slot per returned chip entry and toggles a perfect indicator.
 */
using UnityEngine;
using LitJson;

public class FragResult : UILayer
{
    public UISprite m_perfectNum;
    public FragResultCard[] m_FragResultCards;
    protected override void OnLoad(UISystem.Navigation op)
    {
        for (int i = 0; i < m_FragResultCards.Length; i++)
        {
            m_FragResultCards[i].gameObject.SetActive(false);
        }
    }
    
    public void Init(JsonData resultData)
    {
        if (resultData == null)
            return;
        DebugLog.Log(resultData.ToJson());
        // Shows the smaller of the slot count and the entry count, so extra entries are dropped; 4
        // slots and 6 entries shows 4.
        int shownCount = m_FragResultCards.Length > resultData["data"].Count ? resultData["data"].Count : m_FragResultCards.Length;
        for (int i = 0; i < shownCount; i++)
        {
            m_FragResultCards[i].Init(resultData["data"][i]["ChipId"].ToString(),
                resultData["data"][i]["ChipNum"].ToString());
        }
        // The indicator's parent object is toggled, and a missing perfect key counts as false.
        if (resultData.Contains("perfect") && (bool)resultData["perfect"])
        {
            m_perfectNum.transform.parent.gameObject.SetActive(true);
            m_perfectNum.spriteName = "4";
        }
        else
        {
            m_perfectNum.transform.parent.gameObject.SetActive(false);
        }
    }

    void OnBackButton()
    {
        UISystem.Instance.Backward(gameObject);
    }
    
}
