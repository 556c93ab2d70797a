/*
 * Rank-award window. On load it requests the award list, and on failure or a network error it
 * closes itself. On success it shows the player's rank and hands the RankAward count to the
 * ListCycle, whose Callback passes each index's entry to the RankDevilTrialsAwardTarget on that
 * row.
 */
using UnityEngine;
using LitJson;

    public class RankDevilTrialsAwards : UILayer
    {
        public UIGrid m_objGrids;
        public ListCycle m_Cycle;

        public UILabel m_labelRank;

        private JsonData m_JsData;

        protected override void OnLoad(UISystem.Navigation op)
        {
            op.startLoading = true;
            GameServer.Instance.Request(DevilTrialsUrl.DEVILTRIALS_GET_RANK_AWARD, null,
                OnGetRank);
        }

        private void OnGetRank(GameServer.Response res)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            if (!res.Success || res.NetError)
            {
                UISystem.Instance.Backward(gameObject);
                return;
            }
            m_labelRank.text = res.Data["UserRank"].ToString();
            // Kept so Callback can index it later; it must stay in step with the count given to
            // m_Cycle.
            m_JsData = res.Data["RankAward"];
            m_Cycle.Init(res.Data["RankAward"].Count, Callback);
        }

        private void Callback(int index, GameObject obj)
        {
            obj.GetComponent<RankDevilTrialsAwardTarget>().Init(m_JsData[index]);
        }

        private void OnClickBack()
        {
            UISystem.Instance.Backward(gameObject);
        }
    }
