using UnityEngine;

/// <summary>
/// 头像截图完成回调
/// </summary>
public interface IAvatarManagerDelegate
{
	void AvatarSnapHeadSucc(Texture2D tex);
}
