// Stand-in for the game's passport server (<url>httpService.do, JSON {serviceName, callPara}):
// register (activeGame), login, guest login (startGameJson), the game server list (two servers, S1 and S2, both the game-server stand-in; a login plays on the one picked), and the account's
// phone binding (a code sent by text message, here the log, and checked) and ID-card binding, password
// change and recovery, binding a name to a guest account; other
// services are answered from data/passport.<service>.json, and the playground host's <file>.php?do=<Op>
// from data/playground.<file>.<Op>.json (Playground.cs). Accounts are kept in memory while it runs.
using System;
using System.Net;
using System.Text.Json.Nodes;

namespace Servers
{
    class PassportServer
    {
        // Return codes: "0" success; the client shows the localized text "passport_<code>" otherwise.
        const string OK = "0", NameTaken = "90102", WrongPassword = "90202", NoSuchUser = "90203", UnknownService = "90000",
            WrongCode = "90402", IdCardMissing = "90423", IdCardBound = "90424";

        readonly StandIns m_servers;
        readonly HttpListener m_listener = new HttpListener();
        readonly Playground m_playground;

        public PassportServer(StandIns servers)
        {
            m_servers = servers;
            m_playground = new Playground(servers);
            m_listener.Prefixes.Add("http://127.0.0.1:" + servers.PassportPort + "/");
        }

        public void Start()
        {
            m_listener.Start();
            StandIns.Serve(m_listener, Handle);
        }

        public void Stop() { m_listener.Close(); }

        string Handle(HttpListenerRequest req, HttpListenerResponse res)
        {
            if (!req.Url.AbsolutePath.EndsWith("httpService.do"))
            {
                // The playground host (the player's --playground, by default this server): <file>.php?do=<Op>
                // answered from data/playground.<file>.<Op>.json.
                string file = System.IO.Path.GetFileNameWithoutExtension(req.Url.AbsolutePath), op = System.Web.HttpUtility.ParseQueryString(req.Url.Query)["do"];
                var game = req.Url.AbsolutePath.EndsWith(".php") ? m_servers.ReadData("playground." + file, op) : null;
                if (game != null)
                {
                    m_playground.Keep(op, System.Web.HttpUtility.ParseQueryString(StandIns.ReadBody(req)), game.AsObject());
                    return game.ToJsonString();
                }
                res.StatusCode = 404;
                return string.Empty;
            }
            var j = JsonNode.Parse(StandIns.ReadBody(req));
            string service = (string)j["serviceName"];
            var para = j["callPara"] as JsonObject ?? new JsonObject();
            Console.WriteLine("[passport] " + service);
            return Dispatch(service, para).ToJsonString();
        }

        JsonObject Dispatch(string service, JsonObject para)
        {
            string name = Str(para, "userName"), pwd = Str(para, "userPassword");
            Account acc;
            switch (service)
            {
                case "getLoginGameServers":
                    var list = new JsonArray(m_servers.ServerEntries());
                    // GAME_SERVER is a JSON text inside the reply, as the client parses it again.
                    return Reply(OK, new JsonObject { ["NEED_CAPTCHA"] = "N", ["GAME_SERVER"] = list.ToJsonString(), ["RECOMMENT_SERVER_ID"] = "1" });

                case "activeGame":
                    acc = m_servers.FindByName(name);
                    if (acc == null)
                    {
                        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(pwd))
                            return Reply(WrongPassword, null);
                        acc = m_servers.Create(name, pwd, Str(para, "udid"));
                        Console.WriteLine("[passport] registered " + name + " uid " + acc.Uid);
                        return Reply(OK, Passport(acc, Str(para, "selGsId")));
                    }
                    if (acc.Password == pwd)
                        acc.GsId = Str(para, "selGsId");   // the game activates the server a login plays on
                    return Reply(acc.Password == pwd ? NameTaken : WrongPassword, null);

                case "login":
                case "checkUserActiveResult":
                    acc = m_servers.FindByName(name);
                    if (acc == null)
                        return Reply(NoSuchUser, null);
                    if (pwd.Length == 0 || acc.Password != pwd)
                        return Reply(WrongPassword, null);
                    return Reply(OK, Passport(acc, Str(para, "selGsId")));

                case "startGameJson":
                    string udid = Str(para, "udid");
                    acc = m_servers.FindByUdid(udid) ?? m_servers.Create(null, string.Empty, udid);
                    return Reply(OK, Passport(acc, Str(para, "selGsId")));

                // Phone binding: the code goes out by text message (here: the server's log) and must come back.
                case "bindTelephone":
                    acc = m_servers.FindByName(name);
                    if (acc == null)
                        return Reply(NoSuchUser, null);
                    acc.PhoneCode = acc.PhoneCode ?? Random.Shared.Next(100000, 1000000).ToString();   // a pending code is sent again
                    Console.WriteLine("[passport] text message to " + Str(para, "telephone") + ": code " + acc.PhoneCode);
                    return Reply(OK, null);

                case "checkTelephoneCode":
                    acc = m_servers.FindByName(name);
                    if (acc == null)
                        return Reply(NoSuchUser, null);
                    if (acc.PhoneCode == null || acc.PhoneCode != Str(para, "telephoneCode"))
                        return Reply(WrongCode, null);
                    acc.PhoneCode = null;
                    acc.Telephone = Str(para, "telephone");
                    return Reply(OK, new JsonObject { ["telephone"] = acc.Telephone });

                case "bindIDCard":
                    acc = m_servers.FindByName(name);
                    if (acc == null)
                        return Reply(NoSuchUser, null);
                    if (Str(para, "idCard").Length == 0 || Str(para, "idCardName").Length == 0)
                        return Reply(IdCardMissing, null);
                    acc.IdCard = Str(para, "idCard");
                    acc.RealName = Str(para, "idCardName");
                    return Reply(OK, null);

                case "isBindIDCard":
                    acc = m_servers.FindByName(name);
                    return Reply(acc != null && acc.IdCard != null ? IdCardBound : OK, null);

                // Password change (the old one as userPassword) and recovery: a new password goes out by
                // e-mail (here: the server's log).
                case "changePwd":
                    acc = m_servers.FindByName(name);
                    if (acc == null)
                        return Reply(NoSuchUser, null);
                    if (pwd.Length == 0 || acc.Password != pwd)
                        return Reply(WrongPassword, null);
                    acc.Password = Str(para, "newPassword");
                    return Reply(OK, null);

                case "forgetPwd":
                    acc = m_servers.FindByName(name);
                    if (acc == null || acc.Password.Length == 0)
                        return Reply(NoSuchUser, null);
                    acc.Password = Random.Shared.Next(100000, 1000000).ToString();
                    Console.WriteLine("[passport] e-mail to " + name + ": new password " + acc.Password);
                    return Reply(OK, null);

                // Binding a name and password to this device's guest account.
                case "changeUserNameAndPwd":
                    acc = m_servers.FindByUdid(Str(para, "udid"));
                    name = Str(para, "newUserName");
                    if (acc == null || acc.Password.Length > 0)
                        return Reply(NoSuchUser, null);
                    if (m_servers.FindByName(name) != null)
                        return Reply(NameTaken, null);
                    m_servers.Accounts.Remove(acc.UserName);
                    m_servers.Accounts[name] = acc;
                    acc.UserName = name;
                    acc.UserInfo["UserName"] = name;
                    acc.Password = Str(para, "newPassword");
                    return Reply(OK, null);

                case "checkGameActivatedByUdid":
                    return Reply(m_servers.FindByName(name) != null ? OK : NoSuchUser, null);

                default:
                    // Services a job's data file answers (data/passport.<service>.json); the rest are not offered.
                    return m_servers.ReadData("passport", service) as JsonObject ?? Reply(UnknownService, null);
            }
        }

        /// <summary>The passport the client stores (PlayerPrefs "PassPort"), with the game server it plays on (the one
        /// picked, selGsId; none picked: the account's last, else the first).</summary>
        JsonObject Passport(Account acc, string selGsId)
        {
            if (selGsId.Length > 0)
                acc.GsId = selGsId;
            var gs = Array.Find(m_servers.ServerEntries(), e => (string)e["gsId"] == acc.GsId) ?? m_servers.ServerEntries()[0];
            return new JsonObject
            {
                ["key"] = acc.Key, ["U_ID"] = acc.Uid, ["userName"] = acc.UserName, ["timestamp"] = acc.Timestamp,
                ["uEmailState"] = "1", ["invite_code"] = string.Empty,
                ["GS_ID"] = (string)gs["gsId"], ["GS_NAME"] = (string)gs["gsName"], ["GS_DESC"] = (string)gs["gsDesc"],
                ["GS_IP"] = (string)gs["gsIp"], ["GS_PORT"] = (string)gs["gsPort"], ["GS_TYPE"] = (string)gs["gsServiceType"],
                ["GS_CHAT_IP"] = (string)gs["gsChatIp"], ["GS_CHAT_PORT"] = (string)gs["gsChatPort"],
                ["GS_USER_NAME"] = (string)gs["gsName"] + "-" + acc.UserName,
                ["telephone"] = acc.Telephone,
            };
        }

        static JsonObject Reply(string code, JsonObject objs)
        {
            var r = new JsonObject { ["returnCode"] = code };
            if (objs != null)
                r["returnObjs"] = objs;
            return r;
        }

        static string Str(JsonObject o, string k)
        {
            var v = o[k];
            return v == null ? string.Empty : v.ToString();
        }
    }
}
