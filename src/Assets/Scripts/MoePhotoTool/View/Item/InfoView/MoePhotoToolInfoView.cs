/*
 * Runs the info panel that links face-part toggles and direction pickers to Common.photoToolMain
 * and shows the current photo's position and scale. Each eye, mouth and eyebrow toggle calls
 * setFaceActive with a fixed part name and the new checked state. Each direction picker passes its
 * selected direction to the matching setter. Update rewrites the three text fields every frame
 * from Common.photo.photo, and reset only resets the four direction pickers.
 */
using UnityEngine;

public class MoePhotoToolInfoView : MonoBehaviour
{
    public GameObject xTf;
    public GameObject yTf;
    public GameObject zTf;

    public GameObject eyeRCB;
    public GameObject eyeLCB;
    public GameObject zuiCB;
    public GameObject meimaoCB;


    public GameObject eyeRDirection;
    public GameObject eyeLDirection;
    public GameObject zuiDirection;
    public GameObject meimaoDirection;

    void Awake()
    {

        //创建现场改变的回调

        EventDelegate.Set(eyeRCB.GetComponent<UIToggle>().onChange, OnEyeRCBChange);
        EventDelegate.Set(eyeLCB.GetComponent<UIToggle>().onChange, OnEyeLCBChange);
        EventDelegate.Set(zuiCB.GetComponent<UIToggle>().onChange, OnZuiCBChange);
        EventDelegate.Set(meimaoCB.GetComponent<UIToggle>().onChange, OnMeimaoCBChange);

        EventDelegate.Set(eyeRDirection.GetComponent<MoePhotoToolDirectionCheckBox>().onChange, OnEyeRDirectionChange);
        EventDelegate.Set(eyeLDirection.GetComponent<MoePhotoToolDirectionCheckBox>().onChange, OnEyeLDirectionChange);
        EventDelegate.Set(zuiDirection.GetComponent<MoePhotoToolDirectionCheckBox>().onChange, OnZuiDirectionChange);
        EventDelegate.Set(meimaoDirection.GetComponent<MoePhotoToolDirectionCheckBox>().onChange, OnMeimaoDirectionChange);
        // Runs after the handlers are attached, so the pickers start from their reset state.
        reset();
    }

    void OnZuiDirectionChange()
    {
        Common.photoToolMain.setZuiDirection(zuiDirection.GetComponent<MoePhotoToolDirectionCheckBox>().direction);
    }

    void OnMeimaoDirectionChange()
    {
        Common.photoToolMain.setMeimaoDirection(meimaoDirection.GetComponent<MoePhotoToolDirectionCheckBox>().direction);
    }

    void OnEyeRDirectionChange()
    {
        Common.photoToolMain.setRightEyeDirection(eyeRDirection.GetComponent<MoePhotoToolDirectionCheckBox>().direction);
    }

    void OnEyeLDirectionChange()
    {
        Common.photoToolMain.setLeftEyeDirection(eyeLDirection.GetComponent<MoePhotoToolDirectionCheckBox>().direction);
    }

    void OnEyeRCBChange()
    {
        // UIToggle.current is the toggle that raised this change, here eyeRCB.
        Common.photoToolMain.setFaceActive("yanjing_R", UIToggle.current.value);
    }

    void OnEyeLCBChange()
    {
        Common.photoToolMain.setFaceActive("yanjing_L", UIToggle.current.value);
    }

    void OnZuiCBChange()
    {
        Common.photoToolMain.setFaceActive("zui", UIToggle.current.value);
    }

    void OnMeimaoCBChange()
    {
        Common.photoToolMain.setFaceActive("meimao", UIToggle.current.value);
    }

    void Update()
    {

        // Runs every frame, so any text typed into these fields is replaced on the next frame.
        UIInput xInput = xTf.GetComponent<UIInput>();
        xInput.value = Common.photo.photo.positionVec.x.ToString();

        UIInput yInput = yTf.GetComponent<UIInput>();
        yInput.value = Common.photo.photo.positionVec.y.ToString();

        UIInput zInput = zTf.GetComponent<UIInput>();
        // The z field shows scale, which is assigned directly without the ToString used for x and
        // y.
        zInput.value = Common.photo.photo.scale;
        
    }

    public void setPhotoInfoVO(PhotoInfoVO vo)
    {
        // The record itself is ignored; loading one only resets the direction pickers.
        reset();
    }

    public void reset()
    {
        // The face-part toggles are left as they are.
        this.eyeRDirection.GetComponent<MoePhotoToolDirectionCheckBox>().reset();
        this.eyeLDirection.GetComponent<MoePhotoToolDirectionCheckBox>().reset();
        this.zuiDirection.GetComponent<MoePhotoToolDirectionCheckBox>().reset();
        this.meimaoDirection.GetComponent<MoePhotoToolDirectionCheckBox>().reset();
    }
    
}
