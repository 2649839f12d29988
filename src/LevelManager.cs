/*
 * Keeps the current, previous and pending game levels and loads their scenes asynchronously, going
 * through the Loading scene on the way to any other level. LoadLevel checks the request, fires a
 * scene-change event and starts LoadLeveLAsync on the GameManager's coroutine runner. The
 * coroutine then updates the level fields after the scene finishes loading. Init must fill the
 * level-to-scene table before any load or GetLoadingScene call, since both index it directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using PelviRio;
using Garvibex.UI;

namespace Garvibex
{
	public class LevelManager
    {
        private LevelManager() { }

        private static LevelManager m_Instance = new LevelManager();
		public static LevelManager Instance { get { return m_Instance; } }

		private Level m_LoadingLevel = default(Level);
		private AsyncOperation m_LoadProgress = null;

        private Dictionary<Level, string> m_LevelStageName = new Dictionary<Level, string>();

		private Level m_LastLevel =  Level.Main;
		public Level LastLevel
		{
			get { return m_LastLevel; }
		}

		private Level m_CurrentLevel =  Level.Main;
		public Level CurrentLevel
		{
			get { return m_CurrentLevel; }
			set { m_CurrentLevel = value; }
		}

		public Level LoadingLevel
		{
			get { return m_LoadingLevel; }
			set { m_LoadingLevel = value; }
		}

		public float LoadProgress
		{
			get
			{
				float progress = 0f;
				if(m_LoadProgress != null)
				{
					progress = m_LoadProgress.progress;
				}
				return progress;
			}
		}

		private Material m_LoadingBgMaterial = null;
        public Material LoadingBgMaterial { 
			get { return m_LoadingBgMaterial;}
			set { m_LoadingBgMaterial = value;}
		}

        public void Init()
        {
            m_LevelStageName[Level.Main] = "Scene0_Main";
            m_LevelStageName[Level.World] = "Scene1_World";
            m_LevelStageName[Level.Battle] = "Scene2_Battle";
            m_LevelStageName[Level.Loading] = "Scene3_Loading";
		}

		public void LoadLevel(Level level, Callback callback = null)
		{
			// A request for the current level is refused. A request for the level already pending
			// is also refused, unless the Loading scene is showing; that exception lets the second
			// hop to the real target through.
			if (level != m_CurrentLevel && (level != LoadingLevel || m_CurrentLevel == Level.Loading))
			{
				ChangeSceneArg arg = new ChangeSceneArg();
				arg.From = m_CurrentLevel;
				arg.To = level;

                Singleton<GameUIManager>.Instance.ClearUIList();

                m_LoadingLevel = level;
				Level loadLevel = level;
				// From Main, loading World loads the Loading scene first, while m_LoadingLevel
				// keeps World as the target.
				if (m_CurrentLevel != Level.Loading)
				{
					loadLevel = Level.Loading;
				}

                Singleton<EventSystem>.Instance.FireSceneChangeEvent(this, arg);

				// The callback runs after whichever scene this coroutine loads, which from a
				// non-Loading level is the Loading scene.
				Singleton<GameManager>.Instance.StartCoroutine(LoadLeveLAsync(loadLevel, callback));
			}
			else
			{
				GameDebug.Log("load level fail, try load level:" + level + ". currentlevel:" + m_CurrentLevel + ". loadinglevel:" + LoadingLevel);
			}
		}

		private IEnumerator LoadLeveLAsync(Level level, Callback callback)
		{
			GameDebug.Log("Loading Level:" + level);
			string LevelName = m_LevelStageName[level];
			// If the scene is not fully streamed, nothing loads and the level fields stay
			// unchanged, but the callback still runs.
			if (Application.GetStreamProgressForLevel(LevelName) == 1)
			{
				AsyncOperation async = SceneManager.LoadSceneAsync(LevelName);
				m_LoadProgress = async;
				yield return async;

                // LastLevel never records the Loading scene.
                if (m_CurrentLevel != Level.Loading)
                {
                    m_LastLevel = m_CurrentLevel;
                }
                m_CurrentLevel = level;

				// The pending target is cleared only once a real level, not the Loading scene, is
				// reached.
				if (m_CurrentLevel != Level.Loading)
				{
					m_LoadingLevel = Level.None;
				}
			}
			LoadingEnd();
			if (callback != null)
			{
				callback();
			}
		}

		public string GetLoadingScene()
        {
            string stage = string.Empty;
            // When nothing is pending, an empty string is returned.
            if (m_LoadingLevel != Level.None)
                stage = m_LevelStageName[m_LoadingLevel];
            return stage;
        }

        private void LoadingEnd()
		{
		}
	}
}
