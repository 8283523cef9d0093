/*
 * Drives the photo editing tool. Awake fills the shared Common services from components on the
 * same object, and the API methods relay UI actions to the photo renderer, choosing the avatar 1
 * or avatar 2 setter by the avatar option panel's CurAvatar. SetPhotoInfoVO pushes a chosen config
 * entry to every panel and the renderer, and newPhoto clears them all for a fresh id. save and del
 * rewrite the whole photo config CSV from the in-memory dictionary through SaveFile, which then
 * reloads the config and rebuilds the photo list, so the list follows the file just written.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoePhotoToolMain : MonoBehaviour {
	public GameObject actionListPanel;
	public GameObject itemListPanel;
	public GameObject bgListPanel;
	public GameObject infoPanel;
	public GameObject filePanel;
	public GameObject photoListPanel;
	public GameObject expressionPanel;
	public GameObject avatarOptionPanel;
	
	/// <summary>
	/// Config must be initialised here because other scripts, such as the photo list's Start, read
	/// Common.config.PhotoInfoConfig, and Unity runs Awake before any Start in the scene.
	/// </summary>
	private void Awake(){
		Common.asset = GetComponent<AssetManager>();
		Common.config = GetComponent<ConfigManager>();
		Common.config.InitConfig();
		Common.photo = GetComponent<PhotoManager>();
		Common.photo.InitPhotoFactory(true);
		Common.photoToolMain = GetComponent<MoePhotoToolMain>();
		
	}
	
	/// <summary>
	/// Applies the default skin only after every Awake has set up the config and the photo factory.
	/// </summary>
	private void Start () {
		Common.photo.photo.SetAvatarSkinInfo(Common.config.defaultSkinInfoVO);
	}
	
	#region API
	/// <summary>
	/// CurAvatar is compared with the string "1"; any other value, including empty, sends the
	/// change to the second avatar. Every setter below uses the same test.
	/// </summary>
	public void setAnimationClip(string actionStr){
		if(avatarOptionPanel.GetComponent<MoePhotoToolAvatarOptionView>().CurAvatar == "1"){
			Common.photo.photo.action = actionStr;
		}else{
			Common.photo.photo.action2 = actionStr;
		}
	}
	
	public void setZuiDirection(string direction){
		if(avatarOptionPanel.GetComponent<MoePhotoToolAvatarOptionView>().CurAvatar == "1"){
			Common.photo.photo.setAvatarZuiDirection(direction);
		}else{
			Common.photo.photo.setAvatar2ZuiDirection(direction);
		}
	}
	
	public void setMeimaoDirection(string direction){
		if(avatarOptionPanel.GetComponent<MoePhotoToolAvatarOptionView>().CurAvatar == "1"){
			Common.photo.photo.setAvatarMeimaoDirection(direction);
		}else{
			Common.photo.photo.setAvatar2MeimaoDirection(direction);
		}
	}
	
	public void setRightEyeDirection(string direction){
		if(avatarOptionPanel.GetComponent<MoePhotoToolAvatarOptionView>().CurAvatar == "1"){
			Common.photo.photo.setAvatarRightEyeDirection(direction);
		}else{
			Common.photo.photo.setAvatar2RightEyeDirection(direction);
		}
	}
	
	public void setLeftEyeDirection(string direction){
		if(avatarOptionPanel.GetComponent<MoePhotoToolAvatarOptionView>().CurAvatar == "1"){
			Common.photo.photo.setAvatarLeftEyeDirection(direction);
		}else{
			Common.photo.photo.setAvatar2LeftEyeDirection(direction);
		}
	}
	
	public void setFaceActive(string part, bool active){
		if(avatarOptionPanel.GetComponent<MoePhotoToolAvatarOptionView>().CurAvatar == "1"){
			Common.photo.photo.setAvatarFaceActive(part, active);
		}else{
			Common.photo.photo.setAvatar2FaceActive(part, active);
		}
	}
	
	/// <summary>
	/// Called without an argument, this and the other expression setters pass an empty string
	/// straight through to the renderer.
	/// </summary>
	public void setRightEyeExpression(string expression = ""){
		if(avatarOptionPanel.GetComponent<MoePhotoToolAvatarOptionView>().CurAvatar == "1"){
			Common.photo.photo.setAvatarRightEyeExpression(expression);
		}else{
			Common.photo.photo.setAvatar2RightEyeExpression(expression);
		}
	}
	
	public void setLeftEyeExpression(string expression = ""){
		if(avatarOptionPanel.GetComponent<MoePhotoToolAvatarOptionView>().CurAvatar == "1"){
			Common.photo.photo.setAvatarLeftEyeExpression(expression);
		}else{
			Common.photo.photo.setAvatar2LeftEyeExpression(expression);
		}
	}
	
	public void setZuiExpression(string expression = ""){
		if(avatarOptionPanel.GetComponent<MoePhotoToolAvatarOptionView>().CurAvatar == "1"){
			Common.photo.photo.setAvatarZuiExpression(expression);
		}else{
			Common.photo.photo.setAvatar2ZuiExpression(expression);
		}
	}
	
	public void setMeimaoExpression(string expression = ""){
		if(avatarOptionPanel.GetComponent<MoePhotoToolAvatarOptionView>().CurAvatar == "1"){
			Common.photo.photo.setAvatarMeimaoExpression(expression);
		}else{
			Common.photo.photo.setAvatar2MeimaoExpression(expression);
		}
	}
	
	public void setMianjuExpression(string expression = ""){
		if(avatarOptionPanel.GetComponent<MoePhotoToolAvatarOptionView>().CurAvatar == "1"){
			Common.photo.photo.setAvatarMianjuExpression(expression);
		}else{
			Common.photo.photo.setAvatar2MianjuExpression(expression);
		}
	}
	
	public void setShentiExpression(string expression = ""){
		if(avatarOptionPanel.GetComponent<MoePhotoToolAvatarOptionView>().CurAvatar == "1"){
			Common.photo.photo.setAvatarShentiExpression(expression);
		}else{
			Common.photo.photo.setAvatar2ShentiExpression(expression);
		}
	}
	
	/// <summary>
	/// Called by the photo list when an element is selected; hands the same entry to each of the
	/// seven editing panels and then to the renderer.
	/// </summary>
	public void SetPhotoInfoVO(PhotoInfoVO vo){
		actionListPanel.GetComponent<MoePhotoToolActionListView>().setPhotoInfoVO(vo);
		itemListPanel.GetComponent<MoePhotoToolItemListView>().setPhotoInfoVO(vo);
		bgListPanel.GetComponent<MoePhotoToolBgListView>().setPhotoInfoVO(vo);
		filePanel.GetComponent<MoePhotoToolFileView>().setPhotoInfoVO(vo);
		infoPanel.GetComponent<MoePhotoToolInfoView>().setPhotoInfoVO(vo);
		expressionPanel.GetComponent<MoePhotoToolExpressionView>().setPhotoInfoVO(vo);
		avatarOptionPanel.GetComponent<MoePhotoToolAvatarOptionView>().setPhotoInfoVO(vo);
		
		Common.photo.photo.setPhotoInfoVO(vo);
	}
	
	/// <summary>
	/// The new id is one more than the largest numeric key. For example, keys "3", "10" and "7"
	/// give maxNum 10 and id "11"; an empty config gives "1". Every key must parse as an integer,
	/// or int.Parse throws before anything is reset.
	/// </summary>
	public void newPhoto(){
		int maxNum = 0;
		Dictionary<string, PhotoInfoVO> configPhotoInfo = Common.config.PhotoInfoConfig;
		foreach(KeyValuePair<string, PhotoInfoVO> kvp in configPhotoInfo){
			int num = int.Parse(kvp.Key);
			if(num > maxNum){
				maxNum = num;
			}
		}
		
		
		Common.photo.photo.reset();
		filePanel.GetComponent<MoePhotoToolFileView>().id = (maxNum + 1).ToString();
		filePanel.GetComponent<MoePhotoToolFileView>().setState("新建（未保存）");
		infoPanel.GetComponent<MoePhotoToolInfoView>().reset();
		actionListPanel.GetComponent<MoePhotoToolActionListView>().reset();
		itemListPanel.GetComponent<MoePhotoToolItemListView>().reset();
		bgListPanel.GetComponent<MoePhotoToolBgListView>().reset();
		filePanel.GetComponent<MoePhotoToolFileView>().reset();
		expressionPanel.GetComponent<MoePhotoToolExpressionView>().reset();
		avatarOptionPanel.GetComponent<MoePhotoToolAvatarOptionView>().reset();
		photoListPanel.GetComponent<MoePhotoToolPhotoListView>().updateList();
		
	}

	/// <summary>
	/// Removes the entry whose id the file panel shows and rewrites the CSV from what remains. If
	/// that id is not in the config, nothing is removed or written.
	/// </summary>
	public void del(){
		string id = filePanel.GetComponent<MoePhotoToolFileView>().id;
		Dictionary<string, PhotoInfoVO> configPhotoInfo = Common.config.PhotoInfoConfig;
		if(configPhotoInfo.ContainsKey(id)){
			configPhotoInfo.Remove(id);
			// Each row has nineteen comma-separated columns ending in a carriage return. The
			// header and the per-row appends must list the fields in the same order, or the
			// columns will not line up with their names.
			string str = "id,action,item,bg,position,scale,type,snap,bglist,faceactive,expression,direction,show2,action2,faceactive2,expression2,direction2,desc,objectionable\r";
			
			foreach(KeyValuePair<string, PhotoInfoVO> kvp in configPhotoInfo){
				PhotoInfoVO vo = kvp.Value;
				str += vo.id + ",";
				str += vo.action + ",";
				str += vo.item + ",";
				str += vo.bg + ",";
				str += vo.position + ",";
				str += vo.scale + ",";
				str += vo.type + ",";
				str += vo.snap + ",";
				str += vo.bglist + ",";
				str += vo.faceactive + ",";
				str += vo.expression + ",";
				str += vo.direction + ",";
				str += vo.show2 + ",";
				str += vo.action2 + ",";
				str += vo.faceactive2 + ",";
				str += vo.expression2 + ",";
				str += vo.direction2 + ",";
				str += vo.desc + ",";
				str += vo.objectionable + "\r";
			}
			
			SaveFile(Application.dataPath + "/version/config/photoInfo.csv", str);
		}
	}
	
	/// <summary>
	/// Saving continues in drawPhotoTextureSucc, which drawPhotoTexture receives as its callback
	/// along with the rendered texture.
	/// </summary>
	public void save(){
		Common.photo.photo.drawPhotoTexture(drawPhotoTextureSucc);
	}
	
	/// <summary>
	/// Builds the entry from the renderer and the panels. It stops at the first required field that
	/// is empty (action, item, bg, type, then bglist), shows a status message, and writes neither
	/// image nor CSV. Position, scale and the face and second-avatar fields are copied without
	/// checks.
	/// </summary>
	private void drawPhotoTextureSucc(Texture2D tex){
		PhotoInfoVO vo = new PhotoInfoVO();
		
		vo.id = filePanel.GetComponent<MoePhotoToolFileView>().id;
		vo.action = Common.photo.photo.action;
		if(vo.action == string.Empty){
			filePanel.GetComponent<MoePhotoToolFileView>().setState("未选择动作库（未保存）");
			return;
		}
		vo.item = Common.photo.photo.item;
		if(vo.item == string.Empty){
			filePanel.GetComponent<MoePhotoToolFileView>().setState("未选择物品（未保存）");
			return;
		}
		vo.bg = Common.photo.photo.bg;
		if(vo.bg == string.Empty){
			filePanel.GetComponent<MoePhotoToolFileView>().setState("未选择背景（未保存）");
			return;
		}
		vo.position = Common.photo.photo.position;
		vo.scale = Common.photo.photo.scale;
		vo.type = filePanel.GetComponent<MoePhotoToolFileView>().type;
		if(vo.type == string.Empty){
			filePanel.GetComponent<MoePhotoToolFileView>().setState("未选择分类（未保存）");
			return;
		}
		// The snapshot name equals the id, which is how the photo list finds the image at
		// /Photo/<snap>.jpg.
		vo.snap = vo.id;
		vo.bglist = bgListPanel.GetComponent<MoePhotoToolBgListView>().bglist;
		if(vo.bglist == string.Empty){
			filePanel.GetComponent<MoePhotoToolFileView>().setState("未选择背景列表（未保存）");
			return;
		}
		vo.faceactive = Common.photo.photo.faceactive;
		vo.expression = Common.photo.photo.expression;
		vo.direction = Common.photo.photo.direction;
		vo.show2 = Common.photo.photo.show2;
		vo.action2 = Common.photo.photo.action2;
		vo.faceactive2 = Common.photo.photo.faceactive2;
		vo.expression2 = Common.photo.photo.expression2;
		vo.direction2 = Common.photo.photo.direction2;
		
		//CSV里逗号分列, 回车分行: 描述中的逗号换成全角, 换行换成空格
		vo.desc = filePanel.GetComponent<MoePhotoToolFileView>().desc.Replace(",", "，").Replace("\r", " ").Replace("\n", " ");
		vo.objectionable = filePanel.GetComponent<MoePhotoToolFileView>().objectionable;
		
		// The image is written before the CSV so that the list rebuilt after SaveFile can already
		// load the new snapshot.
		byte[] val = tex.EncodeToPNG();
        System.IO.File.WriteAllBytes(Application.dataPath + "/Photo/" + vo.id + ".jpg",val);
		
		string str = "id,action,item,bg,position,scale,type,snap,bglist,faceactive,expression,direction,show2,action2,faceactive2,expression2,direction2,desc,objectionable\r";
		Dictionary<string, PhotoInfoVO> configPhotoInfo = Common.config.PhotoInfoConfig;
		bool flag = false;
		// Rewrites every config row and swaps in the new entry for the row whose id matches, so an
		// edited photo keeps its position. flag records whether any row matched.
		foreach(KeyValuePair<string, PhotoInfoVO> kvp in configPhotoInfo){
			PhotoInfoVO newvo = kvp.Value;
			if(newvo.id == vo.id){
				newvo = vo;
				flag = true;
			}
			str += newvo.id + ",";
			str += newvo.action + ",";
			str += newvo.item + ",";
			str += newvo.bg + ",";
			str += newvo.position + ",";
			str += newvo.scale + ",";
			str += newvo.type + ",";
			str += newvo.snap + ",";
			str += newvo.bglist + ",";
			str += newvo.faceactive + ",";
			str += newvo.expression + ",";
			str += newvo.direction + ",";
			str += newvo.show2 + ",";
			str += newvo.action2 + ",";
			str += newvo.faceactive2 + ",";
			str += newvo.expression2 + ",";
			str += newvo.direction2 + ",";
			str += newvo.desc + ",";
			str += newvo.objectionable + "\r";
		}
		// With no match the entry goes last, as for a photo from newPhoto with id max+1.
		if(!flag){
			str += vo.id + ",";
			str += vo.action + ",";
			str += vo.item + ",";
			str += vo.bg + ",";
			str += vo.position + ",";
			str += vo.scale + ",";
			str += vo.type + ",";
			str += vo.snap + ",";
			str += vo.bglist + ",";
			str += vo.faceactive + ",";
			str += vo.expression + ",";
			str += vo.direction + ",";
			str += vo.show2 + ",";
			str += vo.action2 + ",";
			str += vo.faceactive2 + ",";
			str += vo.expression2 + ",";
			str += vo.direction2 + ",";
			str += vo.desc + ",";
			str += vo.objectionable + "\r";
		}
		
		SaveFile(Application.dataPath + "/version/config/photoInfo.csv", str);
	}
	
	
	/// <summary>
	/// CreateText replaces any existing content, so info must hold the entire file. WriteLine adds
	/// a line ending after the last row's carriage return.
	/// </summary>
	private void SaveFile(string path,string info) {  
        System.IO.StreamWriter s;
        
        System.IO.FileInfo t = new System.IO.FileInfo(path);  
        if (!t.Exists){
            s= t.CreateText();  
        }else{
            s = t.CreateText();  
        }  
        s.WriteLine(info);
        s.Close();  
        s.Dispose();  
		// The config is re-read only after the writer is closed, so the reload sees the new
		// content.
		updateConfig();
    }  
	
	#endregion
	
	/// <summary>
	/// The config must be reloaded before the list is rebuilt, because updateList reads
	/// PhotoInfoConfig to create its elements.
	/// </summary>
	private void updateConfig(){
		Common.config.updatePhotoInfoConfig();
		photoListPanel.GetComponent<MoePhotoToolPhotoListView>().updateList();
	}
}
