// Stand-in for the game server's PvP operations that depend on the account (free and ranked arena, cup, compete king,
// legion battle records, peak arena shop, force and cross-server battles and bets, the force battle's stones and Mysterious
// Store): its waits, attempts, sign-ups, fights and purchases, kept while the server runs. Prices are the ones the data files list (or the client's own price of a wait); the account pays them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    partial class GameServer
    {
        readonly ConcurrentDictionary<string, DateTime> m_arenaWaits = new ConcurrentDictionary<string, DateTime>();   // "uid/FreeFight", "uid/RankFight": the arena fight wait's end; "uid/forceBattle", "uid/crossServerBattle": the move wait's end
        readonly ConcurrentDictionary<string, bool> m_cupSignUps = new ConcurrentDictionary<string, bool>();   // "uid/type": signed up for that cup
        readonly ConcurrentDictionary<Account, int[]> m_kingBattles = new ConcurrentDictionary<Account, int[]>();   // compete king battles bought, fought
        readonly ConcurrentDictionary<string, int> m_cupResets = new ConcurrentDictionary<string, int>();   // "uid/type": the cup decks dealt anew
        readonly ConcurrentDictionary<Account, List<string>> m_peakBought = new ConcurrentDictionary<Account, List<string>>();   // the peak shop's goods bought, "refresh" a refresh
        readonly DateTime m_forceStart = DateTime.Now;   // the force battle began with the servers
        readonly ConcurrentDictionary<Account, int[]> m_forceStones = new ConcurrentDictionary<Account, int[]>();   // the force battle's stones the account collected, spent

        void PvpEvents(string file, string op, JsonObject fields, JsonNode reply, Account acc)
        {
            JsonNode data = reply["data"];
            // An arena fight from the lists (not a challenge from a profile, NoChip) starts the wait its reply names; the lists
            // show what is left of it. Buying it off costs the client's price: 5 gems (free battle) or 1 gem (ranked) a
            // started minute. A ranked fight uses an attempt.
            string wait = file != "arena" ? null : op == "FreeFight" || op == "GetCompetitors" || op == "BuyFreeTime" ? "/FreeFight"
                : op == "RankFight" || op == "GetRankCompetitors" || op == "BuyTime" ? "/RankFight" : null;
            if (wait != null && data["Countdown"] != null && op.EndsWith("Fight") && Str(fields, "NoChip") != "1")
                m_arenaWaits[acc.Uid + wait] = DateTime.Now.AddSeconds((int)data["Countdown"]);
            int left = wait == null ? 0 : (int)Math.Ceiling(Math.Max(0, (m_arenaWaits.GetValueOrDefault(acc.Uid + wait) - DateTime.Now).TotalSeconds));
            if (wait != null && (op == "GetCompetitors" || op == "GetRankCompetitors"))
                data["Countdown"] = left;
            if (wait != null && (op == "BuyFreeTime" || op == "BuyTime"))
            {
                data["Cash"] = Pay(acc, "Cash", (left / 60 + (left % 60 > 0 ? 1 : 0)) * (op == "BuyFreeTime" ? 5 : 1));
                m_arenaWaits[acc.Uid + wait] = DateTime.Now;
            }
            if (file == "arena" && op == "RankFight")
                acc.UserInfo["RankTimes"] = Math.Max(0, (int)acc.UserInfo["RankTimes"] - 1);
            if (file == "arena" && op == "BuyRankTime")
            {
                acc.UserInfo["RankTimes"] = (int)acc.UserInfo["RankTimes"] + 1;
                Pay(acc, "Cash", (int)data["Cash"]);
            }
            // A force or cross-server move waits the seconds the fight reply names; buying the wait off costs a gem a second
            // left (the client's price) and the reply carries the gems left.
            if ((file == "forceBattle" || file == "crossServerBattle") && op == "ForceFight" && data["moveCD"] != null)
                m_arenaWaits[acc.Uid + "/" + file] = DateTime.Now.AddSeconds((int)data["moveCD"]);
            if ((file == "forceBattle" || file == "crossServerBattle") && op == "BuyCD")
            {
                Pay(acc, "Cash", (int)Math.Max(0, (m_arenaWaits.GetValueOrDefault(acc.Uid + "/" + file) - DateTime.Now).TotalSeconds));
                m_arenaWaits[acc.Uid + "/" + file] = DateTime.Now;
                data["Cash"] = (int)acc.UserInfo["Cash"];
            }
            // A force or cross-server move into a station the other camp holds (its status neither neutral, 0, nor the camp the
            // account joined) is a fight first (code 2); the fight is GetFightResult's battle, the account attacking.
            if ((file == "forceBattle" || file == "crossServerBattle") && op == "ForceFight")
            {
                string camp = (string)m_servers.ReadData(file, file == "forceBattle" ? "JoinForceBattle" : "JoinCrossServerBattle")["data"]["campId"];
                JsonNode point = ((JsonArray)m_servers.ReadData(file, "GetMapInfo")["data"]["mapInfo"]["mapPoints"]).FirstOrDefault(p => (string)p["point"] == Str(fields, "point"));
                if (point != null && (string)point["status"] != "0" && (string)point["status"] != camp)
                    data["code"] = "2";
            }
            if ((file == "forceBattle" || file == "crossServerBattle") && op == "GetFightResult")
                ArenaFighters(data, acc, null, null, null, null, null);
            // The force battle (openStatus 2) lasts the stand-in's ForceBattleSeconds, the countdown its time left; then its results
            // and the Mysterious Store are open for the status file's countdown. The stones collected or won are the account's (and
            // its camp's, JoinForceBattle's red one); the store trades them for its cards, those they can't pay for refused.
            int[] stones = file == "forceBattle" ? m_forceStones.GetOrAdd(acc, a => new int[2]) : null;
            if (stones != null)
                lock (m_forceStones)
                {
                    if (op == "CollectStone" || op == "GetFightResult")
                        stones[0] += int.Parse((op == "CollectStone" ? data["collectStone"] : data["ExtData"]["Stone"]).ToString());
                    if (op == "GetForceActStatus" || op == "GetMapInfo")
                    {
                        JsonNode stoneCnt = m_servers.ReadData(file, "GetMapInfo")["data"]["mapInfo"]["stoneCnt"], ended = m_servers.ReadData(file, "GetForceActStatus")["data"]["actStatus"];
                        int battle = (int)Math.Ceiling(m_servers.ForceBattleSeconds - (DateTime.Now - m_forceStart).TotalSeconds);
                        var status = new JsonObject { ["openStatus"] = battle > 0 ? "2" : "3", ["countDown"] = battle > 0 ? battle : Math.Max(0, (int)ended["countDown"] + battle) };
                        int red = (int)stoneCnt["redForce"] + m_forceStones.Values.Sum(n => n[0]);
                        (op == "GetMapInfo" ? data["mapInfo"] : data)["actStatus"] = status;
                        if (op == "GetMapInfo")
                            data["mapInfo"]["stoneCnt"]["redForce"] = red;
                        else
                        {
                            data["redStoneCnt"] = red;
                            data["blueStoneCnt"] = stoneCnt["blueForce"].DeepClone();
                        }
                    }
                    JsonNode goods = op == "ExchangeStone" ? ((JsonArray)m_servers.ReadData(file, "GetSecretShop")["data"]["exchangeShop"]).First(g => (string)g["exchangeId"] == Str(fields, "ExchangeId")) : null;
                    if (goods != null)
                    {
                        if (stones[0] - stones[1] < int.Parse((string)goods["stoneNum"]))
                        {
                            reply["status"] = 0;
                            reply["message"] = "Not enough stones.";
                            return;
                        }
                        stones[1] += int.Parse((string)goods["stoneNum"]);
                        Gain(acc, (string)goods["itemId"]);
                    }
                    if (op == "GetSecretShop" || op == "ExchangeStone")
                        data["stoneNum"] = stones[0] - stones[1];
                }
            // A force or cross-server fight record's replay: the account against the player of the record row.
            if ((file == "forceBattle" || file == "crossServerBattle") && op == "GetFightRecordDes")
                ArenaFighters(data, acc, file, "GetFightRecords", "userFightRecords", "Id", Str(fields, "Id"));
            // A cup sign-up is the account's (isApply 2: signed up), paid with the entry fee, coins (type 1) or gems (type 2);
            // dealing a new deck costs the price the sign-up named and uses one of the resets it gave.
            string type = Str(fields, "type"), money = type == "2" ? "Cash" : "Coins";
            if (file == "melee" && op == "Apply")
            {
                m_cupSignUps[acc.Uid + "/" + type] = true;
                Pay(acc, money, int.Parse((string)m_servers.ReadData("melee", "GetInfo")["data"][type == "2" ? "cash" : "coins"]["EntryFee"]));
            }
            JsonNode signUp = file == "melee" ? m_servers.ReadData("melee", "Apply")["data"] : null;
            if (file == "melee" && op == "ResetCardGroupAll")
            {
                Pay(acc, money, (int)signUp["ResetPrice"]);
                m_cupResets[acc.Uid + "/" + type] = m_cupResets.GetValueOrDefault(acc.Uid + "/" + type) + 1;
            }
            if (file == "melee" && (op == "ResetCardGroupAll" || op == "GetCardGroup") && m_cupResets.ContainsKey(acc.Uid + "/" + type))
                data["ResetTime"] = Math.Max(0, (int)signUp["ResetTime"] - m_cupResets[acc.Uid + "/" + type]);
            if (file == "melee" && op == "GetInfo")
                foreach (var (cup, t) in new[] { ("coins", "1"), ("cash", "2") })
                    if (m_cupSignUps.ContainsKey(acc.Uid + "/" + t))
                        data[cup]["isApply"] = "2";
            // Compete king battles: a fight uses one, one bought costs the price the lists name (the first BuyBattlesCash, then NextCash).
            int[] king = m_kingBattles.GetOrAdd(acc, a => new int[2]);   // bought, fought
            JsonNode nextCash = file == "arenaking" ? m_servers.ReadData("arenaking", "BuyBattles")["data"]["NextCash"] : null;
            lock (king)
            {
                if (file == "arenaking" && op == "BuyBattles")
                    Pay(acc, "Cash", king[0]++ == 0 ? (int)m_servers.ReadData("arenaking", "GetOpponent")["data"]["UserFightInfo"]["BuyBattlesCash"] : (int)nextCash);
                if (file == "arenaking" && (op == "Fight" || op == "FightRevenge"))
                    king[1]++;
                if (file == "arenaking" && (op == "GetOpponent" || op == "EnterArenaHall") && data["UserFightInfo"] != null)
                {
                    data["UserFightInfo"]["FightCount"] = Math.Max(0, (int)data["UserFightInfo"]["FightCount"] + king[0] - king[1]);
                    if (king[0] > 0)
                        data["UserFightInfo"]["BuyBattlesCash"] = (int)nextCash;
                }
            }
            // A legion battle record search: the records the nickname fought in.
            if (file == "legionattack" && op == "GetFightRecords" && Str(fields, "NickName") != string.Empty)
                ((JsonArray)data["legionFightInfo"]).RemoveAll(r => (string)r["attackNickName"] != Str(fields, "NickName") && (string)r["defendNickName"] != Str(fields, "NickName"));
            // The peak arena shop: a good is bought at its price in arena coins, a refresh costs the gems the shop lists.
            List<string> bought = m_peakBought.GetOrAdd(acc, a => new List<string>());
            JsonNode shop = file == "peakarena" ? m_servers.ReadData("peakarena", "GetExchangeGoods")["data"] : null;
            lock (bought)
            {
                if (file == "peakarena" && op == "SaveExchangeGoods")
                {
                    data["PeakCurrency"] = int.Parse((string)((JsonArray)shop["Goods"]).First(g => (string)g["GoodsId"] == Str(fields, "GoodsId"))["Price"]);
                    bought.Add(Str(fields, "GoodsId"));
                }
                if (file == "peakarena" && op == "GetExchangeGoods")
                {
                    if (Str(fields, "Type") == "Refresh")
                    {
                        Pay(acc, "Cash", (int)data["RefreshCash"]);
                        bought.Add("refresh");
                    }
                    data["RefreshTimes"] = (int)data["RefreshTimes"] + bought.Count(b => b == "refresh");
                    foreach (JsonNode g in (JsonArray)data["Goods"])
                        if (bought.Contains((string)g["GoodsId"]))
                        {
                            g["IsBuy"] = "1";
                            data["ArenaReward"] = (int.Parse((string)data["ArenaReward"]) - int.Parse((string)g["Price"])).ToString();
                        }
                }
            }
            // The rank list around the player: the account's own row is the one without a uid.
            if ((file == "forceBattle" || file == "crossServerBattle") && op == "GetMyRankList")
                foreach (JsonNode row in (JsonArray)data["rankList"])
                    if ((string)row["uid"] == string.Empty)
                    {
                        row["uid"] = acc.Uid;
                        row["nickName"] = acc.UserInfo["NickName"]?.DeepClone();
                        row["level"] = acc.UserInfo["Level"]?.ToString();
                        row["avatar"] = acc.UserInfo["Avatar"]?.ToString();
                        row["sex"] = acc.UserInfo["Sex"]?.ToString();
                    }
            // The account's bet on the cross-server battle heads its bets, the battle (at the end of the countdown) not fought yet.
            if (file == "bet" && op == "GetBetInfo" && m_bets.TryGetValue(acc, out string[] mine))
            {
                JsonNode act = m_servers.ReadData("crossServerBattle", "GetActTeamInfo")["data"], blue = act["actTeamInfo"]["actStatus"]["teamInfo"]["BlueTeam"], red = act["actTeamInfo"]["actStatus"]["teamInfo"]["RedTeam"];
                ((JsonArray)data).Insert(0, new JsonObject { ["battleTime"] = DateTime.Now.AddSeconds((int)act["countDown"]).ToString("MM-dd HH:mm"),
                    ["battleInfo"] = blue["Server"] + " " + blue["ServerName"] + " vs " + red["Server"] + " " + red["ServerName"],
                    ["betSide"] = (string)(mine[0] == "1" ? blue : red)["ServerName"], ["betMoney"] = mine[1], ["result"] = "0" });
            }
            // The cross-server matches: the one the account bet on shows as bet (BetStatus 2).
            if (file == "crossServerBattle" && op == "GetMatchInfo" && m_bets.ContainsKey(acc))
                foreach (JsonNode match in (JsonArray)data["matchRule"][0]["BattleServer"])
                    if ((string)match["BattleId"] == (string)m_servers.ReadData("bet", "GetOdds")["data"]["BattleId"])
                        match["BetStatus"] = "2";
        }
    }
}
