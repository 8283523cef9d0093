/// <summary>
/// 提示框确认回调
/// </summary>
public interface IAlertView
{
	void getAlertSucc();
}
