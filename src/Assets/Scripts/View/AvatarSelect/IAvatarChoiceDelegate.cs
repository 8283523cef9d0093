/*
 * Receives the avatar a user picks: their own with its head texture, or a friend's with the
 * friend's data.
 */
using UnityEngine;

/// <summary>
/// 选择形象回调
/// </summary>
public interface IAvatarChoiceDelegate
{
	void ChoiceAvatarSelf(Texture headTexture);
	void ChoiceAvatarFriend(FriendInfoVO vo, Texture headTexture);
}
