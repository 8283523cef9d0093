/*
 * Plain holder for a texture, its path, and float width and height.
 */
using UnityEngine;

public class MoePhotoCardTextureVO{

	public Texture tex;
	public string path;
	public float width;
	public float height;
}
