/*
 * Loads assets by bundle and asset name, either from asset bundle files under pathURL or from
 * Resources. Opened bundles are kept in bundleDic so each file is opened once; isEdit skips
 * bundles entirely, and isTry falls back to Resources when a bundle lacks the asset.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class AssetManager : MonoBehaviour {
	public bool isEdit = false; 
	public bool isTry = false;
	
	public static string pathURL;
	
	
	public Dictionary<string,AssetBundle> bundleDic;
	// Use this for initialization
	void Awake () {
		// In the macOS editor bundles are read from the project's data folder; elsewhere from the
		// temporary cache.
		if(Application.platform == RuntimePlatform.OSXEditor){	
			pathURL = Application.dataPath + "/version/bundle/";	
		}else{
			pathURL = Application.temporaryCachePath + "/version/bundle/";
		}
		bundleDic = new Dictionary<string, AssetBundle>();
		
	}
	void Start () {
	}
	
	public object Load<T>(string bundleName,string assetName,string resourcesMidPath,bool clearAsset=true){
		if(clearAsset){
			Resources.UnloadUnusedAssets();	
		}
		
		object obj = null;
		if(isEdit == false){
			AssetBundle bundle = null;
			// A missing file leaves the name uncached, so a later call checks the disk again.
			if(!bundleDic.ContainsKey(bundleName)){
				//只有当路径存在才开启新的bundle
				if(File.Exists(pathURL+bundleName+".assetbundle")){
					bundle = AssetBundle.CreateFromFile(pathURL+bundleName+".assetbundle");
					bundleDic[bundleName] = bundle;
				}
			}else{
				bundle = bundleDic[bundleName];
			}
			
			if(bundle != null && bundle.Contains(assetName)){
				obj = bundle.Load(assetName,typeof(T));
			}
			if(obj == null && isTry ){
				obj = Resources.Load(bundleName+"/"+resourcesMidPath+"/"+assetName,typeof(T));	
			}
		}else{
			obj = Resources.Load(bundleName+"/"+resourcesMidPath+"/"+assetName,typeof(T));
		}
		
		if(obj == null) {Debug.Log("asset miss: "+bundleName+"/"+assetName+"("+typeof(T).ToString()+")");}
		return obj;		
	}	
}
