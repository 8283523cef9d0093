/*
 * Static references to the app's managers plus a few global flags, so any script can reach them as
 * Common.ui, Common.card and so on. Nothing in this class assigns them, so each reference stays
 * null until set from outside.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Common : MonoBehaviour {

    public static UIManager ui;
    public static CallerManager call;
    public static ConfigManager config;
    public static AvatarManager avatar;
    public static NotificationManager notification;
    public static PluginManager plugin;
    public static ShotManager shot;
    public static PhotoManager photo;
    public static AnimationManager animation;
    public static MoePhotoToolMain photoToolMain;
    public static AnimationToolMain animationToolMain;
	public static bool ResetAvatarYanjingColorNow = false;
	public static ActionManager action;
	public static ARManager ar;
    public static CardManager card;
    public static AssetManager asset;
    public static VersionManager version;
	public static AppMain app;
	public static bool isLowDevice = false; //低端机
	public static HeadManager head;
}
