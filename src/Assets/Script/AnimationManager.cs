/*
 * Draws animation frames through an AnimationFactory child object, caches them on disk in one
 * folder per animation, skin and version, and turns saved frames into a GIF. Cover images use a
 * pair of lists drained from the end, and each callback starts the next draw. Full animations go
 * through the cur* fields: drawAnimationOrCache either loads cached PNG frames or asks the factory
 * to draw and save them. An optional auto-cache queue walks a dictionary of animations with no
 * share view, and advances one second after each CreateGifSucc call. InitAnimationFactory must run
 * first, since it creates the factory and both lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class AnimationManager : MonoBehaviour {
	public AnimationFactory animation;
	private GameObject _animationFactory;
	/// <summary>
	/// Runs in step with animationElementList: entry i of one belongs with entry i of the other,
	/// and both are used from the end, so the pair added last is drawn first.
	/// </summary>
	private List<AnimationInfoVO> animationInfoList;
	private List<GameObject> animationElementList;

	private AnimationShareView curShareView;       
	private AnimationInfoVO curAnimationInfoVO;    
	private SkinInfoVO curSkinInfoVO;              
	private ArrayList curTexArray;                 
	private string curFolder;                      
	
	private bool isCacheQueueRunning;              
	private ArrayList cacheQueueAnimationInfoVOArray; 
	private int cacheIndex;                           
	
	public void InitAnimationFactory(){
		if(_animationFactory != null){
			RemoveAnimationFactory();
		}
		GameObject go = Resources.Load<GameObject>("AnimationFactory/AnimationFactory");
		
		_animationFactory = NGUITools.AddChild(gameObject,go);
		_animationFactory.transform.localPosition = new Vector3( -100.0f,0.0f,0.0f);
		animation = _animationFactory.GetComponent<AnimationFactory>();
		
		// Creating new lists drops any cover images still queued from before.
		animationInfoList = new List<AnimationInfoVO>();
		animationElementList = new List<GameObject>();
		
	}
	
	
	public void RemoveAnimationFactory(){
		GameObject.Destroy(_animationFactory);
		_animationFactory = null;
		animation = null;
		// Clearing the flag stops a pending ICacheAnimationNext from starting another draw.
		isCacheQueueRunning = false;
	}
	
	public void drawQueueAdd(AnimationInfoVO animationInfoVO,GameObject animationElement){
		animationInfoList.Add(animationInfoVO);
		animationElementList.Add(animationElement);
	}
	
	public void startQueue(){
		if(animationInfoList.Count > 0){
			drawNext();
		}
	}
	
	private void drawNext(){
		// Takes the last entry, so after adding A, B and C the draw order is C, B, A.
		AnimationInfoVO animationInfoVO = animationInfoList[animationInfoList.Count -1];
		animation.setAnimationInfoVO(animationInfoVO);
		animation.drawCoverImage(new AnimationFactory.drawCoverImageSucc(drawSucc));
	}
	
	public void drawSucc(Texture2D tex){
		GameObject animationElement = animationElementList[animationElementList.Count -1];
		animationElement.GetComponent<AnimationElement>().drawSucc(tex);
		
		
		// Both entries are removed only after the element is updated, which keeps the lists
		// aligned. The next draw starts only from this callback, so one cover is in flight at a
		// time.
		animationElementList.RemoveAt(animationElementList.Count -1);
		animationInfoList.RemoveAt(animationInfoList.Count -1);
		
		if(animationInfoList.Count >=1){
			drawNext();
		}
		
	}
	
	public void drawAnimationTextureAndSave(){
		animation.setAnimationInfoVO(curAnimationInfoVO);
		animation.drawAnimation();
	}
		
	public void drawAnimationSucc(ArrayList texArray,bool isFromCache=false){
		curTexArray = texArray;
		if(curShareView!=null){
			curShareView.drawTexArraySucc(curAnimationInfoVO, curTexArray);
		}

		// Cached frames are already on disk, so they are not written again.
		if(!isFromCache){
			Common.shot.SavePhotoArray(curTexArray,curFolder, new ShotManager.SavePhotoArraySucc(saveTextureArraySucc));	
		}
		

	}
	
	public void saveTextureArraySucc(String path){
		
		Debug.Log("SaveTextureArraySucc->path:"+path);
		// The frame delay spreads the factory's total time over step+1 frames. For example,
		// totalTime "2" and step "9" give 10 frames at 0.2 each.
		float delay = float.Parse(Common.animation.animation.totalTime)/(int.Parse(curAnimationInfoVO.step)+1);
		Common.plugin.SaveGifByPathAndCountAndDelay(path,curTexArray.Count,delay);
	}
	
	public void drawAnimationOrCache(AnimationInfoVO animationInfoVO, AnimationShareView shareView,SkinInfoVO skinInfoVO){
		curAnimationInfoVO = animationInfoVO;
		curShareView = shareView;
		curSkinInfoVO = skinInfoVO;
		// The folder key joins animation id, skin id and skin version, for example "3_7_2", so a
		// new skin version does not match the old cache.
		curFolder = curAnimationInfoVO.id+"_"+curSkinInfoVO.id+"_"+curSkinInfoVO.version;
		
		bool isCache = false;
		if(Common.shot.DirectoryIsExists(Common.shot.shotPath+"/"+curFolder)){
			
			animation.setAnimationInfoVO(curAnimationInfoVO);
			
			Debug.Log("texArray:("+curFolder+")存在缓存");
			// The coroutine finishes on later frames, so when animated.gif exists, CreateGifSucc
			// below runs before the cached textures reach the share view.
			StartCoroutine(IGetTexArrayCache());  
			
			isCache = true;
			
			if(Common.shot.FileIsExists(Common.shot.shotPath+"/"+curFolder+"/animated.gif")){
				CreateGifSucc(Common.shot.shotPath+"/"+curFolder+"/animated.gif");
			}
			
			
		}
		if(!isCache){
			drawAnimationTextureAndSave();
		}
		
	}
	
	
	private IEnumerator IGetTexArrayCache(){
		curTexArray = new ArrayList();
		// Reads frames 0.png through step.png. A frame that fails to load is skipped, so the array
		// can be shorter than step+1.
		for(int i=0;i<int.Parse(curAnimationInfoVO.step)+1;i++){
			string url = "file://"+Common.shot.shotPath+"/"+curFolder+"/"+i+".png";
			WWW www = new WWW(url);
			yield return www;
			if(www.isDone && www.error == null){
				curTexArray.Add(www.texture);
			}
		}
		drawAnimationSucc(curTexArray,true);
		//缓存帧读完后再存Gif
		if(!Common.shot.FileIsExists(Common.shot.shotPath+"/"+curFolder+"/animated.gif")){
			// The path ends in "/", and the frame count passed on is curTexArray's count, which
			// includes only frames that loaded.
			saveTextureArraySucc(Common.shot.shotPath+"/"+curFolder+"/");
		}
	}
	
	public void CreateGifSucc(string path){
		if(curShareView!=null){
			curShareView.createGifSucc(path);
		}
		
		
		// Only auto-cache mode moves on from here; a manual draw goes no further.
		if(isCacheQueueRunning){
			Debug.Log("完成Gif缓存:"+path);
			StartCoroutine(ICacheAnimationNext());
		}

	}

	public void StartAutoCacheQueue(Dictionary<string, AnimationInfoVO> dic, SkinInfoVO skinInfoVO){
		// Items are taken in the dictionary's enumeration order.
		cacheQueueAnimationInfoVOArray = new ArrayList();
		foreach(KeyValuePair<string, AnimationInfoVO> kvp in dic){
			AnimationInfoVO vo = kvp.Value;
			cacheQueueAnimationInfoVOArray.Add(vo);
			
		}		
        isCacheQueueRunning = true;
		cacheIndex = 0;
		// This replaces the skin that drawAnimationOrCache uses for every queued item.
		curSkinInfoVO =skinInfoVO;
		
		cacheAnimationNext();
	}
	
	private IEnumerator ICacheAnimationNext(){
		yield return new WaitForSeconds(1f);
		cacheAnimationNext();
	}
	
	public void StopAutoCacheQueue(){
		isCacheQueueRunning = false;
	}
	
	private void cacheAnimationNext(){
		// The index goes up after the draw starts. Once it reaches the count, or the flag is
		// cleared, the queue stops without notice.
		if(cacheIndex < cacheQueueAnimationInfoVOArray.Count && isCacheQueueRunning == true){
			drawAnimationOrCache(cacheQueueAnimationInfoVOArray[cacheIndex] as AnimationInfoVO, null,curSkinInfoVO);
			cacheIndex ++;
		}
		
	}



}
