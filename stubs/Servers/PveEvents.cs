// Stand-in for the game server's PvE event operations that depend on the account (mystic maze, thieves, boss war,
// journey, devil trials): what the account bought and the fights it made, kept while the server runs. Prices are the
// ones the data files list (or the client's cooldown price it sends); the account pays them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    partial class GameServer
    {
        readonly ConcurrentDictionary<Account, bool> m_thiefTimeBought = new ConcurrentDictionary<Account, bool>();   // the thieves' fight cooldown was bought off
        readonly ConcurrentDictionary<Account, int> m_mysticTimes = new ConcurrentDictionary<Account, int>();   // the mystic maze time purchases the account made
        readonly ConcurrentDictionary<Account, JsonArray> m_thieves = new ConcurrentDictionary<Account, JsonArray>();   // the account's thieves (GetThieves' Thieves) as its fights left them
        readonly ConcurrentDictionary<Account, DateTime> m_bossWaits = new ConcurrentDictionary<Account, DateTime>();   // the boss war fight cooldown's end
        readonly ConcurrentDictionary<Account, int> m_bossHonor = new ConcurrentDictionary<Account, int>();   // the boss war honor the account's fights earned
        readonly ConcurrentDictionary<Account, int> m_bossLevels = new ConcurrentDictionary<Account, int>();   // the boss war breach level (index in boss.BreakLevel's Levels)
        readonly ConcurrentDictionary<Account, int> m_dungeonAnger = new ConcurrentDictionary<Account, int>();   // the dungeon rage the account won and bought, less what its buffs cost
        readonly ConcurrentDictionary<Account, JsonNode> m_dungeonBuffs = new ConcurrentDictionary<Account, JsonNode>();   // the dungeon buff the account bought (none after a refresh)
        readonly ConcurrentDictionary<Account, int> m_dungeonWins = new ConcurrentDictionary<Account, int>();   // the dungeon floor fights the account won
        readonly ConcurrentDictionary<Account, int> m_dungeonRevives = new ConcurrentDictionary<Account, int>();   // the dungeon revives the account bought
        readonly ConcurrentDictionary<Account, bool> m_dungeonRefreshed = new ConcurrentDictionary<Account, bool>();   // the buffer list was refreshed (RefreshBuffer's)
        readonly ConcurrentDictionary<Account, int> m_journeyPoints = new ConcurrentDictionary<Account, int>();   // the journey attack points the account's fights won
        readonly ConcurrentDictionary<Account, bool> m_journeyCdBought = new ConcurrentDictionary<Account, bool>();   // the journey fight cooldown was bought off (until the next fight)
        readonly ConcurrentDictionary<Account, int> m_starTicketsBought = new ConcurrentDictionary<Account, int>();   // the star expedition tickets the account bought
        readonly ConcurrentDictionary<Account, int> m_starTicketsUsed = new ConcurrentDictionary<Account, int>();   // ... and used to start one
        readonly ConcurrentDictionary<Account, bool> m_starStopped = new ConcurrentDictionary<Account, bool>();   // the account's running expedition was reset
        readonly ConcurrentDictionary<string, string> m_starTeams = new ConcurrentDictionary<string, string>();   // "uid/cards", "uid/runes": the star expedition team saved; "uid/revived": its cards revived
        readonly ConcurrentDictionary<Account, JsonNode> m_starLastFight = new ConcurrentDictionary<Account, JsonNode>();   // the account's last star expedition fight
        readonly ConcurrentDictionary<Account, int> m_starPoints = new ConcurrentDictionary<Account, int>();   // the star expedition points the account won, less those it exchanged
        readonly ConcurrentDictionary<string, string[]> m_devilGroups = new ConcurrentDictionary<string, string[]>();   // "uid/group": the devil trials team's card ids, rune ids
        readonly ConcurrentDictionary<Account, string> m_devilGains = new ConcurrentDictionary<Account, string>();   // the devil trials gain bought
        readonly ConcurrentDictionary<Account, int> m_trialCoinsSpent = new ConcurrentDictionary<Account, int>();   // devil trials coins spent in its shop, less those its fights won

        void PveEvents(string file, string op, JsonObject fields, JsonNode reply, Account acc)
        {
            JsonNode data = reply["data"];
            // The mystic maze's sub-mazes the account cleared.
            if (file == "maze" && op == "ShowMysticMaze")
                foreach (string id in acc.SubMazesCleared)
                    data["subMazeInfo"][id] = 1;
            // Mystic maze time bought: the first at the price ShowMysticMaze lists, later ones at BuyTime's; each is one purchase
            // fewer left (restTime) and adds its time (addTime) to the event's.
            if (file == "maze" && (op == "BuyTime" || op == "ShowMysticMaze"))
            {
                JsonNode show = m_servers.ReadData("maze", "ShowMysticMaze")["data"];
                int timesBought = m_mysticTimes.GetValueOrDefault(acc);
                if (op == "BuyTime")
                {
                    Pay(acc, "Cash", int.Parse((string)(timesBought == 0 ? show : data)["cash"]));
                    m_mysticTimes[acc] = ++timesBought;
                }
                data["restTime"] = Math.Max(0, (int)show["restTime"] - timesBought);
                if (op == "ShowMysticMaze" && timesBought > 0)
                {
                    data["expire"] = (int)show["expire"] + timesBought * (int)show["addTime"];
                    data["cash"] = m_servers.ReadData("maze", "BuyTime")["data"]["cash"].DeepClone();
                }
            }
            // A cooldown bought with gems: the account pays the price the client worked out from the time left.
            if ((file == "arena" && op == "BuyThievesTime") || (file == "boss" && op == "BuyTime"))
                data["Cash"] = Pay(acc, "Cash", int.Parse(Str(fields, "Cash")));
            if (file == "arena" && op == "BuyThievesTime")
                m_thiefTimeBought[acc] = true;
            if (file == "arena" && op == "GetThieves" && m_thiefTimeBought.ContainsKey(acc))
                data["Countdown"] = 0;
            // A thief fought has one attack more, the account as its last attacker; a won fight catches it (status 2, no health left).
            JsonArray thieves = file == "arena" && (op == "ThievesFight" || op == "GetThieves")
                ? m_thieves.GetOrAdd(acc, a => (JsonArray)m_servers.ReadData("arena", "GetThieves")["data"]["Thieves"]) : null;
            if (thieves != null)
                lock (thieves)
                    if (op == "GetThieves")
                        data["Thieves"] = thieves.DeepClone();
                    else
                        foreach (JsonNode t in thieves.Where(t => (string)t["UserThievesId"] == Str(fields, "UserThievesId")))
                        {
                            t["Round"] = (int)t["Round"] + 1;
                            t["LastAttackerUid"] = acc.Uid;
                            t["LastAttackerName"] = acc.UserInfo["NickName"]?.DeepClone();
                            if ((int)data["Win"] == 1)
                            {
                                t["HPCurrent"] = 0;
                                t["Status"] = 2;
                            }
                        }
            // The boss war's fight cooldown (the Fight reply's) runs until it ends or is bought off.
            if (file == "boss" && op == "Fight")
                m_bossWaits[acc] = DateTime.Now.AddSeconds((int)data["CanFightTime"]);
            if (file == "boss" && op == "BuyTime")
                m_bossWaits[acc] = DateTime.Now;
            // A boss fight's honor is the account's: its boss war shows it added to the honor it had.
            if (file == "boss" && op == "GetFightData")
                m_bossHonor.AddOrUpdate(acc, (int)data["ExtData"]["Award"]["Honor"], (a, h) => h + (int)data["ExtData"]["Award"]["Honor"]);
            if (file == "boss" && op == "GetBoss")
                data["MyHonor"] = (int.Parse((string)data["MyHonor"]) + m_bossHonor.GetValueOrDefault(acc)).ToString();
            if (file == "boss" && op == "GetBoss" && m_bossWaits.ContainsKey(acc))
                data["CanFightTime"] = Math.Max(0, (int)(m_bossWaits[acc] - DateTime.Now).TotalSeconds);
            // The boss war breach: the account's level in the levels table; an upgrade pays the table's coins and gems.
            if (file == "boss" && (op == "GetBoss" || op == "BreakLevel" || op == "Upgrade"))
            {
                JsonNode breach = m_servers.ReadData("boss", "BreakLevel")["data"];
                JsonArray levels = (JsonArray)breach["Levels"];
                int level = m_bossLevels.GetOrAdd(acc, a => levels.ToList().FindIndex(l => (int)l["Level"] == (int)m_servers.ReadData("boss", "GetBoss")["data"]["LevelInfo"]["Level"]));
                if (op == "Upgrade" && level + 1 < levels.Count)
                {
                    Pay(acc, "Coins", (int)breach["Coins"]);
                    Pay(acc, "Cash", (int)breach["Cash"]);
                    m_bossLevels[acc] = ++level;
                }
                if (op == "GetBoss")
                    data["LevelInfo"] = levels[level].DeepClone();
                if (op == "BreakLevel")
                {
                    data["Before"] = levels[level].DeepClone();
                    data["After"] = levels[Math.Min(level + 1, levels.Count - 1)].DeepClone();
                    ((JsonObject)data).Remove("Levels");
                }
            }
            // Dungeon rage: a floor fight wins its Anger, bought rage (BuyAnger's Anger, for its Cash) adds to it, a buff bought at the
            // rage the buffer list names spends it and is the account's buff (the list then disabled as BuyBuffer names) until a refresh.
            // A won floor fight takes the account a floor up.
            if (file == "dungeon" && op == "Fight" && (int)data["Win"] == 1)
                m_dungeonWins.AddOrUpdate(acc, 1, (a, n) => n + 1);
            if (file == "dungeon" && op == "GetUserDungeon")
                data["UserDungeon"]["CurrentLayer"] = (int.Parse((string)data["UserDungeon"]["CurrentLayer"]) + m_dungeonWins.GetValueOrDefault(acc)).ToString();
            if (file == "dungeon" && op == "Fight")
                m_dungeonAnger.AddOrUpdate(acc, (int)data["ExtData"]["Award"]["Anger"], (a, n) => n + (int)data["ExtData"]["Award"]["Anger"]);
            if (file == "dungeon" && op == "BuyAnger")
            {
                Pay(acc, "Cash", (int)data["Cash"]);
                m_dungeonAnger.AddOrUpdate(acc, (int)data["Anger"], (a, n) => n + (int)data["Anger"]);
            }
            if (file == "dungeon" && (op == "BuyAnger" || op == "GetUserDungeon"))
            {
                JsonNode user = op == "BuyAnger" ? data : data["UserDungeon"];
                user["Anger"] = (int.Parse(m_servers.ReadData("dungeon", "GetUserDungeon")["data"]["UserDungeon"]["Anger"].ToString()) + m_dungeonAnger.GetValueOrDefault(acc)).ToString();
            }
            string buffers = m_dungeonRefreshed.ContainsKey(acc) ? "RefreshBuffer" : "Buffer";
            if (file == "dungeon" && op == "BuyBuffer")
            {
                JsonNode buff = ((JsonArray)m_servers.ReadData("dungeon", buffers)["data"]["Buffers"]).First(b => (string)b["BuffId"] == Str(fields, "BuffId"));
                m_dungeonAnger.AddOrUpdate(acc, -(int)buff["Anger"], (a, n) => n - (int)buff["Anger"]);
                m_dungeonBuffs[acc] = buff;
            }
            if (file == "dungeon" && op == "RefreshBuffer")
            {
                m_dungeonRefreshed[acc] = true;
                m_dungeonBuffs.TryRemove(acc, out _);
            }
            if (file == "dungeon" && (op == "ClearBufferCd" || op == "BuyResurrection"))
                Pay(acc, "Cash", (int)data["Cash"]);
            // A bought revive is one more the account has left.
            if (file == "dungeon" && op == "BuyResurrection")
                m_dungeonRevives.AddOrUpdate(acc, 1, (a, n) => n + 1);
            if (file == "dungeon" && op == "GetUserDungeon")
                data["UserDungeon"]["Resurrection"] = (int.Parse((string)data["UserDungeon"]["Resurrection"]) + m_dungeonRevives.GetValueOrDefault(acc)).ToString();
            if (file == "dungeon" && op == "Buffer" && buffers != "Buffer")
                data["Buffers"] = m_servers.ReadData("dungeon", buffers)["data"]["Buffers"].DeepClone();
            JsonNode dungeonBuff;
            if (file == "dungeon" && m_dungeonBuffs.TryGetValue(acc, out dungeonBuff))
            {
                if (op == "Buffer")
                    data["DisableBuff"] = m_servers.ReadData("dungeon", "BuyBuffer")["data"]["DisableBuff"].DeepClone();
                if (op == "GetUserDungeon")
                {
                    data["BuffId"] = dungeonBuff["BuffId"].DeepClone();
                    data["Content"] = dungeonBuff["Content"].DeepClone();
                }
            }
            // A devil trials gain: bought at the price GetGain lists, it is the account's current gain.
            if (file == "bosstower" && op == "ExchangeGian")
            {
                JsonNode gain = ((JsonArray)m_servers.ReadData("bosstower", "GetGain")["data"]["UserGain"]).First(g => (string)g["GainId"] == Str(fields, "GianId"));
                m_devilGains[acc] = Str(fields, "GianId");
                data["Cash"] = Pay(acc, "Cash", (int)gain["Price"]);
                data["CurrentGain"] = new JsonObject { ["GainId"] = Str(fields, "GianId") };
            }
            if (file == "bosstower" && op == "BuyTime")   // the gain cooldown cleared for the gems the reply names
                Pay(acc, "Cash", (int)data["Cash"]);
            string bought;
            if (file == "bosstower" && (op == "GetGain" || op == "Default") && m_devilGains.TryGetValue(acc, out bought))
            {
                data["CurrentGain"] = new JsonObject { ["GainId"] = bought };
                if (op == "GetGain")
                    foreach (JsonNode g in (JsonArray)data["UserGain"])
                        if ((string)g["GainId"] == bought) g["IsBuy"] = "1";
            }
            if (file == "bosstower" && op == "GetGain")
                data["Cash"] = acc.UserInfo["Cash"]?.DeepClone();
            // A devil trials team saved (GroupType) is the account's: its later tower info holds the cards and runes it was saved with.
            if (file == "bosstower" && op == "SetUserCardGroup")
                m_devilGroups[acc.Uid + "/" + Str(fields, "GroupType")] = new[] { Str(fields, "CardIds"), Str(fields, "RuneIds") };
            if (file == "bosstower" && op == "Default")
                foreach (var group in data["CardGroup"].AsObject().ToList())
                    if (m_devilGroups.TryGetValue(acc.Uid + "/" + group.Key, out string[] saved))
                        data["CardGroup"][group.Key] = new JsonObject {
                            ["Cards"] = Pick(m_servers.ReadData("card", "GetUserCards")["data"]["Cards"], "UserCardId", saved[0]),
                            ["Runes"] = Pick(m_servers.ReadData("rune", "GetUserRunes")["data"]["Runes"], "UserRuneId", saved[1]) };
            // Devil trials shop goods (card or prop) are paid in trial coins at the store's price.
            if (file == "bosstower" && op == "BuyGoods")
            {
                JsonNode goods = TrialGoods(fields);
                m_trialCoinsSpent.AddOrUpdate(acc, (int)goods["Price"], (a, spent) => spent + (int)goods["Price"]);
                data["TrialCoins"] = (int)goods["Price"];
            }
            if (file == "bosstower" && (op == "Store" || op == "Default"))
                data["TrialCoins"] = (int)data["TrialCoins"] - m_trialCoinsSpent.GetValueOrDefault(acc);
            // Star expedition tickets: one bought costs the gems Default names (ticketExpand) and is one purchase fewer left today;
            // starting an expedition uses one. A reset ends the running expedition until the next start.
            JsonNode expedition = file == "pve" && op == "BuyTicket" ? m_servers.ReadData("pve", "Default") : null;
            if (file == "pve" && op == "BuyTicket")
            {
                Pay(acc, "Cash", (int)expedition["ticketExpand"]);
                m_starTicketsBought.AddOrUpdate(acc, 1, (a, n) => n + 1);
            }
            if (file == "pve" && op == "StartPve")
            {
                m_starTicketsUsed.AddOrUpdate(acc, 1, (a, n) => n + 1);
                m_starStopped.TryRemove(acc, out _);
            }
            if (file == "pve" && op == "ResetPve")
                m_starStopped[acc] = true;
            if (file == "pve" && op == "Default")
            {
                reply["ticketNum"] = (int)reply["ticketNum"] + m_starTicketsBought.GetValueOrDefault(acc) - m_starTicketsUsed.GetValueOrDefault(acc);
                reply["surplus"] = (int)reply["surplus"] - m_starTicketsBought.GetValueOrDefault(acc);
                if (m_starStopped.ContainsKey(acc))
                    reply["openstatus"] = 0;
            }
            // The star expedition team: a dead card revived for the gems GetUserCardGroup names (reviviExpand) is alive again;
            // the cards and runes set to fight are the ones saved.
            if (file == "pve" && op == "ReliveCard")
            {
                Pay(acc, "Cash", (int)m_servers.ReadData("pve", "GetUserCardGroup")["reviviExpand"]);
                m_starTeams.AddOrUpdate(acc.Uid + "/revived", Str(fields, "UserCardId"), (k, ids) => ids + "_" + Str(fields, "UserCardId"));
            }
            if (file == "pve" && op == "SetUserCardGroup")
            {
                m_starTeams[acc.Uid + "/cards"] = Str(fields, "CardIds");
                m_starTeams[acc.Uid + "/runes"] = Str(fields, "RuneIds");
            }
            if (file == "pve" && op == "GetUserCardGroup")
                foreach (var (list, key, kind) in new[] { ("data", "UserCardId", "cards"), ("runeData", "UserRuneId", "runes") })
                    foreach (JsonNode row in (JsonArray)reply[list])
                    {
                        if (m_starTeams.TryGetValue(acc.Uid + "/" + kind, out string chosen))
                            row["fight"] = chosen.Split('_').Contains((string)row[key]) ? "1" : "0";
                        if (kind == "cards" && m_starTeams.TryGetValue(acc.Uid + "/revived", out string revived) && revived.Split('_').Contains((string)row[key]))
                            row["alive"] = "1";
                    }
            // The replay of the account's last star expedition fight.
            if (file == "pve" && op == "Fight")
                m_starLastFight[acc] = data.DeepClone();
            if (file == "pve" && op == "GetRecord" && m_starLastFight.TryGetValue(acc, out JsonNode lastFight))
            {
                reply["status"] = 1;
                reply["data"] = lastFight.DeepClone();
                ArenaFighters(reply["data"], acc, null, null, null, null, null);
            }
            // Star expedition points: a fight wins its Bonus point, an award exchanged costs the points its list names (its coins or gems are the account's).
            if (file == "pve" && op == "Fight")
                m_starPoints.AddOrUpdate(acc, (int)data["ExtData"]["Bonus"]["point"], (a, n) => n + (int)data["ExtData"]["Bonus"]["point"]);
            if (file == "pve" && op == "Exchange")
            {
                JsonNode goods = ((JsonArray)m_servers.ReadData("pve", "GetAwardInfo")["data"]).First(g => (string)g["goodsId"] == Str(fields, "GoodsId"));
                m_starPoints.AddOrUpdate(acc, -(int)goods["point"], (a, n) => n - (int)goods["point"]);
                lock (acc)
                    Earn(acc, (int)goods["AwardType"] == 1 ? "Coins" : (int)goods["AwardType"] == 2 ? "Cash" : null, (string)goods["AwardValue"]);
            }
            if (file == "pve" && (op == "Default" || op == "GetAwardInfo"))
                reply[op == "Default" ? "CurrentPoint" : "Point"] = (int)reply[op == "Default" ? "CurrentPoint" : "Point"] + m_starPoints.GetValueOrDefault(acc);
            // A star expedition secret store item is paid in gems at the price the store lists.
            if (file == "pve" && op == "BuyOccult")
                Pay(acc, "Cash", int.Parse((string)((JsonArray)m_servers.ReadData("pve", "GetOccult")["data"]).First(o => (string)o["OccultId"] == Str(fields, "OccultId"))["price"]));
            // A journey fight's attack points are the account's; its fight cooldown bought off (ClearCDTime's Cash) is over.
            if (file == "Journey" && op == "JourneyFight")
                m_journeyPoints.AddOrUpdate(acc, (int)data["ExtData"]["Award"]["attackPoint"], (a, n) => n + (int)data["ExtData"]["Award"]["attackPoint"]);
            if (file == "Journey" && op == "GetUserJourneysStatus")
                data["journeyList"]["userPoints"] = (int)data["journeyList"]["userPoints"] + m_journeyPoints.GetValueOrDefault(acc);
            if (file == "Journey" && op == "ClearCDTime")
            {
                Pay(acc, "Cash", (int)data["Cash"]);
                m_journeyCdBought[acc] = true;
            }
            if (file == "Journey" && op == "JourneyFight")
                m_journeyCdBought.TryRemove(acc, out _);
            if (file == "Journey" && op == "GetUserJourneyInfo" && m_journeyCdBought.ContainsKey(acc))
                data["userJourneyInfo"]["CDTime"] = 0;
            // A journey boss or devil trials fight: the account attacks.
            if ((file == "Journey" && op == "JourneyFight"))
            {
                ArenaFighters(data, acc, null, null, null, null, null);
                FightCoins(data, acc);
            }
            if (file == "bosstower" && op == "Fight")
                foreach (JsonNode battle in (JsonArray)data)   // each battle a reply of its own; the trial coins won are the account's
                {
                    ArenaFighters(battle["data"], acc, null, null, null, null, null);
                    FightCoins(battle["data"], acc);
                    int won = (int)battle["data"]["ExtData"]["Award"]["TrialCoins"];
                    m_trialCoinsSpent.AddOrUpdate(acc, -won, (a, spent) => spent - won);
                }
        }

        /// <summary>The devil trials shop goods asked for (GoodsType 1: a prop, else a card).</summary>
        JsonNode TrialGoods(JsonObject fields)
        {
            return ((JsonArray)m_servers.ReadData("bosstower", "Store")["data"][Str(fields, "GoodsType") == "1" ? "StoreProps" : "StoreCards"])
                .First(g => (string)g[Str(fields, "GoodsType") == "1" ? "PropId" : "CardId"] == Str(fields, "GoodsId"));
        }

        /// <summary>The account pays the amount in the given currency of its user info; returns the amount.</summary>
        static int Pay(Account acc, string currency, int amount)
        {
            acc.UserInfo[currency] = (int)acc.UserInfo[currency] - amount;
            return amount;
        }
    }
}
