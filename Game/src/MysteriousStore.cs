/*
 * Lists the stone exchange shop. Loading requests GetSecretShop and OnGetInfo builds one
 * CardPrefab per exchangeShop item under the grid, while Refresh, called by MysteriousCardPrefab
 * after an exchange, re-initializes the existing entries from a new reply.
 */
using LitJson;
using UnityEngine;
public class MysteriousStore : UILayer
{
	public UIGrid m_Grid;

	public UILabel m_labelStoneCnt;

	private GameObject[] m_objGood;

	public TimeCountdown m_t;

	protected override void OnLoad(UISystem.Navigation op)
	{
		op.startLoading = true;
		GameServer.Instance.Request("forceBattle.php?do=GetSecretShop", null, OnGetInfo);
	}

	public void SetTime(int s)
	{
		m_t.setTime(s);
	}

	void OnGetInfo(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK(base.gameObject);
		if (!res.Success || res.NetError)
		{
			UISystem.Instance.Backward(base.gameObject);
			return;
		}
		m_labelStoneCnt.text = res.Data["stoneNum"].ToString();

		// Old entries are destroyed and detached first, so a new reply does not stack on top of
		// them.
		if(m_objGood != null)
		{
			for(int i = 0; i < m_objGood.Length; ++i)
			{
				DestroyObject(m_objGood[i]);
			}
			m_Grid.transform.DetachChildren();
		}
		m_objGood = new GameObject[res.Data["exchangeShop"].Count];
		for(int n = 0; n < m_objGood.Length; ++n)
		{
			// Copying n gives each async callback its own index; names are zero-padded, so index 7
			// is named "007".
			int i = n;
            ResourceSystem.LoadAsync("GUI/PowerBattle/CardPrefab", delegate(Object prefab)
            {
                m_objGood[i] = Instantiate(prefab) as GameObject;
				m_objGood[i].transform.parent = m_Grid.transform;
				m_objGood[i].transform.localScale = Vector3.one;
				m_objGood[i].transform.localPosition = new Vector3(0,0,-3);
                m_objGood[i].name = i.ToString("000");
                m_objGood[i].GetComponent<MysteriousCardPrefab>().Init(res.Data["exchangeShop"][i],gameObject);
                if (i == m_objGood.Length - 1)
                {
                    m_objGood[i].GetComponent<MysteriousCardPrefab>().Last();
                }
                // Prefabs arrive asynchronously, so the grid is laid out again as each one is
                // added.
                m_Grid.Reposition();
            });
		}
		m_Grid.Reposition();
	}
    /// <summary>
    /// Uses each slot directly, so the reply must have at least as many items as there are entries
    /// and every prefab must have loaded; the last entry gets Last again.
    /// </summary>
    public void Refresh()
    {
		GameServer.Instance.Request("forceBattle.php?do=GetSecretShop", null, delegate(GameServer.Response res)
		{
			UISystem.Instance.OnLoadOK(base.gameObject);
			if (!res.Success || res.NetError)
			{
				return;
			}
			m_labelStoneCnt.text = res.Data["stoneNum"].ToString();
			for(int i = 0; i < m_objGood.Length; ++i)
			{
				m_objGood[i].GetComponent<MysteriousCardPrefab>().Init(res.Data["exchangeShop"][i],gameObject);
			}
        	m_objGood[m_objGood.Length - 1].GetComponent<MysteriousCardPrefab>().Last();
		});
		UISystem.Instance.StartLoading(base.gameObject);
    }

	void OnGUIRetrun()
	{
		UISystem.Instance.Backward(base.gameObject);
	}
}
