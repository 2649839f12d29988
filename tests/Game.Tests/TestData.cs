using System;
using System.IO;
using System.Reflection;
using PelviRio;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// What the tests of one process share. The game fixes its save folder the first time it is used
    /// in a process (UserDataManager's static SAVEPATH, as in Unity), so every test of a process uses
    /// one data folder, emptied for each test. The engine stand-in's Reset tears the frame loop down;
    /// what the game itself keeps in statics for the life of a process is renewed here.
    /// </summary>
    public static class TestData
    {
        private static readonly string s_Dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

        /// <summary>The process's data folder.</summary>
        public static string Dir { get { return s_Dir; } }

        /// <summary>
        /// A fresh start: the engine reset (see Restart), GAME_DATA_DIR set to the process's data folder
        /// and that folder emptied. Answers the folder.
        /// </summary>
        public static string Fresh()
        {
            Restart();
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", s_Dir);
            if (Directory.Exists(s_Dir))
            {
                Directory.Delete(s_Dir, true);
            }
            Directory.CreateDirectory(s_Dir);
            return s_Dir;
        }

        /// <summary>
        /// What a new process of the game starts from, keeping the save: every engine object destroyed
        /// (EngineLoop.Reset), and the game's process-long statics renewed: NetworkManager and
        /// LevelManager are plain classes made once per process by their type (NetworkManager takes
        /// only its first Init, whose host object the reset destroyed; LevelManager remembers the
        /// current and loading scene), so each is replaced by a new one through its private constructor.
        /// LevelDataManager keeps the level list it built for an unlock level, whichever unlock table
        /// was loaded then (a test may load none): the list is dropped.
        /// </summary>
        public static void Restart()
        {
            EngineLoop.Reset();
            Renew(typeof(NetworkManager));
            Renew(typeof(Garvibex.LevelManager));
            typeof(Garvibex.LevelDataManager).GetField("m_DataIdList", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Garvibex.LevelDataManager.Instance, null);
        }

        private static void Renew(Type type)
        {
            type.GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Activator.CreateInstance(type, true));
        }
    }
}
