/*
 * Keeps a local copy of versioned config files and asset bundles in a cache folder and brings it
 * up to date from a remote server. With no local config.csv, it copies the shipped defaults,
 * decompresses the default bundles on a worker thread, then downloads the non-default bundles;
 * otherwise it downloads config.csv, fetches each changed config file, then does the same for
 * bundle.csv and its bundles. Each step starts the next from its completion callback, so downloads
 * run one at a time and share updateBundleList, the index fields and curDownloadCaller. Update
 * turns that shared state into progress for the attached view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Frankfort.Threading;
using System.Threading;

/// <summary>
/// The static paths are set in Awake, so the check that Start begins relies on Awake having run
/// first; the view is optional and most calls to it are guarded by a null test.
/// </summary>
public class VersionManager : MonoBehaviour
{

/***********************ConfigCSV******************/
	public bool isFirstOpen= false;
	
	//文件夹路径
	static string versionFolderPath;

	//Bundle.csv path
	static string bundleCSVPath;

	//config.csv path
	static string configCSVPath;

	//本地CSV路径
	static string defaultVersionFoldPath;

	//视图
	public VersionView view;

	/// <summary>
	/// Entries from the local config.csv keyed by name, compared against the remote list to decide
	/// which config files to fetch.
	/// </summary>
	Dictionary<string,VersionVO> configDic;
	/// <summary>
	/// Names still to download in the config pass; downloadConfigIndex points at the next one to
	/// start.
	/// </summary>
	ArrayList updateConfigList;
	/// <summary>
	/// Remote config.csv text, written to disk only after every listed config file has been saved.
	/// </summary>
	string newConfigCSVText;
	
	/// <summary>
	/// Tells Update that the current download belongs to the config pass, so progress is scaled by
	/// updateConfigList.
	/// </summary>
	bool isDownloadConfig=false;
	int downloadConfigIndex;

/***********************BundleCSV******************/

	//新的CSV的字典
	public Dictionary<string,VersionVO> bundleDic;

	/// <summary>
	/// Names to download, or on first run to decompress; the download chain and the one-bundle
	/// decompress thread both read it through downloadBundleIndex.
	/// </summary>
	ArrayList updateBundleList;
	/// <summary>
	/// Remote bundle.csv text; it stays null on the first-run path, so finishDecompressAllBundle
	/// skips writing it there.
	/// </summary>
	string newBundleCSVText;

	//当前下载的地址
	Caller curDownloadCaller;

	//是否开始更新
	bool isDownloadBundle=false;
	/// <summary>
	/// Already advanced past the bundle being fetched, so the item in flight is at
	/// downloadBundleIndex-1.
	/// </summary>
	int downloadBundleIndex;


	bool isDecompressBundle = false;



/********************Thread 是否解压完成*******************/
	public Thread decompressAllBundleThread;
	/// <summary>
	/// Set once any bundle pass ends, so a view attached later through CheckVersion can show the
	/// finished state at once.
	/// </summary>
	bool isAllDone=false;
	public Thread decompressOneBundleThread;

/****************Version Suppot***********************/
	bool isSuppot = true;
	/// <summary>
	/// Set by CheckSuppot; while false, each step of the bundle chain runs the check again for the
	/// stored name and command.
	/// </summary>
	bool alertIsShow=false;
	string curSuppotName;
	IVersionSuppot curSuppotCommand;

	void Awake()
	{
		// In the editor the folder lives inside the project data path; on devices it goes to the
		// temporary cache.
		if(Application.platform==RuntimePlatform.OSXEditor)
		{
			versionFolderPath = Application.dataPath+"/version";
		}
		else
		{
			versionFolderPath = Application.temporaryCachePath+"/version";
		}
		
		bundleCSVPath = versionFolderPath+"/bundle.csv";
		configCSVPath = versionFolderPath+"/config.csv";
		// defaultVersionFoldPath is only set for iOS, the macOS editor and Android, the platforms
		// the copy routines handle.
		if(Application.platform == RuntimePlatform.IPhonePlayer || (Application.platform == RuntimePlatform.OSXEditor))
		{
			defaultVersionFoldPath=Application.streamingAssetsPath + "/default_version";
		}
		if (Application.platform == RuntimePlatform.Android)
		{
			// On Android the shipped files sit inside the APK, so this jar URL is read with WWW
			// rather than plain file access.
			defaultVersionFoldPath = "jar:file://" + Application.dataPath + "!/assets/default_version";
		}
	}

	void StartCheckVersion()
	{
		// A missing config.csv is taken as a first run and triggers the default-copy chain instead
		// of a server check.
		if(!Common.shot.FileIsExists(configCSVPath))
		{
			isFirstOpen=true;
			if(view)
			{
				view.ShowCopyDefault();
			}
			
			createFolder();
			CopyDefaultVersion();
		}
		else
		{
			loadConfigCSV();
		}
	}


	// Use this for initialization
	void Start ()
	{
		StartCheckVersion();
	}

	/// <summary>
	/// Deletes every file in the bundle and config subfolders plus both index CSVs, then restarts
	/// the check; with config.csv gone it goes down the first-run path again.
	/// </summary>
	public	void	clear()
	{
		if(Directory.Exists(versionFolderPath))
		{
			string[] files = Directory.GetFiles(versionFolderPath + "/bundle");
			foreach(string file in files)
			{
				File.SetAttributes(file, FileAttributes.Normal);
				File.Delete(file);
			}
			
			files = Directory.GetFiles(versionFolderPath + "/config");
			foreach(string file in files)
			{
				File.SetAttributes(file, FileAttributes.Normal);
				File.Delete(file);
			}
			File.Delete(bundleCSVPath);
			File.Delete(configCSVPath);
			if(bundleDic != null)
			{
				bundleDic.Clear();
				bundleDic = null;
			}
			if(configDic != null)
			{
				configDic.Clear();
				configDic = null;
			}
			StartCheckVersion();
		}
	}

	void createFolder()
	{
		if(! Directory.Exists(versionFolderPath))
		{
			Directory.CreateDirectory(versionFolderPath);
		}
		if(! Directory.Exists(versionFolderPath + "/bundle"))
		{
			Directory.CreateDirectory(versionFolderPath + "/bundle");
		}
		if(! Directory.Exists(versionFolderPath + "/config"))
		{
			Directory.CreateDirectory(versionFolderPath + "/config");
		}
		Debug.Log("--createFolders  succeed--");
	}

	/// <summary>
	/// Attaches a view and shows the current stage, so a view created after the check began still
	/// gets the right screen.
	/// </summary>
	public void	CheckVersion(VersionView _view)
	{
		view = _view;
		if(isFirstOpen)
		{
			view.ShowCopyDefault();
		}
		else
		{
			view.ShowDownloadBundle();
		}
		
		if(isAllDone)
		{
			view.showFinishUpdateBundle();
		}
	}

#region "COPY_DEFAULT"	
	public void	CopyDefaultVersion()
	{
		StartCoroutine(copyDefaultConfig());
	}

	/// <summary>
	/// First link of the first-run chain: copy config.csv, parse it, then hand on to
	/// copyDefaultConfigFolder.
	/// </summary>
	IEnumerator	copyDefaultConfig()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer ||  (Application.platform == RuntimePlatform.OSXEditor))
		{
			Common.shot.CopyFileToFile(defaultVersionFoldPath + "/config.csv",configCSVPath);
		}
		if (Application.platform == RuntimePlatform.Android)
		{
			WWW www = new WWW(defaultVersionFoldPath + "/config.csv");
			yield return www;
			if (www.isDone && www.error == null)
			{
				File.WriteAllText(configCSVPath, www.text);
			}
			else
			{
				Debug.Log(www.error);
			}
			www.Dispose();
		}
 
		configDic = new Dictionary<string, VersionVO>();
 
		StreamReader reader = File.OpenText (configCSVPath);
		string line;
		int index = 0;
		// The first line is a header and is skipped; every other line needs at least four comma
		// fields, and a repeated name makes Add throw.
		while ((line = reader.ReadLine()) != null)
		{
			if (index == 0)
			{
				index++;
				continue;
			}
			VersionVO configVO = new VersionVO();
			configVO.Parse(line.Split(new char[]{","[0]}));
			configDic.Add(configVO.name,configVO);
		}
		reader.Close ();
 
		StartCoroutine(copyDefaultConfigFolder());
	}
	/// <summary>
	/// Copies one shipped csv per config entry; on Android each copy waits for its WWW read, so the
	/// files arrive one after another.
	/// </summary>
	IEnumerator copyDefaultConfigFolder()
	{
		foreach(KeyValuePair<string,VersionVO> version in configDic)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer ||  (Application.platform == RuntimePlatform.OSXEditor))
			{
				Common.shot.CopyFileToFile(defaultVersionFoldPath + "/config/" + version.Key + ".csv",versionFolderPath + "/config/" + version.Key + ".csv");
			}
			else
			{
				WWW www = new WWW(defaultVersionFoldPath + "/config/" + version.Key + ".csv");
				yield return www;
				if (www.isDone && www.error == null)
				{
					File.WriteAllText(versionFolderPath + "/config/" + version.Key + ".csv", www.text);
				}
				else
				{
					Debug.Log(www.error);
				}
				www.Dispose();
			}
		}
		StartCoroutine(copyDefaultBundle());
	}
	
	IEnumerator copyDefaultBundle()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer ||  (Application.platform == RuntimePlatform.OSXEditor))
		{
			Common.shot.CopyFileToFile(defaultVersionFoldPath + "/bundle.csv",bundleCSVPath);
		}
		if (Application.platform == RuntimePlatform.Android)
		{
			WWW www = new WWW(defaultVersionFoldPath + "/bundle.csv");
			yield return www;
			if (www.isDone && www.error == null)
			{
				File.WriteAllText(bundleCSVPath, www.text);
			}
			else
			{
				Debug.Log(www.error);
			}
			www.Dispose();
		}

		bundleDic = new Dictionary<string, VersionVO>();
 
		StreamReader reader = File.OpenText (bundleCSVPath);
		string line;
		int index = 0;
		while ((line = reader.ReadLine()) != null)
		{
			if (index == 0)
			{
				index++;
				continue;
			}
			VersionVO configVO = new VersionVO();
			configVO.Parse(line.Split(new char[]{","[0]}));
			bundleDic.Add(configVO.name,configVO);
		}
		reader.Close ();
 
		StartCoroutine(copyDefaultBundleFolder());
	}

	/// <summary>
	/// Only entries with isDefault "1" are copied, and updateBundleList is set to those same names
	/// so DecompressAllBundle works on exactly that set.
	/// </summary>
	IEnumerator copyDefaultBundleFolder()
	{
		updateBundleList = new ArrayList();
		foreach(KeyValuePair<string, VersionVO> version in bundleDic)
		{
			if(version.Value.isDefault == "1")
			{
				updateBundleList.Add(version.Key);
				
				// The editor keeps this iOS folder as its default.
				string defaultBundleFolder = "/ios_bundle/";
				if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
					defaultBundleFolder = "/ios_bundle/";					
				}
				if(Application.platform == RuntimePlatform.Android)
				{
					defaultBundleFolder = "/android_bundle/";					
				}
				
				if(Application.platform == RuntimePlatform.IPhonePlayer ||  (Application.platform == RuntimePlatform.OSXEditor))
				{					
					Common.shot.CopyFileToFile(defaultVersionFoldPath+ defaultBundleFolder + version.Key + ".assetbundle",versionFolderPath + "/bundle/" + version.Key + ".assetbundle");
				}
				if(Application.platform == RuntimePlatform.Android)
				{
					WWW www = new WWW(defaultVersionFoldPath+ defaultBundleFolder + version.Key + ".assetbundle");
					yield return www;
					if (www.isDone && www.error == null)
					{
						using (FileStream fs = new FileStream(versionFolderPath + "/bundle/" + version.Key + ".assetbundle", FileMode.Create))
						{
							fs.Write(www.bytes, 0, www.bytes.Length);
						}
					}
					else
					{
						Debug.Log(www.error);
					}
					www.Dispose();
				}
			}
		}
		StartCoroutine(DecompressAllBundle());
	}
#endregion
		

#region "DOWNLOAD_CONFIG"
	void loadConfigCSV()
	{
		// The config.csv fetch; loadConfigCSVComplete handles the result.
		Common.call.Download("http://cdn.content-host.example/moe/version/config.csv", loadConfigCSVComplete);
	}

	void loadConfigCSVComplete(WWW www)
	{
		if(File.Exists(configCSVPath))
		{
			configDic = new Dictionary<string, VersionVO>();

			StreamReader reader = File.OpenText (configCSVPath);
			string line;
			int index = 0;
			while ((line = reader.ReadLine()) != null)
			{
				if (index == 0)
				{
					index++;
					continue;
				}
				VersionVO configVO = new VersionVO();
				configVO.Parse(line.Split(new char[]{","[0]}));
				configDic.Add(configVO.name,configVO);
			}
			reader.Close ();
		}
		

		Dictionary<string,VersionVO> newConfigDic = new Dictionary<string,VersionVO>();
		
		newConfigCSVText = www.text;
		// Remote text is split on carriage returns and its first piece, the header, is skipped by
		// starting at 1.
		string[] strs = newConfigCSVText.Split("\r"[0]);
		
		for(int i=1;i<strs.Length;i++)
		{
			VersionVO configVO = new VersionVO();
			configVO.Parse(strs[i].Split(","[0]));
			//名字只作文件名, 不出本文件夹
			if(configVO.name != Path.GetFileName(configVO.name)) continue;
			newConfigDic.Add(configVO.name,configVO);
		}
		
		updateConfigList = new ArrayList();
		// A config name is queued when there is no local index, the name is new, or its version
		// string differs; entries dropped from the remote list are left on disk.
		foreach(KeyValuePair<string, VersionVO> versionO in newConfigDic)
		{
			if(configDic == null)
			{
				updateConfigList.Add(versionO.Key);
			}
			else if(!configDic.ContainsKey(versionO.Key))
			{
				updateConfigList.Add(versionO.Key);
			}
			else
			{
				VersionVO value = configDic[versionO.Key];
				if(value.version != versionO.Value.version)
				{
					updateConfigList.Add(versionO.Key);
				}
			}
		}
		
		downloadConfigIndex = 0;
		updateNextConfig();


		if(view)
		{
			view.ShowDownloadConfig();
		}
	}
	
	void updateNextConfig()
	{
		// Each call starts one download and returns; updateConfigComplete calls back here, so the
		// list is walked one file at a time until the index passes the end.
		if(downloadConfigIndex <= (updateConfigList.Count-1))
		{
			isDownloadConfig = true;
			string fileName = updateConfigList[downloadConfigIndex] as string;
			downloadConfigIndex += 1;
			curDownloadCaller = Common.call.Download("http://cdn.content-host.example/moe/version/config/" + fileName + ".csv",updateConfigComplete);
		}
		else
		{
			isDownloadConfig = false;
			finishUpdateConfig();
		}
	}

	void finishUpdateConfig()
	{
		// Saving the new index only now means an interrupted pass leaves the old config.csv, and
		// the next check queues the same files again.
		File.WriteAllText(configCSVPath,newConfigCSVText);

		loadBundleCSV();
	}
	
	void updateConfigComplete(WWW www)
	{
		// The saved file takes its name from the last segment of the download URL, so "a" is
		// stored as "a.csv".
		string[] names = curDownloadCaller.downloadWWW.url.Split("/"[0]);
		using (FileStream fs = new FileStream(versionFolderPath + "/config/" + names[names.Length-1], FileMode.Create))
		{
			fs.Write(www.bytes, 0, www.bytes.Length);
		}
		
		curDownloadCaller = null;
		updateNextConfig();
	}
#endregion

#region "DOWNLOAD_BUNDLE"
	void loadBundleCSV()
	{
		Common.call.Download("http://cdn.content-host.example/moe/version/bundle.csv", loadBundleCSVComplete);
	}

	//bundle.csv下载完成
	void loadBundleCSVComplete(WWW www)
	{
		if(File.Exists(bundleCSVPath))
		{
			bundleDic = new Dictionary<string, VersionVO>();
			
			StreamReader reader = File.OpenText (bundleCSVPath);
			string line;
			int index = 0;
			while ((line = reader.ReadLine()) != null)
			{
				if (index == 0)
				{
					index++;
					continue;
				}
				VersionVO configVO = new VersionVO();
				configVO.Parse(line.Split(new char[]{","[0]}));
				bundleDic.Add(configVO.name,configVO);
			}
			reader.Close ();
		}
		
		
		Dictionary<string,VersionVO> newBundleDic = new Dictionary<string,VersionVO>();
		
		newBundleCSVText = www.text;
		string[] strs = newBundleCSVText.Split("\r"[0]);
		
		for(int i=1;i<strs.Length;i++)
		{
			VersionVO configVO = new VersionVO();
			configVO.Parse(strs[i].Split(","[0]));
			// Names that include a folder part are dropped, so every bundle lands directly in the
			// bundle folder.
			if(configVO.name != Path.GetFileName(configVO.name)) continue;
			newBundleDic.Add(configVO.name,configVO);
		}
		
		updateBundleList = new ArrayList();
		foreach(KeyValuePair<string,VersionVO> versionO in newBundleDic)
		{
			// A bundle is queued if its file is missing, even when the versions match, as well as
			// when it is new or its version changed.
			if(!Common.shot.FileIsExists(versionFolderPath + "/bundle/" + versionO.Key + ".assetbundle"))
			{
				updateBundleList.Add(versionO.Key);
			}
			else if(bundleDic == null)
			{
				updateBundleList.Add(versionO.Key);
			}
			else if(!bundleDic.ContainsKey(versionO.Key))
			{
				updateBundleList.Add(versionO.Key);
			}
			else
			{
				VersionVO value = bundleDic[versionO.Key];
				if(value.version != versionO.Value.version)
				{
					updateBundleList.Add(versionO.Key);
				}
			}
		}
		// From here on bundleDic holds the remote list, which CheckSuppot then checks against the
		// files on disk.
		bundleDic = newBundleDic;
		
		if(view)
		{
			view.ShowDownloadBundle();
		}
		
		downloadBundleIndex = 0;
		updateNextBundle();
	}


	//更新下一个CSV中的Bundle文件
	void updateNextBundle()
	{
		// A decompress thread from the previous bundle may still count as alive, since this call
		// is dispatched from its end.
		if (decompressOneBundleThread !=null && decompressOneBundleThread.IsAlive)
		{
			decompressOneBundleThread.Interrupt();
		}

		// Re-runs a failed support check after each finished bundle, so the waiting command is
		// told as soon as its bundles exist.
		if(!isSuppot)
		{			

			CheckSuppot(curSuppotName,curSuppotCommand);
		}
		if(downloadBundleIndex <= (updateBundleList.Count-1))
		{
			isDownloadBundle=true;
			string bundleName = updateBundleList[downloadBundleIndex] as string;
			downloadBundleIndex += 1;

			// Default URL for the editor and other platforms; iOS and Android may switch to a
			// low-end folder when Common.isLowDevice is set.
			string url = "http://cdn.content-host.example/moe/version/ios_bundle/" + bundleName + ".assetbundle";
			if(Application.platform==RuntimePlatform.IPhonePlayer)
			{
				url = "http://cdn.content-host.example/moe/version/ios_bundle/" + bundleName + ".assetbundle";
				if(Common.isLowDevice)
					url = "http://cdn.content-host.example/moe/version/ios_bundle_low/" + bundleName + ".assetbundle";
			}
			if(Application.platform==RuntimePlatform.Android)
			{
				url = "http://cdn.content-host.example/moe/version/android_bundle/" + bundleName + ".assetbundle";
				if(Common.isLowDevice)
					url = "http://cdn.content-host.example/moe/version/android_bundle_low/" + bundleName + ".assetbundle";
			}
						
			curDownloadCaller = Common.call.Download(url,downloadBundleComplete);
			
		}
		else
		{
			// Reaching the end clears isFirstOpen, so finishDecompressAllBundle takes the
			// write-index branch and the chain stops.
			isDownloadBundle=false;
			isFirstOpen=false;
			finishDecompressAllBundle();
		}
	}

	IEnumerator DecompressAllBundle()
	{
		if(view)
		{
			view.ShowDecompress();
			view.showProgress(0);
		}
		
		isDecompressBundle = true;
		// The thread starts only after a three-second wait on the main thread, following the
		// switch to the decompress screen.
		yield return new WaitForSeconds(3);
		decompressAllBundleThread = Loom.StartSingleThread(DecompressAllBundleThreadCoroutine);
	}

	void showProgress(float progress)
	{
		if(view)
			view.showProgress(progress);
	}
	
	void DecompressAllBundleThreadCoroutine()
	{
		int i = 0;
		foreach(string bundleName in updateBundleList)
		{
			// Progress is reported before each file, so with four bundles the view shows 0, 0.25,
			// 0.5 and 0.75, then finishing.
			float percent = (float)i/(float)updateBundleList.Count;
			float progress = float.Parse(percent.ToString("f2"));
			// View and log calls are sent to the main thread because this runs on a worker thread.
			Loom.DispatchToMainThread(()=>{
				Debug.Log(bundleName+":"+progress);
			});
			Loom.DispatchToMainThread(()=>{
				showProgress(progress);
			});
			CLZF2.DecompressFile(versionFolderPath+"/bundle/" + bundleName + ".assetbundle");
			i++;
		}

		Loom.DispatchToMainThread(()=>{
			finishDecompressAllBundle();
		});
					
		
	}
	
	/// <summary>
	/// On first run this leads on to downloading the non-default bundles; otherwise it stores the
	/// new bundle.csv, so the index only changes after every bundle is in place.
	/// </summary>
	void finishDecompressAllBundle()
	{
		if(decompressAllBundleThread!=null && decompressAllBundleThread.IsAlive)
		{
			decompressAllBundleThread.Interrupt();
		}
		if(isFirstOpen)
		{
			checkAndContinueDownloadBundle();
		}
		else
		{
			if(newBundleCSVText!=null)
			{
				File.WriteAllText(bundleCSVPath,newBundleCSVText);
			}
		}
		
		isAllDone = true;
		if(view)
		{
			view.showFinishUpdateBundle();
		}
	}

	void downloadBundleComplete(WWW www)
	{
		// As with configs, the local file name is the last URL segment, here including
		// ".assetbundle".
		string[] names = curDownloadCaller.downloadWWW.url.Split("/"[0]);

		Debug.Log(names[names.Length-1] + "字节：" + www.bytes.Length.ToString());
		using (FileStream fs= new FileStream(versionFolderPath+ "/bundle/" + names[names.Length-1], FileMode.Create))
		{
			fs.Write(www.bytes, 0, www.bytes.Length);
		}
		www.Dispose();
		curDownloadCaller = null;
		// Decompression runs off the main thread, and it is that thread, not this handler, that
		// moves the chain on to the next bundle.
		StartCoroutine(DecompressOneBundle());
	}

	IEnumerator DecompressOneBundle()
	{
		yield return new WaitForSeconds(0.01f);
		decompressOneBundleThread = Loom.StartSingleThread(DecompressOneBundleThreadCoroutine);
	}

	void DecompressOneBundleThreadCoroutine()
	{
		// downloadBundleIndex-1 is the bundle just saved, because updateNextBundle advanced the
		// index before starting the download.
		string bundleName = updateBundleList[downloadBundleIndex-1] as string;
		CLZF2.DecompressFile(versionFolderPath+"/bundle/" + bundleName + ".assetbundle");
		Loom.DispatchToMainThread(()=>{
			updateNextBundle();
		});

	}
	
	//补充资源
	void checkAndContinueDownloadBundle()
	{
		// Rebuilds the queue with the isDefault "0" bundles, which the first run did not copy from
		// the shipped files.
		updateBundleList = new ArrayList();
		foreach(KeyValuePair<string,VersionVO> version in bundleDic)
		{
			if(version.Value.isDefault == "0")
			{
				updateBundleList.Add(version.Key);
			}
		}
		downloadBundleIndex = 0;
		updateNextBundle();
	}
#endregion


	#region "Version suppot"
	void Update () {
		// Progress is only drawn while a view exists and its object is active.
		if (view == null || !view.gameObject.activeSelf)
			return;
		if(curDownloadCaller!=null && isDownloadBundle)
		{
			if (curDownloadCaller.downloadWWW == null)
				return;
			string[] names = curDownloadCaller.downloadWWW.url.Split("/"[0]);
			// Each file gets an equal share: with 4 bundles, the second (index 2) at 40% gives
			// 0.25*0.4 + 0.25*1 = 0.35.
			float progress = 1.0f/updateBundleList.Count * curDownloadCaller.downloadWWW.progress + 1.0f/updateBundleList.Count *(downloadBundleIndex-1);
			view.showProgress(float.Parse(progress.ToString("f2")));
		}
		
		if(curDownloadCaller!=null && isDownloadConfig)
		{
			if (curDownloadCaller.downloadWWW == null)
				return;
			string[] names = curDownloadCaller.downloadWWW.url.Split("/"[0]);
			float progress = 1.0f/updateConfigList.Count * curDownloadCaller.downloadWWW.progress + 1.0f/updateConfigList.Count *(downloadConfigIndex-1);
			view.showProgress(float.Parse(progress.ToString("f2")));
		}
	}

	/// <summary>
	/// Looks for bundles whose suppot column equals name and whose file is missing; with none it
	/// calls getVersionSuppotSucc at once, otherwise it keeps the command for updateNextBundle to
	/// retry.
	/// </summary>
	public void	CheckSuppot(string name,IVersionSuppot suppotCommand)
	{
		isSuppot = true;
		curSuppotCommand = suppotCommand;
		curSuppotName = name;

		ArrayList missList = new ArrayList();
		foreach(KeyValuePair<string,VersionVO> versionO in bundleDic)
		{
			if(versionO.Value.suppot == name && !Common.shot.FileIsExists(versionFolderPath + "/bundle/" + versionO.Key + ".assetbundle"))
			{
				isSuppot = false;
				Debug.Log(name + " no suppot :" + versionO.Key);
				missList.Add(versionO.Key);
			}
		}
		Debug.Log(name+"suppot"+isSuppot);
		
		if(!isSuppot)
		{
			alertIsShow = true;
		}
		else
		{
			alertIsShow=false;
			Common.plugin.StopAlertMsg();
			curSuppotCommand.getVersionSuppotSucc();
		}
	}
	
	#endregion
}

/// <summary>
/// One row of config.csv or bundle.csv; every field is kept as the raw string.
/// </summary>
public class VersionVO
{
	public string name;
	public string version;
	public string isDefault;
	public string suppot;
	
	public VersionVO(){}
	
	/// <summary>
	/// Columns are read by position as name, version, isDefault, suppot; a row with fewer than four
	/// fields throws.
	/// </summary>
	public void Parse(string[] str)
	{
		name = str[0];
		version = str[1];
		isDefault = str[2];
		suppot = str[3];
	}	
}
