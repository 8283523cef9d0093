/*
 * Shows an animation in the share panel and sends it to WeChat or QQ. SetAnimationInfoVO starts
 * loading and sets the text. ShowAnimation asks Common.animation to draw or reuse frames, which
 * arrive in drawTexArraySucc and play in a loop. createGifSucc records the gif and thumbnail paths
 * the share buttons send, and hides apiMask once the gif matches this animation.
 */
using UnityEngine;
using System.Collections;
using System;
using strange.extensions.mediation.impl;

public class AnimationShareView : EventView {

    public GameObject BackBtn;
    public GameObject WXBtn;
    public GameObject PYQBtn;
    public GameObject QQBtn;
    public GameObject WeiboBtn;
    public GameObject label;
    public GameObject texture;
    public GameObject apiMask;

    private AnimationInfoVO animationInfoVO;
    private ArrayList texArray;
    private bool canPlayAnimation;
    private float stepTime;
    private int texIndex;

    private string gifFilePath;
    private string thumbFilePath;
	// Use this for initialization
	public void Init () {
        UIEventListener.Get(this.BackBtn).onClick += this.OnBackBtn;
        UIEventListener.Get(this.WXBtn).onClick += this.OnWXBtn;
        UIEventListener.Get(this.QQBtn).onClick += this.OnQQBtn;

        this.WeiboBtn.SetActive(false);
	}

    private void OnWeiboBtn(GameObject go){
        
    }

    private void OnQQBtn(GameObject go){
        Common.plugin.ShareEmoticonToQQ(this.gifFilePath,this.thumbFilePath);
    }

    private void OnWXBtn(GameObject go){
        Common.plugin.ShareAnimationToWX(this.gifFilePath,this.thumbFilePath);
    }

    private void OnBackBtn(GameObject go){
        // Clears the plugin's reference before hiding, so it no longer points at this closing
        // view.
        Common.plugin.animationShareView = null;
        Common.ui.hide("UI/AnimationShare/AnimationSharePanel",true,"CENTER_TO_RIGHT");
    }
 
    public void SetAnimationInfoVO(AnimationInfoVO vo){
        Common.plugin.ShowLoading();
        this.animationInfoVO = vo;

        this.label.GetComponent<UILabel>().text = vo.desc;
    }

    public void ShowAnimation(SkinInfoVO skinInfoVO){
        Common.animation.drawAnimationOrCache(this.animationInfoVO,this,skinInfoVO);
    }

    public void drawTexArraySucc(AnimationInfoVO _animationInfoVO,ArrayList _texArray){
        // Frames drawn for any other AnimationInfoVO instance are ignored, and loading keeps
        // running.
        if(_animationInfoVO != this.animationInfoVO){
            return;
        }
        Common.plugin.StopLoading();
        this.texArray = _texArray;
        this.canPlayAnimation = true;
        this.stepTime = .1f;


        this.StartCoroutine(this.PlayNextAnimation());
    }

    /// <summary>
    /// Shows one frame every stepTime (0.1 s) and wraps the index, so three frames play 0, 1, 2, 0
    /// without end.
    /// </summary>
    IEnumerator PlayNextAnimation(){
        Texture2D tex = this.texArray[texIndex] as Texture2D;
        this.texture.GetComponent<UITexture>().mainTexture = tex;
        this.texIndex++;

        if(this.texIndex == this.texArray.Count){
            this.texIndex = 0;
        }

        yield return new WaitForSeconds(this.stepTime);
        this.StartCoroutine(this.PlayNextAnimation());
    }

    public void createGifSucc(string path){
        this.gifFilePath = path;
        // For a path ending in 12_abc/anim.gif, imageDir is 12_abc, the thumbnail is
        // shotPath/12_abc/0.png, and 12 is compared with the animation id.
        string[] split = path.Split("/"[0]);
        string imageDir = split[split.Length - 2];
        this.thumbFilePath = Common.shot.shotPath + "/" + imageDir + "/0.png";
        string[] split2 = imageDir.Split("_"[0]);
        string animationNumStr = split2[0];

        if(animationNumStr == this.animationInfoVO.id){
            NGUITools.SetActive(this.apiMask,false);
        }
    }
}
