using UnityEngine;

/// <summary>
/// 新手引导步骤 (UIManager.newBie, newBieHasFace)
/// </summary>
public class NewBie {
	public const int NONE = 0;
	public const int HAS_FACE = 1;
	public const int FACE = 2;
}
