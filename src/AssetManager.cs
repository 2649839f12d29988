/*
 * Keeps a catalogue of game assets that records, for each file name, its version, whether it lives
 * in the Resources folder or in an asset bundle under persistentDataPath, and which bundles it
 * depends on. It then loads, caches and pools those assets for the rest of the game. Init reads
 * the bundle catalogue and the asset catalogue from disk, merges in the built-in Resources list,
 * and rewrites the asset file when anything was added or updated. Instance requests try three
 * layers in order: a per-name pool of inactive GameObjects, then m_AssetCache of loaded assets,
 * then a fresh load routed by SaveFolder. Dependency bundles stay open in m_DependenciesAsset,
 * while a main bundle opened only for one asset is closed with Unload(false) right after use.
 * Async loads are coroutines that store their request so LoadProgress can report it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using PelviRio;
using Garvibex.UI;

namespace Garvibex
{
	public class AssetManager : Singleton<AssetManager>
	{
		/// <summary>
		/// Asset catalogue file in persistentDataPath: InitGameAssetInfos reads it and
		/// ReWriteResInfoFile writes it, one asset per line.
		/// </summary>
		public const string GameAssetInfoName = "GameAssetInfo.txt";
		/// <summary>
		/// Bundle catalogue file in persistentDataPath, read by InitAssetbundleInfos and rewritten
		/// by ReWriteAssetInfoFile.
		/// </summary>
		public const string AssetBundleInfoName = "AssetbundleInfo.txt";
		//key=FileName
		private Dictionary<string,GameAssetInfo> m_GameAssetInfos = new Dictionary<string, GameAssetInfo>();

		/// <summary>
		/// Bundles opened as dependencies, keyed by bundle name; nothing in this class removes
		/// them, and a main bundle found here is loaded from directly instead of being opened
		/// again.
		/// </summary>
		private Dictionary<string,AssetBundle> m_DependenciesAsset = new Dictionary<string, AssetBundle>();
		//key=AssetbundleName
		private Dictionary<string,AssetbundleInfo> m_AssetbundleInfos = new Dictionary<string, AssetbundleInfo>();
		/// <summary>
		/// Keyed by the loaded object's name (AddAsset uses obj.name), while lookups use FileName,
		/// so a lookup hits only when the asset's name equals its FileName.
		/// </summary>
		private Dictionary<string,GameAsset> m_AssetCache = new Dictionary<string, GameAsset>();
		/// <summary>
		/// Set by LoadAssetAsyncFromRes and never cleared here; when non-null it takes priority in
		/// LoadProgress.
		/// </summary>
		private ResourceRequest m_ResLoadProgress = null;
		/// <summary>
		/// Holds the WWW request in flight during bundle loads and is reset to null as soon as that
		/// request finishes.
		/// </summary>
		private WWW m_WWWLoadProgress = null;
		/// <summary>
		/// Inactive instances keyed by GameObject name; DeSpawn adds to a list and
		/// LoadFromObjectPool takes from it.
		/// </summary>
		private Dictionary<string,List<GameObject>> m_ObjectPool = new Dictionary<string, List<GameObject>>();
		public Dictionary<string,GameAssetInfo> GameAssetInfos
		{
			get{
				return m_GameAssetInfos;
			}
		}
		public Dictionary<string,AssetbundleInfo> AssetbundleInfos
		{
			get{
				return m_AssetbundleInfos;
			}
		}
		/// <summary>
		/// Set by InitCacheType from system memory; this class only exposes it.
		/// </summary>
		public AssetCacheType  CacheType
		{
			get{
				return m_CacheType;
			}
		}
		private AssetCacheType m_CacheType;
		private bool m_HadInitGameManager = false;
		/// <summary>
		/// only for gamemanager,when hadInitGameManager == true,not load 
		/// </summary>
		/// <value><c>true</c> if had init game manager; otherwise, <c>false</c>.</value>
		public bool HadInitGameManager
		{
			get{
				return m_HadInitGameManager;
			}
			set{
				m_HadInitGameManager = value;
			}
		}
		/// <summary>
		/// loading game resource progress
		/// </summary>
		public float LoadProgress
		{
			get{
				// Reports the Resources request first and falls back to the WWW request; with
				// neither set the result is 0.
				float p = 0f;
				if(m_ResLoadProgress != null)
				{
					p = m_ResLoadProgress.progress;
				}
				else if(m_WWWLoadProgress !=null)
				{
					p = m_WWWLoadProgress.progress;
				}
				return p;
			}
		}
		/// <summary>
		/// Order matters: the bundle catalogue is read before the merge because
		/// DelUnUsedAssetBundle rewrites AssetbundleInfo.txt from m_AssetbundleInfos, and doing
		/// that from an unread, empty map would leave the file with no entries.
		/// </summary>
		public void Init()
		{
			InitCacheType();
			InitAssetbundleInfos();
			InitGameAssetInfos();
		}
		/// <summary>
		/// Runs the same three steps in the same order as Init.
		/// </summary>
		public void InitInEditor()
		{
			InitCacheType();
			InitAssetbundleInfos();
			InitGameAssetInfos();
		}
		private void InitCacheType()
		{
			// systemMemorySize is in megabytes, so 1024 gives NotCache and 2048 gives
			// CacheInScene.
			int _memory = SystemInfo.systemMemorySize;
			if(_memory <= 1024)
			{
				//memory <= 1G
				m_CacheType = AssetCacheType.NotCache;

			}else{
				m_CacheType = AssetCacheType.CacheInScene;
			}
			GameDebug.LogWarning(string.Format("systemmemory:{0},cachetype:{1}",_memory,m_CacheType.ToString()));
		}
		private void InitCamera()
		{
			GameObject ui_camera = new GameObject();
			ui_camera.transform.SetParent(transform);
			Camera _camera = ui_camera.AddComponent<Camera>();
			_camera.depth = -10f;
			_camera.farClipPlane = 100;
			_camera.nearClipPlane = - 100f;
			_camera.orthographicSize  = 100f ;
		}
		/// <summary>
		/// AssetBundle info : AssetbundleInfo.txt inside persistentDataPath contains all asset bundle info used by the game
		/// </summary>
		private void InitAssetbundleInfos()
		{
			// If the file does not exist, m_AssetbundleInfos keeps its current contents, which is
			// empty at startup.
			string filePath = GameUtility.PlatformPersistentDataPath(AssetBundleInfoName);
			FileInfo _assetBundleFile = new FileInfo(filePath);
			if(_assetBundleFile.Exists){
				using(StreamReader _sr = _assetBundleFile.OpenText()){
					m_AssetbundleInfos = GameUtility.ReadAssetbundleInfoText(_sr.ReadToEnd());
				}
			}
		}
		/// <summary>
		/// game asset info built from the resource folder and game asset bundle folder
		/// </summary>
		private void InitGameAssetInfos()
		{
			//1 read resource asset info from ResourcesFileInfo.text
			Dictionary<string,GameAssetInfo> resAssetMap = ReadResFileInfo();
			//2 read AssetBundle asset info of GameAssetInfo.txt
			string filePath = GameUtility.PlatformPersistentDataPath(GameAssetInfoName);
			// With no file on disk the map stays empty, so the merge inserts every Resources entry
			// and the file is written afresh.
			FileInfo _assetFile = new FileInfo(filePath);
			if(_assetFile.Exists){
				using(StreamReader _sr = _assetFile.OpenText()){
					m_GameAssetInfos = GameUtility.ReadGameAssetInfoText(_sr.ReadToEnd());
				}
			}
			//3 merge asset info
			bool hadChanged = false;
			// For each Resources entry: a missing key is inserted; a key with a different version
			// is checked with CompareVersion, and only a sandBox entry is replaced when that
			// returns true. A non-sandBox entry is kept, but hadChanged is still set, so the file
			// is rewritten anyway.
			foreach(KeyValuePair<string,GameAssetInfo> kvp in resAssetMap){
				if(m_GameAssetInfos.ContainsKey(kvp.Key))
				{
					//game asset map contain the resource file  ,compare version
					if(kvp.Value.FileVersion != m_GameAssetInfos[kvp.Key].FileVersion)
					{
						bool _isresNewer = BuildUtility.CompareVersion(kvp.Value.FileVersion,m_GameAssetInfos[kvp.Key].FileVersion);
						if(_isresNewer){
							hadChanged = true;
							if(m_GameAssetInfos[kvp.Key].SaveFolder == AssetSaveFolder.sandBox)
							{
								// The bundle name is captured before the entry is overwritten
								// because IsAssetBundleUsed scans the updated map. The replacement
								// counts as a user of that bundle only if it is itself marked
								// sandBox.
								string _assetbundlename = m_GameAssetInfos[kvp.Key].SavePath;
								m_GameAssetInfos[kvp.Key] = kvp.Value;
								if(!IsAssetBundleUsed(_assetbundlename))
								{
									DelUnUsedAssetBundle(_assetbundlename);
								}
							}
						}
	
					}
				}else{
					//game asset map doesn't contain the resource file,insert it
					hadChanged = true;
					m_GameAssetInfos[kvp.Key] = kvp.Value;
				}
			}
			// The asset file is rewritten only when the merge inserted or updated something;
			// otherwise disk is left untouched.
			if(hadChanged)
			{
				//4 rebuild assetinfo file
				ReWriteResInfoFile();
			}
		}
		/// <summary>
		/// Replaces or adds the entry under info.FileName with a new GameAssetInfo built from info;
		/// disk is not updated until ReWriteResInfoFile runs.
		/// </summary>
		public void ChangeGameAssetInfo(GameAssetInfo info)
		{
			GameAssetInfo _tempinfo = new GameAssetInfo(info);
			m_GameAssetInfos[info.FileName] = _tempinfo;
		}
		public void ChangeAssetbundleInfo(AssetbundleInfo info)
		{
			AssetbundleInfo _tempinfo = new AssetbundleInfo(info);
			m_AssetbundleInfos[info.AssetbundleName] = _tempinfo;
		}
		/// <summary>
		/// Writes one line per asset as FileName,FileVersion,SaveFolder as an integer,SavePath,
		/// followed by a trailing comma and the dependencies joined by '|'. For example, a file
		/// with dependencies a.ab and b.ab ends its line "…,main.ab,a.ab|b.ab", and a file with
		/// none ends it "…,main.ab,". The old file is deleted and recreated.
		/// </summary>
		public void ReWriteResInfoFile()
		{

			string filePath = GameUtility.PlatformPersistentDataPath(GameAssetInfoName);
			FileInfo _assetFile = new FileInfo(filePath);
			string _data = string.Empty;
			List<string> _strlist = new List<string>();
			foreach(KeyValuePair<string,GameAssetInfo> kvp in m_GameAssetInfos)
			{
				GameAssetInfo _info = kvp.Value;
				_strlist.Add(_info.FileName);
				_strlist.Add(",");
				_strlist.Add(_info.FileVersion);
				_strlist.Add(",");
				_strlist.Add(((int)_info.SaveFolder).ToString());
				_strlist.Add(",");
				_strlist.Add(_info.SavePath);
				_strlist.Add(",");
				for(int i =0;i < _info.Dependencies.Count;i++)
				{
					_strlist.Add(_info.Dependencies[i]);
					_strlist.Add("|");
				}
				if(_info.Dependencies.Count > 0)
				{
					// Drops the '|' added after the last dependency.
					_strlist.RemoveAt(_strlist.Count - 1);
				}
				_strlist.Add("\n");
			}
			if(m_GameAssetInfos.Count >0)
			{
				// Drops the final "\n", whose position is last whenever the map is non-empty;
				// WriteLine then ends the file with a single newline.
				_strlist.RemoveAt(_strlist.Count - 1);
			}
			_data = string.Concat(_strlist.ToArray());
			if(_assetFile.Exists)
			{
				_assetFile.Delete();
			}
			using(StreamWriter _sw = _assetFile.CreateText())
			{
				_sw.WriteLine(_data);
			}
		}

		/// <summary>
		/// Writes one line per bundle as AssetbundleName,Version,Md5,lenght, with no trailing
		/// newline before WriteLine; the old file is deleted first.
		/// </summary>
		public void ReWriteAssetInfoFile()
		{
			string filePath = GameUtility.PlatformPersistentDataPath(AssetBundleInfoName);
			FileInfo _assetFile = new FileInfo(filePath);
			string _data = string.Empty;
			List<string> _strlist = new List<string>();
			foreach(KeyValuePair<string,AssetbundleInfo> kvp in m_AssetbundleInfos)
			{
				AssetbundleInfo _info = kvp.Value;
				_strlist.Add(_info.AssetbundleName);
				_strlist.Add(",");
				_strlist.Add(_info.Version);
				_strlist.Add(",");
				_strlist.Add(_info.Md5);
				_strlist.Add(",");
				_strlist.Add(_info.lenght);
				_strlist.Add("\n");
			}
			if(m_AssetbundleInfos.Count > 0)
			{
				_strlist.RemoveAt(_strlist.Count - 1);
			}
			_data = string.Concat(_strlist.ToArray());
			if(_assetFile.Exists)
			{
				_assetFile.Delete();
			}
			using(StreamWriter _sw = _assetFile.CreateText())
			{
				_sw.WriteLine(_data);
			}
		}
		/// <summary>
		/// Only sandBox entries count, and a bundle is in use if any of them names it as SavePath
		/// or lists it among its Dependencies; the whole map is scanned even after a match.
		/// </summary>
		private bool IsAssetBundleUsed(string AssetbundleName)
		{
			bool isUsed = false;
			foreach(KeyValuePair<string,GameAssetInfo> _kvp in m_GameAssetInfos)
			{
				if(_kvp.Value.SaveFolder == AssetSaveFolder.sandBox)
				{
					if(_kvp.Value.SavePath == AssetbundleName || _kvp.Value.Dependencies.Contains(AssetbundleName))
					{
						isUsed = true;
					}
				}
			}
			return isUsed;
		}
		/// <summary>
		/// Deletes the bundle file if present, removes its catalogue entry, and rewrites
		/// AssetbundleInfo.txt on every call.
		/// </summary>
		private void DelUnUsedAssetBundle(string AssetbundleName)
		{
			string _filePath = GameUtility.PlatformPersistentDataPath(AssetbundleName);
			FileInfo _file = new FileInfo(_filePath);
			if(_file.Exists)
			{
				_file.Delete();
			}
			m_AssetbundleInfos.Remove(AssetbundleName);
			ReWriteAssetInfoFile();
		}





		/// <summary>
		/// read resource file path of resource assets 
		/// </summary>
		/// <returns>The res file path.</returns>
		private  Dictionary<string,GameAssetInfo> ReadResFileInfo()
		{
			// Returns an empty map when the ResourcesFileInfo TextAsset cannot be loaded, so the
			// merge then adds nothing.
			Dictionary<string,GameAssetInfo> _infomap = new Dictionary<string, GameAssetInfo> ();
			TextAsset _fauleinfo = Resources.Load("ResourcesFileInfo",typeof(TextAsset)) as TextAsset;
			if(_fauleinfo == null)
			{
				GameDebug.LogError("ResourcesFileInfo is null!!");
			}else
			{
				_infomap = GameUtility.ReadGameAssetInfoText(_fauleinfo.text);
				_fauleinfo = null;
			}
			return _infomap;

		}


		/// <summary>
		/// cache game objects by count
		/// </summary>
		/// <param name="FileName">File name.</param>
		/// <param name="count">Count.</param>
		/// <param name="callback">Callback, executed when loaded.</param>
		public void CacheGameObject(string FileName, int count, Callback callback = null)
		{
			// count is a target pool size: for example, 5 requested with 3 already pooled leaves 2
			// to create, and 0 or less means the pool is already full.
			count -= GetObjectInPoolCount(FileName);
			if(count <=0)
			{
				if(callback != null)
				{
					callback();
				}
			}
			else if(m_AssetCache.ContainsKey(FileName))
			{
				// AddCacheToObjectPool fills the pool in a coroutine, so this callback runs before
				// the new instances are pooled.
				AddCacheToObjectPool(m_AssetCache[FileName].Asset,count);
				if(callback!=null)
				{
					callback();
				}
			}else if(m_GameAssetInfos.ContainsKey(FileName))
			{
				// A SaveFolder other than resources or sandBox starts no coroutine, and then the
				// callback is not invoked.
				GameAssetInfo _assetInfo = m_GameAssetInfos[FileName];
				switch(_assetInfo.SaveFolder)
				{
				case AssetSaveFolder.resources:
					StartCoroutine(LoadAssetAsyncFromRes(_assetInfo,count,callback));
					break;
				case AssetSaveFolder.sandBox:
					StartCoroutine(LoadAssetAsyncFromBundle(_assetInfo,count,callback));
					break;
				}
			}else{
				// For a name missing from the catalogue, the callback still runs, with nothing
				// pooled.
				if(callback!=null)
				{
					callback();
				}
			}
		}
		/// <summary>
		/// load asset async from resource folder
		/// </summary>
		/// <param name="assetInfo">Asset info.</param>
		/// <param name="count">Count.</param>
		/// <param name="callback">Callback.</param>
		IEnumerator LoadAssetAsyncFromRes(GameAssetInfo assetInfo,int count,Callback callback)
		{
			UnityEngine.Object result = null;
			// LoadAsync<GameObject> finds only GameObject assets at SavePath; the request is
			// stored first so LoadProgress can follow it.
			ResourceRequest _quest = Resources.LoadAsync<GameObject>(assetInfo.SavePath);
			m_ResLoadProgress = _quest;
			// Polls once per frame until the request completes.
			while(!_quest.isDone)
			{
				yield return 1;
			}
			if(_quest.asset != null)
			{
				result = _quest.asset;
				_quest = null;
			}
			if(result != null)
			{
				// New cache entries from async loads start with Count 1; the callback below runs
				// whether or not the asset was found.
				AddAsset(result,true);
				AddCacheToObjectPool(result,count);
			}
			if(callback != null)
			{
				callback();
			}
		}
		/// <summary>
		///load asset async from asset bundle
		/// </summary>
		/// <param name="assetInfo">Asset info.</param>
		/// <param name="count">Count.</param>
		/// <param name="callback">Callback.</param>
		IEnumerator LoadAssetAsyncFromBundle(GameAssetInfo assetInfo,int count,Callback callback)
		{
			//load dependencies
			for(int i = 0;i < assetInfo.Dependencies.Count;i ++)
			{
				// Each dependency bundle is opened once and kept; a missing file or a failed load
				// is only logged, and the main load goes ahead.
				string dependasset = assetInfo.Dependencies[i];
				if(!m_DependenciesAsset.ContainsKey(dependasset))
				{
					string dependfilepath =GameUtility.PlatformPersistentDataPath(dependasset);
					FileInfo _dependt = new FileInfo(dependfilepath);
					if(_dependt.Exists)
					{
						dependfilepath = GameUtility.PlatformPath(dependfilepath);
						WWW dataAsset = new WWW(dependfilepath);
						// The request is exposed to LoadProgress only while it is in flight and
						// cleared right after.
						m_WWWLoadProgress = dataAsset;
						yield return dataAsset;
						m_WWWLoadProgress = null;
						if(string.IsNullOrEmpty(dataAsset.error) && dataAsset.isDone)
						{
							AssetBundle dependassetbundle = dataAsset.assetBundle;
							if(dependassetbundle != null )
							{
								GameDebug.Log("Load DependAsset:" + dependassetbundle.name);
								m_DependenciesAsset[dependasset] = dependassetbundle;
							}
						}
					}else{
						GameDebug.Log("can't find file:"+dependasset);
					}	
				}
			}

			//load main res
			UnityEngine.Object result = null;
			string FileName = assetInfo.FileName;
			string assetbundleName = assetInfo.SavePath;
			// A main bundle already open as another asset's dependency is reused and left open;
			// otherwise it is opened here, the asset is taken, and the bundle is closed.
			if(!m_DependenciesAsset.ContainsKey(assetbundleName))
			{
				string filePath = GameUtility.PlatformPersistentDataPath(assetbundleName);
				FileInfo _t = new FileInfo(filePath);
				if(_t.Exists)
				{
					filePath = GameUtility.PlatformPath(filePath);
					WWW dataAsset = new WWW(filePath);
					m_WWWLoadProgress = dataAsset;
					yield return dataAsset;
					m_WWWLoadProgress = null;
					if(string.IsNullOrEmpty(dataAsset.error) && dataAsset.isDone)
					{
						AssetBundle assetbundle = dataAsset.assetBundle;
						if(assetbundle != null )
						{
							// The asset is looked up inside the bundle by FileName, so the name
							// stored in the bundle must match the catalogue key.
							UnityEngine.Object obj = assetbundle.LoadAsset(FileName);
							if(obj !=null)
							{
								GameDebug.Log("Load Asset:" + obj.name);
								AddAsset(obj,true);
								AddCacheToObjectPool(obj,count);
								result = obj;
							}
							// Unload(false) releases the bundle but keeps the loaded object valid,
							// so the cached asset and pooled instances remain usable.
							assetbundle.Unload(false);
						}
					}
				}else{
					GameDebug.Log("can't find file:" + assetbundleName);
				}
			}else{
				UnityEngine.Object obj = m_DependenciesAsset[assetbundleName].LoadAsset(FileName);
				if(obj !=null)
				{
					AddAsset(obj,true);
					AddCacheToObjectPool(obj,count);
					result = obj;
				}
	
			}
			if(callback != null)
			{
				callback();
			}
		}
		/// <summary>
		/// Gets an instance through LoadInstance, parents it and resets its layout. It returns null
		/// when no instance is found or the instance has no T component; in the second case the
		/// instance stays parented in the scene.
		/// </summary>
		public T LoadUIScript<T>(string UIName,Transform parent) where T : MonoBehaviour
		{
			T result = null;
			GameObject _prefab = LoadInstance(UIName);
			if(_prefab != null)
			{
				_prefab.transform.SetParent(parent);
				RectTransform _rectTransform = _prefab.GetComponent<RectTransform>();
				if(_rectTransform != null)
				{
					_rectTransform.anchoredPosition = Vector2.zero;
					// sizeDelta is zeroed only when anchorMin is (0,0); with anchors (0,0) to
					// (1,1), for example, the rect then exactly fills its parent.
					if(_rectTransform.anchorMin.x == 0f && _rectTransform.anchorMin.y == 0f)
					{
						_rectTransform.sizeDelta = Vector2.zero;
					}
					_rectTransform.localScale = Vector3.one;
				}else{
					_prefab.transform.localPosition = Vector3.zero;
					_prefab.transform.localScale = Vector3.one;
				}

				result =   _prefab.GetComponent<T>();
			}
			return result;
		}
		/// <summary>
		/// Places the instance under parent using the given local position, rotation and scale.
		/// </summary>
		public GameObject LoadInstance(string FileName,Transform parent,Vector3 pos,Vector3 euler, Vector3 scale)
		{
			GameObject _result = LoadInstance(FileName);
			if(_result != null)
			{
				_result.transform.SetParent(parent);
				_result.transform.localPosition = pos;
				_result.transform.localEulerAngles = euler;
				_result.transform.localScale = scale;
			}
			return _result;
		}
		/// <summary>
		/// Resets the instance to zero position and rotation and unit scale under parent.
		/// </summary>
		public  GameObject LoadInstance(string FileName,Transform parent)
		{
			GameObject _result = LoadInstance(FileName);
			if(_result != null)
			{
				_result.transform.SetParent(parent);
				_result.transform.localPosition = Vector3.zero;
				_result.transform.localEulerAngles = Vector3.zero;
				_result.transform.localScale = Vector3.one;
			}
			return _result;
		}
		/// <summary>
		/// synchronously loading game object instance from the pool, the asset cache or the asset itself
		/// </summary>
		/// <param name="FileName">File name.</param>
		public GameObject LoadInstance(string FileName)
		{
			GameObject _result = null;
			// A null or empty name returns null without touching any store.
			if(!string.IsNullOrEmpty(FileName))
			{
				// The pool is tried first, then the asset cache, then a catalogue load; the result
				// is activated because pooled instances were deactivated by DeSpawn.
				_result = LoadFromObjectPool(FileName);
				if(_result == null)
				{
					if(m_AssetCache.ContainsKey(FileName))
					{
						_result = LoadFromAssetCache(m_AssetCache[FileName].Asset);
					}else{
						_result = LoadInstancesync(FileName);
					}
				}

			}
			if(_result != null)
			{
				_result.SetActive(true);
			}
			return _result;
		}
		public void LoadAssetBundle(string assetname, Callback<AssetBundle> callback)
		{
			// The name is checked against the SavePath of catalogue entries rather than against
			// m_AssetbundleInfos; a name found in neither calls back with null.
			if(IsAssetBundleExist(assetname))
			{
				StartCoroutine(LoadAssetBundleFromSandBox(assetname,callback));
			}else{
				GameDebug.LogWarning("the Asset doest in GameAssetInfos, assetname:"+assetname);
				if(callback != null)
				{
					callback(null);
				}
			}
		}
		/// <summary>
		/// The bundle passed to the callback is neither tracked nor unloaded here, so the caller
		/// must unload it; the callback receives null on any failure.
		/// </summary>
		IEnumerator LoadAssetBundleFromSandBox(string assetname,Callback<AssetBundle> callback)
		{
			AssetBundle result = null;
			string assetbundleName = assetname;
			string filePath = GameUtility.PlatformPersistentDataPath(assetbundleName);
			FileInfo _t = new FileInfo(filePath);
			if(_t.Exists)
			{
				filePath = GameUtility.PlatformPath(filePath);
				WWW dataAsset = new WWW(filePath);
				m_WWWLoadProgress = dataAsset;
				yield return dataAsset;
				m_WWWLoadProgress = null;
				if(string.IsNullOrEmpty(dataAsset.error) && dataAsset.isDone)
				{
					AssetBundle assetbundle = dataAsset.assetBundle;
					if(assetbundle != null )
					{
						result = assetbundle;
					}else{
						GameDebug.Log("the assetbundle is null!, name:"+assetname);
					}
				}else{
					GameDebug.Log("assetname :"+assetname+"|load error:"+dataAsset.error);
				}
			}else{
				GameDebug.Log("can't find file,filename:" + assetname);
			}
			if(callback!=null)
			{
				callback(result);
			}
		}
		public T Load<T>(string FileName) where T : UnityEngine.Object
		{
			T result = null;
			// A cached object of another type becomes null through 'as T', and no fresh load is
			// then attempted.
			if(!string.IsNullOrEmpty(FileName))
			{
				//从缓存中读取
				if(m_AssetCache.ContainsKey(FileName))
				{
					result = m_AssetCache[FileName].Asset as T;
				}else{
					//第一次读取
					result = Loadsync<T>(FileName);
				}
			}
			return result;
		}
		/// <summary>
		/// Passes cache false, so audio clips are neither read from nor added to m_AssetCache and
		/// reload on every call.
		/// </summary>
		public AudioClip LoadAudioClip(string FileName)
		{
			AudioClip result = null;
			if(m_GameAssetInfos.ContainsKey(FileName))
			{
				GameAssetInfo _info = m_GameAssetInfos[FileName];
				switch(_info.SaveFolder)
				{
				case AssetSaveFolder.resources:
					result = LoadsyncFromRes<AudioClip>(_info,false);
					break;
				case AssetSaveFolder.sandBox:
					result = LoadsyncFromBundle(_info,false) as AudioClip;
					break;
				}
			}else{
				GameDebug.Log("the File doesn't in GameAssetInfos,FileName =" + FileName);
			}
			return result;
		}
		/// <summary>
		/// load  asset synchronously
		/// </summary>
		/// <returns>The instancesync.</returns>
		/// <param name="FileName">File name.</param>
		GameObject LoadInstancesync(string FileName)
		{
			// Only an asset whose exact runtime type is GameObject is instantiated, and the loaded
			// asset is cached because cache defaults to true.
			GameObject result = null; 
			if(m_GameAssetInfos.ContainsKey(FileName))
			{
				UnityEngine.Object assetobj = null;
				GameAssetInfo _info = m_GameAssetInfos[FileName];
				switch(_info.SaveFolder)
				{
				case AssetSaveFolder.resources:
					assetobj = LoadsyncFromRes<UnityEngine.Object>(_info);
					break;
				case AssetSaveFolder.sandBox:
					assetobj = LoadsyncFromBundle(_info);
					break;
				}
				if(assetobj != null && assetobj.GetType() == typeof(GameObject))
				{
					result = Instantiate(assetobj) as GameObject;
					// Renaming drops the "(Clone)" suffix Unity adds, so DeSpawn pools the
					// instance under the asset's name.
					result.name = assetobj.name;
				}
				
			}else{
				GameDebug.Log("the File doesn't in GameAssetInfos,FileName =" + FileName);
			}
			return result;
		}
		/// <summary>
		/// loading asset syschronously
		/// </summary>
		/// <param name="FileName">File name.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		T Loadsync<T>(string FileName) where T : UnityEngine.Object
		{
			// When a bundle asset is not a T, the cast yields null, but LoadsyncFromBundle has
			// already added it to the cache.
			T result = null;
			if(m_GameAssetInfos.ContainsKey(FileName))
			{
				GameAssetInfo _info = m_GameAssetInfos[FileName];
				switch(_info.SaveFolder)
				{
				case AssetSaveFolder.resources:
					result = LoadsyncFromRes<T>(_info);
					break;
				case AssetSaveFolder.sandBox:
					result = LoadsyncFromBundle(_info) as T;
					break;
				}
			}else{
				GameDebug.Log("the File doesn't in GameAssetInfos,FileName =" + FileName);
			}
			return result;
		}
		private T LoadsyncFromRes<T>( GameAssetInfo info ,bool cache = true) where T : UnityEngine.Object
		{
			T result = null;
			// Resources.Load<T> takes SavePath as a path inside a Resources folder with no file
			// extension.
			result = Resources.Load<T>(info.SavePath);
			if(result != null && cache)
			{
				AddAsset(result);
			}
			return result;
		}
		private UnityEngine.Object LoadsyncFromBundle(GameAssetInfo info, bool cache = true)
		{
			UnityEngine.Object result = null;
			//load dependAssetbundle
			for(int i = 0;i < info.Dependencies.Count;i ++)
			{
				// Missing dependency bundles are opened and kept in m_DependenciesAsset; ones that
				// fail to load are skipped without a log.
				if(!m_DependenciesAsset.ContainsKey(info.Dependencies[i]))
				{
					AssetBundle _t = LoadsyncAssetBundle(info.Dependencies[i]);
					if(_t != null)
					{
						m_DependenciesAsset[ info.Dependencies[i]] = _t;
					}
				}
			}
			// Follows the same rule as the async path: reuse and keep an already open bundle, or
			// open it, take the asset, and Unload(false).
			if(m_DependenciesAsset.ContainsKey(info.SavePath))
			{
				result = m_DependenciesAsset[info.SavePath].LoadAsset(info.FileName);
			}else{
				AssetBundle _assetbunble = LoadsyncAssetBundle(info.SavePath);
				if(_assetbunble != null)
				{
					result = _assetbunble.LoadAsset(info.FileName);
					_assetbunble.Unload(false);
				}
			}
			if(result != null &&cache)
			{
				AddAsset(result);
			}
			return result;
		}
	
		private AssetBundle LoadsyncAssetBundle(string path)
		{
			AssetBundle result = null;
			string assetBundlePath = GameUtility.PlatformPersistentDataPath(path);
			if(System.IO.File.Exists(assetBundlePath))
			{
				// The whole bundle file is read into memory and loaded from those bytes; a missing
				// file gives null.
				byte[] dataAsset = System.IO.File.ReadAllBytes(assetBundlePath);
				AssetBundle _t = AssetBundle.LoadFromMemory(dataAsset);
				if(_t != null)
				{
					result = _t;
				}
			}
			return result;

		}
		/// <summary>
		/// Instantiates the cached asset and gives the copy the asset's name so it pools under the
		/// same key; a null asset gives null.
		/// </summary>
		private GameObject LoadFromAssetCache(UnityEngine.Object obj)
		{
			GameObject result = null;
			if(obj != null)
			{
				result = Instantiate(obj) as GameObject;
				result.name = obj.name;
			}
			return result;
		}
		/// <summary>
		/// add  asset to map
		/// </summary>
		/// <param name="obj">object to add</param>
		/// <param name="AddCount">whether to increase the use count of the new cache entry</param>
		void AddAsset(UnityEngine.Object obj,bool AddCount = false)
		{
			// The first object stored under a name wins: later calls for the same name change
			// neither the entry nor its Count.
			if(!m_AssetCache.ContainsKey(obj.name))
			{
				GameAsset _t = new GameAsset(obj);
				m_AssetCache[obj.name] = _t;
				if(AddCount)
				{
					_t.Count ++;
				}
			}
		}
		/// <summary>
		/// only game object type need cache	
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="count">Count.</param>
		void AddCacheToObjectPool(UnityEngine.Object obj,int count)
		{
			// Only objects whose exact type is GameObject are pooled; other assets are cached but
			// get no instances.
			if(obj.GetType() == typeof(GameObject))
			{
				StartCoroutine(AddObjectPool(obj,count));
			}
		}
		IEnumerator AddObjectPool(UnityEngine.Object obj,int count)
		{
			// The pool size is checked again when the coroutine starts, since another request may
			// have filled it: 4 wanted with 1 pooled creates 3.
			count -= GetObjectInPoolCount(obj.name);
			
			if(count <=0)
			{
				yield break;
			}
			for(int i=0 ;i < count;i++)
			{
				GameObject instantobj = Instantiate(obj as GameObject) as GameObject;
				instantobj.name = obj.name;
				instantobj.transform.SetParent(transform);
				instantobj.transform.position = Vector3.zero;
				// The first instance waits one frame before being pooled; all later ones are
				// created and pooled together in that next frame.
				if(i == 0)
				{
					yield return 1;
					DeSpawn(instantobj);
				}else{
					DeSpawn(instantobj);
				}
			}


		}


		/// <summary>
		/// cache asset of next scene
		/// </summary>
		/// <param name="nextCacheData">Cache data of the next scene.</param>
		public void CacheAsset(List<CacheData> nextCacheData)
		{
			// Adds 1 to Count for names already in the asset cache and ignores names that are not
			// cached.
			for(int i = 0;i < nextCacheData.Count;i++)
			{
				if(m_AssetCache.ContainsKey(nextCacheData[i].Cache))
				{
					m_AssetCache[nextCacheData[i].Cache].Count +=1;
				}
			}
		}

		public void ClearAsset()
		{
			// Coroutines are stopped first so no in-flight load adds to the cache or pool after
			// they are cleared; the catalogues and m_DependenciesAsset are kept.
			StopAllCoroutines();
			GameUIManager.Instance.ClearAllUI();
			AvatarRenderManager.Instance.ClearData();
			ClearAllObjectPool();
			m_AssetCache.Clear();
			SpriteUtility.Clear();
		}

		/// <summary>
		/// return game object to pool
		/// </summary>
		/// <param name="obj">Object.</param>
		public void DeSpawn(GameObject obj)
		{
			if(obj != null)
			{
				// The pool key is obj.name, so an instance is reused only by requests for that
				// exact name.
				if(!m_ObjectPool.ContainsKey(obj.name))
				{
					m_ObjectPool.Add(obj.name,new List<GameObject>());
				}
				// The pooled object is parented to the manager, deactivated, and reset to identity
				// transform.
				obj.transform.SetParent(AssetManager.Instance.transform);
				obj.SetActive(false);
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localEulerAngles = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				m_ObjectPool[obj.name].Add(obj);

			}
		}

		public void DeSpawn(GameObject obj,float time)
		{
			// Pools the object after time seconds through a timer started on GameManager.Instance.
			UnityTimer.Instance.StartTimer(GameManager.Instance,time,delegate() {
				DeSpawn(obj);
			});

		}
		public void DeSpawn(GameObject obj ,float time , float maxOffset)
		{
			// Random.Range with float arguments includes both ends, so time 2 and maxOffset 0.5
			// give a delay between 2 and 2.5 seconds.
			DeSpawn(obj,time+UnityEngine.Random.Range(0,maxOffset));
		}

		private void ClearObjectPool()
		{

		}
		private void ClearAllObjectPool()
		{
			// Destroys every pooled instance under every key, then removes all keys.
			foreach(KeyValuePair<string, List<GameObject>> kvp in m_ObjectPool)
			{
				List<GameObject> _tempgo= kvp.Value;
				for(int i = 0;i < _tempgo.Count;i ++)
				{
					Destroy(_tempgo[i]);
				}
			}
			m_ObjectPool.Clear();
		}
		/// <summary>
		/// Destroys and removes pools only for the listed names; names with no pool are ignored.
		/// </summary>
		public void ClearObjectsInPool(List<string> nameList)
		{
			for(int i = 0; i < nameList.Count;i ++)
			{
				string _tempName = nameList[i];
				if(m_ObjectPool.ContainsKey(_tempName))
				{
					List<GameObject> _tempgo = m_ObjectPool[_tempName];
					for(int j = 0;j < _tempgo.Count;j ++)
					{
						Destroy(_tempgo[j]);
					}
					m_ObjectPool.Remove(_tempName);
				}
			}
		}

		private bool TryUnUseObjectInPool(GameObject obj)
		{
			bool result = false;
			return result;
		}
		GameObject LoadFromObjectPool(string filename)
		{
			// Entries that compare equal to null, such as destroyed objects, are skipped but left
			// in the list; an empty list removes its key, and a list holding only null entries
			// yields null.
			GameObject result = null;
			if(m_ObjectPool.ContainsKey(filename))
			{

				List<GameObject> _templist = m_ObjectPool[filename];
				if(_templist.Count == 0)
				{
					m_ObjectPool.Remove(filename);
					result = null;
				}else{
					for(int i = 0;i < _templist.Count;i++)
					{
						if(_templist[i] != null)
						{
							result = _templist[i];
							_templist.RemoveAt(i);
							break;
						}
					}
				}

			}
			return result;
		}
		int GetObjectInPoolCount(string filename)
		{
			// Counts every entry in the list, including ones that compare equal to null.
			int result = 0;
			if(m_ObjectPool.ContainsKey(filename))
			{
				result = m_ObjectPool[filename].Count;
			}
			return result;
		}

		private bool IsAssetBundleExist(string bundlename)
		{
			// Matches only names used as some entry's SavePath, so a bundle that appears only as a
			// dependency is reported as missing.
			bool result = false;
			foreach(KeyValuePair<string,GameAssetInfo> _kvp in m_GameAssetInfos)
			{
				if(_kvp.Value.SavePath == bundlename)
				{
					result = true;
					break;
				}
			}
			return result;
		}
	}
}
