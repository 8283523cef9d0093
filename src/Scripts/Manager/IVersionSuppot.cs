/// <summary>
/// 资源支持检查完成回调
/// </summary>
public interface IVersionSuppot
{
	/// <summary>
	/// Invoked by VersionManager.CheckSuppot once every bundle tagged with the checked name is on
	/// disk.
	/// </summary>
	void getVersionSuppotSucc();
}
