/*
 * Turns a successful notice reply into mailbox entries. Each NoticeMessage is copied into a
 * UserNoticeData with its paired attachments. The game notice goes into its own slot, and every
 * other accepted notice is added to the box. The newest notice id is saved to the currency data
 * when present. The notice box is then written out and the mailbox refresh event fires.
 */
using System;
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// Puts the notices and mail the server answered into the mailbox (the game notice, a type of its
    /// own, in its place), remembers the newest id and redraws the mailbox.
    /// </summary>
    public class FetchNoticeHandler : CmdHandler
    {
        private const string GAMENOTICE = "GameNotice";

        public FetchNoticeHandler(ProtocolMessage cmd) : base(cmd)
        {
        }

        protected override void OnReceive(ProtocolMessage msg)
        {
            FetchNoticeCmd cmd = (FetchNoticeCmd)msg;
            if (cmd.code != CmdCode.RespondSuccess)
            {
                return;
            }
            UserDataManager userData = Singleton<UserDataManager>.Instance;
            for (int i = 0; i < cmd.Notices.Count; i++)
            {
                NoticeMessage notice = cmd.Notices[i];
                NoticeType type;
                // The game notice is matched by exact string before the enum parse.
                bool gameNotice = notice.NoticeType == GAMENOTICE;
                // Types that are neither a NoticeType name nor "GameNotice" are skipped. A game
                // notice whose name doesn't parse keeps type at the enum's default value.
                if (!Enum.TryParse(notice.NoticeType, out type) && !gameNotice)
                {
                    continue;
                }
                UserNoticeData data = new UserNoticeData();
                data.NoticeId = notice.NoticeId;
                data.NoticeType = type;
                data.NoticeName = notice.NoticeName;
                data.NoticeInfo = notice.NoticeInfo;
                data.NoticeInvalidTimeStamp = notice.NoticeInvalidTimeStamp;
                data.InvalidTime = Singleton<TimeManager>.Instance.GetLeftTime(notice.NoticeInvalidTimeStamp);
                data.FromUDID = notice.FromUDID;
                data.FromIconIndex = notice.FromIconIndex;
                data.FromProgress = notice.FromProgress;
                data.NoticeArg = notice.NoticeArg;
                // Ids and counts pair up by index only as far as the shorter list goes. For
                // example, three ids and two counts give two attachments.
                for (int j = 0; j < notice.AttachItemIds.Count && j < notice.AttachCounts.Count; j++)
                {
                    data.AttachMent.Add(new UserItemData(new Attachment(notice.AttachItemIds[j], notice.AttachCounts[j])));
                }
                if (gameNotice)
                {
                    userData.UserNoticeBoxData.SetGameNotice(data);
                }
                else
                {
                    userData.UserNoticeBoxData.AddNotice(data);
                }
            }
            // An empty id leaves the stored last notice id as it was, and the currency file is not
            // rewritten.
            if (!string.IsNullOrEmpty(cmd.LastNoticeID))
            {
                userData.UserCurrencyData.LastNoticeId = cmd.LastNoticeID;
                userData.WriterToFile(UserDataType.CurrencyData);
            }
            // This runs on every successful reply, even one with no usable notices.
            userData.WriterToFile(UserDataType.NoticeBoxData);
            Singleton<EventSystem>.Instance.FireRefreshNoticeBoxEvent(this, EventArgs.Empty);
        }
    }
}
