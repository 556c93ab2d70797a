/*
 * Ranking screen. On load it keeps the loading state up and asks the server for one page of ranks,
 * starting at 0 and sized by m_n32Amount. The reply clears the loading state. On success its Ranks
 * array is kept in jdata and handed to the ListCycle on this object, which calls responseGetRanks
 * with an index and a row object to fill each row. Init only stores award data; the awards button
 * opens a separate window.
 */
using UnityEngine;
using LitJson;

    public class DevilTrialsRanks : UILayer
    {
        private JsonData m_pobjRankAwards = null;
        private JsonData m_pobjWinAward = null;
        private JsonData m_pobjHonorAwards = null;
        private JsonData jdata = null;
        private ListCycle lc = null;
        /// <summary>
        /// Page size sent as Amount; it can be set in the inspector and defaults to 10.
        /// </summary>
        public int m_n32Amount = 10;

        protected override void OnLoad(UISystem.Navigation op)
        {
            op.startLoading = true;
            NetSGetRanks(0);
        }

        public void Init(JsonData rankAwards, JsonData winAward, JsonData honorAwards)
        {
            m_pobjRankAwards = rankAwards;
            m_pobjWinAward = winAward;
            m_pobjHonorAwards = honorAwards;
        }

        private void NetSGetRanks(int index)
        {
            WWWForm form = new WWWForm();
            form.AddField("StartRank", index);
            form.AddField("Amount", m_n32Amount);
            GameServer.Instance.Request(DevilTrialsUrl.DEVILTRIALS_GET_RANK, form, NetRGetRanks);
        }


        void responseGetRanks(int id, GameObject go)
        {
            DevilTrialsRankingElement img = go.GetComponent<DevilTrialsRankingElement>();
            // id indexes jdata, so it must be below the count that was passed to lc.Init.
            DevilTrialsRankUser ranku = new DevilTrialsRankUser(jdata[id]);
            img.SetRank(ranku);
        }

        void NetRGetRanks(GameServer.Response ret)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            Debug.Log(ret.ToJson());
            if (ret.Success == true)
            {
                jdata = ret.Data["Ranks"];
                lc = gameObject.GetComponent<ListCycle>();
                lc.Init(jdata.Count, responseGetRanks);
            }
        }

        void OnAwards()
        {
            UISystem.Instance.CreateWindow("GUI/DevilTrials/RankDevilTrialsAwards", Color.clear);
        }

        void OnReturn()
        {
            UISystem.Instance.Backward(gameObject);
        }
    }
