// Stand-in for the game's HTTP game server (<host><file>.php?do=<Op>): unpacks the packed body
// (z = padding + Base64(zlib(JSON)), b = MD5(z + key)), keeps the session cookie, and answers each
// operation from its data file data/<file>.<Op>.json; the account's own user info is kept per account.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace Servers
{
    partial class GameServer
    {
        public string EncryptedKey = "1234567890";   // the client's m_strEncryptedKey

        readonly StandIns m_servers;
        readonly HttpListener m_listener = new HttpListener();
        readonly ConcurrentDictionary<string, Account> m_sessions = new ConcurrentDictionary<string, Account>();
        readonly ConcurrentDictionary<Account, string[]> m_bets = new ConcurrentDictionary<Account, string[]>();   // cross-server bet: side ("1" blue, "2" red), amount
        readonly ConcurrentDictionary<Account, List<string>> m_sold = new ConcurrentDictionary<Account, List<string>>();   // "card 3", "rune 2"
        readonly ConcurrentDictionary<Account, JsonArray> m_chips = new ConcurrentDictionary<Account, JsonArray>();   // the account's card chips (GetCardChip's CardChips)
        readonly ConcurrentDictionary<string, string[]> m_decks = new ConcurrentDictionary<string, string[]>();   // "uid/group": card ids, rune ids, name, type
        readonly ConcurrentDictionary<string, string[]> m_peakGroups = new ConcurrentDictionary<string, string[]>();   // "uid/group": the peak arena defence group's card ids, rune ids; "uid/received": the hourly reward was taken
        readonly ConcurrentDictionary<string, OwnLegion> m_legions = new ConcurrentDictionary<string, OwnLegion>();   // uid: the legion the account created

        class OwnLegion { public JsonObject Info; public JsonArray Members = new JsonArray(); public List<string> Handled = new List<string>(), Applicants = new List<string>();
            public int Honor, Contribute; public DateTime BuyEnd; public Dictionary<string, int> Techs = new Dictionary<string, int>(); }   // the head's honor and contribution, shop wait, tech points
        readonly ConcurrentDictionary<Account, string> m_arenaKingGroups = new ConcurrentDictionary<Account, string>();   // the arena-king group switched to
        readonly ConcurrentDictionary<string, string> m_arenaKingSkills = new ConcurrentDictionary<string, string>();   // "uid/user card id": the skill chosen
        readonly ConcurrentDictionary<string, string> m_arenaKingDecks = new ConcurrentDictionary<string, string>();   // "uid/group": the user card ids saved
        readonly ConcurrentDictionary<string, string[]> m_cupDecks = new ConcurrentDictionary<string, string[]>();   // uid/type: the cup deck saved (OtherCardId, PrizeCardId)
        readonly ConcurrentDictionary<string, string> m_legionSignUps = new ConcurrentDictionary<string, string>();   // uid: the territory signed up for
        readonly ConcurrentDictionary<Account, List<string>> m_claimed = new ConcurrentDictionary<Account, List<string>>();   // "welfare <type>/<id>", "login <range>": rewards claimed
        readonly Dictionary<string, int> m_worships = new Dictionary<string, int>();   // worship type: times honoured here
        readonly ConcurrentDictionary<Account, bool> m_swept = new ConcurrentDictionary<Account, bool>();   // the dungeon sweep was used
        readonly ConcurrentDictionary<Account, int> m_fightTurns = new ConcurrentDictionary<Account, int>();   // the manual turns played of the account's map stage fight
        readonly ConcurrentDictionary<string, string> m_showcases = new ConcurrentDictionary<string, string>();   // uid: the profile's showcase ("box_usercard|...")
        readonly ConcurrentDictionary<string, List<int>> m_mazeWon = new ConcurrentDictionary<string, List<int>>();   // "uid/map/layer": the maze cells the account won
        readonly ConcurrentDictionary<int, Team> m_teams = new ConcurrentDictionary<int, Team>();   // tid: a co-op maze team in its tower
        int m_n32LastTeam;
        readonly ConcurrentDictionary<string, int> m_towerAwards = new ConcurrentDictionary<string, int>();   // "uid/tower": the co-op maze awards the account took
        class Team { public Dictionary<string, int> Seats = new Dictionary<string, int>(); public List<int> Slain = new List<int>(); public DateTime Start = DateTime.Now; }
        readonly ConcurrentDictionary<string, int> m_mazeResets = new ConcurrentDictionary<string, int>();   // "uid/map": the account's maze resets
        readonly ConcurrentDictionary<string, JsonNode> m_mapStages = new ConcurrentDictionary<string, JsonNode>();   // "uid/file/op": the account's map progress (GetUserMapStages, GetMapHardState)

        public GameServer(StandIns servers)
        {
            m_servers = servers;
            m_listener.Prefixes.Add("http://127.0.0.1:" + servers.GamePort + "/");
        }

        public void Start()
        {
            m_listener.Start();
            StandIns.Serve(m_listener, Handle);
        }

        public void Stop() { m_listener.Close(); }

        string Handle(HttpListenerRequest req, HttpListenerResponse res)
        {
            string file = Path.GetFileNameWithoutExtension(req.Url.AbsolutePath);
            var args = System.Web.HttpUtility.ParseQueryString(req.Url.Query);
            var form = System.Web.HttpUtility.ParseQueryString(StandIns.ReadBody(req));
            JsonObject fields = new JsonObject();
            string z = form["z"];
            if (z != null)
            {
                if (!string.Equals(Md5(z + EncryptedKey), form["b"], StringComparison.OrdinalIgnoreCase))
                    return Fail("bad checksum");
                fields = Unpack(z);
                args = System.Web.HttpUtility.ParseQueryString((string)fields["mzsg"]);
            }
            else
            {
                foreach (string k in form.AllKeys)
                    if (k != null) fields[k] = form[k];
            }
            string op = args["do"] ?? "Default";   // a bare <file>.php? runs the file's default operation
            Console.WriteLine("[game] " + file + ".php?do=" + op);

            Account acc = null;
            string cookie = req.Headers["Cookie"];
            if (cookie != null)
                m_sessions.TryGetValue(SessionId(cookie), out acc);

            if (file == "login" && op == "PassportLogin")
                return Login(fields, res);
            if (acc == null && !(file == "login" && op == "cdnurl"))
                return "{\"status\":0,\"type\":1,\"message\":\"Not logged in.\"}";

            if (file == "user" && op == "GetUserinfo")
            {
                acc.UserInfo["FriendApplyNum"] = m_servers.Friends.ApplyCount(acc);
                lock (acc)   // the menu's mail badge: the account's unread mail
                    acc.UserInfo["NewEmail"] = (acc.Tickets ??= (JsonArray)m_servers.ReadData("ticket", "GetTicket")["data"]).Count(t => (string)t["Status"] == "0");
                return new JsonObject { ["status"] = 1, ["data"] = acc.UserInfo.DeepClone() }.ToJsonString();
            }
            if (file == "user" && (op == "EditNickName" || op == "ChangeNick"))   // the first nickname, or a paid change
            {
                string nick = Str(fields, "NickName").Trim();
                if (nick.Length == 0)
                    return Fail("Please enter a nickname.");
                Account other = m_servers.FindByNick(nick);
                if (other != null && other != acc)
                    return Fail("This nickname is already taken.");
                int cost = op == "ChangeNick" ? (int)m_servers.ReadData("user", "GetChangeNickCash")["data"]["Cash"] : 0;
                if ((int)acc.UserInfo["Cash"] < cost)
                    return Fail("Not enough gems.");
                acc.UserInfo["NickName"] = nick;
                if (op == "ChangeNick")
                    acc.UserInfo["Cash"] = (int)acc.UserInfo["Cash"] - cost;
                else
                {
                    acc.UserInfo["Sex"] = Str(fields, "Sex");
                    acc.UserInfo["FreshStep"] = new JsonObject();   // a new character has no tutorial progress
                }
                acc.NickSet = true;
            }
            // The tutorial's save point "<guide>_<step>" is the account's progress in that guide.
            if (file == "user" && op == "EditFresh")
            {
                string[] step = Str(fields, "FreshStep").Split('_');
                acc.UserInfo["FreshStep"][step[0]] = step[1];
            }

            JsonObject friendReply = file == "friend" || file == "fenergy" ? m_servers.Friends.Handle(op, fields, acc) : null;
            if (friendReply != null)
                return new JsonObject { ["status"] = 1, ["data"] = friendReply }.ToJsonString();

            if (file == "user" && op == "EditAvatar")
                acc.UserInfo["Avatar"] = Str(fields, "Avatar");
            if (file == "ticket")
                return Tickets(op, fields, acc);
            // Sold or decomposed cards and runes leave the account: its later card and rune lists go without them.
            List<string> sold = m_sold.GetOrAdd(acc, a => new List<string>());
            if (file == "card" && op == "SaleCardRunes")
                lock (sold)
                {
                    foreach (string id in Str(fields, "Cards").Split('_')) sold.Add("card " + id);
                    foreach (string id in Str(fields, "Runes").Split('_')) sold.Add("rune " + id);
                }
            if (file == "cardchip" && op == "Decompose")
                lock (sold) sold.Add("card " + Str(fields, "UserCardId"));
            // A saved deck is the account's: its later deck lists hold the cards and runes it was saved with.
            // A new deck (no GroupId) gets the next id; the deck saved or picked is the account's default.
            string deckId = Str(fields, "GroupId");
            if (file == "card" && op == "SetCardGroup")
            {
                if (deckId == string.Empty)
                    deckId = (m_servers.ReadData("card", "GetCardGroup")["data"]["Groups"].AsArray().Select(g => int.Parse((string)g["GroupId"]))
                        .Concat(m_decks.Keys.Where(k => k.StartsWith(acc.Uid + "/")).Select(k => int.Parse(k.Substring(acc.Uid.Length + 1)))).Max() + 1).ToString();
                m_decks[acc.Uid + "/" + deckId] = new[] { Str(fields, "Cards"), Str(fields, "Runes"), Str(fields, "Name"), Str(fields, "Type") };
            }
            if (file == "card" && (op == "SetCardGroup" || op == "SetDefalutGroup"))
                acc.UserInfo["DefaultGroupId"] = deckId;
            // A legion battle sign-up is the account's: its later map info shows the territory it signed up for.
            if (file == "legionattack" && op == "baoming")
                m_legionSignUps[acc.Uid] = Str(fields, "Id");
            // A gift code is one the server gave out (data/activityCode.Codes.json); another is refused with errorcode 10, one the account redeemed with 30.
            if (file == "activityCode" && op == "GetActiveCodeReward" && !m_servers.ReadData(file, "Codes").AsArray().Any(c => (string)c == Str(fields, "Gscode")))
                return "{\"status\":1,\"data\":{\"errorcode\":10}}";
            if (file == "activityCode" && op == "GetActiveCodeReward" && m_codesUsed.ContainsKey(acc.Uid + "/" + Str(fields, "Gscode")))
                return "{\"status\":1,\"data\":{\"errorcode\":30}}";   // a code redeemed before: "already used"
            var reply = m_servers.ReadData(file, op);
            if (reply == null)
                return Fail("Unknown operation " + file + ".php?do=" + op);
            reply["servertime"] = DateTime.Now.ToString("yyyy-M-d-H-m-s");   // the server's clock, as its replies carry it
            string unpaid = file == "shop" && op == "Buy" ? Store(op, fields, reply, acc) : file == "meditation" && op == "Npc" ? MuseFull(acc) : Unpaid(file, op, fields, acc);
            if (unpaid != null)
                return unpaid;
            if (file == "login" && op == "cdnurl")
                reply["data"]["cdnurl"] = m_servers.GameUrl;
            // The player's own summary row of the fight records, and the profile asked for (tuid): its friends and last login are the account's.
            if (file == "record" && op == "GetFightRecord")
                PlayerFields(reply["data"]["FightRecords"][0], acc, "Level");
            Account shown = file == "peruser" && op == "GetUserInfo" ? m_servers.FindByUid(Str(fields, "tuid")) : null;
            // Another player the stand-in lists (the arena's competitors and ladder, whom the records and challenges name) shows as listed there.
            if (file == "peruser" && op == "GetUserInfo" && shown == null)
                foreach (JsonNode c in new[] { "GetCompetitors", "GetRankCompetitors", "GetRank" }.SelectMany(o => (JsonArray)m_servers.ReadData("arena", o)["data"]["Competitors"]))
                    if ((string)c["Uid"] == Str(fields, "tuid"))
                        foreach (string k in new[] { "NickName", "Avatar", "Sex", "Level" })
                            reply["data"][k == "Level" ? "UserLevel" : k] = c[k].DeepClone();
            if (shown != null)
            {
                PlayerFields(reply["data"], shown, "UserLevel");
                reply["data"]["FriendNum"] = m_servers.Friends.FriendCount(shown);
                if (shown.LastLogin != default)
                    reply["data"]["LastLoginDate"] = shown.LastLogin.ToString("yyyy-MM-dd HH:mm:ss");
            }
            // The showcase chosen is the account's: each open box of its profile holds the card saved there ("0": none).
            if (file == "peruser" && op == "SelectCard")
                m_showcases[acc.Uid] = Str(fields, "Id_Str");
            string showcase;
            if (shown != null && m_showcases.TryGetValue(shown.Uid, out showcase))
                foreach (string box in showcase.Split('|'))
                    foreach (JsonNode b in (JsonArray)reply["data"]["Boxs"])
                        if ((string)b["Id"] == box.Split('_')[0])
                            b["Cards"] = Pick(m_servers.ReadData("card", "GetUserCards")["data"]["Cards"], "UserCardId", box.Split('_')[1]);
            string signedUp;
            if (file == "legionattack" && op == "info" && m_legionSignUps.TryGetValue(acc.Uid, out signedUp))
            {
                reply["data"]["uinfo"]["IsBaoming"] = true;
                reply["data"]["uinfo"]["MapId"] = signedUp;
            }
            if (file == "mapstage" || file == "mapstagehard" || (file == "user" && op == "EditEnergy"))
            {
                string refused = MapStages(file, op, fields, reply, acc);
                if (refused != null)
                    return refused;
            }
            // The data's own row (uid 10001) of a boss war, dungeon or journey rank list is the account's.
            if ((file == "boss" && op == "GetRanks") || (file == "dungeon" && op == "GetRankUsers"))
                foreach (JsonNode row in (JsonArray)reply["data"][file == "boss" ? "RankUsers" : "Ranks"])
                    if ((string)row["Uid"] == "10001")
                    {
                        row["Uid"] = acc.Uid;
                        PlayerFields(row, acc, "Level");
                        if (file == "boss")
                            row["Honor"] = (int)row["Honor"] + m_bossHonor.GetValueOrDefault(acc);
                    }
            if (file == "Journey" && op == "GetMyRandList")
                foreach (JsonNode row in (JsonArray)reply["data"]["rankList"])
                    if ((string)row["uid"] == "10001")
                        foreach (string k in new[] { "uid", "nickName", "level", "avatar", "sex" })
                            row[k] = acc.UserInfo[k == "uid" ? "Uid" : char.ToUpper(k[0]) + k.Substring(1)]?.DeepClone();
            // A dungeon sweep takes the account up to its sweep floor (RaidsLayer) and is used up.
            if (file == "dungeon" && op == "Sweep")
                m_swept[acc] = true;
            if (file == "dungeon" && op == "GetUserDungeon" && m_swept.ContainsKey(acc))
            {
                reply["data"]["UserDungeon"]["CurrentLayer"] = (string)reply["data"]["UserDungeon"]["RaidsLayer"];
                reply["data"]["UserDungeon"]["RaidsStatus"] = "1";
            }
            // Card chips are the account's: composing spends the card's chips, decomposing adds the chips it gives.
            if (file == "cardchip")
                Chips(op, fields, reply, acc);
            if (file == "towerdup")
                Tower(op, fields, reply["data"], acc);
            if (file == "maze" && Str(fields, "MapStageId") != string.Empty)
                Maze(op, fields, reply["data"], acc);
            if (file == "legion")
                Legion(op, fields, reply, acc);
            PveEvents(file, op, fields, reply, acc);
            PvpEvents(file, op, fields, reply, acc);
            Charges(file, op, fields, reply["data"], acc);
            if ((file == "shop" && (op == "GetWelfare" || op == "RecieveAward")) || file == "lastingLogin" || file == "achievement")
                Rewards(file + "." + op, fields, reply["data"], acc);
            if (file == "worship")
                lock (m_worships)
                    if (op == "Worship")
                    {
                        m_worships[Str(fields, "Type")] = m_worships.GetValueOrDefault(Str(fields, "Type")) + 1;
                        foreach (string k in new[] { "Coins", "Exp" })   // the prize is the account's
                            acc.UserInfo[k] = (int)acc.UserInfo[k] + int.Parse((string)reply["data"][k]);
                    }
                    else
                        foreach (JsonNode u in (JsonArray)reply["data"]["WorshipUsers"])
                            u["Count"] = (int.Parse((string)u["Count"]) + m_worships.GetValueOrDefault((string)u["Type"])).ToString();
            if (file == "peakwar")
                PeakWar(op, reply["data"], acc);
            // The watch list: the matches of the type asked for that the battle server is playing, with signed spectator credentials.
            if (file == "peakwarmaster" && op == "GetList")
            {
                string time = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
                reply["data"] = new JsonObject { ["List"] = m_servers.Battle.Live(Str(fields, "Type") == "2" ? 2 : 1), ["Host"] = Str(fields, "host"), ["Time"] = time,
                    ["Sign"] = StandIns.PeakSign(Str(fields, "host"), time, acc.Uid) };
            }
            // A cross-server bet is paid in the battle's bet currency (BetType "1": gems) and shows in the odds the player sees next.
            if (file == "bet" && op == "Bet")
            {
                m_bets[acc] = new[] { Str(fields, "BetSide"), Str(fields, "Money") };
                string money = (string)m_servers.ReadData("crossServerBattle", "GetActTeamInfo")["data"]["actTeamInfo"]["actInfo"]["BetType"] == "1" ? "Cash" : "Coins";
                acc.UserInfo[money] = (int)acc.UserInfo[money] - int.Parse(Str(fields, "Money"));
            }
            string[] bet;
            if (file == "bet" && op == "GetOdds" && m_bets.TryGetValue(acc, out bet))
            {
                string[] sides = ((string)reply["data"]["betMoney"]).Split(':');
                int i = bet[0] == "1" ? 0 : 1;
                sides[i] = (int.Parse(sides[i]) + int.Parse(bet[1])).ToString();
                reply["data"]["betMoney"] = string.Join(":", sides);
                reply["data"]["isBet"] = "1";
            }
            // A force or cross-server buff is paid in gems at the price its shop lists; the reply carries the gems left.
            if ((file == "crossServerBattle" || file == "forceBattle") && op == "BuyBuffProperty")
            {
                JsonNode prop = ((JsonArray)m_servers.ReadData(file, "GetBuffProperty")["data"]["props"]).First(p => (string)p["PropId"] == Str(fields, "PropId"));
                acc.UserInfo["Cash"] = (int)acc.UserInfo["Cash"] - int.Parse((string)prop["Price"]);
                reply["data"]["Cash"] = (int)acc.UserInfo["Cash"];
            }
            // The cross-server battle's chat is this machine's chat server.
            if (file == "crossServerBattle" && op == "JoinCrossServerBattle")
                reply["data"]["teamInfo"]["BattleServer"]["Port"] = m_servers.ChatPort.ToString();
            // An arena fight: the account attacks the competitor the player picked (by uid, or by rank on the ladder).
            if (file == "arena" && (op == "FreeFight" || op == "RankFight"))
                ArenaFighters(reply["data"], acc, "arena", op == "FreeFight" ? "GetCompetitors" : "GetRankCompetitors", "Competitors",
                    op == "FreeFight" ? "Uid" : "Rank", Str(fields, op == "FreeFight" ? "Competitor" : "CompetitorRank"));
            if (file == "arenaking" && (op == "Fight" || op == "FightRevenge"))
                ArenaFighters(reply["data"], acc, "arenaking", op == "Fight" ? "GetOpponent" : "RevengeList", op == "Fight" ? "Opponents" : "",
                    "Opponent", Str(fields, "Opponent"));
            // A cup deck shows its owner (the Uid asked for; none asked: the account's own, of the cup it saved last).
            Account owner = file == "melee" && op == "GetCardGroup" ? (Str(fields, "Uid") == string.Empty ? acc : m_servers.FindByUid(Str(fields, "Uid"))) : null;
            if (owner != null)
                PlayerFields(reply["data"], owner, "Level");
            // The arena-king group switched to stays the account's default group.
            if (file == "arenaking" && op == "SwitchGroup")
                m_arenaKingGroups[acc] = Str(fields, "GroupId");
            // The skill chosen for a drafted card and a saved deck stay the account's; a reset clears its arena-king state.
            if (file == "arenaking" && op == "SelectNewSkill")
                m_arenaKingSkills[acc.Uid + "/" + Str(fields, "UserCardId")] = Str(fields, "Skill");
            if (file == "arenaking" && op == "SaveCardGroup")
                m_arenaKingDecks[acc.Uid + "/" + (Str(fields, "GroupId") == string.Empty ? "1" : Str(fields, "GroupId"))] = Str(fields, "UserCardIds");
            if (file == "arenaking" && op == "ResetCard")
            {
                m_arenaKingGroups.TryRemove(acc, out _);
                foreach (string key in m_arenaKingSkills.Keys.Concat(m_arenaKingDecks.Keys).Where(k => k.StartsWith(acc.Uid + "/")).ToList())
                {
                    m_arenaKingSkills.TryRemove(key, out _);
                    m_arenaKingDecks.TryRemove(key, out _);
                }
            }
            if (file == "arenaking" && op == "EnterConfigure")
                foreach (var card in reply["data"]["CardInfos"].AsObject())
                    if (m_arenaKingSkills.TryGetValue(acc.Uid + "/" + card.Key, out string skill))
                        card.Value["NewSkill"] = skill;
            if (file == "arenaking" && op == "EnterArenaHall")
            {
                if (m_arenaKingGroups.TryGetValue(acc, out string kingGroup))
                    reply["data"]["DefaultGroupId"] = kingGroup;
                JsonNode drafted = m_servers.ReadData("arenaking", "EnterConfigure")["data"]["CardInfos"];
                foreach (var group in reply["data"]["Groups"].AsObject())
                {
                    string deck;
                    if (m_arenaKingDecks.TryGetValue(acc.Uid + "/" + group.Key, out deck))
                    {
                        group.Value["UserCardInfo"] = new JsonArray(deck.Split('_', StringSplitOptions.RemoveEmptyEntries).Select(id => (JsonNode)new JsonObject {
                            ["UserCardId"] = id, ["CardId"] = (string)drafted[id]["CardId"], ["Level"] = 15, ["Exp"] = 0, ["Evolution"] = 0, ["SkillNew"] = "" }).ToArray());
                    }
                    foreach (JsonNode card in (JsonArray)group.Value["UserCardInfo"])
                        if (m_arenaKingSkills.TryGetValue(acc.Uid + "/" + (string)card["UserCardId"], out string skill))
                            card["SkillNew"] = skill;
                }
            }
            // A saved cup deck is the account's: its deck view shows the cards and prize card it was saved with.
            if (file == "melee" && op == "SetCardGroup")
                m_cupDecks[acc.Uid + "/" + Str(fields, "type")] = m_cupDecks[acc.Uid + "/"] = new[] { Str(fields, "OtherCardId"), Str(fields, "PrizeCardId") };
            string[] cupDeck;
            if (owner != null && m_cupDecks.TryGetValue(owner.Uid + "/" + Str(fields, "type"), out cupDeck))
            {
                reply["data"]["OtherCardId"] = cupDeck[0];
                reply["data"]["PrizeCardId"] = cupDeck[1];
            }
            // A replay of one of the account's own arena fights.
            if ((file == "record" && op == "GetRankRecordDetail") || (file == "peakarena" && op == "GetRecordDetail"))
                ArenaFighters(reply["data"], acc, null, null, null, null, null);
            // A replay from the fight records: the account against the player of the record row it was asked from.
            if (file == "record" && op == "GetFightRecordDes")
                ArenaFighters(reply["data"], acc, "record", "GetFightRecord", "FightRecords", "Url", file + ".php?do=" + op + "&Id=" + args["Id"]);
            // The account's own challenges in its compete-king battle log name it as the challenger.
            if (file == "arenaking" && op == "BattleLog")
                foreach (JsonNode row in (JsonArray)reply["data"])
                    if ((string)row["Challenger"] == string.Empty)
                        row["Challenger"] = acc.UserInfo["NickName"]?.DeepClone();
            // A compete-king battle log's replay: the account against the player of the log row it was asked from.
            if (file == "arenaking" && op == "BattleDetail")
                ArenaFighters(reply["data"], acc, "arenaking", "BattleLog", "", "Url", file + ".php?do=" + op + "&id=" + args["id"]);
            // A PvE fight (thief, boss, dungeon floor, maze cell, star expedition point): the account attacks; the coins it awards are the account's.
            if ((file == "arena" && op == "ThievesFight") || (file == "boss" && op == "GetFightData") || (file == "dungeon" && op == "Fight") || (file == "maze" && op == "Battle")
                || (file == "pve" && op == "Fight") || (file == "towerdup" && op == "Battle"))
            {
                ArenaFighters(reply["data"], acc, null, null, null, null, null);
                FightCoins(reply["data"], acc);
            }
            // A friend duel: the inviter (uid1) attacks the friend who accepted (uid2); the battle id names both.
            if (file == "br" && reply["data"]["AttackPlayer"] != null)
                Duel(reply["data"], Str(fields, "battleid"), Str(fields, "uid1"), Str(fields, "uid2"));
            // A saved peak arena defence group is the account's: its later arena info holds the cards and runes it was saved with
            // (and no hourly reward once it was received).
            if (file == "peakarena" && op == "SaveUserCardGroup")
                m_peakGroups[acc.Uid + "/" + Str(fields, "GroupId")] = new[] { Str(fields, "CardIds"), Str(fields, "RuneIds") };
            if (file == "peakarena" && op == "ReceiveReward")
                m_peakGroups[acc.Uid + "/received"] = new string[0];
            if (file == "peakarena" && op == "Default")
            {
                if (m_peakGroups.ContainsKey(acc.Uid + "/received"))
                    reply["data"]["OnlineReward"] = "0";
                JsonNode cards = m_servers.ReadData("card", "GetUserCards")["data"]["Cards"], runes = m_servers.ReadData("rune", "GetUserRunes")["data"]["Runes"];
                foreach (JsonNode group in (JsonArray)reply["data"]["DefCardGroup"])
                    if (m_peakGroups.TryGetValue(acc.Uid + "/" + (string)group["GroupId"], out string[] saved))
                    {
                        group["Cards"] = Pick(cards, "UserCardId", saved[0]);
                        group["Runes"] = Pick(runes, "UserRuneId", saved[1]);
                    }
            }
            if (file == "card" && op == "SetCardGroup")
                reply["data"]["GroupId"] = deckId;
            if (file == "card" && op == "GetCardGroup")
            {
                JsonArray cards = (JsonArray)m_servers.ReadData("card", "GetUserCards")["data"]["Cards"];
                JsonNode runes = m_servers.ReadData("rune", "GetUserRunes")["data"]["Runes"];
                foreach (JsonNode c in m_gained.GetOrAdd(acc, a => new JsonArray()))
                    cards.Add(c.DeepClone());
                JsonArray groups = (JsonArray)reply["data"]["Groups"];
                foreach (string key in m_decks.Keys.Where(k => k.StartsWith(acc.Uid + "/")).OrderBy(k => int.Parse(k.Substring(acc.Uid.Length + 1))))
                    if (!groups.Any(g => acc.Uid + "/" + (string)g["GroupId"] == key))
                        groups.Add(new JsonObject { ["GroupId"] = key.Substring(acc.Uid.Length + 1), ["Type"] = m_decks[key][3] });
                foreach (JsonNode group in groups)
                {
                    string[] deck;
                    if (!m_decks.TryGetValue(acc.Uid + "/" + (string)group["GroupId"], out deck)) continue;
                    group["UserCardInfo"] = Pick(cards, "UserCardId", deck[0]);
                    group["UserRuneInfo"] = Pick(runes, "UserRuneId", deck[1]);
                    group["Name"] = deck[2];
                }
            }
            if ((file == "card" && (op == "GetUserCards" || op == "GetCardGroup")) || (file == "rune" && op == "GetUserRunes"))
                CardEdits(op, reply["data"], acc);
            if ((file == "card" && op == "GetUserCards") || (file == "rune" && op == "GetUserRunes"))
                lock (sold)
                    ((JsonArray)reply["data"][file == "card" ? "Cards" : "Runes"]).RemoveAll(e => sold.Contains(file + " " + (string)e[file == "card" ? "UserCardId" : "UserRuneId"]));
            return reply.ToJsonString();
        }

        /// <summary>login.php?do=PassportLogin: the passport key must be the account's; starts a session. The key and uid name
        /// the account: a guest's passport stays good after a name is bound to the account (the client keeps the one it has).</summary>
        string Login(JsonObject fields, HttpListenerResponse res)
        {
            Account acc = m_servers.FindByKey(Str(fields, "key"));
            if (acc == null || acc.Uid != Str(fields, "Password"))
                return Fail("Passport check failed, please log in again.");
            string sid = Guid.NewGuid().ToString("N");
            m_sessions[sid] = acc;
            acc.LastLogin = DateTime.Now;
            res.Headers.Add("Set-Cookie", "PHPSESSID=" + sid + "; path=/");
            var reply = m_servers.ReadData("login", "PassportLogin");
            reply["data"]["isSetNick"] = acc.NickSet ? 0 : 1;
            reply["data"]["Uid"] = acc.Uid;
            return reply.ToJsonString();
        }

        void Chips(string op, JsonObject fields, JsonNode reply, Account acc)
        {
            JsonArray chips = m_chips.GetOrAdd(acc, a => (JsonArray)m_servers.ReadData("cardchip", "GetCardChip")["data"]["CardChips"]);
            lock (chips)
            {
                if (op == "CompositeChip")
                {
                    JsonNode chip = chips.First(c => (string)c["CardId"] == Str(fields, "ChipId"));
                    chip["ChipNum"] = Math.Max(0, (int)chip["ChipNum"] - (int)chip["ChipAmount"]);
                }
                if (op == "Decompose")
                    foreach (JsonNode got in (JsonArray)reply["data"])
                    {
                        JsonNode chip = chips.FirstOrDefault(c => (string)c["CardId"] == (string)got["ChipId"]);
                        if (chip != null) chip["ChipNum"] = (int)chip["ChipNum"] + (int)got["ChipNum"];
                    }
                else
                    reply["data"]["CardChips"] = chips.DeepClone();
            }
        }

        /// <summary>maze.php of a map's maze: a won cell stays empty on the account's floor (a treasure or a monster fewer
        /// remaining; the keeper on the up stairs: the floor finished) until the maze is reset; a reset uses a free one, else costs the gems Show lists.</summary>
        void Maze(string op, JsonObject fields, JsonNode data, Account acc)
        {
            string map = acc.Uid + "/" + Str(fields, "MapStageId");
            List<int> won = m_mazeWon.GetOrAdd(map + "/" + Str(fields, "Layer"), k => new List<int>());
            lock (won)
            {
                if (op == "Battle" && (int)data["Win"] == 1)
                {
                    int index = int.Parse(Str(fields, "ItemIndex"));
                    won.Add(index);
                    // The keeper of the top floor beaten clears the maze (a mystic maze's sub-maze, by its map, counts as cleared).
                    JsonNode info = m_servers.ReadData("maze", "Info")["data"];
                    if ((int)info["Map"]["Items"][index] == 5 && Str(fields, "Layer") == info["TotalLayer"].ToString())
                    {
                        data["ExtData"]["Clear"]["IsClear"] = 1;
                        lock (acc) acc.SubMazesCleared.Add(Str(fields, "MapStageId"));
                    }
                }
                if (op == "Info")
                    foreach (int i in won)
                    {
                        int type = (int)data["Map"]["Items"][i];
                        if (type == 5)   // the floor's keeper beaten: the floor is finished, its up stairs stay
                        {
                            data["Map"]["IsFinish"] = true;
                            continue;
                        }
                        string remain = type == 2 ? "RemainBoxNum" : type == 3 ? "RemainMonsterNum" : null;
                        if (remain != null) data[remain] = (int)data[remain] - 1;
                        data["Map"]["Items"][i] = 0;
                    }
            }
            int resets = m_mazeResets.GetValueOrDefault(map);
            JsonNode show = op == "Show" ? data : m_servers.ReadData("maze", "Show")["data"];
            if (op == "Reset")
            {
                foreach (string key in m_mazeWon.Keys.Where(k => k.StartsWith(map + "/")).ToList())
                    m_mazeWon.TryRemove(key, out _);
                if ((int)show["FreeReset"] - resets <= 0)
                    acc.UserInfo["Cash"] = (int)acc.UserInfo["Cash"] - (int)show["ResetCash"];
                m_mazeResets[map] = resets + 1;
            }
            if (op == "Show")
                data["FreeReset"] = Math.Max(0, (int)data["FreeReset"] - resets);
        }

        /// <summary>towerdup.php, the co-op maze: GetTeamId starts a team; the master's InTower brings the team's players
        /// (uids) in at the tower's entrance (cell 9); a move takes the player to the cell asked for (nseat), a won fight
        /// onto the monster's cell (siteid), which stays slain; all slain, the tower is won. InTower and Move show where each
        /// player stands.</summary>
        void Tower(string op, JsonObject fields, JsonNode data, Account acc)
        {
            if (op == "Show")   // each award taken uses one of the account's chances at that tower
                foreach (JsonNode tower in (JsonArray)data["towers"])
                    tower["remnum"] = Math.Max(0, (int)tower["remnum"] - m_towerAwards.GetValueOrDefault(acc.Uid + "/" + tower["id"]));
            if (op == "GetTeamId")
            {
                data["tid"] = System.Threading.Interlocked.Increment(ref m_n32LastTeam);
                return;
            }
            Team team = m_teams.GetOrAdd(int.TryParse(Str(fields, "tid"), out int tid) ? tid : 0, k => new Team());
            lock (team)
            {
                foreach (string uid in Str(fields, "uids").Split('_', StringSplitOptions.RemoveEmptyEntries))
                    team.Seats[uid] = 9;
                if (op == "Move")
                    team.Seats[acc.Uid] = int.Parse(Str(fields, "nseat"));
                if (op == "Battle")
                {
                    int site = int.Parse(Str(fields, "siteid"));
                    data["ExtData"]["Uid"] = acc.Uid;
                    data["ExtData"]["NpcSite"] = site;
                    if ((int)data["Win"] == 1)
                    {
                        team.Slain.Add(site);
                        team.Seats[acc.Uid] = site;
                        data["ExtData"]["Grids"] = new JsonObject { [site.ToString()] = 9 };
                    }
                }
                // Every monster of the tower slain: the team has won it (1); the award names the time the team took.
                bool won = m_servers.ReadData("towerdup", "InTower")["data"]["Monster"].AsObject().All(m => team.Slain.Contains(int.Parse(m.Key)));
                if (won && op == "Battle")
                    data["ExtData"]["IsFinish"] = 1;
                if (won && op == "InTower")
                    data["IsFinish"] = 1;
                if (op == "Award")
                {
                    data["UseTime"] = (int)(DateTime.Now - team.Start).TotalSeconds;
                    m_towerAwards.AddOrUpdate(acc.Uid + "/" + Str(fields, "did"), 1, (k, n) => n + 1);
                }
                if (op == "InTower")
                {
                    foreach (int site in team.Slain)
                        data["Grids"][site] = 9;
                    foreach (string uid in team.Seats.Keys)
                    {
                        var player = new JsonObject { ["Uid"] = uid, ["AvatarLv"] = 0, ["IsDie"] = false };
                        PlayerFields(player, m_servers.FindByUid(uid), "Level");
                        ((JsonArray)data["UserData"]).Add(player);
                    }
                }
                if (op == "InTower" || op == "Move")
                {
                    var stance = new JsonArray();
                    for (int i = 0; i < 50; i++)
                    {
                        string here = string.Join("_", team.Seats.Where(p => p.Value == i).Select(p => p.Key));
                        stance.Add(here == string.Empty ? (JsonNode)0 : here);
                    }
                    data["Stance"] = stance;
                }
            }
        }

        /// <summary>peakwar.php: the master servers are this server; the pairing server is the match stand-in, with signed credentials.</summary>
        void PeakWar(string op, JsonNode data, Account acc)
        {
            if (data["masterserver"] != null)
                data["masterserver"] = new JsonObject { ["1"] = m_servers.GameUrl, ["2"] = m_servers.GameUrl };
            if (op != "GetPairServer")
                return;
            string time = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            data["pairserver"] = new JsonObject { ["chathost"] = "127.0.0.1", ["chatport"] = m_servers.MatchPort };
            data["Time"] = time;
            data["Sign"] = StandIns.PeakSign(Str((JsonObject)data, "Host"), time, acc.Uid);
            data["NickName"] = acc.UserInfo["NickName"]?.DeepClone();
        }

        /// <summary>legion.php: the legion the account created (Create, with the name typed, paid in Cash) is its own and it
        /// heads it (duty 1); its slogan and emblem are the last ones set; its members are the account and the applicants
        /// (data/legion.ApplyList.json, and the players who applied to it) it accepted; a handled application leaves the list. The user legion and the list's
        /// MyLegion/MyInfo show it. Donated coins go to its funds (Resources) or, with gems, to a tech's points, the legion's
        /// and the head's contribution and the head's honor (by the settings' scales); honor buys shop cards at their Glory;
        /// a purchase starts the shop's wait (data/legion.Buy.json), which gems clear; UpEmblem raises the emblem level for
        /// the settings' gems.</summary>
        void Legion(string op, JsonObject fields, JsonNode reply, Account acc)
        {
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            // What the account can't pay for is refused.
            bool Short(int coins, int cash)
            {
                if ((int)acc.UserInfo["Coins"] >= coins && (int)acc.UserInfo["Cash"] >= cash) return false;
                reply["status"] = 0;
                reply["message"] = (int)acc.UserInfo["Cash"] < cash ? "Not enough gems." : "Not enough coins.";
                return true;
            }
            if (op == "Create" && Short(0, (int)m_servers.ReadData("legion", "GetSetting")["data"]["create_legion_cash"]))
                return;
            if (op == "Create")
            {
                var created = new OwnLegion { Info = new JsonObject { ["LegionId"] = (900 + m_legions.Count).ToString(), ["Name"] = Str(fields, "Name"), ["HeadName"] = acc.UserInfo["NickName"]?.DeepClone(),
                    ["LegionLevel"] = "1", ["MemberCount"] = "1/30", ["Contribute1"] = "0", ["Resources"] = "0", ["Slogan"] = "", ["Emblem"] = "1", ["EmblemLevel"] = "1" } };
                var head = new JsonObject { ["Uid"] = acc.Uid, ["Contribute"] = "0", ["Duty"] = "1", ["JoinTime"] = today, ["LastLoginDate"] = today, ["Rank"] = "1" };
                PlayerFields(head, acc, "Level");
                created.Members.Add(head);
                m_legions[acc.Uid] = created;
                acc.UserInfo["Cash"] = (int)acc.UserInfo["Cash"] - (int)m_servers.ReadData("legion", "GetSetting")["data"]["create_legion_cash"];
            }
            if (op == "Search")   // the listed legions and those the accounts created whose names hold the keyword
                foreach (var l in ((JsonArray)m_servers.ReadData("legion", "GetLegions")["data"]["LegionInfos"])
                    .Concat(m_legions.Select(o => { JsonNode i = o.Value.Info.DeepClone(); i["HeadLevel"] = m_servers.FindByUid(o.Key).UserInfo["Level"].DeepClone(); return i; })))
                    if (((string)l["Name"]).Contains(Str(fields, "KeyWord")))
                        reply["data"]["LegionInfos"].AsArray().Add(l.DeepClone());
            // An application to a legion an account created waits in its list (the players who applied).
            if (op == "Apply")
                foreach (OwnLegion l in m_legions.Values)
                    lock (l)
                        if ((string)l.Info["LegionId"] == Str(fields, "LegionId") && !l.Applicants.Contains(acc.Uid))
                            l.Applicants.Add(acc.Uid);
            // The account's legion is the one it is a member of; its row holds its duty.
            OwnLegion mine = m_legions.Values.FirstOrDefault(l => { lock (l) return l.Members.Any(m => (string)m["Uid"] == acc.Uid); });
            if (mine == null)
                return;
            lock (mine)
            {
                JsonNode me = mine.Members.First(m => (string)m["Uid"] == acc.Uid);
                JsonNode Member(string uid) => mine.Members.FirstOrDefault(m => (string)m["Uid"] == uid);
                JsonArray applys = (JsonArray)m_servers.ReadData("legion", "ApplyList")["data"]["Applys"];
                foreach (string uid in mine.Applicants)
                {
                    var row = new JsonObject { ["Uid"] = uid, ["LastLoginDate"] = today, ["Rank"] = "0" };
                    PlayerFields(row, m_servers.FindByUid(uid), "Level");
                    applys.Add(row);
                }
                // Transfer hands the lead to a member, Out expels one, Exit leaves (the last one out ends the
                // legion), Resign goes down to duty 5 and ApplyDuty up one.
                if (op == "Transfer" && Member(Str(fields, "TransferUid")) != null)
                {
                    Member(Str(fields, "TransferUid"))["Duty"] = "1";
                    mine.Info["HeadName"] = Member(Str(fields, "TransferUid"))["NickName"]?.DeepClone();
                    me["Duty"] = "5";
                }
                if (op == "Out")
                    mine.Members.Remove(Member(Str(fields, "OutUid")));
                if (op == "Exit")
                {
                    mine.Members.Remove(me);
                    if (mine.Members.Count == 0)
                        m_legions.TryRemove(m_legions.First(l => l.Value == mine).Key, out _);
                }
                if (op == "Resign")
                    me["Duty"] = "5";
                if (op == "ApplyDuty")
                    me["Duty"] = Math.Max(1, int.Parse((string)me["Duty"]) - 1).ToString();
                mine.Info["MemberCount"] = mine.Members.Count + "/30";
                if (op == "Slogan")
                    mine.Info["Slogan"] = Str(fields, "Slogan");
                if (op == "Emblem")
                    mine.Info["Emblem"] = Str(fields, "Emblem");
                JsonNode setting = m_servers.ReadData("legion", "GetSetting")["data"];
                if (op == "Resources")
                {
                    if (Short(int.Parse(Str(fields, "Coins")), 0)) return;
                    acc.UserInfo["Coins"] = (int)acc.UserInfo["Coins"] - int.Parse(Str(fields, "Coins"));
                    mine.Info["Resources"] = (int.Parse((string)mine.Info["Resources"]) + int.Parse(Str(fields, "Coins"))).ToString();
                }
                if (op == "Donate")   // type 1 and 2 are the client's fixed 100 and 20 gems, type 3 the coins typed
                {
                    int coins = int.Parse(Str(fields, "Coins")), cash = Str(fields, "Type") == "1" ? 100 : Str(fields, "Type") == "2" ? 20 : 0;
                    if (Short(coins, cash)) return;
                    acc.UserInfo["Coins"] = (int)acc.UserInfo["Coins"] - coins;
                    acc.UserInfo["Cash"] = (int)acc.UserInfo["Cash"] - cash;
                    int points = coins / (int)setting["contribute_scale_coins"] + cash / (int)setting["contribute_scale_cash"];
                    mine.Honor += coins / (int)setting["honor_scale_coins"] + cash / (int)setting["honor_scale_cash"];
                    mine.Contribute += points;
                    mine.Techs[Str(fields, "TechType")] = mine.Techs.GetValueOrDefault(Str(fields, "TechType")) + points;
                    mine.Info["Contribute1"] = (int.Parse((string)mine.Info["Contribute1"]) + points).ToString();
                }
                if (op == "GetTech")
                    foreach (var tech in (JsonObject)reply["data"]["Techs"])
                        if (tech.Value["Progress"] != null)
                            tech.Value["Progress"] = mine.Techs.GetValueOrDefault(tech.Key) + "/" + ((string)tech.Value["Progress"]).Split('/')[1];
                if (op == "Shop")
                    reply["data"]["BuyTime"] = Math.Max(0, (int)(mine.BuyEnd - DateTime.Now).TotalSeconds);
                if (op == "Buy")
                {
                    JsonNode card = ((JsonArray)m_servers.ReadData("card", "GetAllCard")["data"]["Cards"]).First(c => (string)c["CardId"] == Str(fields, "CardId"));
                    if (mine.Honor < int.Parse(card["Glory"].ToString()))
                    {
                        reply["status"] = 0;
                        reply["message"] = "Not enough honor.";
                        return;
                    }
                    mine.Honor -= int.Parse(card["Glory"].ToString());
                    mine.BuyEnd = DateTime.Now.AddSeconds((int)reply["data"]["BuyTime"]);
                    reply["data"]["Honor"] = mine.Honor;
                }
                if (op == "ClearBuyTime")   // the client's price: the wait's minutes in blocks of shop_clear_user_cd_time, each shop_clear_user_cd_cash
                {
                    int minutes = (int)Math.Ceiling(Math.Max(0, (mine.BuyEnd - DateTime.Now).TotalMinutes)), block = (int)setting["shop_clear_user_cd_time"];
                    int cash = (minutes / block + (minutes % block == 0 ? 0 : 1)) * (int)setting["shop_clear_user_cd_cash"];
                    if (Short(0, cash)) return;
                    acc.UserInfo["Cash"] = (int)acc.UserInfo["Cash"] - cash;
                    mine.BuyEnd = DateTime.Now;
                    reply["data"]["Cash"] = cash;
                }
                if (op == "UpEmblem")
                {
                    int cash = (int)setting["Emblem"][(string)mine.Info["EmblemLevel"]]["Cash"];
                    if (Short(0, cash)) return;
                    acc.UserInfo["Cash"] = (int)acc.UserInfo["Cash"] - cash;
                    mine.Info["EmblemLevel"] = (int.Parse((string)mine.Info["EmblemLevel"]) + 1).ToString();
                    reply["data"]["Cash"] = cash;
                }
                if (op == "Handle")
                    foreach (JsonNode a in applys)
                        if ((string)a["Uid"] == Str(fields, "ApplyUid") && !mine.Handled.Contains((string)a["Uid"]))
                        {
                            if (!mine.Applicants.Remove((string)a["Uid"])) mine.Handled.Add((string)a["Uid"]);
                            if (Str(fields, "Type") != "1") continue;
                            a["Contribute"] = "0"; a["Duty"] = "5"; a["JoinTime"] = today;
                            mine.Members.Add(a.DeepClone());
                            mine.Info["MemberCount"] = mine.Members.Count + "/30";
                        }
                if (op == "ApplyList")
                {
                    applys.RemoveAll(a => mine.Handled.Contains((string)a["Uid"]));
                    reply["data"]["Applys"] = applys.DeepClone();
                }
                if (op == "GetMember")
                    reply["data"]["Members"] = mine.Members.DeepClone();
                if (op == "GetUserLegion")
                    reply["data"] = new JsonObject { ["LegionId"] = mine.Info["LegionId"].DeepClone(), ["LegionName"] = mine.Info["Name"].DeepClone(), ["StrengExpAdd"] = 0, ["Duty"] = int.Parse((string)me["Duty"]) };
                if (op == "GetLegions")
                {
                    reply["data"]["MyLegion"] = mine.Info.DeepClone();
                    reply["data"]["MyInfo"] = new JsonObject { ["Duty"] = me["Duty"]?.DeepClone(), ["Honor"] = mine.Honor.ToString(), ["Contribute"] = mine.Contribute.ToString() };
                }
            }
        }

        /// <summary>Welfare (shop.php) and consecutive-login rewards: a claimed one shows as received (welfare "Get", login tier
        /// status 2) and its award, the row's or tier's, is the reply; its coins and gems go to the account.</summary>
        void Rewards(string op, JsonObject fields, JsonNode data, Account acc)
        {
            List<string> claimed = m_claimed.GetOrAdd(acc, a => new List<string>());
            lock (claimed)
            {
                string type = Str(fields, "type");
                if (op == "shop.RecieveAward")
                {
                    JsonNode row = ((JsonArray)m_servers.ReadData("shop", "GetWelfare")["data"][type == "1" ? "PayWelfare" : "LevelWelfare"]).First(r => (string)r["Id"] == Str(fields, "id"));
                    data["Award"] = row["Award"].DeepClone();
                    foreach (JsonNode award in (JsonArray)row["Award"])
                        Earn(acc, (string)award["AwardType"] == "4" ? "Coins" : (string)award["AwardType"] == "5" ? "Cash" : null, (string)award["AwardValue"]);
                    claimed.Add("welfare " + type + "/" + Str(fields, "id"));
                }
                if (op == "shop.GetWelfare")
                    foreach (string list in new[] { "PayWelfare", "LevelWelfare" })
                        foreach (JsonNode row in (JsonArray)data[list] ?? new JsonArray())
                            if (claimed.Contains("welfare " + (list == "PayWelfare" ? "1/" : "2/") + (string)row["Id"]))
                                row["Get"] = list == "PayWelfare" ? "2" : "1";
                if (op == "lastingLogin.GetActReward")
                {
                    JsonNode tier = ((JsonArray)m_servers.ReadData("lastingLogin", "GetActInfo")["data"]["actInfo"]).First(t => (string)t["range"] == Str(fields, "Days"));
                    string got = new[] { null, "Coins", "Cash", "Ticket" }.ElementAtOrDefault(int.Parse((string)tier["type"]));
                    if (got != null)
                        data["lastingLoginReward"][got] = (string)tier["value"];
                    else if ((string)tier["type"] == "4")
                        data["lastingLoginReward"]["Card"] = new JsonArray(new JsonObject { ["CardId"] = (string)tier["id"] });
                    Earn(acc, got == "Ticket" ? null : got, (string)tier["value"]);
                    claimed.Add("login " + Str(fields, "Days"));
                }
                if (op == "lastingLogin.GetActInfo")
                    foreach (JsonNode tier in (JsonArray)data["actInfo"])
                        if (claimed.Contains("login " + (string)tier["range"]))
                            tier["status"] = "2";
                // An achievement's reward is received once (the one asked for, or all reached and not yet received: IsReward "0").
                if (op == "achievement.GetAchievementReward" || op == "achievement.GetAllReward")
                {
                    JsonNode[] due = ((JsonArray)m_servers.ReadData("achievement", "GetUserAchievement")["data"]["Achievement"]).Where(r => (string)r["IsReward"] == "0"
                        && !claimed.Contains("achievement " + (string)r["AchievementId"]) && (op == "achievement.GetAllReward" || (string)r["AchievementId"] == Str(fields, "AchievementId"))).ToArray();
                    if (due.Length == 0)
                        data["reward"] = new JsonObject();
                    foreach (JsonNode r in due)
                        claimed.Add("achievement " + (string)r["AchievementId"]);
                    foreach (string money in new[] { "Coins", "Cash" })
                        if (data["reward"][money] != null)
                            Earn(acc, money, data["reward"][money].ToString());
                }
                if (op == "achievement.GetUserAchievement")
                    foreach (JsonNode r in (JsonArray)data["Achievement"])
                        if (claimed.Contains("achievement " + (string)r["AchievementId"]))
                            r["IsReward"] = "1";
            }
        }

        /// <summary>The coins a PvE fight's reply awards (ExtData.Award.Coins) go to the account.</summary>
        static void FightCoins(JsonNode battle, Account acc)
        {
            JsonNode coins = battle["ExtData"]?["Award"]?["Coins"];
            if (coins != null)
                lock (acc) Earn(acc, "Coins", coins.ToString());
        }

        static void Earn(Account acc, string money, string amount)
        {
            if (money != null)
                acc.UserInfo[money] = (int)acc.UserInfo[money] + int.Parse(amount);
        }

        /// <summary>ticket.php: the account's mail (first filled from data/ticket.GetTicket.json), read (its award received), deleted; SetTicket posts to customer service.</summary>
        string Tickets(string op, JsonObject fields, Account acc)
        {
            lock (acc)
            {
                acc.Tickets ??= (JsonArray)m_servers.ReadData("ticket", "GetTicket")["data"];
                if (op == "GetTicket")
                    return new JsonObject { ["status"] = 1, ["data"] = acc.Tickets.DeepClone() }.ToJsonString();
                if (op == "SetTicket")
                {
                    Console.WriteLine("[game] customer service ticket from " + acc.Uid + ": " + Str(fields, "Title") + " / " + Str(fields, "Content"));
                    return "{\"status\":1,\"data\":{}}";
                }
                JsonNode mail = null;
                foreach (JsonNode t in acc.Tickets)
                    if ((string)t["TicketPostId"] == Str(fields, "TicketPostId")) mail = t;
                if (mail == null || (op != "ReadTicket" && op != "DelTicket"))
                    return Fail(mail == null ? "This mail no longer exists." : "Unknown operation ticket.php?do=" + op);
                // A mail's award (type 1 coins, 2 gems) is the account's once the mail is read.
                if (op == "ReadTicket" && (string)mail["Status"] == "0")
                    foreach (JsonNode award in JsonNode.Parse((string)mail["Award"]).AsArray())
                        Earn(acc, (string)award["AwardType"] == "1" ? "Coins" : (string)award["AwardType"] == "2" ? "Cash" : null, (string)award["AwardValue"]);
                if (op == "ReadTicket")
                    mail["Status"] = "1";
                else
                    acc.Tickets.Remove(mail);
                return "{\"status\":1,\"data\":{}}";
            }
        }

        /// <summary>An arena battle's sides: the account attacks; the defender is the one of the list the server gave
        /// (data/file.op.json: its data, or data[list]; an array or an object of rows) whose key matches what the player picked.</summary>
        void ArenaFighters(JsonNode battle, Account acc, string file, string op, string list, string key, string value)
        {
            battle["AttackPlayer"]["Uid"] = acc.Uid;
            PlayerFields(battle["AttackPlayer"], acc, "Level");
            if (list == null)
                return;
            JsonNode rows = m_servers.ReadData(file, op)["data"];
            if (list.Length > 0)
                rows = rows[list];
            if (op == "GetCompetitors")   // a free fight from a profile may name a player of the ladder lists
                rows = new JsonArray(new[] { op, "GetRankCompetitors", "GetRank" }.SelectMany(o => (JsonArray)m_servers.ReadData(file, o)["data"][list]).Select(c => c.DeepClone()).ToArray());
            bool listed = false;
            foreach (JsonNode c in rows is JsonArray a ? a : ((JsonObject)rows).Select(p => p.Value))
                if (c[key]?.ToString() == value)
                {
                    listed = true;
                    foreach (string k in new[] { "Uid", "NickName", "Level", "Avatar", "Sex" })
                        if (c[k] != null)
                            battle["DefendPlayer"][k] = c[k].DeepClone();
                }
            // A player challenged from a profile (not on the list): the account of that uid defends.
            Account other = listed || key != "Uid" ? null : m_servers.FindByUid(value);
            if (other != null)
            {
                battle["DefendPlayer"]["Uid"] = value;
                PlayerFields(battle["DefendPlayer"], other, "Level");
            }
        }

        /// <summary>
        /// The account's map progress: a stage fight or explore costs the energy its level lists (none left: a type 4
        /// refusal), a won fight whose reply raises a star gives the stage that star, the coins the replies award are the
        /// account's; nightmare mode of a map is bought with the coins SetMapHardState names; bought energy is 60.
        /// </summary>
        string MapStages(string file, string op, JsonObject fields, JsonNode reply, Account acc)
        {
            JsonNode Progress(string f, string o) => m_mapStages.GetOrAdd(acc.Uid + "/" + f + "/" + o, k => m_servers.ReadData(f, o)["data"]);
            // A fight the player steers (isManual 1) goes by the turns its reply lists under "manual" (the opening, then one
            // a manual turn); past them, or let run, the reply's own data plays out the rest (the turns not played first).
            JsonArray turns = reply["manual"] as JsonArray;
            if (turns != null)
            {
                ((JsonObject)reply).Remove("manual");
                int turn = op == "Battle" ? m_fightTurns.GetOrAdd(acc, 0) : 0;
                m_fightTurns[acc] = op == "Battle" ? turn + 1 : 0;
                if (Str(fields, "isManual") == "1" && turn < turns.Count)
                    reply["data"] = turns[turn].DeepClone();
                else if (op == "Battle")
                    reply["data"]["Battle"] = new JsonArray(turns.Skip(turn).SelectMany(t => (JsonArray)t["Battle"])
                        .Concat((JsonArray)reply["data"]["Battle"]).Select(r => r.DeepClone()).ToArray());
            }
            JsonNode data = reply["data"], user = acc.UserInfo;
            lock (acc)
            {
                if (op == "EditEnergy")
                {
                    user["Cash"] = (int)user["Cash"] - (int)data["Cash"];
                    user["Energy"] = (int)user["Energy"] + 60;
                    user["EnergyBuyCount"] = (int)user["EnergyBuyCount"] + 1;
                    data["EnergyBuyCount"] = (int)user["EnergyBuyCount"];
                    return null;
                }
                if (op == "GetUserMapStages" || op == "GetMapHardState")
                    reply["data"] = Progress(file, op).DeepClone();
                JsonArray stages = (JsonArray)Progress(file, "GetUserMapStages")["Stages"];
                string id = Str(fields, "MapStageDetailId");
                JsonNode stage = stages.FirstOrDefault(x => (string)x["MapStageDetailId"] == id);
                int star = stage == null ? 0 : (int)stage["Star"];
                JsonNode detail = ((JsonArray)m_servers.ReadData(file, "GetMapStageALL")["data"]).SelectMany(m => (JsonArray)m["MapStageDetails"]).FirstOrDefault(x => (string)x["MapStageDetailId"] == id);
                if (detail != null && (op == "EditUserMapStages" || op == "Explore"))
                {
                    JsonArray levels = (JsonArray)detail["Levels"];
                    int cost = op == "Explore" ? (int)levels[Math.Max(star - 1, 0)]["EnergyExplore"] : (int)levels[Math.Min(star, levels.Count - 1)]["EnergyExpend"];
                    if ((int)user["Energy"] < cost)
                        return new JsonObject { ["status"] = 0, ["type"] = 4, ["message"] = "Not enough energy." }.ToJsonString();
                    user["Energy"] = (int)user["Energy"] - cost;
                }
                if (op == "EditUserMapStages" || op == "Battle")
                {
                    ArenaFighters(data, acc, null, null, null, null, null);
                    if ((int)data["Win"] == 1 && (int)data["ExtData"]["StarUp"] == 1 && detail != null)
                    {
                        if (stage == null)
                            stages.Add(new JsonObject { ["MapStageDetailId"] = id, ["MapStageId"] = (string)detail["MapStageId"], ["Star"] = 1, ["Counter"] = "0" });
                        else
                            stage["Star"] = Math.Min(star + 1, ((JsonArray)detail["Levels"]).Count);
                    }
                }
                JsonNode award = op == "Explore" || op == "AwardClear" ? data : (op == "EditUserMapStages" || op == "Battle") && (int)data["Win"] == 1 ? data["ExtData"] : null;
                if (award != null && star > 0)
                    ((JsonObject)award).Remove("FirstBonusWin");   // the first win's award only once
                foreach (string list in new[] { "Bonus", "FirstBonusWin" })
                    foreach (JsonNode bonus in award?[list] as JsonArray ?? new JsonArray())
                        if (((string)bonus).StartsWith("Coins_"))
                            user["Coins"] = (int)user["Coins"] + int.Parse(((string)bonus).Substring(6));
                // A map cleared (its award taken) is finished, and opens the map that follows it (Prev) at its first stage.
                if (op == "AwardClear")
                {
                    string map = Str(fields, "MapStageId");
                    JsonNode next = ((JsonArray)m_servers.ReadData(file, "GetMapStageALL")["data"]).FirstOrDefault(m => (string)m["Prev"] == map);
                    foreach (JsonNode x in (JsonArray)Progress(file, "GetUserMapStages")["Maps"])
                    {
                        if ((string)x["MapStageId"] == map) x["Finish"] = "1";
                        if (next != null && (string)x["MapStageId"] == (string)next["MapStageId"]) x["Status"] = "1";
                    }
                    JsonNode first = next == null ? null : ((JsonArray)next["MapStageDetails"]).First(d => (string)d["Prev"] == "0");
                    if (first != null && !stages.Any(x => (string)x["MapStageDetailId"] == (string)first["MapStageDetailId"]))
                        stages.Add(new JsonObject { ["MapStageDetailId"] = (string)first["MapStageDetailId"], ["MapStageId"] = (string)next["MapStageId"], ["Star"] = 0, ["Counter"] = "0" });
                }
                if (op == "ClearMonster")
                {
                    foreach (JsonNode x in stages) x["Counter"] = "0";
                    user["Coins"] = (int)user["Coins"] + (int)data["Coins"];
                }
                if (op == "SetMapHardState")
                {
                    string map = Str(fields, "MapStageId");
                    foreach (JsonNode x in (JsonArray)Progress(file, "GetMapHardState"))
                        if ((string)x["MapStageId"] == map) x["Status"] = "1";
                    ((JsonArray)Progress(file, "GetUserMapStages")["Maps"]).Add(new JsonObject { ["MapStageId"] = map, ["Status"] = "1", ["Finish"] = "0", ["OpenStatus"] = "1" });
                    user["Coins"] = (int)user["Coins"] - (int)data["Coin"];
                }
            }
            return null;
        }

        void Duel(JsonNode battle, string battleId, string uid1, string uid2)
        {
            string[] uids = battleId.Split('-');
            if (uids.Length == 3) { uid1 = uids[1]; uid2 = uids[2]; }
            battle["BattleId"] = "br-" + uid1 + "-" + uid2;
            battle["FirstUid"] = uid1;
            foreach (var (side, uid) in new[] { ("AttackPlayer", uid1), ("DefendPlayer", uid2) })
            {
                Account a = m_servers.FindByUid(uid);
                battle[side]["Uid"] = uid;
                if (a != null) PlayerFields(battle[side], a, "Level");
            }
        }

        static void PlayerFields(JsonNode o, Account a, string levelKey)
        {
            foreach (string k in new[] { "NickName", "Avatar", "Sex" })
                o[k] = a.UserInfo[k]?.DeepClone();
            o[levelKey] = a.UserInfo["Level"]?.DeepClone();
        }

        static JsonObject Unpack(string z)
        {
            // 5 random characters, one digit n, n random characters, then the payload.
            int n = z[5] - '0';
            byte[] packed = Convert.FromBase64String(z.Substring(6 + n));
            using (var zs = new ZLibStream(new MemoryStream(packed), CompressionMode.Decompress))
            using (var r = new StreamReader(zs, Encoding.UTF8))
                return (JsonObject)JsonNode.Parse(r.ReadToEnd());
        }

        static string SessionId(string cookie)
        {
            foreach (string part in cookie.Split(';'))
            {
                string p = part.Trim();
                if (p.StartsWith("PHPSESSID="))
                    return p.Substring("PHPSESSID=".Length);
            }
            return string.Empty;
        }

        /// <summary>The entries of the list whose key is one of the "_"-joined ids, in the ids' order.</summary>
        static JsonArray Pick(JsonNode list, string key, string ids)
        {
            var picked = new JsonArray();
            foreach (string id in ids.Split('_'))
                foreach (JsonNode e in (JsonArray)list)
                    if ((string)e[key] == id) picked.Add(e.DeepClone());
            return picked;
        }

        static string Md5(string s)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
        }

        static string Fail(string message)
        {
            return new JsonObject { ["status"] = 0, ["message"] = message }.ToJsonString();
        }

        static string Str(JsonObject o, string k)
        {
            var v = o[k];
            return v == null ? string.Empty : v.ToString();
        }
    }
}
