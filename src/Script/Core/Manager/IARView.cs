/// <summary>
/// AR界面回调
/// </summary>
public interface IARView
{
	void ShotSucc(string path);
	void showSelfMask();
	void hideMask();
	void showMask();
}
