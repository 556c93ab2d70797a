// Stand-in for what the game server's card, rune, store, salary and muse operations cost or earn: the account pays (or gets) the
// coins and gems the data files list for them, so its balance stays right after the next user info; the replies that
// show a balance show the account's.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    partial class GameServer
    {
        readonly ConcurrentDictionary<string, JsonObject> m_cardEdits = new ConcurrentDictionary<string, JsonObject>();   // "uid/card 4", "uid/rune 1": its fields changed since the data file
        readonly ConcurrentDictionary<Account, JsonArray> m_gained = new ConcurrentDictionary<Account, JsonArray>();   // the cards the account got since the data file
        readonly ConcurrentDictionary<string, bool> m_codesUsed = new ConcurrentDictionary<string, bool>();   // "uid/code": a gift code the account redeemed
        readonly ConcurrentDictionary<Account, bool> m_salaried = new ConcurrentDictionary<Account, bool>();   // the account claimed its salaries
        readonly ConcurrentDictionary<Account, JsonArray> m_museHeld = new ConcurrentDictionary<Account, JsonArray>();   // the muse visits' results not yet dealt with
        readonly ConcurrentDictionary<Account, int> m_collected = new ConcurrentDictionary<Account, int>();   // the collect-card exchanges the account made
        readonly ConcurrentDictionary<string, int> m_bought = new ConcurrentDictionary<string, int>();   // "uid/goods id": the goods the account bought

        void Charges(string file, string op, JsonObject fields, JsonNode data, Account acc)
        {
            // What a card or rune became stays the account's (its lock, level, skill, force); the materials spent leave it.
            if (file == "card" && op == "LockCard")
                Edit(acc, "card " + Str(fields, "UserCardId"), "Lock", Str(fields, "Lock"));
            if (file == "streng" && op == "Card")
                Edit(acc, "card " + Str(fields, "UserCardId1"), "Level", data["CardLevel"], "Exp", data["Exp"]);
            if (file == "streng" && op == "Rune")
                Edit(acc, "rune " + Str(fields, "UserRuneId1"), "Level", data["RuneLevel"], "Exp", data["Exp"]);
            if ((file == "evolution" && (op == "Default" || op == "Wash" || op == "SetSkill")) || (file == "streng" && (op == "Card" || op == "Rune")))
                lock (m_sold.GetOrAdd(acc, a => new List<string>()))
                    foreach (string id in Str(fields, file == "streng" && op == "Rune" ? "UserRuneId2" : "UserCardId2").Split('_', System.StringSplitOptions.RemoveEmptyEntries))
                        m_sold[acc].Add((op == "Rune" ? "rune " : "card ") + id);
            if (file == "evolution" && (op == "Default" || op == "Wash"))
            {
                JsonObject card = m_cardEdits.GetOrAdd(acc.Uid + "/card " + Str(fields, "UserCardId1"), k => new JsonObject());
                int washes = int.Parse(card["WashTime"]?.ToString() ?? (string)m_servers.ReadData("card", "GetUserCards")["data"]["Cards"].AsArray()
                    .First(c => (string)c["UserCardId"] == Str(fields, "UserCardId1"))["WashTime"]);
                Edit(acc, "card " + Str(fields, "UserCardId1"), "Evolution", 1, "SkillNew", data["SkillNew"], "WashTime", (op == "Wash" ? washes + 1 : washes).ToString());
            }
            if (file == "superwash" && op == "Wash")
                Edit(acc, "card " + Str(fields, "UserCardId"), "SkillNew", data["SkillNew"]);
            if (file == "evolution" && op == "SetSkill")
                Edit(acc, "card " + Str(fields, "UserCardId1"), "SkillNew", Str(fields, "SkillId"));
            // Enhance, evolve and wash: the coins their reply names.
            if ((file == "streng" && (op == "Card" || op == "Rune")) || (file == "evolution" && (op == "Default" || op == "Wash")))
                Pay(acc, "Coins", (int)data["Coins"]);
            if (file == "evolution" && op == "RefreshSkills")
                Pay(acc, "Cash", (int)m_servers.ReadData("evolution", "GetSetSkillSetting")["data"]["RefreshCash"]);
            // A sale earns the card and rune table's price of each one sold.
            if (file == "card" && op == "SaleCardRunes")
            {
                JsonNode cards = m_servers.ReadData("card", "GetUserCards")["data"]["Cards"], runes = m_servers.ReadData("rune", "GetUserRunes")["data"]["Runes"];
                JsonNode allCards = m_servers.ReadData("card", "GetAllCard")["data"]["Cards"], allRunes = m_servers.ReadData("rune", "GetAllRune")["data"]["Runes"];
                foreach (JsonNode c in Pick(cards, "UserCardId", Str(fields, "Cards")))
                    Pay(acc, "Coins", -(int)allCards.AsArray().First(a => (string)a["CardId"] == (string)c["CardId"])["Price"]);
                foreach (JsonNode r in Pick(runes, "UserRuneId", Str(fields, "Runes")))
                    Pay(acc, "Coins", -(int)allRunes.AsArray().First(a => (string)a["RuneId"] == (string)r["RuneId"])["Price"]);
            }
            if (file == "cardchip" && op == "CompositeChip")
                Pay(acc, "Coins", (int)m_servers.ReadData("cardchip", "GetCardChip")["data"]["CardChips"].AsArray().First(c => (string)c["CardId"] == Str(fields, "ChipId"))["Coins"]);
            // A power promotion raises what was picked (type 0 attack, 1 HP) a force level, each level worth the data's step
            // (next less current) and costing its price; the card keeps its levels and force (AddAtk, AddHp).
            if (file == "force" && (op == "GetUserCardForce" || op == "UpgradeCardForce"))
            {
                JsonNode force = m_servers.ReadData("force", "GetUserCardForce")["data"];
                JsonObject card = m_cardEdits.GetOrAdd(acc.Uid + "/card " + Str(fields, "userCardId"), k => new JsonObject());
                var levels = new[] { ("AtkInfo", "Atk", "AddAtk"), ("HpInfo", "Hp", "AddHp") }.Select(f => (f, lv: (int?)card[f.Item2 + "Lv"] ?? (int)force[f.Item1]["CurLv"])).ToArray();
                JsonNode Value(string info, string key, int lv) => (int)force[info]["Cur" + key] + (lv - (int)force[info]["CurLv"]) * ((int)force[info]["Next" + key] - (int)force[info]["Cur" + key]);
                if (op == "UpgradeCardForce")
                {
                    int i = Str(fields, "type") == "1" ? 1 : 0;
                    JsonNode info = force[levels[i].f.Item1];
                    Pay(acc, "Coins", (int)info["Coins"]);
                    Pay(acc, "Cash", (int)info["Cash"]);
                    levels[i].lv++;
                    data["Level"] = levels[i].lv;
                    data["Atk"] = Value("AtkInfo", "Atk", levels[0].lv);
                    data["HP"] = Value("HpInfo", "Hp", levels[1].lv);
                    foreach (var (f, lv) in levels)
                        Edit(acc, "card " + Str(fields, "userCardId"), f.Item2 + "Lv", lv, f.Item3, Value(f.Item1, f.Item2, lv));
                }
                else
                {
                    foreach (var (f, lv) in levels)
                    {
                        data[f.Item1]["CurLv"] = lv;
                        data[f.Item1]["NextLv"] = lv + 1;
                        data[f.Item1]["Cur" + f.Item2] = Value(f.Item1, f.Item2, lv);
                        data[f.Item1]["Next" + f.Item2] = Value(f.Item1, f.Item2, lv + 1);
                    }
                    Balance(data, acc);
                }
            }
            if (file == "evolution" && op == "SetSkill")
                Pay(acc, "Coins", (int)m_servers.ReadData("evolution", "Preview")["data"]["Coins"]);
            // Super-wash: the account's balance, and the wash costs what WashCost names.
            if (file == "superwash" && op == "Wash")
            {
                JsonNode cost = m_servers.ReadData("superwash", "WashCost")["data"];
                Pay(acc, "Coins", (int)cost["Coins"]);
                Pay(acc, "Cash", (int)cost["Cash"]);
            }
            if (file == "superwash" && (op == "Default" || op == "Wash"))
                Balance(data, acc);
            // The store: the goods' price (ten at once: the batch cost, in the goods' currency).
            if (file == "shop" && op == "Buy")
            {
                foreach (var (money, price) in GoodsPrice(fields))
                    Pay(acc, money, price);
                m_bought[acc.Uid + "/" + Str(fields, "GoodsId")] = m_bought.GetValueOrDefault(acc.Uid + "/" + Str(fields, "GoodsId")) + (Str(fields, "TenTimesBatch") == "1" ? 10 : 1);
            }
            // The goods bought today count in the store's list.
            if (file == "shop" && op == "GetGoods")
                foreach (JsonNode g in data.AsArray())
                    g["Count"] = m_bought.GetValueOrDefault(acc.Uid + "/" + (string)g["GoodsId"]).ToString();
            // The cards drawn, redeemed, composed or exchanged join the account's cards; a gift code's coins and gems are its, once.
            if (file == "shop" && op == "Buy")
                foreach (string id in ((string)data).Split('_', System.StringSplitOptions.RemoveEmptyEntries))
                    Gain(acc, id);
            if (file == "activityCode" && op == "GetActiveCodeReward")
            {
                m_codesUsed[acc.Uid + "/" + Str(fields, "Gscode")] = true;
                foreach (JsonNode c in (JsonArray)data["Cards"])
                    for (int i = 0; i < (int)c["Amount"]; i++)
                        Gain(acc, (string)c["CardId"]);
                foreach (string money in new[] { "Coins", "Cash", "Ticket", "Energy" })
                    Pay(acc, money, -int.Parse((string)data[money]));
            }
            if (file == "cardchip" && op == "CompositeChip")
                Gain(acc, Str(fields, "ChipId"));
            if (file == "collectCard" && op == "Exchange")
            {
                Gain(acc, (string)data["CardId"]);
                m_collected[acc] = m_collected.GetValueOrDefault(acc) + 1;
            }
            // An exchange spends each material's count and one of the event's exchanges.
            int exchanged = file == "collectCard" ? m_collected.GetValueOrDefault(acc) : 0;
            if (exchanged > 0 && (op == "CollectDetail" || op == "CollectInfo"))
            {
                JsonArray materials = (JsonArray)(op == "CollectDetail" ? data : m_servers.ReadData("collectCard", "CollectDetail")["data"]);
                foreach (JsonNode m in materials)
                    m["HavedCount"] = System.Math.Max(0, int.Parse((string)m["HavedCount"]) - exchanged * int.Parse((string)m["TotalCount"])).ToString();
                if (op == "CollectInfo")
                    foreach (JsonNode info in (JsonArray)data)
                    {
                        info["HavedCount"] = materials.Count(m => int.Parse((string)m["HavedCount"]) >= int.Parse((string)m["TotalCount"])).ToString();
                        info["RemainCount"] = System.Math.Max(0, int.Parse((string)info["RemainCount"]) - exchanged).ToString();
                    }
            }
            if (file == "card" && op == "GetUserCards")
                foreach (JsonNode c in m_gained.GetOrAdd(acc, a => new JsonArray()))
                    data["Cards"].AsArray().Add(c.DeepClone());
            // The salaries listed are claimed all at once into the account's coins, gems and tickets; then none are listed.
            if (file == "user" && op == "AwardSalary" && m_salaried.TryAdd(acc, true))
                foreach (JsonNode pay in (JsonArray)m_servers.ReadData("user", "GetUserSalary")["data"]["SalaryInfos"])
                    Pay(acc, new[] { "", "Coins", "Cash", "Ticket" }[int.Parse((string)pay["AwardType"])], -int.Parse((string)pay["AwardValue"]));
            if (file == "user" && op == "GetUserSalary" && m_salaried.ContainsKey(acc))
                data["SalaryInfos"] = new JsonArray();
            // Muse: a visit costs what the data's balance falls by; the replies show the account's coins.
            if (file == "meditation" && op == "Npc")
                Pay(acc, "Coins", (int)m_servers.ReadData("meditation", "Info")["data"]["Coins"] - (int)data["Coins"]);
            // The visits' results are the account's until dealt with (the game holds ten): Info lists them, Deal keeps them.
            JsonArray held = file == "meditation" ? m_museHeld.GetOrAdd(acc, a => new JsonArray()) : null;
            if (file == "meditation" && op == "Npc")
                held.Add(data["AwardItem"].DeepClone());
            if (file == "meditation" && op == "Info")
                data["AwardList"] = held.DeepClone();
            if (file == "meditation" && op == "Deal")
            {
                data["Rewards"] = new JsonArray(held.GroupBy(h => (string)h["Type"] + "/" + (string)h["Value"]).Select(g => (JsonNode)new JsonObject {
                    ["Type"] = (string)g.First()["Type"], ["Value"] = (string)g.First()["Value"], ["Num"] = g.Count().ToString() }).ToArray());
                held.Clear();
            }
            if (file == "meditation" && (op == "Info" || op == "Npc" || op == "Deal"))
                data["Coins"] = acc.UserInfo["Coins"].DeepClone();
        }

        /// <summary>What the goods asked for cost (ten at once: the batch cost), in each currency the goods are priced in.</summary>
        System.Collections.Generic.IEnumerable<(string, int)> GoodsPrice(JsonObject fields)
        {
            JsonNode goods = m_servers.ReadData("shop", "GetGoods")["data"].AsArray().First(g => (string)g["GoodsId"] == Str(fields, "GoodsId"));
            foreach (string money in new[] { "Coins", "Cash", "Ticket" })
                if (int.Parse((string)goods[money]) > 0)
                    yield return (money, Str(fields, "TenTimesBatch") == "1" ? int.Parse((string)goods["TenTimesBatchCost"]) : int.Parse((string)goods[money]));
        }

        /// <summary>A muse visit is refused while ten results wait to be dealt with.</summary>
        string MuseFull(Account acc)
        {
            return m_museHeld.GetOrAdd(acc, a => new JsonArray()).Count >= 10 ? Fail("Deal with your results first.") : null;
        }

        /// <summary>The store refuses goods the account can't pay for; ten at once draw ten times the data's cards.</summary>
        string Store(string op, JsonObject fields, JsonNode reply, Account acc)
        {
            string unpaid = Short(acc, GoodsPrice(fields));
            if (unpaid != null)
                return unpaid;
            if (Str(fields, "TenTimesBatch") == "1")
                reply["data"] = string.Join("_", Enumerable.Repeat((string)reply["data"], 10));
            return null;
        }

        /// <summary>Super-wash, the devil trials shop and the collect-card exchange refuse what the account can't pay for, as the store does.</summary>
        string Unpaid(string file, string op, JsonObject fields, Account acc)
        {
            if (file == "superwash" && op == "Wash")
            {
                JsonNode cost = m_servers.ReadData("superwash", "WashCost")["data"];
                return Short(acc, new[] { ("Coins", (int)cost["Coins"]), ("Cash", (int)cost["Cash"]) });
            }
            if (file == "bosstower" && op == "BuyGoods"
                    && (int)m_servers.ReadData("bosstower", "Store")["data"]["TrialCoins"] - m_trialCoinsSpent.GetValueOrDefault(acc) < (int)TrialGoods(fields)["Price"])
                return Fail("Not enough coins.");
            if (file == "collectCard" && op == "Exchange" && ((JsonArray)m_servers.ReadData("collectCard", "CollectDetail")["data"])
                    .Any(m => int.Parse((string)m["HavedCount"]) < (m_collected.GetValueOrDefault(acc) + 1) * int.Parse((string)m["TotalCount"])))
                return Fail("Not enough materials.");
            return null;
        }

        /// <summary>The store's refusal where the account holds less than a price (in Coins, Cash or Ticket); else null.</summary>
        string Short(Account acc, IEnumerable<(string money, int price)> prices)
        {
            foreach (var (money, price) in prices)
                if ((int)acc.UserInfo[money] < price)
                    return Fail(money == "Cash" ? "Not enough gems." : money == "Coins" ? "Not enough coins." : "Not enough tickets.");
            return null;
        }

        internal void Gain(Account acc, string cardId)
        {
            JsonArray gained = m_gained.GetOrAdd(acc, a => new JsonArray());
            lock (gained)
                gained.Add(new JsonObject { ["UserCardId"] = (1000 + gained.Count).ToString(), ["CardId"] = cardId, ["Level"] = 0, ["Exp"] = 0, ["Evolution"] = 0,
                    ["SkillNew"] = "", ["WashTime"] = "0", ["SuperWashTime"] = "0", ["AddAtk"] = 0, ["AddHp"] = 0 });
        }

        void Edit(Account acc, string item, params object[] pairs)
        {
            JsonObject edits = m_cardEdits.GetOrAdd(acc.Uid + "/" + item, k => new JsonObject());
            lock (edits)
                for (int i = 0; i < pairs.Length; i += 2)
                    edits[(string)pairs[i]] = pairs[i + 1] is JsonNode n ? n.DeepClone() : pairs[i + 1] is int v ? JsonValue.Create(v) : JsonValue.Create((string)pairs[i + 1]);
        }

        /// <summary>The account's card and rune lists (GetUserCards, GetUserRunes, each deck of GetCardGroup) with its edits.</summary>
        void CardEdits(string op, JsonNode data, Account acc)
        {
            var lists = op == "GetCardGroup" ? data["Groups"].AsArray().SelectMany(g => new[] { ("card", g["UserCardInfo"]), ("rune", g["UserRuneInfo"]) })
                : new[] { op == "GetUserCards" ? ("card", data["Cards"]) : ("rune", data["Runes"]) };
            foreach (var (kind, list) in lists)
                foreach (JsonNode item in (JsonArray)list ?? new JsonArray())
                    if (m_cardEdits.TryGetValue(acc.Uid + "/" + kind + " " + (string)item[kind == "card" ? "UserCardId" : "UserRuneId"], out JsonObject edits))
                        lock (edits)
                            foreach (var e in edits)
                                item[e.Key] = e.Value.DeepClone();
        }

        static void Balance(JsonNode data, Account acc)
        {
            data["Coins"] = acc.UserInfo["Coins"].DeepClone();
            data["Cash"] = acc.UserInfo["Cash"].DeepClone();
        }
    }
}
