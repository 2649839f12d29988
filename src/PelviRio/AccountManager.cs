/*
 * Keeps an ordered list of account ids saved in PlayerPrefs under "savedAccount" as one '|'-joined
 * string, with the most recently saved id first. The constructor loads that string and drops any
 * id that has no file of the same name in persistentDataPath. SaveAccount and RemoveAccount change
 * the list in memory and then rewrite the whole string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

namespace PelviRio
{
    public class AccountManager
    {
        private List<string> m_accountList = new List<string>();
        public AccountManager()
        {
            string strAccount = PlayerPrefs.GetString("savedAccount");
            if (!string.IsNullOrEmpty(strAccount))
            {
                string[] strAccountArray = strAccount.Split('|');
                bool isNeedUpdate = false;
                foreach (string account in strAccountArray)
                {
                    // An id survives loading only if a file named after it exists. For example,
                    // "a|b" with only file "a" present leaves ["a"] and rewrites the prefs to "a".
                    FileInfo accountInfo = new FileInfo(Application.persistentDataPath + "/" + account);
                    if (accountInfo.Exists)
                    {
                        m_accountList.Add(account);
                    }
                    else { isNeedUpdate = true; }
                }
                if (isNeedUpdate)
                {
                    saveAllToPrefs();
                }
            }
        }
        /// <summary>
        /// 判断账户在本地是否存在
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool isAccountExists(string userId)
        {
            return AccountList.Contains(userId);
        }
        /// <summary>
        /// 保存账户到本地
        /// </summary>
        /// <param name="userId"></param>
        public void SaveAccount(string userId)
        {
            // An id already at index 0 causes no write. Otherwise it is moved or added to the
            // front, so each id appears once.
            if (!isAccountInfrist(userId))
            {
                if (isAccountExists(userId)) { m_accountList.Remove(userId); }
                m_accountList.Insert(0, userId);
                saveAllToPrefs();
            }
        }
        /// <summary>
        /// 删除账户在本地的记录
        /// </summary>
        /// <param name="userId"></param>
        public void RemoveAccount(string userId)
        {
            if (m_accountList.Remove(userId)) { saveAllToPrefs(); }
        }

        private bool isAccountInfrist(string userId)
        {
            int index = AccountList.FindIndex(s => { return s == userId; });
            return index == 0 ? true : false;
        }

        private void saveAllToPrefs()
        {
            if (m_accountList.Count > 0)
            {
                string AccountStr = string.Empty;
                // Each id gets a trailing '|' and the last one is cut off, so ["a","b"] becomes
                // "a|b". The Count check keeps Substring off an empty string.
                m_accountList.ForEach(s => { AccountStr += s + "|"; });
                AccountStr = AccountStr.Substring(0, AccountStr.Length - 1);
                PlayerPrefs.SetString("savedAccount", AccountStr);
            }
            else
            {
                PlayerPrefs.SetString("savedAccount", string.Empty);
            }
        }

        /// <summary>
        /// Returns the internal list itself, so changes callers make through it are what the next
        /// save writes.
        /// </summary>
        public List<string> AccountList { get { return m_accountList; } }
    }
}
