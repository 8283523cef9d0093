/*
 * Item view for one animation entry: sets its label from the entry's description and queues the
 * entry with Common.animation for drawing.
 */
using UnityEngine;

public class AnimationElement : MonoBehaviour {
    
    public GameObject tex;    
    public GameObject label;    
    public AnimationInfoVO animationInfoVO;
    
    public void SetAnimationInfoVO(AnimationInfoVO vo) {
        
        animationInfoVO = vo;
        
        label.GetComponent<UILabel>().text = vo.desc;
        
        Common.animation.drawQueueAdd(animationInfoVO, this.gameObject);
        
    }
    
    /// <summary>
    /// Shows a drawn texture on the tex object's UITexture.
    /// </summary>
    public void drawSucc(Texture2D tex2D) {
        tex.GetComponent<UITexture>().mainTexture = tex2D;
    }
    
}
