/*
 * Loads UI panel prefabs from Resources by path and caches their instances in a static dictionary,
 * alongside a static navigation stack of panel names. navigationPush slides in the new panel and
 * hides the previous one, navigationBack destroys the top panel and reshows the one below, and
 * clearAll destroys every cached panel and empties both collections. Because both collections are
 * static, every UIManager instance shares them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Slide directions: hide sends CENTER_TO_LEFT to x -640 and any other value to x 640, while
    /// show only checks that the value is non-empty.
    /// </summary>
    public const string LEFT_TO_CENTER = "LEFT_TO_CENTER";
    public const string CENTER_TO_LEFT = "CENTER_TO_LEFT";
    public const string RIGHT_TO_CENTER = "RIGHT_TO_CENTER";
    public const string CENTER_TO_RIGHT = "CENTER_TO_RIGHT";

    /// <summary>
    /// Resources paths, also used as keys in panelDic and navigationList.
    /// </summary>
    public const string LOGIN_PANEL = "UI/Login/LoginPanel";
    public const string LOGIN_PHONE_PANEL = "UI/Login/PhoneLoginPanel";
    public const string REG_PHONE_PANEL = "UI/Login/PhoneRegPanel";
    public const string MAIN_PANEL = "UI/Main/MainPanel";
    public const string PINCH_PANEL = "UI/Pinch/PinchPanel";
    public const string FACE_DETECTOR_PANEL = "UI/FaceDetector/FaceDetectorPanel";
    public const string MOE_PHOTO_PANEL = "UI/MoePhoto/MoePhotoPanel";
    public const string FRIEND_PANEL = "UI/Friend/FriendListPanel";
    public const string FRIEND_ADD_PANEL = "UI/Friend/FriendAddPanel";
    public const string SAVE_SHARE_PANEL = "UI/SaveShare/SaveSharePanel";
    public const string SET_MAIN_PANEL = "UI/Setup/SetMainPanel";
    public const string SET_ABOUTUS_PANEL = "UI/Setup/SetAboutUsPanel";
    public const string SET_MODIFY_NAME_PANEL = "UI/Setup/SetModifyNamePanel";
    public const string BIND_PHONE_PANEL = "UI/Setup/SetPhonePanel";
    public const string PHOTO_EDIT_PANEL = "UI/PhotoEdit/PhotoEditPanel";
    public const string ANIMATION_PANEL = "UI/Animation/AnimationPanel";
    public const string ANIMATION_SHARE_PANEL = "UI/AnimationShare/AnimationSharePanel";
    public const string AR_PANEL = "UI/AR/ARPanel";
    public const string AVATAR_CHOICE_PANEL = "UI/AvatarChoice/AvatarChoicePanel";
    public const string VERSION_PANEL = "UI/Version/VersionPanel";
    public const string SKIN_LIBRARY_PANEL = "UI/SkinLibrary/SkinLibraryPanel";
    public const string SKIN_CHARACTER_PANEL = "UI/Character/CharacterPanel";
    public const string EXTRA_AR_PANEL = "UI/ExtraAR/ExtraARPanel";
    
    /// <summary>
    /// Navigation stack whose last entry is the visible panel.
    /// </summary>
    private static List<string> navigationList = new List<string>();
    private static Dictionary<string,GameObject> panelDic = new Dictionary<string,GameObject>();

    public int newBie = 0;
    public int newBieHasFace = 0;
    public GameObject uiLayer;
    public Camera camera;
    public UITexture RT;
    
    /*
     * 先呈现
     */
    public GameObject navigationPush(string name)
    {
        GameObject go;
        // The first panel appears without animation because there is nothing to hide.
        if (navigationList.Count == 0)
        {
            go = show(name, string.Empty);   
        }
        else
        {
            // Outside Android, the camera's BlurEffect is switched on for 0.4 seconds during the
            // transition.
            if (Application.platform != RuntimePlatform.Android)
            {
                StartCoroutine(IMaskUI());
            }
            
            go = show(name, RIGHT_TO_CENTER);
            // The previous panel is kept in the cache; it slides left and is deactivated when the
            // tween finishes.
            hide(navigationList[navigationList.Count - 1], false, CENTER_TO_LEFT);
        }
        
        navigationList.Add(name);
        return go;            
    }
    IEnumerator IMaskUI()
    {
        camera.GetComponent<BlurEffect>().enabled = true;
        yield return new WaitForSeconds(0.4f);
        camera.GetComponent<BlurEffect>().enabled = false;

    }
    /*
     * 先呈现
     */
    public void navigationBack()
    {
        // Needs at least two entries. With [Main, Character], Character slides right and is
        // destroyed, and Main slides back in from the left.
        hide(navigationList[navigationList.Count-1],true,CENTER_TO_RIGHT);        
        navigationList.RemoveAt(navigationList.Count - 1);
        
        show(navigationList[navigationList.Count - 1],LEFT_TO_CENTER);
        
    }
    /*
     * 清空
     */
    public void clearAll()
    {
        // The dictionary is only cleared after the loop, because removing entries while
        // enumerating it would throw.
        foreach (KeyValuePair<string,GameObject> kv in panelDic)
        {
            Destroy(panelDic[kv.Key]);
        }
        
        navigationList.Clear();        
        panelDic.Clear();        
        
    }
    
	public GameObject show(string name,string animate = "")
    {
        GameObject go;
        // A cached instance is reactivated; otherwise the prefab is instantiated under uiLayer and
        // cached under its path.
        if (panelDic.ContainsKey(name))
        {
            go = panelDic[name];   
            NGUITools.SetActive(go, true);   
        }
        else
        {
            GameObject uiRes = Resources.Load(name) as GameObject;
            go = NGUITools.AddChild(uiLayer, uiRes);
            panelDic.Add(name,go);
        }
        
        if (animate != string.Empty)
        {
            // A new TweenPosition is added on each animated show, targeting x 0 to bring the panel
            // to the centre.
            TweenPosition tp = go.AddComponent<TweenPosition>();
            tp.duration = 0.2f;
            tp.duration = 0;
            tp.to.x = 0;
            
            tp.PlayForward();
        }
        
        
        return go;
    }
    
    public void hide(string name,bool destory = false,string animate = "")
    {
        // Names that were never shown, or were already destroyed, are ignored.
        if (!panelDic.ContainsKey(name))
        {
            return;   
        }
        
        if (animate != string.Empty)
        {
            TweenPosition tp = panelDic[name].AddComponent<TweenPosition>();
            
            tp.duration = 0.2f;
            if (animate == CENTER_TO_LEFT)
            {
                tp.to.x = -640;
            }
            else
            {
                tp.to.x = 640;
            }
            
            
            tp.PlayForward();
            // Destroying or deactivating is deferred to tween completion so the slide stays
            // visible; the panel is looked up again by name at that time.
            EventDelegate.Set(tp.onFinished,delegate(){
                if (destory){
                    Destroy(panelDic[name]);
                    panelDic.Remove(name);
                } else {
                    NGUITools.SetActive(panelDic[name], false);
                }
                
            });
        }
        else if (destory)
        {
            Destroy(panelDic[name]);   
            panelDic.Remove(name);
        }
        else
        {
            NGUITools.SetActive(panelDic[name], false);
        }
             
    
        
    }
}
