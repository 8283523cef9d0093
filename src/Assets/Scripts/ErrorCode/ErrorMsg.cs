/*
 * Maps negative result codes from four controller areas to user-facing alert messages. Each getter
 * picks the text by code, falls back to a generic message for any code it does not list, shows it
 * through ShowError and returns the same text. Codes are scoped per area, so the same number means
 * different things in each getter.
 */
using UnityEngine;

public class ErrorMsg
{
	/// <summary>
	/// Shared by every getter and overwritten on each call, so it only ever holds the most recently
	/// chosen message.
	/// </summary>
	static string str = string.Empty;

	#region UserController Error
	/*
	 * UserController Error
	*/
	public static string GetUserError(int msg)
	{
		// For example, GetUserError(-2) and GetSkinError(-2) give different messages, and
		// GetUserError(-6) or any positive code falls to the default.
		switch(msg)
		{
		case -1:
			str = "您的输入有误";
			break;
		case -2:
			str = "账号或密码错误！";
			break;
		case -3:
			str = "QQ已经存在了！";
			break;
		case -4:
			str = "邮箱已经存在了！";
			break;
		case -5:
			str = "服务器连接失败！";
			break;
		default:
			str = "异常错误";
			break;
		}
		
		ShowError(str);
		
		return str;
	}
	#endregion
	
	#region SkinController Error
	/*
	 * SkinController Error
	*/
	public static string GetSkinError(int msg)
	{
		switch(msg)
		{
		case -1:
			str = "您的输入有误";
			break;
		case -2:
			str = "还没有您的角色列表哦！";
			break;
		case -3:
			str = "还没有您的角色造型哦！";
			break;
		case -4:
			str = "服务器连接失败！";
			break;
		case -5:
			str = "上传的图片格式不对哦！";
			break;
		case -6:
			str = "图片上传失败！";
			break;
		case -7:
			str = "未检测到人脸！";
			break;
		case -8:
			str = "不能删除当前角色哦！";
			break;
		default:
			str = "异常错误";
			break;
		}
		
		ShowError(str);
		
		return str;
	}
	#endregion
	
	#region CardController Error
	/*
	 * CardController Error
	*/
	public static string GetCardError(int msg)
	{
		switch(msg)
		{
		case -1:
			str = "您的输入有误";
			break;
		case -2:
			str = "不存在该名片信息！";
			break;
		case -3:
			str = "服务器连接失败！";
			break;
		default:
			str = "异常错误";
			break;
		}
		
		ShowError(str);
		
		return str;
	}
	#endregion
	
	#region FriendController Error
	/*
	 * FriendController Error
	*/
	public static string GetFriendError(int msg)
	{
		switch(msg)
		{
		case -1:
			str = "请您先登录";
			break;
		case -2:
			str = "您的QQ输入有误！";
			break;
		case -3:
			str = "您已经有这个QQ好友了！";
			break;
		case -4:
			str = "您的手机号输入有误";
			break;
		case -5:
			str = "您已经有这个手机好友了！";
			break;
		case -6:
			str = "您的好友ID输入有误！";
			break;
		case -7:
			str = "您还没有这个好友！";
			break;
		case -8:
			str = "您的皮肤ID输入有误！";
			break;
		case -9:
			str = "您的好友没有皮肤";
			break;
		case -10:
			str = "服务器连接失败！";
			break;
		default:
			str = "异常错误";
			break;
		}
		
		ShowError(str);
		
		return str;
	}
	#endregion
	
	/// <summary>
	/// Every getter shows its message through this single call into Common.plugin, with a fixed
	/// button caption and 0.0f as the last argument.
	/// </summary>
	public static void ShowError(string msg){
		Common.plugin.ShowAlertMsg(msg,"我知道了",0.0f);
	}
}
