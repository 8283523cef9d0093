/*
 * Captures screen regions into textures and PNG files and keeps a scratch folder for them under
 * the temporary cache path. Capture methods start coroutines that wait for the end of the frame,
 * read or save pixels, poll until the written file exists, and then hand the texture or path to a
 * caller-supplied delegate, or to the ARView and the shared plugin for the full-screen capture.
 * Awake must run before any capture so that shotPath is set and the folder exists; clear empties
 * and recreates it.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class ShotManager : MonoBehaviour
{

	public delegate void BackTex (Texture2D tex2D);

	public delegate void BackTexAndPath (Texture2D tex2D, string path);

	public delegate void SavePhotoArraySucc (string path);

	public delegate void ShotSucc (string path);

	public string shotPath;

	/// <summary>
	/// Sets shotPath and creates the folder; every method that writes into shotPath depends on this
	/// having run.
	/// </summary>
	void Awake ()
	{
		shotPath = Application.temporaryCachePath + "/shot";
		createFolder ();
	}

	/// <summary>
	/// Deletes the folder with all its contents, then recreates it empty so later writes still find
	/// it.
	/// </summary>
	public void clear ()
	{
		if (Directory.Exists (shotPath))
			Directory.Delete (shotPath, true);
		createFolder ();

	}

	void createFolder ()
	{
		if (!Directory.Exists (shotPath)) {
			Directory.CreateDirectory (shotPath);
		}
	}

    #region  截图并传BackTex

	public void ScreenShotBack (Rect rect, BackTex back)
	{
		StartCoroutine (IScreenShotBack (rect, back));
	}

	IEnumerator IScreenShotBack (Rect rect, BackTex back)
	{
		// Waiting for the end of the frame lets ReadPixels read the fully rendered frame. The rect
		// size is truncated to int, e.g. 320.6 wide gives a 320-pixel texture; RGB24 has no alpha
		// channel.
		yield return new WaitForEndOfFrame ();
		Texture2D screenShot = new Texture2D ((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
		screenShot.ReadPixels (rect, 0, 0);
		screenShot.Apply ();
		back (screenShot);
	}
    #endregion

    #region  截图并写入 然后传  BackTexAndPath
	public void ScreenShotWriteAndBack (Rect rect, BackTexAndPath back)
	{
		StartCoroutine (IScreenShotWriteAndBack (rect, back));
	}

	IEnumerator IScreenShotWriteAndBack (Rect rect, BackTexAndPath back)
	{
		yield return new WaitForEndOfFrame ();
		Texture2D screenShot = new Texture2D ((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
		screenShot.ReadPixels (rect, 0, 0);
		screenShot.Apply ();
		// The file name comes from the current time's hash code.
		string hash = System.DateTime.Now.GetHashCode ().ToString ();
		string filePath = shotPath + "/" + hash + ".png";
		// Encode texture into PNG
		byte[] byt = screenShot.EncodeToPNG ();
		System.IO.File.WriteAllBytes (filePath, byt);
		// Waits in 0.1 s steps until the file exists before handing back the texture and path.
		while (!IsWriteComplete (filePath)) {
			Debug.Log ("WriteWait");
			yield return new WaitForSeconds (0.1f);
		}
		Debug.Log ("WriteComplete");

		back (screenShot, filePath);
	}
    #endregion

	public void CaptureScreenShotWithRectAndSave (Rect rect, ARView arView = null)
	{
		string hash = System.DateTime.Now.GetHashCode ().ToString ();
		string fileName = hash + ".png";
		Debug.Log ("CaptureScreenShot: " + fileName);
		Debug.Log ("ShotRect: " + rect);
		StartCoroutine (CaptureScreenShotWithRect (fileName, rect, arView));
	}

	IEnumerator CaptureScreenShotWithRect (string fileName, Rect rect, ARView arView = null)
	{
		// Saves the whole screen, written under persistentDataPath on device and in the project
		// folder (dataPath without "/Assets") in the macOS editor; the loop below polls for it.
		Application.CaptureScreenshot (fileName);
		yield return new WaitForEndOfFrame ();
		string filePath = Application.persistentDataPath + "/" + fileName;
		if (Application.platform == RuntimePlatform.OSXEditor) {
			filePath = Application.dataPath.Replace ("/Assets", string.Empty) + "/" + fileName;
		}
		while (!IsWriteComplete (filePath)) {
			Debug.Log ("WriteWait");
			yield return new WaitForSeconds (0.1f);
		}
		if (arView != null) {
			string shotFilePath = shotPath + "/" + fileName;
			WWW www = new WWW ("file://" + filePath);
			yield return www;
			
			if (www.error == null && www.isDone) {
				Texture2D tex = www.texture;
				Texture2D shotTex = new Texture2D ((int)rect.width, (int)rect.height);
				int i = 0;
				int j = 0;
				// Texture rows count up from the bottom while rect.y is taken from the top, so the
				// row range is flipped: with a 1000-pixel-high screenshot and rect y 100, height
				// 200, rows 700 to 899 are copied into rows 0 to 199 of shotTex.
				for (int y = tex.height - (int)(rect.y + rect.height); y < tex.height - (int)rect.y; y++) {
					j = 0;
					for (int x = (int)rect.x; x < (int)rect.x + (int)rect.width; x++) {
						shotTex.SetPixel (j, i, tex.GetPixel (x, y));
						j++;
					}
					i++;
				}
				byte[] byt = shotTex.EncodeToPNG ();
				System.IO.File.WriteAllBytes (shotFilePath, byt);
				while (!FileIsExists (shotFilePath)) {
					yield return new WaitForSeconds (0.1f);
				}
				arView.ShotSucc (shotFilePath);
			}
		}
		Debug.Log ("WriteComplete");
		// Runs whether or not arView was given; the plugin receives the full screenshot path and
		// the rect.
		Common.plugin.SavePhotoByPathWithRect (filePath, rect);
	}

	/// <summary>
	/// Reports only whether the file exists, not whether writing has finished.
	/// </summary>
	public static bool IsWriteComplete (string path)
	{
		FileInfo fi = new FileInfo (path);
		if (null == fi || !fi.Exists) {
			return false;
		}
		return true;
	}

    #region  存Texture2D数组为图片
	public void SavePhotoArray (ArrayList texArr, string folder, SavePhotoArraySucc succ)
	{
		string path = shotPath + "/";
		StartCoroutine (ISavePhotoArrayWithCache (path, folder, texArr, succ));
	}

	/// <summary>
	/// Writes the textures as 0.png, 1.png, ... into shotPath/folder in list order and passes that
	/// folder path with a trailing slash to succ. An empty list still creates the folder and calls
	/// succ, while an element that is not a Texture2D becomes null through as and makes EncodeToPNG
	/// throw.
	/// </summary>
	IEnumerator ISavePhotoArrayWithCache (string path, string folder, ArrayList texArr, SavePhotoArraySucc succ)
	{
		Directory.CreateDirectory (path + folder);
		while (!Directory.Exists (path + folder)) {
			yield return new WaitForSeconds (0.01f);
		}
		Debug.Log ("CreatePhotoArrayDirectory");
		for (int i = 0; i < texArr.Count; i++) {
			string filePath = path + folder + "/" + i.ToString () + ".png";
			Texture2D tex = texArr [i] as Texture2D;
			byte[] byt = tex.EncodeToPNG ();
			System.IO.File.WriteAllBytes (filePath, byt);
			while (!IsWriteComplete (filePath)) {
				Debug.Log ("WriteOneWait");
				yield return new WaitForSeconds (0.01f);
			}
			Debug.Log ("WriteOneComplete:" + Time.time);
		}
		Debug.Log ("PhotoArrayWriteComplete");
		succ (path + folder + "/");
	}
    #endregion

	/// <summary>
	/// File.Move here and File.Copy below both throw if toPath already exists.
	/// </summary>
	public void MoveFileToFile (string fromPath, string toPath)
	{
		File.Move (fromPath, toPath);
	}

	public void CopyFileToFile (string fromPath, string toPath)
	{
		File.Copy (fromPath, toPath);
	}

	public bool DirectoryIsExists (string path)
	{
		return Directory.Exists (path);
	}
	public bool FileIsExists (string path)
	{
		return File.Exists (path);
	}
}
