/*
 * Stores this object's manager components in Common's shared fields during Awake, then shows the
 * avatar and calls giveMainAvatarLive(true) in Start.
 */
using UnityEngine;

public class AvatarToolMain : MonoBehaviour {	

	void Awake()
	{	
		//配置文件初始化
		Common.config = this.GetComponent<ConfigManager>();
		Common.config.InitConfig();
		Common.avatar = this.GetComponent<AvatarManager>();
		
		Common.ui = this.GetComponent<UIManager>();
		Common.asset = this.GetComponent<AssetManager>();
		Common.action = this.GetComponent<ActionManager>();
		Common.plugin = this.GetComponent<PluginManager>();
	}

	// Use this for initialization
	void Start () 
	{
		// Unity runs Start after Awake, so the Common fields are already set here.
		Common.avatar.showAvatar(null);
		
		Common.action.giveMainAvatarLive(true);
	}
	
}
