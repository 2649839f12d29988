/*
 * Updates asset bundles from a server. The server's bundle list is compared with AssetManager's
 * local list, each missing or newer bundle is downloaded into the persistent data folder, and then
 * the server's asset list is merged. Progress is counted in KB in fields that the UI can poll
 * while IsStartUpdate is true. The callback gets exactly one answer for each CheckUpdate call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PelviRio;
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// Compares the update server's bundle list with the bundles on this device and downloads the
    /// newer ones into the data folder. The server is GameManager.DownLoadURL, or the address the
    /// environment variable GAME_SERVER_URL names.
    /// </summary>
    public class UpdateManager : Singleton<UpdateManager>
    {
        /// <summary>
        /// True only while bundles are downloading, from just before the first one until the last
        /// succeeds or one fails.
        /// </summary>
        private bool m_IsStartUpdate = false;
        private int m_HadDownLoadSize = 0;
        private int m_TotleUpdateSize = 0;

        public bool IsStartUpdate
        {
            get { return m_IsStartUpdate; }
        }

        /// <summary>
        /// KB downloaded so far.
        /// </summary>
        public int HadDownLoadSize
        {
            get { return m_HadDownLoadSize; }
        }

        /// <summary>
        /// KB to download in all.
        /// </summary>
        public int TotleUpdateSize
        {
            get { return m_TotleUpdateSize; }
        }

        private string UpdateURL
        {
            get
            {
                // The environment variable, when set, takes precedence over
                // GameManager.DownLoadURL.
                string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? GameManager.DownLoadURL;
                // File names are appended directly, so the base always ends with a slash.
                return url.EndsWith("/") ? url : url + "/";
            }
        }

        /// <summary>
        /// Calls back true once newer bundles were downloaded and recorded, false when none was
        /// newer or the server could not be reached.
        /// </summary>
        public void CheckUpdate(Callback<bool> callback)
        {
            StartCoroutine(CheckUpdateIE(callback));
        }

        private IEnumerator CheckUpdateIE(Callback<bool> callback)
        {
            List<AssetbundleInfo> newer = new List<AssetbundleInfo>();
            WWW list = new WWW(UpdateURL + AssetManager.AssetBundleInfoName);
            yield return list;
            // If the list cannot be fetched, nothing is marked newer and the callback gets false.
            if (string.IsNullOrEmpty(list.error))
            {
                Dictionary<string, AssetbundleInfo> local = AssetManager.Instance.AssetbundleInfos;
                foreach (KeyValuePair<string, AssetbundleInfo> kvp in GameUtility.ReadAssetbundleInfoText(list.text))
                {
                    AssetbundleInfo had;
                    // A bundle counts when there is no local entry for it, or when
                    // BuildUtility.CompareVersion returns true for the server version against the
                    // local one.
                    if (!local.TryGetValue(kvp.Key, out had) || BuildUtility.CompareVersion(kvp.Value.Version, had.Version))
                    {
                        newer.Add(kvp.Value);
                    }
                }
            }
            else
            {
                GameDebug.Log("UpdateManager: no update list, " + list.error);
            }
            list.Dispose();

            if (newer.Count == 0)
            {
                callback(false);
                yield break;
            }

            m_HadDownLoadSize = 0;
            m_TotleUpdateSize = 0;
            for (int i = 0; i < newer.Count; i++)
            {
                // Each size is divided by 1024 separately, so 1500 bytes adds 1 KB and a bundle
                // under 1024 bytes adds nothing.
                m_TotleUpdateSize += newer[i].AssetSize / 1024;
            }
            m_IsStartUpdate = true;
            for (int i = 0; i < newer.Count; i++)
            {
                WWW bundle = new WWW(UpdateURL + newer[i].AssetbundleName);
                yield return bundle;
                if (!string.IsNullOrEmpty(bundle.error))
                {
                    GameDebug.LogError("UpdateManager: download failed, " + newer[i].AssetbundleName + " " + bundle.error);
                    bundle.Dispose();
                    m_IsStartUpdate = false;
                    callback(false);
                    yield break;
                }
                // Each bundle overwrites the file of the same name under the platform persistent
                // data path.
                File.WriteAllBytes(GameUtility.PlatformPersistentDataPath(newer[i].AssetbundleName), bundle.bytes);
                bundle.Dispose();
                AssetManager.Instance.ChangeAssetbundleInfo(newer[i]);
                m_HadDownLoadSize += newer[i].AssetSize / 1024;
            }
            AssetManager.Instance.ReWriteAssetInfoFile();

            // Which assets the new bundles hold.
            WWW assets = new WWW(UpdateURL + AssetManager.GameAssetInfoName);
            yield return assets;
            // If the asset list fails, it is only skipped, and the callback still reports true.
            if (string.IsNullOrEmpty(assets.error))
            {
                Dictionary<string, GameAssetInfo> local = AssetManager.Instance.GameAssetInfos;
                foreach (KeyValuePair<string, GameAssetInfo> kvp in GameUtility.ReadGameAssetInfoText(assets.text))
                {
                    GameAssetInfo had;
                    if (!local.TryGetValue(kvp.Key, out had) || BuildUtility.CompareVersion(kvp.Value.FileVersion, had.FileVersion))
                    {
                        AssetManager.Instance.ChangeGameAssetInfo(kvp.Value);
                    }
                }
                AssetManager.Instance.ReWriteResInfoFile();
            }
            assets.Dispose();

            m_IsStartUpdate = false;
            callback(true);
        }
    }
}
