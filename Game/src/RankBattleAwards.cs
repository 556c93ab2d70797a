/*
 * Requests the rank award table when the layer opens, then shows the player's rank and a recycled
 * list of award rows. Callback fills each row from the stored rankList by index.
 */
using UnityEngine;

public class RankBattleAwards : UILayer
{
	public UIGrid m_objGrids;
	public ListCycle m_Cycle;
	public UILabel m_labelRank;

	private LitJson.JsonData m_JsData;

	protected override void	OnLoad (UISystem.Navigation op)
	{
		// OnGetRank ends the loading on both success and failure.
		op.startLoading = true;
		GameServer.Instance.Request ("arena.php?do=GetRankAwardInfo", null, OnGetRank);
	}

	private void OnGetRank(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK (this.gameObject);

		if (res.NetError || !res.Success)
		{
			UISystem.Instance.Backward (this.gameObject);
			return;
		}

		m_labelRank.text = res.Data["Rank"].ToString();
		m_JsData = res.Data ["rankList"];

		// ListCycle receives only the count and fills rows through Callback, so m_JsData has to be
		// set before this call.
		m_Cycle.Init (res.Data ["rankList"].Count, Callback);
	}

	void Callback( int index, GameObject obj )
	{
		RankBattleAwardTarget res = obj.GetComponent<RankBattleAwardTarget> ();
		res.Init (m_JsData [index]);
	}

	private void OnClickBack()
	{
		UISystem.Instance.Backward (this.gameObject);
	}
}
