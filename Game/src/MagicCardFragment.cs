/*
 * Shows the player's card fragments. Loading requests fragment data from the server, fills one
 * MagicCardData per card slot, marks each slot as owned or not, and then ends the loading state.
 * Clicking a slot shows a localized tip saying how that fragment is obtained and whether it is
 * owned.
 */
using UnityEngine;
using System.Collections.Generic;
public class MagicCardFragment : UILayer
{
    public class MagicCardData
    {
        public int index;
        public int type;
        public int num;
    }
    public List<MagicCardData> m_MagicDatas = new List<MagicCardData>();
    public MagicCard[] m_MagicCards;
    public StringIDLabel m_tipText;
    //override
    protected override void OnLoad(UISystem.Navigation op)
    {
        // Keeps the layer in its loading state until NetRGetUserChip calls OnLoadOK, on success or
        // on failure.
        op.startLoading = true;
        for (int i = 0; i < this.m_MagicCards.Length; i++)
        {
            m_MagicCards[i].SetMagicCard(0, false);
        }
        m_tipText.gameObject.SetActive(false);
        NetSGetUserChip();
    }
    void OnGUIRetrun()
    {
        UISystem.Instance.Backward(this.gameObject);
    }
    //获得符文卡碎片数量
    void NetSGetUserChip()
    {
        {
            GameServer.Instance.Request("chip.php?do=GetUserChip", null, NetRGetUserChip);
        }
    }
    void NetRGetUserChip(GameServer.Response ret)
    {
        if (ret.NetError || !ret.Success)
        {
            // On a network or server failure, loading is ended and the layer closes itself.
            UISystem.Instance.OnLoadOK(this.gameObject);
            UISystem.Instance.Backward(this.gameObject);
            return;
        }
        if (ret.Success == true)
        {
            m_MagicDatas.Clear();
            Debug.Log(ret.Data.ToJson());
            for (int i = 0; i < this.m_MagicCards.Length; i++)
            {
                MagicCardData data = new MagicCardData();
                data.index = i;
                // Server entries are keyed by 1-based strings, so slot 0 reads key "1". Each type
                // and num value must parse as an integer.
                data.type = int.Parse(ret.Data[(i + 1).ToString()]["type"].ToString());
                data.num = int.Parse(ret.Data[(i + 1).ToString()]["num"].ToString());
                m_MagicDatas.Add(data);
                m_MagicCards[i].SetMagicCard(i, data.num >= 1);                
            }
        }
        UISystem.Instance.OnLoadOK(this.gameObject);
    }
    //显示卡片获得的途径
    void OnSetTipText( int index )
    {

        if (index < 0 || index >= m_MagicDatas.Count)
        {
            return;
        }
        m_tipText.gameObject.SetActive(true);
        MagicCardData data = m_MagicDatas[index];
        // A fragment of type 3 looks up tip ID getFragmentWay3. The template receives the 1-based
        // card number and the owned or not-owned text.
        string stringID = "getFragmentWay" + data.type.ToString();
        m_tipText.stringID = stringID;
        string[] param = new string[2];
        param[0] = (index + 1).ToString();
        if (data.num > 0)
        {
            param[1] = LanguageSystem.Instance.IDTable.GetUIString("gotFragment");
        }
        else
        {
            param[1] = LanguageSystem.Instance.IDTable.GetUIString("ungotFragment");
        }        
        m_tipText.Format(param);
    }
}
