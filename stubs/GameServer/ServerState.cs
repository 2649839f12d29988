// Stands in for the game server's storage: users, saved data, scores and mail, answered per command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using SimpleJson;

namespace GameServer
{
    // What the server knows, kept in memory and, when a state file is named, written there after
    // every change and read back at start.
    public class ServerState
    {
        private const string WANTED = "Wanted";
        private const int RANKSIZE = 50;
        private const int MAILDAYS = 7;
        private static readonly string[] CONTENTS = { "CharacterContent", "CurrencyContent", "InfoContent", "LevelContent", "NoticeContent", "PackageContent" };

        public class User
        {
            public string UDID { get; set; } = string.Empty;
            public string Name { get; set; } = string.Empty;
            public int IconIndex { get; set; }
            public int Progress { get; set; }
            public int TotalStar { get; set; }
            public string SocialUserID { get; set; } = string.Empty;
            public long WantedScore { get; set; } = -1;
            public Dictionary<string, long> Scores { get; set; } = new Dictionary<string, long>();
            public List<string> Friends { get; set; } = new List<string>();
        }

        public class SavedData
        {
            public string DeviceID { get; set; } = string.Empty;
            public int Progress { get; set; }
            public Dictionary<string, string> Contents { get; set; } = new Dictionary<string, string>();
        }

        public class Notice
        {
            public long Id { get; set; }
            // Empty: for every user (a notice written into the state file by hand).
            public string ToUDID { get; set; } = string.Empty;
            public string NoticeType { get; set; } = string.Empty;
            public string NoticeName { get; set; } = string.Empty;
            public string NoticeInfo { get; set; } = string.Empty;
            // Unix seconds; 0: never (sent as a week from the fetch).
            public long InvalidTime { get; set; }
            public string FromUDID { get; set; } = string.Empty;
            public int FromIconIndex { get; set; }
            public int FromProgress { get; set; }
            public int NoticeArg { get; set; }
            public List<int> AttachItemIds { get; set; } = new List<int>();
            public List<int> AttachCounts { get; set; } = new List<int>();
        }

        public class Data
        {
            public Dictionary<string, User> Users { get; set; } = new Dictionary<string, User>();
            public Dictionary<string, SavedData> Saves { get; set; } = new Dictionary<string, SavedData>();
            public List<Notice> Notices { get; set; } = new List<Notice>();
            public long LastNoticeId { get; set; }
        }

        private readonly string m_File;
        private readonly object m_Lock = new object();
        private Data m_Data = new Data();

        public ServerState(string file)
        {
            m_File = file;
            if (!string.IsNullOrEmpty(file) && File.Exists(file))
            {
                m_Data = JsonSerializer.Deserialize<Data>(File.ReadAllText(file)) ?? new Data();
            }
        }

        public void Answer(string id, Request req, JsonObject reply)
        {
            lock (m_Lock)
            {
                bool changed = Dispatch(id, req, reply);
                if (changed && !string.IsNullOrEmpty(m_File))
                {
                    File.WriteAllText(m_File, JsonSerializer.Serialize(m_Data));
                }
            }
        }

        // Fills the reply; true when the state changed.
        private bool Dispatch(string id, Request req, JsonObject reply)
        {
            switch (id)
            {
                case "fetchuserinfo":
                    reply["ServerTime"] = Now();
                    if (req.Str("UDID") == string.Empty)
                    {
                        // A device without an account id is given a new one.
                        reply["UDID"] = Guid.NewGuid().ToString("N");
                        return false;
                    }
                    if (m_Data.Users.ContainsKey(req.Str("UDID")))
                    {
                        return false;
                    }
                    GetUser(req.Str("UDID"));
                    return true;
                case "updatesocialdata":
                    if (req.Str("UDID") != string.Empty)
                    {
                        GetUser(req.Str("UDID")).SocialUserID = req.Str("SocialUserID");
                    }
                    return true;
                case "uploadalluserdata":
                    return Upload(req, reply);
                case "trysyncuserdata":
                    TrySync(req, reply);
                    return false;
                case "fetchuserdata":
                case "fetchsocialprogress":
                    Fetch(id, req, reply);
                    return false;
                case "updatescore":
                    return UpdateScore(req);
                case "updatewantedscore":
                    return UpdateWantedScore(req);
                case "fetchrank":
                    FetchRank(req, reply);
                    return false;
                case "fetchfriendsscore":
                    FetchFriendsScore(req, reply);
                    return false;
                case "fetchnotice":
                    FetchNotice(req, reply);
                    return false;
                case "addfriend":
                    return AddFriend(req, reply);
                case "sendfriendsmessage":
                    return SendFriendsMessage(req, reply);
                case "checkcdkey":
                    // Activation codes are never accepted here: CheckCDKEYCode.Fail.
                    reply["CDKEY"] = req.Str("CDKEY");
                    reply["RespondCode"] = 0;
                    return false;
                case "checkorderid":
                    // No payment is ever confirmed: the order stays unpaid and names no product.
                    reply["OrderId"] = req.Str("OrderId");
                    reply["RespondCode"] = 0;
                    reply["ProductName"] = string.Empty;
                    return false;
                case "useorder":
                    // No order was ever confirmed, so none can be used.
                    reply["Code"] = Server.RespondFailed;
                    return false;
                default:
                    reply["Code"] = Server.RespondFailed;
                    return false;
            }
        }

        private bool Upload(Request req, JsonObject reply)
        {
            reply["ShowResult"] = req.Int("ShowResult");
            string social = req.Str("SocialUserID");
            if (social == string.Empty)
            {
                reply["Code"] = Server.RespondFailed;
                return false;
            }
            SavedData saved = new SavedData();
            saved.DeviceID = req.Str("DeviceID");
            saved.Progress = req.Int("Progress");
            foreach (string key in CONTENTS)
            {
                saved.Contents[key] = req.Str(key);
            }
            m_Data.Saves[social] = saved;
            return true;
        }

        // 2: nothing held, upload; 1: the held data came from this device at this progress, go on;
        // 0: they differ, let the player choose.
        private void TrySync(Request req, JsonObject reply)
        {
            SavedData saved;
            if (!m_Data.Saves.TryGetValue(req.Str("SocialUserID"), out saved))
            {
                reply["RespondCode"] = 2;
                return;
            }
            PutServerValues(saved, reply);
            reply["RespondCode"] = saved.DeviceID == req.Str("DeviceID") && saved.Progress == req.Int("Progress") ? 1 : 0;
        }

        // Only held data is ever answered (RespondCode 1 with its contents); without it the command
        // fails, and local progress is never wiped.
        private void Fetch(string id, Request req, JsonObject reply)
        {
            SavedData saved;
            if (!m_Data.Saves.TryGetValue(req.Str("SocialUserID"), out saved))
            {
                reply["Code"] = Server.RespondFailed;
                return;
            }
            reply["RespondCode"] = 1;
            PutServerValues(saved, reply);
            if (id == "fetchuserdata")
            {
                foreach (KeyValuePair<string, string> kv in saved.Contents)
                {
                    reply[kv.Key] = kv.Value;
                }
            }
        }

        private static void PutServerValues(SavedData saved, JsonObject reply)
        {
            reply["ServerProgress"] = saved.Progress;
            reply["ServerCoin"] = 0;
            reply["ServerCash"] = 0;
            string currency;
            if (saved.Contents.TryGetValue("CurrencyContent", out currency) && !string.IsNullOrEmpty(currency))
            {
                try
                {
                    JsonObject obj = SimpleJson.SimpleJson.DeserializeObject(currency) as JsonObject;
                    object v;
                    if (obj != null && obj.TryGetValue("coin", out v) && v is long coin) reply["ServerCoin"] = (int)coin;
                    if (obj != null && obj.TryGetValue("cash", out v) && v is long cash) reply["ServerCash"] = (int)cash;
                }
                catch (JsonException)
                {
                }
            }
        }

        private bool UpdateScore(Request req)
        {
            long score;
            string level = req.Str("LevelId");
            if (req.Str("UDID") == string.Empty || level == string.Empty || !long.TryParse(req.Str("Score"), NumberStyles.Integer, CultureInfo.InvariantCulture, out score))
            {
                return false;
            }
            User user = GetUser(req.Str("UDID"));
            long old;
            if (!user.Scores.TryGetValue(level, out old) || old < score)
            {
                user.Scores[level] = score;
            }
            user.Progress = req.Int("Progress");
            user.TotalStar = req.Int("TotalStar");
            return true;
        }

        private bool UpdateWantedScore(Request req)
        {
            long score;
            if (req.Str("UDID") == string.Empty || !long.TryParse(req.Str("Score"), NumberStyles.Integer, CultureInfo.InvariantCulture, out score))
            {
                return false;
            }
            User user = GetUser(req.Str("UDID"));
            user.WantedScore = Math.Max(user.WantedScore, score);
            return true;
        }

        private long ScoreOf(User user, string level)
        {
            if (level == WANTED)
            {
                return user.WantedScore;
            }
            long score;
            return user.Scores.TryGetValue(level, out score) ? score : -1;
        }

        // Every user that sent a score for the level, best first.
        private void FetchRank(Request req, JsonObject reply)
        {
            string level = req.Str("LevelId");
            reply["LevelId"] = level;
            JsonArray scores = new JsonArray();
            foreach (User user in m_Data.Users.Values.Where(u => ScoreOf(u, level) >= 0).OrderByDescending(u => ScoreOf(u, level)).ThenBy(u => u.UDID, StringComparer.Ordinal).Take(RANKSIZE))
            {
                JsonObject item = new JsonObject();
                item["UDID"] = user.UDID;
                item["Name"] = user.Name;
                item["IconIndex"] = user.IconIndex;
                item["Score"] = ScoreOf(user, level).ToString(CultureInfo.InvariantCulture);
                scores.Add(item);
            }
            reply["Scores"] = scores;
        }

        private void FetchFriendsScore(Request req, JsonObject reply)
        {
            string level = req.Str("LevelId");
            reply["LevelId"] = level;
            JsonArray scores = new JsonArray();
            foreach (string udid in req.List("Friends").Distinct())
            {
                User user;
                if (m_Data.Users.TryGetValue(udid, out user) && ScoreOf(user, level) >= 0)
                {
                    JsonObject item = new JsonObject();
                    item["UDID"] = udid;
                    item["Score"] = ScoreOf(user, level).ToString(CultureInfo.InvariantCulture);
                    scores.Add(item);
                }
            }
            reply["Scores"] = scores;
        }

        // The notices for this user (or for everyone) newer than the last one it has seen.
        private void FetchNotice(Request req, JsonObject reply)
        {
            string udid = req.Str("UDID");
            long last;
            long.TryParse(req.Str("LastNoticeID"), NumberStyles.Integer, CultureInfo.InvariantCulture, out last);
            long now = Now();
            JsonArray notices = new JsonArray();
            long newest = last;
            foreach (Notice n in m_Data.Notices)
            {
                if (n.Id <= last || (n.ToUDID != string.Empty && n.ToUDID != udid) || (n.InvalidTime > 0 && n.InvalidTime < now))
                {
                    continue;
                }
                JsonObject item = new JsonObject();
                item["NoticeId"] = n.Id.ToString(CultureInfo.InvariantCulture);
                item["NoticeType"] = n.NoticeType;
                item["NoticeName"] = n.NoticeName;
                item["NoticeInfo"] = n.NoticeInfo;
                item["NoticeInvalidTimeStamp"] = (n.InvalidTime > 0 ? n.InvalidTime : now + MAILDAYS * 24L * 3600L).ToString(CultureInfo.InvariantCulture);
                item["FromUDID"] = n.FromUDID;
                item["FromIconIndex"] = n.FromIconIndex;
                item["FromProgress"] = n.FromProgress;
                item["NoticeArg"] = n.NoticeArg;
                item["AttachItemIds"] = new JsonArray(); ((JsonArray)item["AttachItemIds"]).AddRange(n.AttachItemIds.Cast<object>());
                item["AttachCounts"] = new JsonArray(); ((JsonArray)item["AttachCounts"]).AddRange(n.AttachCounts.Cast<object>());
                notices.Add(item);
                newest = Math.Max(newest, n.Id);
            }
            reply["Notices"] = notices;
            reply["LastNoticeID"] = newest.ToString(CultureInfo.InvariantCulture);
        }

        // Accepting a friend request makes both friends; the other side gets one request back the
        // first time, so it adds this user too.
        private bool AddFriend(Request req, JsonObject reply)
        {
            string udid = req.Str("UDID");
            string friend = req.Str("FriendUDID");
            if (udid == string.Empty || friend == string.Empty || udid == friend)
            {
                reply["Code"] = Server.RespondFailed;
                return false;
            }
            User user = GetUser(udid);
            User other = GetUser(friend);
            bool known = user.Friends.Contains(friend) && other.Friends.Contains(udid);
            if (!user.Friends.Contains(friend)) user.Friends.Add(friend);
            if (!other.Friends.Contains(udid)) other.Friends.Add(udid);
            if (!known)
            {
                AddMail(friend, "AddFriendNotice", user, 0);
            }
            return true;
        }

        private bool SendFriendsMessage(Request req, JsonObject reply)
        {
            string udid = req.Str("UDID");
            if (udid == string.Empty || req.Str("NoticeType") == string.Empty)
            {
                reply["Code"] = Server.RespondFailed;
                return false;
            }
            User user = GetUser(udid);
            user.Name = req.Str("Name");
            user.IconIndex = req.Int("IconIndex");
            foreach (string to in req.List("SendFriends").Distinct())
            {
                if (to != string.Empty && to != udid)
                {
                    GetUser(to);
                    AddMail(to, req.Str("NoticeType"), user, req.Int("NoticeArg"));
                }
            }
            return true;
        }

        private void AddMail(string to, string type, User from, int arg)
        {
            Notice n = new Notice();
            n.Id = ++m_Data.LastNoticeId;
            n.ToUDID = to;
            n.NoticeType = type;
            n.NoticeName = from.Name;
            n.InvalidTime = Now() + MAILDAYS * 24L * 3600L;
            n.FromUDID = from.UDID;
            n.FromIconIndex = from.IconIndex;
            n.FromProgress = from.Progress;
            n.NoticeArg = arg;
            m_Data.Notices.Add(n);
        }

        private User GetUser(string udid)
        {
            User user;
            if (!m_Data.Users.TryGetValue(udid, out user))
            {
                user = new User();
                user.UDID = udid;
                m_Data.Users[udid] = user;
            }
            return user;
        }

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
