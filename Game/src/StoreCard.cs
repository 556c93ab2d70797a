/*
 * Shows one card in the store. SetCardID looks the id up in CardDataBase, fills the name, attack,
 * first HP value and race label, and creates a head-style CardObject under m_transCardParent on
 * first use, reusing it on later calls. OnClickCard opens the detail view using the id and
 * fragment flag stored by SetCardID.
 */
using UnityEngine;

public class StoreCard : MonoBehaviour {

	public UILabel m_labelName;

    string m_strID = null;
    
    public UnityEngine.Transform m_transCardParent;

    public StringIDLabel m_labelRace;
    public UILabel m_labelAtk;
    public UILabel m_labelHp;
    public StringIDLabel m_labelTxt1;
    
    CardObject m_cardObj;

    bool m_isFrag = false;
    
    void Awake() {
        m_labelTxt1.stringID = "种族:";
    }

    public void SetCardID( string id )
    {
        SetCardID(id,false);
    }
    /// <summary>
    /// With isFrag set, the name gets the localized "chip" suffix and the card object is marked as
    /// a fragment.
    /// </summary>
    public void SetCardID(string id,bool isFrag)
    {
        m_strID = id;
        CardData cd = Singleton<CardDataBase>.Instance.GetCardForID( id );
        // An unknown id returns here after m_strID has already been set, so the labels and card
        // object keep their earlier content.
        if ( null == cd )
        {
            return;
		}
        if (isFrag)
        {
            m_labelName.text = cd.CardName + LanguageSystem.Instance.IDTable.GetUIString("chip");
		}
        else
        {
        	m_labelName.text = cd.CardName;
        }
	
        m_labelAtk.text = cd.Attack.ToString();
        // Only the first entry of HpArray is shown.
        m_labelHp.text = cd.HpArray[0].ToString();
        string txt = "kindom";
        // Race codes map to label string ids. "98" and "99" both give "items", and any unlisted
        // code keeps the "kindom" default.
        switch ( cd.Race )
        {
        case "1": txt = "kindom"; break;
        case "2": txt = "senlin"; break;
        case "3": txt = "manghuan"; break;
        case "4": txt = "hell"; break;
        case "5": txt = "mozu"; break;
        case "98":
        case "99":
            txt = "items";
            break;
        }
        m_labelRace.stringID = txt;

        m_isFrag = isFrag;
        // The CardObject is created once, and its own UIPanel is destroyed so its widgets fall
        // under a panel higher up. Later calls only re-Init it.
        if ( !m_cardObj )
        {
            m_cardObj = CardObject.Create( CardObject.Type.Head, m_transCardParent );
            Destroy( m_cardObj.GetComponent<UIPanel>() );
        }
        m_cardObj.Init( cd );
        m_cardObj.isFragment = isFrag;
        m_cardObj.showWait = false;
    }
    void OnClickCard()
    {
        var info = TiptopCardRuneDetails.ShowBaseCard( m_strID );
        info.isFragment = m_isFrag;
    }
}
