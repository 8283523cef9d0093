/*
 * String constants naming app events, such as app init and avatar background click.
 */
using UnityEngine;

public class AppEvent {
    public const string APP_INIT = "APP_INIT"; // app初始化
	public const string AVATAR_BG_CLICK = "AVATAR_BG_CLICK"; //　背景点击
}
