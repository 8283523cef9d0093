/*
 * Each frame, copies the factory's current position x and y and its scale into three text fields
 * so they track the displayed animation.
 */
using UnityEngine;

public class AnimationToolPositionPanel : MonoBehaviour
{
    public GameObject XTf;
    public GameObject YTf;
    public GameObject STf;

    private void Update()
    {
        XTf.GetComponent<UIInput>().value = Common.animationToolMain.animation.positionVec.x.ToString();
        YTf.GetComponent<UIInput>().value = Common.animationToolMain.animation.positionVec.y.ToString();
        STf.GetComponent<UIInput>().value = Common.animationToolMain.animation.scale;

    }

}
