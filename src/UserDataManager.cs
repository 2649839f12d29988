/*
 * Keeps the player's save data in memory as six IUserData sections, stores each one as an
 * encrypted JSON file under Unity's persistent data path, and synchronizes them with a server.
 * Init registers the sections and the HTTP callback, then Load reads each file. When a primary
 * file is empty or missing, Load falls back to a prefixed backup copy, and if any section still
 * can't be read it writes the current state to disk and loads again. The Add* helpers change a
 * section, rewrite its file and fire UI refresh events. Server sync is request and response:
 * TrySyncData, UploadAll and DownloadData send commands, and HandleHttpCB dispatches on the
 * reply's id to open the sync panel, overwrite local sections, or finish login and start the game.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using PelviRio;
using UnityEngine;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Garvibex
{
    /// <summary>
    /// Reached from elsewhere in this file through Singleton&lt;UserDataManager&gt;.Instance. The
    /// typed section accessors index m_datas directly, so Init must run before any of them is used;
    /// on an empty dictionary the indexer throws KeyNotFoundException.
    /// </summary>
    public class UserDataManager : Singleton<UserDataManager>
    {
        /// <summary>
        /// Holds the live object for each section. Load, WriteAllToFile, ClearAllData and
        /// SaveBackUp walk this map, so a section added in Init is picked up by all of them without
        /// further changes. Key equality is decided by UserDataTypeCompare.
        /// </summary>
        private Dictionary<UserDataType, IUserData> m_datas = new Dictionary<UserDataType, IUserData>(new UserDataTypeCompare());
        /// <summary>
        /// Maps each section's enum name to its value. It is filled in Init alongside m_datas, and
        /// that name is also the section's file name on disk.
        /// </summary>
        private Dictionary<string, UserDataType> m_types = new Dictionary<string, UserDataType>();
        /// <summary>
        /// Base directory for save files, including a trailing slash. For example, LevelData is
        /// stored at SAVEPATH + "LevelData" and its backup at SAVEPATH + "BACKUPLevelData".
        /// </summary>
        private static readonly string SAVEPATH = Application.persistentDataPath + "/";
        /// <summary>
        /// The same key encrypts and decrypts both the primary and the backup files. Files already
        /// on disk can only be read back with the value they were written with.
        /// </summary>
        private static readonly ObscuredString ENCRPTYKEY = "<SAVE_ENCRYPTION_KEY>";

        /// <summary>
        /// Text that SaveBackUp puts in front of the ciphertext in every backup file.
        /// ReadFromBackUp strips exactly BACKUPKEY.Length characters before decrypting, so the
        /// prefix written and the length removed must stay in step.
        /// </summary>
        private readonly ObscuredString BACKUPKEY = "DAC0YOCH";

        /// <summary>
        /// Reset to false on every Init.
        /// </summary>
        private bool m_loadFromServer;

        /// <summary>The user level data.</summary>
        public UserLevelData UserLevelData
        {
            // Each typed accessor casts the stored section to its concrete class, so a section
            // must be registered under its matching UserDataType.
            get { return (UserLevelData)m_datas[UserDataType.LevelData]; }
        }

        /// <summary>The user currency data.</summary>
        public UserCurrencyData UserCurrencyData
        {
            get { return (UserCurrencyData)m_datas[UserDataType.CurrencyData]; }
        }

        public UserCharacterData UserCharacterData
        {
            get { return (UserCharacterData)m_datas[UserDataType.CharacterData]; }
        }

        public UserPackageData UserPackageData
        {
            get { return (UserPackageData)m_datas[UserDataType.PackageData]; }
        }
        public UserNoticeBoxData UserNoticeBoxData
        {
            get { return (UserNoticeBoxData)m_datas[UserDataType.NoticeBoxData]; }
        }

        /// <summary>
        /// (外部只读)玩家基本信息数据,设置需要通过特定方法.
        /// </summary>
        public UserInfoData UserInfoData
        {
            get { return (UserInfoData)m_datas[UserDataType.InfoData]; }
        }

        /// <summary>
        /// Used by TryStartGame to decide whether to send the player into the demo level.
        /// </summary>
        public bool IsPlayerFirstInGame
        {
            get
            {
                // Both conditions must hold: the info section must report a first entry, and the
                // level section must still be at index 0.
                return UserInfoData.IsFirstInGame() && UserLevelData.CurrentLevelIndex == 0;
            }
        }


        /// <summary>
        /// Set only after Load has returned, so it stays false while files are still being read or
        /// rebuilt.
        /// </summary>
        private bool m_InitOk;
        public bool InitOk
        {
            get { return m_InitOk; }
        }

        /// <summary>
        /// Calling Init again throws away all in-memory state and rebuilds it from disk. Both maps
        /// are cleared and every section is recreated with defaults before Load overwrites them.
        /// </summary>
        public void Init()
        {
            m_datas.Clear();
            m_types.Clear();
            m_loadFromServer = false;
            m_types.Add(UserDataType.InfoData.ToString(), UserDataType.InfoData);
            m_types.Add(UserDataType.LevelData.ToString(), UserDataType.LevelData);
            m_types.Add(UserDataType.CurrencyData.ToString(), UserDataType.CurrencyData);
            m_types.Add(UserDataType.CharacterData.ToString(), UserDataType.CharacterData);
            m_types.Add(UserDataType.PackageData.ToString(), UserDataType.PackageData);
            m_types.Add(UserDataType.NoticeBoxData.ToString(), UserDataType.NoticeBoxData);

            m_datas.Add(UserDataType.InfoData, new UserInfoData());
            m_datas.Add(UserDataType.LevelData, new UserLevelData());
            m_datas.Add(UserDataType.CurrencyData, new UserCurrencyData());
            m_datas.Add(UserDataType.CharacterData, new UserCharacterData());
            m_datas.Add(UserDataType.PackageData, new UserPackageData());
            m_datas.Add(UserDataType.NoticeBoxData, new UserNoticeBoxData());
            // The callback is registered before Load and before any send, so no server reply can
            // arrive unhandled. RegistEvent removes any earlier subscription first.
            RegistEvent();

            Load();
            m_InitOk = true;
        }

        /// <summary>
        /// Records when energy was last topped up. It stores the current timestamp and the energy
        /// timer's last value in the info section, then persists only the InfoData file.
        /// </summary>
        private void SaveTime()
        {
            if (UserInfoData != null)
            {
                GameDebug.Log("save time");
                UserInfoData.OnEnergyReplyTime = Singleton<TimeManager>.Instance.GetTimeNowStamp();
                // The int cast drops any fractional part of the timer value.
                UserInfoData.OnEnergyLastReplySec = (int)Singleton<EnergyManager>.Instance.LastTimer;
                WriterToFile(UserDataType.InfoData);

            }
            else
            {
                GameDebug.LogError("save time fail!!!");
            }

        }

        /// <summary>
        /// Reads InfoData first because TimeManager.InitLocalTime is called right after it. The
        /// other sections are attempted only when InfoData was read. If any section has neither a
        /// usable primary file nor a backup, WriteAllToFile saves whatever is in memory and Load
        /// runs again. Sections read before the failure keep their loaded values; the failing one
        /// and any not yet reached keep defaults. For example, if PackageData's file and its backup
        /// are both missing, the loop stops there, all six sections are written, and the second
        /// pass reads them back.
        /// </summary>
        private void Load()
        {
            bool isAllValid = true;

            //__001 读取基本玩家数据信息.
            ObscuredString fileContent = DecryptAndLoad(UserDataType.InfoData);
            // An empty result means the file was missing or decrypted to nothing. Either one sends
            // Load to the backup copy.
            if (!string.IsNullOrEmpty(fileContent))
            {
                // The cast expects the decrypted text to be a top-level JSON object.
                SimpleJson.JsonObject jsonObj = (SimpleJson.JsonObject)SimpleJson.SimpleJson.DeserializeObject(fileContent);
                m_datas[UserDataType.InfoData].ReadFromFile(jsonObj);
                Singleton<TimeManager>.Instance.InitLocalTime();
            }
            else
            {
                // The backup is read only when the primary file gave nothing.
                fileContent = ReadFromBackUp(UserDataType.InfoData);
                if (!string.IsNullOrEmpty(fileContent))
                {
                    SimpleJson.JsonObject jsonObj = (SimpleJson.JsonObject)SimpleJson.SimpleJson.DeserializeObject(fileContent);
                    m_datas[UserDataType.InfoData].ReadFromFile(jsonObj);
                    Singleton<TimeManager>.Instance.InitLocalTime();
                }
                else
                {
                    // Without info data the other sections are skipped, and the whole save is
                    // rewritten from defaults below.
                    isAllValid = false;
                }
            }

            if (isAllValid)
            {
                foreach (var da in m_datas)
                {
                    // InfoData was already handled above, and reading it twice would call
                    // InitLocalTime again.
                    if (da.Key == UserDataType.InfoData) continue;
                    //__002 除了玩家基本数据其他健值的数据内容.
                    fileContent = DecryptAndLoad(da.Key);
                    if (!string.IsNullOrEmpty(fileContent))
                    {
                        SimpleJson.JsonObject jsonObj = (SimpleJson.JsonObject)SimpleJson.SimpleJson.DeserializeObject(fileContent);
                        da.Value.ReadFromFile(jsonObj);
                    }
                    else
                    {
                        fileContent = ReadFromBackUp(da.Key);
                        if (!string.IsNullOrEmpty(fileContent))
                        {
                            SimpleJson.JsonObject jsonObj = (SimpleJson.JsonObject)SimpleJson.SimpleJson.DeserializeObject(fileContent);
                            da.Value.ReadFromFile(jsonObj);
                        }
                        else
                        {
                            isAllValid = false;
                            // Stops at the first section that can't be read. Sections later in
                            // iteration order stay unread, but WriteAllToFile rewrites them
                            // anyway.
                            break;
                        }
                    }
                }
            }

            if (!isAllValid)
            {
                // The second Load reads back the files just written, so in-memory state and disk
                // agree afterwards.
                WriteAllToFile();
                Load();
            }
        }

        /// <summary>
        /// 清空保存所有数据
        /// </summary>
        public void ClearAllData()
        {
            // Resets every section and rewrites its primary file, so disk matches the cleared
            // state. Backup files are left as they were.
            foreach (var da in m_datas)
            {
                da.Value.ClearData();
                WriterToFile(da.Key);
            }
            // Currency and new-mask displays are refreshed once, after all sections have been
            // cleared.
            Singleton<EventSystem>.Instance.FireRefreshUserCurrencyEvent(this, null);
            Singleton<UI.GameUIManager>.Instance.RefreshAllNewMask();
        }

        /// <summary>
        /// 如果本地没有存储任何玩家的数据,则创建基础文件数据.
        /// </summary>
        private void WriteAllToFile()
        {
            // InfoData is written and local time initialized before the remaining sections are
            // saved.
            WriterToFile(UserDataType.InfoData);
            Singleton<TimeManager>.Instance.InitLocalTime();
            foreach (var da in m_datas)
            {
                if (da.Key == UserDataType.InfoData)
                {
                    continue;
                }
                WriterToFile(da.Key);
            }
        }

        /// <summary>
        /// The public persist call used after every change. It serializes one section into a fresh
        /// JsonObject and stores it, encrypted, under the section's enum name.
        /// </summary>
        public void WriterToFile(UserDataType type)
        {
            SimpleJson.JsonObject jsonObj = new SimpleJson.JsonObject();
            m_datas[type].WriteToFile(jsonObj);
            EncryptAndSave(type.ToString(), jsonObj);
        }

        /// <summary>
        /// Returns the decrypted contents of the section's primary file. If the file doesn't exist
        /// it logs and returns an empty string, which Load and ResetData treat as no data.
        /// </summary>
        private ObscuredString DecryptAndLoad(UserDataType type)
        {
            string path = SAVEPATH + type.ToString();
            ObscuredString data = string.Empty;
            FileInfo fi = new FileInfo(path);
            if (fi.Exists)
            {
                using (StreamReader sr = new StreamReader(path))
                {
                    ObscuredString tempDecrptyStr = sr.ReadToEnd();
                    data = Encrypt.DecryptString(tempDecrptyStr, ENCRPTYKEY);
                }
            }
            else
            {

                Debug.Log("not found the file " + path);
            }
            return data;
        }

        /// <summary>
        /// Same as DecryptAndLoad but reads the BACKUP-prefixed file, removing the BACKUPKEY text
        /// that SaveBackUp placed in front of the ciphertext.
        /// </summary>
        private ObscuredString ReadFromBackUp(UserDataType type)
        {
            string path = SAVEPATH + "BACKUP" + type.ToString();
            ObscuredString data = string.Empty;
            FileInfo fi = new FileInfo(path);
            if (fi.Exists)
            {
                using (StreamReader sr = new StreamReader(path))
                {
                    ObscuredString tempDecrptyStr = sr.ReadToEnd();
                    // Removes the first BACKUPKEY.Length characters, so only the ciphertext that
                    // followed the prefix is decrypted.
                    tempDecrptyStr = tempDecrptyStr.ToString().Substring(BACKUPKEY.ToString().Length);
                    data = Encrypt.DecryptString(tempDecrptyStr, ENCRPTYKEY);

                }
            }
            else
            {

                Debug.Log("not found the file " + path);
            }
            return data;

        }
        /// <summary>
        /// Any existing file is deleted before CreateText writes the new ciphertext in one line.
        /// While the primary file is missing, Load falls back to the backup.
        /// </summary>
        private void EncryptAndSave(ObscuredString key, SimpleJson.JsonObject data)
        {
            ObscuredString tempEncrp = Encrypt.EncryptString(data.ToString(), ENCRPTYKEY);
            FileInfo fi = new FileInfo(SAVEPATH + key);
            if (fi.Exists)
            {
                fi.Delete();
            }
            using (StreamWriter sw = fi.CreateText())
            {
                sw.WriteLine(tempEncrp.ToString());
            }

        }

        /// <summary>
        /// Writes every section to its BACKUP file in the same encrypted form as the primary file,
        /// with BACKUPKEY prepended. Backups are only as recent as the last call to this method.
        /// </summary>
        public void SaveBackUp()
        {

            foreach (var va in m_datas)
            {
                //  __001  创建数据的JSON化内存.
                SimpleJson.JsonObject jsonObj = new SimpleJson.JsonObject();
                // m_datas[va.Key] is the same object as va.Value.
                m_datas[va.Key].WriteToFile(jsonObj);
                //  __002 准备需要加密的字符串.
                string key = va.Key.ToString();
                ObscuredString toEncrptyStr = Encrypt.EncryptString(jsonObj.ToString(), ENCRPTYKEY);
                // The prefix goes in front of the ciphertext and is not itself encrypted. That is
                // why ReadFromBackUp can cut it off by length before decrypting.
                toEncrptyStr = (ObscuredString)(BACKUPKEY + toEncrptyStr);
                FileInfo fi = new FileInfo(SAVEPATH + "BACKUP" + key);
                if (fi.Exists)
                {
                    fi.Delete();
                }
                using (StreamWriter sw = fi.CreateText())
                {
                    sw.WriteLine(toEncrptyStr.ToString());
                }

            }
        }

        /// <summary>
        /// Uploads all.
        /// </summary>
        /// <param name="needWifi">If set to <c>true</c> need wifi.</param>
        public void UploadAll(bool needWifi, bool showresult)
        {
            bool isWifi = Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
            // When needWifi is false the upload goes ahead on any connection, including none.
            if (!needWifi || (needWifi && isWifi))
            {
                if (Singleton<UserDataManager>.Instance.UserInfoData.HadSocialUDID())
                {
                    //非静默上传
                    if (showresult)
                    {
                        // The loading screen opened here is closed in HandleHttpCB, but only for
                        // replies whose ShowResult is 1.
                        Singleton<UI.GameUIManager>.Instance.ScreenLoading(true, 15);
                    }

                    UploadAllUserDataCmd cmd = new UploadAllUserDataCmd();
                    cmd.SocialUserID = UserInfoData.GetSocialUserID();
                    cmd.DeviceID = SystemInfo.deviceUniqueIdentifier;
                    // Each section is serialized through GetJsonString, the same JSON that
                    // WriterToFile encrypts, so the server receives exactly what would be saved
                    // locally.
                    cmd.CharacterContent = GetJsonString(UserDataType.CharacterData);
                    cmd.CurrencyContent = GetJsonString(UserDataType.CurrencyData);
                    cmd.InfoContent = GetJsonString(UserDataType.InfoData);
                    cmd.LevelContent = GetJsonString(UserDataType.LevelData);
                    cmd.NoticeContent = GetJsonString(UserDataType.NoticeBoxData);
                    cmd.PackageContent = GetJsonString(UserDataType.PackageData);
                    cmd.Progress = UserLevelData.Progress;
                    // The flag travels with the command and comes back in the reply, so the
                    // response branch can tell a visible upload from a silent one.
                    cmd.ShowResult = showresult ? 1 : 0;
                    NetworkManager.Instance.Send(cmd);
                }
            }

        }

        /// <summary>
        /// Downloads the data.
        /// </summary>
        private void DownloadData()
        {
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadSocialUDID())
            {
                Singleton<UI.GameUIManager>.Instance.ScreenLoading(true, 15);
                FetchUserDataCmd cmd = new FetchUserDataCmd();
                cmd.SocialUserID = UserInfoData.GetSocialUserID();
                cmd.DeviceID = SystemInfo.deviceUniqueIdentifier;
                cmd.Force = 1;
                NetworkManager.Instance.Send(cmd);
            }
        }

        /// <summary>
        /// Sends local level progress so the server can compare it with its own copy. Unlike
        /// UploadAll and DownloadData, it does not check for a social id first. The reply is
        /// handled in HandleHttpCB's trysyncuserdata branch.
        /// </summary>
        public void TrySyncData()
        {
            TrySyncUserDataCmd cmd = new TrySyncUserDataCmd();
            cmd.SocialUserID = UserInfoData.GetSocialUserID();
            cmd.DeviceID = SystemInfo.deviceUniqueIdentifier;
            cmd.Progress = Singleton<UserDataManager>.Instance.UserLevelData.Progress;
            NetworkManager.Instance.Send(cmd);
        }



        /// <summary>
        /// 处理http回调
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void HandleHttpCB(object sender, HttpCallBackArg e)
        {
            if (e.message.GetId() == "trysyncuserdata")
            {
                TrySyncUserDataCmd cmd = (TrySyncUserDataCmd)e.message;
                // RespondCode 0 opens the sync choice panel with the server's progress, coin and
                // cash. Code 1 goes straight to LoginEnd.
                if (cmd.RespondCode == 0)
                {
                    Singleton<UI.GameUIManager>.Instance.ScreenLoading(false, 0);
                    Singleton<UI.GameUIManager>.Instance.OpenSyncSocialPanel(cmd.ServerProgress, cmd.ServerCoin, cmd.ServerCash);
                }
                else if (cmd.RespondCode == 1)
                {
                    Singleton<UI.GameUIManager>.Instance.ScreenLoading(false, 0);
                    LoginEnd();
                }
                else if (cmd.RespondCode == 2)
                {//没有账号上传即可
                    Singleton<UI.GameUIManager>.Instance.ScreenLoading(false, 0);
                    // A silent upload: no loading screen, and its reply is ignored because
                    // ShowResult is 0.
                    UploadAll(false, false);
                }
                else if (cmd.RespondCode == 3)
                {//有账号
                    // Does not close the loading screen here. DownloadData opens one and the fetch
                    // reply closes it.
                    DownloadData();
                }

            }
            else if (e.message.GetId() == "fetchuserdata")
            {
                FetchUserDataCmd cmd = (FetchUserDataCmd)e.message;
                Singleton<UI.GameUIManager>.Instance.ScreenLoading(false, 0);
                // Local data is changed only on RespondSuccess. Any other code just shows a
                // network failure message.
                if (cmd.code == CmdCode.RespondSuccess)
                {
                    if (cmd.RespondCode == 0)
                    {
                        Singleton<UI.GameUIManager>.Instance.OpenSyncSocialPanel(cmd.ServerProgress, cmd.ServerCoin, cmd.ServerCash);
                    }
                    else if (cmd.RespondCode == 1)
                    {
                        string text = GameUtility.GetString(StringType.Download, StringType.Success);
                        Singleton<Garvibex.UI.GameUIManager>.Instance.ShowMessage(text);
                        Singleton<UI.GameUIManager>.Instance.CloseSyncSocialPanel();
                        // Main is loaded before the sections are overwritten, so TryStartGame
                        // below checks the level that was just requested.
                        LevelManager.Instance.LoadLevel(Level.Main, null);

                        // Each section is replaced by the server copy and persisted. An empty
                        // server field clears that section instead; see ResetData.
                        ResetData(UserDataType.CharacterData, cmd.CharacterContent);
                        ResetData(UserDataType.CurrencyData, cmd.CurrencyContent);
                        ResetData(UserDataType.InfoData, cmd.InfoContent);
                        ResetData(UserDataType.LevelData, cmd.LevelContent);
                        ResetData(UserDataType.NoticeBoxData, cmd.NoticeContent);
                        ResetData(UserDataType.PackageData, cmd.PackageContent);
                        Singleton<UI.GameUIManager>.Instance.RefreshAllNewMask();
                        LoginEnd();
                        TryStartGame();
                    }
                    else if (cmd.RespondCode == 2)
                    {                    
                        // The social login fields are read before ClearAllData wipes InfoData,
                        // then put back in memory so the account stays linked.
                        SocialType socialType = Singleton<UserDataManager>.Instance.UserInfoData.Socialtype;
                        string socialID = Singleton<UserDataManager>.Instance.UserInfoData.SocialUDID;
                        ClearAllData();

                        //2,写入社区登陆信息
                        Singleton<UserDataManager>.Instance.UserInfoData.Socialtype = socialType;
                        Singleton<UserDataManager>.Instance.UserInfoData.SocialUDID = socialID;


                        Singleton<UI.GameUIManager>.Instance.CloseSyncSocialPanel();
                        Singleton<UI.GameUIManager>.Instance.RefreshAllNewMask();
                        LoginEnd();
                        TryStartGame();
                    }
                }
                else
                {//下载失败
                    string text = GameUtility.GetString(StringType.Download, StringType.NetLinkFail);
                    Singleton<Garvibex.UI.GameUIManager>.Instance.ShowMessage(text);
                }
            }
            else if (e.message.GetId() == "uploadalluserdata")
            {
                UploadAllUserDataCmd cmd = (UploadAllUserDataCmd)e.message;
                // Replies to silent uploads (ShowResult 0) are dropped without closing any screen.
                if (cmd.ShowResult == 1)
                {
                    Singleton<UI.GameUIManager>.Instance.ScreenLoading(false, 0);
                    if (cmd.code == CmdCode.RespondSuccess)
                    {
                        string text = GameUtility.GetString(StringType.Upload, StringType.Success);
                        Singleton<Garvibex.UI.GameUIManager>.Instance.ShowMessage(text);
                        Singleton<UI.GameUIManager>.Instance.CloseSyncSocialPanel();

                        LoginEnd();
                        TryStartGame();
                    }
                    else
                    {//上传失败
                        string text = GameUtility.GetString(StringType.Upload, StringType.NetLinkFail);
                        Singleton<Garvibex.UI.GameUIManager>.Instance.ShowMessage(text);
                    }
                }
            }
            else if (e.message.GetId() == "fetchsocialprogress")
            {
                FetchSocialProgressCmd cmd = (FetchSocialProgressCmd)e.message;
                // The fetchsocialprogress reply is passed on to PlatFormManager unchanged.
                Singleton<PlatFormManager>.Instance.FetchSocialProgressCallBack(cmd);
            }

        }

        /// <summary>
        /// (强制)把本地数据上传到服务器端.
        /// </summary>
        public void SyncLocalToWeb()
        {
            // Uploads with no Wi-Fi requirement and with the loading screen and result message
            // shown.
            UploadAll(false, true);
        }

        /// <summary>
        /// (强制)把服务器端数据同步到本地.
        /// </summary>
        public void SyncWebToLocal()
        {
            // Wraps DownloadData, so it does nothing without a social id.
            DownloadData();
        }

        /// <summary>
        /// Runs the post-login steps only when a device UDID is present. It sends the init user
        /// info, updates social data, then reports role info.
        /// </summary>
        private void LoginEnd()
        {
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
            {
                Singleton<GameManager>.Instance.SendInitUserInfoCmd();
                InitSocialDataInfo();
                Singleton<PlatFormManager>.Instance.ReportRoleInfo();
            }

        }

        /// <summary>
        /// 游戏内社区数据
        /// </summary>
        public void InitSocialDataInfo()
        {
            // Only accounts with a social id push their social data and fetch the friends list.
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadSocialUDID())
            {
                UpdateSocialData();
                Singleton<PlatFormManager>.Instance.FetchSocialFriends();
            }
        }


        private void UpdateSocialData()
        {
            // Sends the social user id together with the device UDID.
            UpdateSocialDataCmd cmd = new UpdateSocialDataCmd();
            cmd.SocialUserID = UserInfoData.GetSocialUserID();
            cmd.UDID = UserInfoData.UDID;
            NetworkManager.Instance.Send(cmd);
        }

        /// <summary>
        /// Acts only while the current level is Main. A first-time player goes to the demo battle
        /// if that level's data exists; everyone else goes to World.
        /// </summary>
        private void TryStartGame()
        {
            if (LevelManager.Instance.CurrentLevel == Level.Main)
            {
                Singleton<AudioManager>.Instance.Play(AudioType.Audio_GameStart);
                var demoLevel = LevelDataManager.Instance.GetData(GameUtility.DemoLevelID);
                // The demo level is used only when LevelDataManager returns data for it, so a
                // missing demo level falls through to World.
                if (IsPlayerFirstInGame && demoLevel != null)
                {
                    Singleton<GameManager>.Instance.CurrentLevel = GameUtility.DemoLevelID;
                    Singleton<GameAnalysisManager>.Instance.SendFirstStartLoading();
                    LevelManager.Instance.LoadLevel(Level.Battle, null);
                }
                else
                {
                    LevelManager.Instance.LoadLevel(Level.World, null);
                }
            }
        }

        /// <summary>
        /// Replaces one section with server content and persists it. Whitespace-only content counts
        /// as empty. Empty content clears the section, writes it, then reads the file back, so
        /// memory holds exactly what was serialized.
        /// </summary>
        private void ResetData(UserDataType type, string content)
        {
            content = content.Trim();
            if (!string.IsNullOrEmpty(content))
            {
                SimpleJson.JsonObject jsonObj = (SimpleJson.JsonObject)SimpleJson.SimpleJson.DeserializeObject(content);
                IUserData d = m_datas[type];
                d.ReadFromFile(jsonObj);
                WriterToFile(type);
            }
            else
            {
                m_datas[type].ClearData();
                WriterToFile(type);
                ObscuredString fileContent = DecryptAndLoad(type);
                if (!string.IsNullOrEmpty(fileContent))
                {
                    SimpleJson.JsonObject jsonObj = (SimpleJson.JsonObject)SimpleJson.SimpleJson.DeserializeObject(fileContent);
                    m_datas[type].ReadFromFile(jsonObj);
                }
            }
        }

        /// <summary>
        /// Produces the same JSON WriterToFile would encrypt, without saving anything.
        /// </summary>
        private string GetJsonString(UserDataType type)
        {
            SimpleJson.JsonObject jsonObj = new SimpleJson.JsonObject();
            m_datas[type].WriteToFile(jsonObj);
            return jsonObj.ToString();
        }

        /// <summary>
        /// Passes the server progress and then the local progress as the first two format arguments
        /// of the localized string.
        /// </summary>
        private string GetSyncUserDataDeviceDifString(int serverProgress)
        {
            string des = string.Format(GameUtility.GetString(StringType.SyncUserDataDeviceDif),
                serverProgress, UserLevelData.Progress);
            return des;
        }

        /// <summary>
        /// Removes the HTTP callback when the object is destroyed, so a stale handler is not left
        /// on EventSystem.
        /// </summary>
        private void OnDestroy()
        {
            UnRegistEvent();
        }

        private void RegistEvent()
        {
            // Removing first keeps exactly one subscription even when Init runs more than once;
            // removing a delegate that isn't attached does nothing in C#.
            UnRegistEvent();
            Singleton<EventSystem>.Instance.HttpCBHandler += HandleHttpCB;
        }

        private void UnRegistEvent()
        {
            // Skips the removal when the EventSystem singleton returns null.
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.HttpCBHandler -= HandleHttpCB;
            }
        }

        /// <summary>
        /// 增加商城仙钻.
        /// </summary>
        /// <param name="count"></param>
        public void AddCash(int count, bool savedata = true, bool refreshshow = true)
        {
            UserCurrencyData.AddCash(count);
            Singleton<UI.GameUIManager>.Instance.RefreshNewMask(UI.NewMaskType.CharLvUp);
            if (savedata)
            {
                WriterToFile(UserDataType.CurrencyData);
            }
            if (refreshshow)
            {
                Singleton<EventSystem>.Instance.FireRefreshUserCurrencyEvent(this, null);
            }
        }

        /// <summary>
        /// 增加魔晶
        /// </summary>
        /// <param name="count"></param>
        public void AddCoin(int count, bool savedata = true, bool refreshshow = true)
        {
            UserCurrencyData.AddCoin(count);
            if (savedata)
            {
                WriterToFile(UserDataType.CurrencyData);
            }
            if (refreshshow)
            {
                Singleton<EventSystem>.Instance.FireRefreshUserCurrencyEvent(this, null);
            }
        }

        /// <summary>
        /// 增加体力.
        /// </summary>
        /// <param name="count"></param>
        public void AddEnergy(int count, bool savedata = true, bool refreshshow = true)
        {
            UserCurrencyData.AddEnergy(count);
            if (savedata)
            {

                WriterToFile(UserDataType.CurrencyData);
            }
            if (refreshshow)
            {
                Singleton<EventSystem>.Instance.FireRefreshUserCurrencyEvent(this, null);
            }
            SaveTime();
        }


        /// <summary>
        /// 增加占卜卷
        /// </summary>
        /// <param name="count"></param>
        public void AddDivCash(int count, bool savedata = true, bool refreshshow = true)
        {
            UserCurrencyData.AddDivCash(count);
            if (savedata)
            {
                WriterToFile(UserDataType.CurrencyData);
            }
            if (refreshshow)
            {
                Singleton<EventSystem>.Instance.FireRefreshDiCashEvent(this, null);
            }
        }

        /// <summary>
        /// 增加物品
        /// </summary>
        /// <param name="itemId">Item identifier.</param>
        public void AddItem(int itemId, int count = 1)
        {
            this.AddItem(new UserItemData(itemId, count));
        }



        /// <summary>
        /// Adds the items.
        /// </summary>
        /// <param name="datalist">Item list.</param>
        public void AddItem(List<UserItemData> datalist)
        {
            for (int i = 0; i < datalist.Count; i++)
            {
                this.AddItem(datalist[i]);
            }

        }

        /// <summary>
        /// 添加至用户物品
        /// </summary>
        /// <param name="data">Data.</param>
        public UserItemData AddItem(UserItemData data)
        {

            UserItemData changerData = null;
            if (data != null)
            {
                
                switch (data.Data.ItemType) {
                    case ItemType.Cash:
                        // Count is cast to int before reaching the currency helpers.
                        this.AddCash((int)data.Count);
                        break;
                    case ItemType.Coin:
                        this.AddCoin((int)data.Count);
                        break;
                    case ItemType.DivinationCash:
                        this.AddDivCash((int)data.Count);
                        break;
                    case ItemType.Energy:
                        this.AddEnergy((int)data.Count);
                        break;
                    case ItemType.Character:
                        // A character the player doesn't own yet is added and CharacterData is
                        // saved. An owned one becomes a piece in the package.
                        if (this.UserCharacterData.GetCharacterHad(data.Data.GetCharacterId()) == null) {                           
                            this.UserCharacterData.AddCharacter(data.Data.GetCharacterId());
                            this.WriterToFile(UserDataType.CharacterData);
                            if (Singleton<UI.GameUIManager>.Instance.GetIsNewMask(UI.NewMaskType.CompoundItem))
                            {
                                Singleton<UI.GameUIManager>.Instance.RefreshNewMask(UI.NewMaskType.CompoundItem);
                            }
                        } else {                           
                            // The piece is looked up by the item id, not by the character id used
                            // for the ownership check.
                            changerData = ItemDataManager.Instance.GetItemToPiece((int)data.ItemId);
                            this.UserPackageData.AddItem(changerData);
                            this.WriterToFile(UserDataType.PackageData);
                        }
                        Singleton<EventSystem>.Instance.FireRefreshPackageItemEvent(this, null);
                        break;
                    case ItemType.Equipment:
                    case ItemType.Weapon:
                        // Owning one or more already makes the new copy a piece. Otherwise the
                        // item is stored and also recorded as a new equip.
                        if (this.UserPackageData.GetEquipCount((int)data.ItemId) > 0) {
                            changerData = ItemDataManager.Instance.GetItemToPiece((int)data.ItemId);
                            this.UserPackageData.AddItem(changerData);
                        } else {
                            this.UserPackageData.AddItem(data);
                            UserPackageData.AddNewEquip(data);
                        }
                        this.WriterToFile(UserDataType.PackageData);
                        Singleton<UI.GameUIManager>.Instance.RefreshNewMask(UI.NewMaskType.CharStore);
                        if (Singleton<UI.GameUIManager>.Instance.GetIsNewMask(UI.NewMaskType.CompoundItem))
                        {
                            Singleton<UI.GameUIManager>.Instance.RefreshNewMask(UI.NewMaskType.CompoundItem);
                        }
                        Singleton<EventSystem>.Instance.FireRefreshPackageItemEvent(this, null);
                        break;
                    case ItemType.Piece:
                        this.UserPackageData.AddItem(data);
                        this.WriterToFile(UserDataType.PackageData);
                        Singleton<UI.GameUIManager>.Instance.RefreshNewMask(UI.NewMaskType.CompoundItem);
                        Singleton<UI.GameUIManager>.Instance.RefreshNewMask(UI.NewMaskType.CharStore);
                        Singleton<EventSystem>.Instance.FireRefreshPackageItemEvent(this, null);
                        break;
                    case ItemType.GiftBox:
                        // Each content entry goes back through AddItem, so it is handled by its
                        // own type, and a nested gift box is opened in turn.
                        List<UserItemData> giftBoxList = data.Data.GetGiftBoxHad();
                        for (int i = 0; i < giftBoxList.Count; i++)
                        {
                            AddItem(giftBoxList[i]);
                        }
                        break;
                    case ItemType.BattleItem:
                        this.UserPackageData.AddItem(data);
                        this.WriterToFile(UserDataType.PackageData);
                        Singleton<EventSystem>.Instance.FireRefreshBattleItemEvent(this, null);
                        Singleton<EventSystem>.Instance.FireRefreshPackageItemEvent(this, null);
                        break;
                    // Every other item type goes straight into the package, which is saved and its
                    // refresh event fired.
                    default:
                        this.UserPackageData.AddItem(data);
                        this.WriterToFile(UserDataType.PackageData);
                        Singleton<EventSystem>.Instance.FireRefreshPackageItemEvent(this, null);
                        break;
                }
               
            }
            return changerData;
        }
    }
}
