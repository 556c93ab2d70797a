/*
 * Shows one page of the boss ranking. On load it requests ranks from 1, rebuilds the grid rows
 * from the RankUsers array, and remembers the player's own rank for the my-ranks button. Init,
 * called by BossWar, stores the honor and award JSON, which are forwarded unchanged to the
 * BossHonorAwards window.
 */
using UnityEngine;
using LitJson;

public class BossWarRanks : UILayer 
{
	public GameObject m_objRankingElement;
	public UIGrid m_Rankparent;
	
	/// <summary>
	/// Page size, sent as Amount with each request.
	/// </summary>
	public int m_n32Amount = 10;

	/// <summary>
	/// Start rank used by OnMyRanks; it stays 1 until a successful reply sets it.
	/// </summary>
	private int m_n32MyRanking = 1;
	private int m_n32MyHonor;
	private JsonData 	m_pobjRankAwards;
	private JsonData 	m_pobjWinAward;
	private JsonData 	m_pobjHonorAwards;
	protected override void OnLoad (UISystem.Navigation op)
	{
		op.startLoading = true;
		NetSGetRanks (1);
	}

	public void Init(int honor,
		JsonData rankAwards,
		JsonData winAward,
		JsonData honorAwards)
	{
		m_pobjRankAwards = rankAwards;
		m_pobjWinAward = winAward;
		m_pobjHonorAwards = honorAwards;
		m_n32MyHonor = honor;
	}
	
	private void NetSGetRanks(int index)
	{
		WWWForm form = new WWWForm ();
		form.AddField ("StartRank", index);
		form.AddField ("Amount", m_n32Amount);
		
		GameServer.Instance.Request ("boss.php?do=GetRanks", form, NetRGetRanks);
	}
	
	void NetRGetRanks (GameServer.Response ret)
	{
		// Loading ends before the success check, so a failed reply also clears it.
		UISystem.Instance.OnLoadOK (gameObject);
		Debug.Log (ret.ToJson ());
		if (ret.Success == true) 
		{
			UIDraggablePanel draggablePanel = m_Rankparent.transform.parent.GetComponent<UIDraggablePanel> ();
			draggablePanel.ResetPosition();

			// clear old data
			for (int i=0; i<m_Rankparent.transform.childCount; i++) {
				Destroy (m_Rankparent.transform.GetChild (i).gameObject);
			}
			m_Rankparent.transform.DetachChildren ();
			
			// add new data
			for (int i = 0; i < ret.Data["RankUsers"].Count; i++)
			{
				RankUser rankUser = new RankUser(ret.Data["RankUsers"][i]);
				
				GameObject go = (GameObject)Instantiate(m_objRankingElement);
				go.transform.parent = m_Rankparent.transform;
				go.transform.localPosition = new Vector3(0, 0, -1);
				go.transform.localScale = new Vector3(1, 1, 1);
				go.name = "Rank_" + i;
				RankingElement re = go.GetComponent<RankingElement>();
				re.SetRank(rankUser);
			}
			
			// Rows are all placed at the same spot; the grid lays them out on its next reposition.
			m_Rankparent.repositionNow = true;

			m_n32MyRanking = int.Parse(ret.Data["Rank"].ToString());
		}
	}

	private void OnTopRanks()
	{
		NetSGetRanks (1);
	}
	
	private void OnMyRanks()
	{
		NetSGetRanks (m_n32MyRanking);
	}

	private void OnAwards ()
	{
		UISystem.Instance.CreateWindow ("GUI/BossWar/BossHonorAwards", 
		                                (UILayer layer) =>
		                                {
			BossHonorAwards war = layer.GetComponent<BossHonorAwards> ();
			war.Init(m_n32MyHonor, m_pobjRankAwards, m_pobjWinAward, m_pobjHonorAwards);
		} );
	}

	private void OnReturn ()
	{
		UISystem.Instance.Backward (gameObject);
	}
}
