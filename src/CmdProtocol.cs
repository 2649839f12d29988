/*
 * Defines request and response messages for level score lookups and order checks. Each message is
 * a ProtocolMessage subclass whose constructor sets its command id and the JSON keys for its
 * request and response. Serialize runs base.Serialize first. On a sending archive it then writes
 * only the request fields, and on a receiving archive it reads only the response fields, using the
 * same DoSomething calls in both directions. FriendScore and UserScore are the element types of
 * the Scores lists read from responses.
 */
using System.Collections.Generic;
using UnityEngine;
using PelviRio;

namespace Garvibex
{
    //获取好友成绩
    public class FetchFriendsScoreCmd : ProtocolMessage
    {
        /// <summary>
        /// LevelId is written in the request and read again from the response, so after receiving
        /// it holds the response's value.
        /// </summary>
        public string LevelId;
        /// <summary>
        /// The lists are passed without ref, so the archive works on the existing instance and the
        /// initializer must keep each one non-null.
        /// </summary>
        public List<string> Friends = new List<string>();
        /// <summary>
        /// Scores is only read on receive, and Friends is never read back, so Friends keeps
        /// whatever the caller put in it.
        /// </summary>
        public List<FriendScore> Scores = new List<FriendScore>();

        //构造函数
        public FetchFriendsScoreCmd()
        {
            Id = "fetchfriendsscore";
            JSONKEY_REQUEST = "fetchfriendsscore_request";
            JSONKEY_RESPOND = "fetchfriendsscore_respond";
        }

        //序列化函数
        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("LevelId", ref LevelId);
                ar.DoSomething("Friends", Friends);
            }
            else if (ar.IsReceiving())
            {
                ar.DoSomething("LevelId", ref LevelId);
                ar.DoSomething("Scores", Scores);
            }
        }
    }

    //单个好友的创建的关卡成绩
    public class FriendScore : ISerializable
    {
        public string UDID;
        /// <summary>
        /// Score is carried as a string rather than a number, so any sorting or arithmetic on it
        /// needs parsing by the caller.
        /// </summary>
        public string Score;

        //构造函数
        public FriendScore()
        {
        }

        public void Serialize(IArchive ar)
        {
            ar.DoSomething("UDID", ref UDID);
            ar.DoSomething("Score", ref Score);
        }
    }



    //获取排名
    public class FetchRankCmd : ProtocolMessage
    {
        public string RegionKey;
        public string LevelId;
        public List<UserScore> Scores = new List<UserScore>();

        //构造函数
        public FetchRankCmd()
        {
            Id = "fetchrank";
            JSONKEY_REQUEST = "fetchrank_request";
            JSONKEY_RESPOND = "fetchrank_respond";
        }

        //序列化函数
        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                // The request carries LevelId alone, and the received Scores entries add a name
                // and an icon index beside each score.
                ar.DoSomething("LevelId", ref LevelId);
            }
            else if (ar.IsReceiving())
            {
                ar.DoSomething("LevelId", ref LevelId);
                ar.DoSomething("Scores", Scores);
            }
        }
    }

    //单个玩家的创建的关卡成绩
    public class UserScore : ISerializable
    {
        public string UDID;
        public string Name;
        /// <summary>
        /// IconIndex is the only numeric field in the entry; Score stays a string, as in
        /// FriendScore.
        /// </summary>
        public int IconIndex;
        public string Score;

        //构造函数
        public UserScore()
        {
        }

        public void Serialize(IArchive ar)
        {
            ar.DoSomething("UDID", ref UDID);
            ar.DoSomething("Name", ref Name);
            ar.DoSomething("IconIndex", ref IconIndex);
            ar.DoSomething("Score", ref Score);
        }
    }

    public class CheckOrderIdCmd : ProtocolMessage
    {
        /// <summary>
        /// RespondCode and ProductName are filled only on receive and are ignored by a sending
        /// archive.
        /// </summary>
        public int RespondCode;
        public string OrderId = string.Empty;
        public string ProductName = string.Empty; //只有Respond返回

        public CheckOrderIdCmd()
        {
            Id = "checkorderid";
            JSONKEY_REQUEST = "checkorderid_request";
            JSONKEY_RESPOND = "checkorderid_respond";
            // CanSendMulti is set true here and in UseOrderCmd, while the score commands leave the
            // base value.
            CanSendMulti = true;
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("OrderId", ref OrderId);
            }
            else if (ar.IsReceiving())
            {
                ar.DoSomething("OrderId", ref OrderId);
                ar.DoSomething("RespondCode", ref RespondCode);
                ar.DoSomething("ProductName", ref ProductName);
            }
        }
    }

    public class UseOrderCmd : ProtocolMessage
    {
        public string OrderId = string.Empty;

        public UseOrderCmd()
        {
            Id = "useorder";
            JSONKEY_REQUEST = "useorder_request";
            // The response key is the shared "normalcmd_respond", and on receive Serialize reads
            // nothing beyond what base.Serialize handles.
            JSONKEY_RESPOND = "normalcmd_respond";
            CanSendMulti = true;
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("OrderId", ref OrderId);
            }
        }
    }
}
