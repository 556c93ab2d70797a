// Stand-in for the playground host's token accounts: the replies come from data/playground.<file>.<Op>.json,
// and this keeps each player's token balance (by suid, "s" + the passport U_ID) in step with them while the
// server runs: tokens bought, bet (the posted antes), won (the reply's prize) and spent on a prize.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.Json.Nodes;

namespace Servers
{
    class Playground
    {
        readonly Dictionary<string, int> m_tokens = new Dictionary<string, int>();
        readonly StandIns m_servers;

        public Playground(StandIns servers) { m_servers = servers; }

        public void Keep(string op, NameValueCollection form, JsonObject reply)
        {
            lock (m_tokens)
            {
                if (op == "verifyAccount")
                {
                    var hall = reply["hall"].AsObject();
                    string id = "s" + form["Password"];
                    hall["suid"] = id;
                    if (!m_tokens.ContainsKey(id))
                        m_tokens[id] = (int)hall["tokens"];
                    hall["tokens"] = m_tokens[id];
                    return;
                }
                string suid = form["suid"];
                if (suid == null || !m_tokens.ContainsKey(suid))
                    return;
                switch (op)
                {
                    case "exchangeTokens": m_tokens[suid] += (int)reply["num"]; return;
                    case "openRoulette": reply["token"] = m_tokens[suid]; return;
                    case "setAnte":
                        foreach (var ante in JsonNode.Parse(form["antes"]).AsArray())
                            m_tokens[suid] -= (int)ante["token"];
                        break;
                    case "getPrize": m_tokens[suid] += (int?)reply["prize"]["token"] ?? 0; break;
                    case "buyPrize":
                        foreach (var prize in m_servers.ReadData("playground.login", "getPrizeList")["prizeList"].AsArray())
                            if ((string)prize["id"] == form["id"])
                                m_tokens[suid] -= (int)prize["token"];
                        break;
                }
                reply["leftToken"] = m_tokens[suid];
            }
        }
    }
}
