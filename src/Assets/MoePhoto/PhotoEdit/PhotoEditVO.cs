/*
 * Bundles a photo record with two names and two textures.
 */
using UnityEngine;

public class PhotoEditVO{

	public PhotoInfoVO photo;
    public string name1;
    public string name2;
    public Texture texture1;
    public Texture texture2;
}
