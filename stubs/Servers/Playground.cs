// Stand-in for the playground host's token accounts: the replies come from data/playground.<file>.<Op>.json,
// and this keeps each player's token balance (by suid, "s" + the passport U_ID) in step with them while the
// server runs: tokens bought (the gems posted, from the game account, at the hall's rate), bet (the posted antes), won (the reply's prize) and spent on a prize
// (a coin prize's coins and a card prize's card go to the game account; a prize counts down its purchases left today); and each
// player's rounds (the antes posted and the prize the round gave), which getRecords lists newest first.
// What the player can't pay for, or a prize none is left of today, is refused (ret: the game shows "arcade_<ret>").
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.Json.Nodes;

namespace Servers
{
    class Playground
    {
        readonly Dictionary<string, int> m_tokens = new Dictionary<string, int>();
        readonly List<KeyValuePair<string, JsonObject>> m_rounds = new List<KeyValuePair<string, JsonObject>>();   // suid, round (newest first)
        readonly Dictionary<string, int> m_prizesBought = new Dictionary<string, int>();   // "day/prize id": the prize's purchases that day
        readonly StandIns m_servers;
        const int NoGems = 10008, NoTokens = 10009, NoneLeft = 10010;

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
                if (op == "getPrizeList")
                    foreach (var prize in reply["prizeList"].AsArray())
                        prize["leftnum"] = Left(prize);
                string suid = form["suid"];
                if (suid == null || !m_tokens.ContainsKey(suid))
                    return;
                switch (op)
                {
                    case "exchangeTokens":   // the tokens are paid in the game account's gems
                        int gems = int.Parse(form["crystalCount"]);
                        if ((int?)Player(suid)?.UserInfo["Cash"] < gems)
                        {
                            reply["ret"] = NoGems;
                            return;
                        }
                        reply["crystalCount"] = gems;
                        reply["num"] = gems * (int)m_servers.ReadData("playground.login", "verifyAccount")["hall"]["exchange"];
                        m_tokens[suid] += (int)reply["num"];
                        Earn(suid, "Cash", -gems);
                        return;
                    case "openRoulette": reply["token"] = m_tokens[suid]; return;
                    case "setAnte":
                        foreach (var ante in JsonNode.Parse(form["antes"]).AsArray())
                            m_tokens[suid] -= (int)ante["token"];
                        m_rounds.Insert(0, new KeyValuePair<string, JsonObject>(suid, new JsonObject { ["id"] = form["id"], ["antes"] = JsonNode.Parse(form["antes"]) }));
                        break;
                    case "getPrize":   // the round's prize is the player's only where it bet on the slot the wheel stops on
                        bool bet = false;
                        foreach (var round in m_rounds)
                            if (round.Key == suid && (string)round.Value["id"] == form["id"])
                                foreach (var ante in round.Value["antes"].AsArray())
                                    bet |= (int)ante["id"] == (int)reply["prize"]["id"];
                        if (!bet)
                            reply["prize"]["token"] = 0;
                        m_tokens[suid] += (int?)reply["prize"]["token"] ?? 0;
                        foreach (var round in m_rounds)
                            if (round.Key == suid && (string)round.Value["id"] == form["id"] && round.Value["prize"] == null)
                            {
                                round.Value["prize"] = reply["prize"].DeepClone();
                                round.Value["time"] = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                            }
                        break;
                    case "getRecords":   // type "0": the player's own rounds; "1": every round's result
                        var records = reply["records"].AsArray();
                        foreach (var round in m_rounds)
                            if (round.Value["prize"] != null && (form["type"] != "0" || round.Key == suid) && records.Count < int.Parse(form["listnum"]))
                                records.Add(round.Value.DeepClone());
                        break;
                    case "buyPrize":
                        foreach (var prize in m_servers.ReadData("playground.login", "getPrizeList")["prizeList"].AsArray())
                            if ((string)prize["id"] == form["id"])
                            {
                                reply["ret"] = m_tokens[suid] < (int)prize["token"] ? NoTokens : Left(prize) == 0 ? NoneLeft : 0;
                                if ((int)reply["ret"] != 0)
                                    return;
                                m_tokens[suid] -= (int)prize["token"];
                                m_prizesBought[Today(prize)] = m_prizesBought.GetValueOrDefault(Today(prize)) + 1;
                                if ((string)prize["type"] == "3")   // a coin prize goes to the game account
                                    Earn(suid, "Coins", int.Parse((string)prize["num"]));
                                else if ((string)prize["type"] == "1" && Player(suid) is Account acc)   // a card prize joins the account's cards
                                    m_servers.Gain(acc, (string)prize["tid"]);
                            }
                        break;
                }
                reply["leftToken"] = m_tokens[suid];
            }
        }

        /// <summary>The prize's purchases left today (-1: no limit).</summary>
        int Left(JsonNode prize)
        {
            return (int)prize["leftnum"] == -1 ? -1 : (int)prize["leftnum"] - m_prizesBought.GetValueOrDefault(Today(prize));
        }

        static string Today(JsonNode prize) { return System.DateTime.Today.ToString("yyyy-MM-dd") + "/" + (string)prize["id"]; }

        /// <summary>The game account of the playground's player ("s" + its passport U_ID).</summary>
        Account Player(string suid) { return m_servers.FindByUid(suid.Substring(1)); }

        void Earn(string suid, string money, int amount)
        {
            Account acc = Player(suid);
            if (acc != null)
                acc.UserInfo[money] = (int)acc.UserInfo[money] + amount;
        }
    }
}
