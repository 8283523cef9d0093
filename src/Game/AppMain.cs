/*
 * Scene root that, in Awake, points each static Common slot at the matching manager component on
 * this same GameObject, then creates MainContext in Start. Awake runs before Start, so managers
 * such as Common.call, which SkinModel posts through, are set before the context is built. A
 * component missing from this GameObject leaves its slot null.
 */
using UnityEngine;
using strange.extensions.context.impl;

/// <summary>
/// 应用入口: 场景根节点, 也是StrangeIoC的上下文视图
/// </summary>
public class AppMain : ContextView {

	public string version = "1.0.0";
	public int versionCode = 1;
	public string versionURL = string.Empty;
	public bool presentObjectionable = false;

	void Awake()
	{
		Common.app = this;
		Common.ui = this.GetComponent<UIManager>();
		Common.call = this.GetComponent<CallerManager>();
		Common.config = this.GetComponent<ConfigManager>();
		Common.avatar = this.GetComponent<AvatarManager>();
		Common.notification = this.GetComponent<NotificationManager>();
		Common.plugin = this.GetComponent<PluginManager>();
		Common.shot = this.GetComponent<ShotManager>();
		Common.photo = this.GetComponent<PhotoManager>();
		Common.animation = this.GetComponent<AnimationManager>();
		Common.action = this.GetComponent<ActionManager>();
		Common.ar = this.GetComponent<ARManager>();
		Common.card = this.GetComponent<CardManager>();
		Common.asset = this.GetComponent<AssetManager>();
		Common.version = this.GetComponent<VersionManager>();
		Common.head = this.GetComponent<HeadManager>();
	}

	// Use this for initialization
	void Start()
	{
		context = new MainContext(this);
	}
}
