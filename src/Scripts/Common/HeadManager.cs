/*
 * Loads head images by skin id, from a local cache folder when the file exists there and otherwise
 * from a remote host, then passes the texture to the callback last registered for that id. Awake
 * must run first, because it wipes the cache and creates the callback table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class HeadManager : MonoBehaviour {
    private static string headPath;
    private Dictionary<string, getHeadSucc> getDic;

    public delegate void getHeadSucc(Texture tex);

    private void Awake() {
        headPath = Application.temporaryCachePath + "/head";
        clear();
        getDic = new Dictionary<string, getHeadSucc>();
    }

    private void createFolder() {
        if (!Directory.Exists(headPath)) {
            Directory.CreateDirectory(headPath);
        }
    }

    /////清空本地头像缓存
    public void clear() {
        if (Directory.Exists(headPath)) {
            Directory.Delete(headPath, true);
        }
        createFolder();
    }


    public void getHeadBySkinID(string id, getHeadSucc succ) {
        // A later request for the same id replaces the earlier callback, so only the newest caller
        // gets the texture.
        if (!getDic.ContainsKey("face_" + id)) {
            getDic.Add("face_" + id, succ);
        } else {
            getDic["face_" + id] = succ;
        }
        string url = string.Empty;
        if (File.Exists(headPath + "/face_" + id + ".jpg")) {
            Debug.Log("头像已有缓存");
            url = "file://" + headPath + "/face_" + id + ".jpg";
        } else {
            Debug.Log("头像没有缓存");
            url = "http://www.avatarhost.example/moe/uploads/face/face_" + id + ".jpg";
        }

        StartCoroutine(downloadHead(url));
    }

    private IEnumerator downloadHead(string url) {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null) {
            Debug.Log("error is :" + www.error);
        } else {
            // The key is rebuilt from the URL's last segment, e.g. .../face_12.jpg gives face_12,
            // which matches the key stored for both file and http URLs.
            string[] list = www.url.Split('/');
            string id = list[list.Length - 1];
            id = id.Replace(".jpg", string.Empty);
            if (!File.Exists(headPath + "/" + id + ".jpg")) {
                Debug.Log("头像缓存写入");
                // The cached file keeps the .jpg name but holds PNG-encoded bytes.
                File.WriteAllBytes(headPath + "/" + id + ".jpg", www.texture.EncodeToPNG());
            }
            if (getDic.ContainsKey(id)) {
                getDic[id](www.texture);
            }
        }
    }
}
