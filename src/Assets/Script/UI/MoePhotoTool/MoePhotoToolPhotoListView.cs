/*
 * Builds a selectable list of photo entries from the photo config. Each config entry becomes a
 * texture-element child under the table and loads its snapshot image. Clicking an element makes it
 * the only toggled one and hands its PhotoInfoVO to the main tool. updateList destroys and
 * rebuilds every element, so it is called after the config changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoePhotoToolPhotoListView : MonoBehaviour {
	public GameObject scrollView;
	public GameObject table;
	
	/// <summary>
	/// Holds every created element so a click can untoggle the others and updateList can destroy
	/// them all.
	/// </summary>
	private ArrayList elementGOList;
	
	private GameObject _curElement;
	
	private PhotoInfoVO _curPhotoInfoVO;

	
	private void Awake(){
		elementGOList = new ArrayList();
	}
	
	private void Start () {
		parsePhotoList();
	}
	
	private void parsePhotoList(){

		Dictionary<string, PhotoInfoVO> configPhotoInfo = Common.config.PhotoInfoConfig;
		foreach(KeyValuePair<string, PhotoInfoVO> kvp in configPhotoInfo){

			GameObject prefabGO = Resources.Load("MoePhotoTool/MoePhotoToolTextureElement") as GameObject;
			GameObject photoElementGO = NGUITools.AddChild(table, prefabGO);
			
			UIEventListener.Get(photoElementGO).onClick += OnElementClick;
			photoElementGO.GetComponent<MoePhotoToolTextureElement>().check.SetActive(false);
			MoePhotoToolTextureElement script = photoElementGO.GetComponent<MoePhotoToolTextureElement>();
			// The config key becomes the label; the value rides along as data so a click can
			// recover it without a lookup.
			script.text = kvp.Key;
			script.data = kvp.Value;
			
			// The image path is built from the entry's snap field, so it only shows when
			// /Photo/<snap>.jpg exists under the data path.
			script.setTexture(Application.dataPath + "/Photo/" + kvp.Value.snap + ".jpg");
			
			elementGOList.Add(photoElementGO);
		}
		// Asks the NGUI table to lay out the newly added children on its next update.
		table.GetComponent<UITable>().repositionNow = true;
	}
	
	private void OnElementClick(GameObject element)
	{
		// A click on the already-selected element only re-sets its toggle to true, so clicking it
		// cannot leave nothing selected and the entry is not sent to the main tool again.
		if(_curElement == element)
		{
			_curElement.GetComponent<UIToggle>().Set(true);
			return;
		}
		
		_curElement = element;
		
		foreach(GameObject go in elementGOList){
			if(go != _curElement){
				go.GetComponent<UIToggle>().Set(false);
			}else{
				go.GetComponent<UIToggle>().Set(true);
			}
		}
		
		_curPhotoInfoVO = _curElement.GetComponent<MoePhotoToolTextureElement>().data as PhotoInfoVO;
		Common.photoToolMain.SetPhotoInfoVO(_curPhotoInfoVO);
	}
	
	public void updateList(){
		foreach(GameObject go in elementGOList){
			NGUITools.Destroy(go);
		}
		elementGOList.Clear();
		
		parsePhotoList();
	}
}
