/*
 * Declares the user model: an event dispatcher, a read-only userId, the current UserInfoVO and
 * loginBy, plus calls that configure, bind a phone or QQ, log in, register and change the
 * nickname.
 */
using strange.extensions.dispatcher.eventdispatcher.api;

/// <summary>
/// 用户数据模式
/// </summary>
public interface IUserModel
{
	IEventDispatcher dispatcher{get; set;}
	string userId{get;}
	UserInfoVO curUserInfo{get; set;}
	string loginBy{get; set;}
	void SetConfig();
	void BindPhone(string phone);
	void BindQQ(string qq);
	void EmailLogin(string email,string password);
	void PhoneLogin(string phone,string password);
	void QQReg(string qq,string deviceId);
	void ModifyNickName(string nickname);
	void RegUserInfo(UserInfoVO vo);
}
