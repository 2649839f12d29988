using System;
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// Game-wide constants and small helpers. Helpers that need a large table live in the other
    /// GameUtility files, so this part builds on its own.
    /// </summary>
    public static partial class GameUtility
    {
        /// <summary>
        /// The level a first-time player starts on, before the world map.
        /// </summary>
        public const int DemoLevelID = 150000;
        /// <summary>
        /// Scores at or above this are not reported to the server.
        /// </summary>
        public const int MaxScore = 10000000;
        public const int CashItemId = 90002;
        public const int EnergyItemId = 90003;

        #region 路径
        public static string PlatformPersistentDataPath(string fileName)
        {
            return Application.persistentDataPath + "/" + fileName;
        }

        /// <summary>
        /// A local file path as a url that WWW can read.
        /// </summary>
        public static string PlatformPath(string filePath)
        {
            return "file://" + filePath;
        }
        #endregion

        #region 资源信息
        /// <summary>
        /// Reads lines of FileName,FileVersion,SaveFolder,SavePath,dep1|dep2 (SaveFolder 1 =
        /// resources, 2 = sandBox), the format AssetManager.ReWriteResInfoFile writes. Blank
        /// lines and lines with fewer than four fields are skipped.
        /// </summary>
        public static Dictionary<string, GameAssetInfo> ReadGameAssetInfoText(string text)
        {
            Dictionary<string, GameAssetInfo> ret = new Dictionary<string, GameAssetInfo>();
            foreach (string line in text.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] fields = line.Split(',');
                if (fields.Length < 4)
                {
                    continue;
                }
                GameAssetInfo info = new GameAssetInfo();
                info.FileName = fields[0].Trim();
                info.FileVersion = fields[1].Trim();
                info.SaveFolder = (AssetSaveFolder)int.Parse(fields[2]);
                info.SavePath = fields[3].Trim();
                if (fields.Length > 4)
                {
                    foreach (string dep in fields[4].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        info.Dependencies.Add(dep.Trim());
                    }
                }
                ret[info.FileName] = info;
            }
            return ret;
        }

        /// <summary>
        /// Reads lines of AssetbundleName,Version,Md5,lenght, the format
        /// AssetManager.ReWriteAssetInfoFile writes.
        /// </summary>
        public static Dictionary<string, AssetbundleInfo> ReadAssetbundleInfoText(string text)
        {
            Dictionary<string, AssetbundleInfo> ret = new Dictionary<string, AssetbundleInfo>();
            foreach (string line in text.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] fields = line.Split(',');
                if (fields.Length < 4)
                {
                    continue;
                }
                AssetbundleInfo info = new AssetbundleInfo();
                info.AssetbundleName = fields[0].Trim();
                info.Version = fields[1].Trim();
                info.Md5 = fields[2].Trim();
                info.lenght = fields[3].Trim();
                int size;
                if (int.TryParse(info.lenght, out size))
                {
                    info.AssetSize = size;
                }
                ret[info.AssetbundleName] = info;
            }
            return ret;
        }
        #endregion

        #region 数据
        public static string GetString(StringType type)
        {
            return StringDataManager.Instance.GetSafeData((int)type).EngStr;
        }

        public static string GetString(StringType first, StringType second)
        {
            return GetString(first) + GetString(second);
        }
        #endregion

        #region 界面
        /// <summary>
        /// The Animator state a panel plays to open or close, e.g. "StorePanel_Open".
        /// </summary>
        public static string GetPanelAnimName(UI.UIPanelType type, bool open)
        {
            return type.ToString() + (open ? "_Open" : "_Close");
        }

        /// <summary>
        /// Shows or hides the "new" badge: a child named NewMask, made on first show.
        /// </summary>
        public static void AddNewMask(GameObject obj, bool show)
        {
            if (obj == null)
            {
                return;
            }
            Transform mask = obj.transform.Find("NewMask");
            if (mask == null && show)
            {
                GameObject newmask = new GameObject("NewMask");
                newmask.AddComponent<UnityEngine.UI.Image>();
                newmask.transform.SetParent(obj.transform, false);
                mask = newmask.transform;
            }
            if (mask != null)
            {
                mask.gameObject.SetActive(show);
            }
        }

        /// <summary>
        /// Plays an effect object: shown from its start for time seconds, then hidden.
        /// </summary>
        public static void PlayGameObjectAnim(GameObject obj, float time)
        {
            obj.SetActive(false);
            obj.SetActive(true);
            PelviRio.Singleton<PelviRio.UnityTimer>.Instance.StartTimer(time, () =>
            {
                if (obj != null)
                {
                    obj.SetActive(false);
                }
            });
        }
        #endregion

        #region 时间
        public static bool IsDateSameMonth(DateTime a, DateTime b)
        {
            return a.Year == b.Year && a.Month == b.Month;
        }

        /// <summary>
        /// A countdown as "mm:ss", or "hh:mm:ss" from an hour up; a negative span shows as zero.
        /// </summary>
        public static string ShowTimeSpanString(TimeSpan time)
        {
            if (time < TimeSpan.Zero)
            {
                time = TimeSpan.Zero;
            }
            int hours = (int)time.TotalHours;
            if (hours > 0)
            {
                return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, time.Minutes, time.Seconds);
            }
            return string.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
        }
        #endregion

        #region 子物体
        /// <summary>
        /// The first object of that name among all descendants (inactive ones too), depth first;
        /// null without one.
        /// </summary>
        public static GameObject FindAllChildByName(GameObject parent, string name)
        {
            if (parent == null)
            {
                return null;
            }
            Transform root = parent.transform;
            for (int i = 0; i < root.childCount; i++)
            {
                Transform child = root.GetChild(i);
                if (child.name == name)
                {
                    return child.gameObject;
                }
                GameObject found = FindAllChildByName(child.gameObject, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The direct child of that name, or null.
        /// </summary>
        public static GameObject FindChildByName(GameObject parent, string name)
        {
            if (parent == null)
            {
                return null;
            }
            Transform root = parent.transform;
            for (int i = 0; i < root.childCount; i++)
            {
                Transform child = root.GetChild(i);
                if (child.name == name)
                {
                    return child.gameObject;
                }
            }
            return null;
        }
        #endregion
    }
}
