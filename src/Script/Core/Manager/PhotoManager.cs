/*
 * Renders photo textures through one MoePhotoFactory child built from a resources prefab and
 * delivers each finished texture to the UI object that requested it. Queued requests sit in two
 * parallel lists and are drawn one at a time, each drawSucc callback starting the next. The edit
 * and share paths bypass the queue, remembering the target panel and routing the result through
 * editDrawSucc or shareDrawSucc. InitPhotoFactory must run first, since it creates photo and both
 * lists.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class PhotoManager : MonoBehaviour
{
    public delegate void DrawPhotoTextureSucc ( Texture2D tex );

    public MoePhotoFactory photo;

    private GameObject _photoFactory;

    /// <summary>
    /// Parallel lists: index i of each list belongs to the same request.
    /// </summary>
    private List<PhotoInfoVO> photoInfoList;
    private List<GameObject> photoElementList;

    private GameObject _photoEditPanel;

    private GameObject _sharePhotoPanel;

    // Function: release photo factory.
    public void RemovePhotoFactory() {
        // Destroy is deferred to the end of the frame, but clearing the fields makes later calls
        // fail at once instead of using the dying factory.
        Destroy(_photoFactory);
        _photoFactory = null;
        photo = null;
    }

    public void InitPhotoFactory(bool isEdit = false) {

        GameObject photoFactoryPrefab = (GameObject)Resources.Load("PhotoFactory/MoePhotoFactory");
        _photoFactory = NGUITools.AddChild(this.gameObject, photoFactoryPrefab);

        photo = _photoFactory.GetComponent<MoePhotoFactory> ();
        photo.IS_EDIT = isEdit;

        // Recreating the lists drops any requests still queued.
        photoInfoList = new List<PhotoInfoVO> ();
        photoElementList = new List<GameObject>();
    }

    public void drawQueueAdd ( PhotoInfoVO photoInfoVO , GameObject photoElement ) {
        // Function: add to queue.
        photoInfoList.Add ( photoInfoVO );
        photoElementList.Add (photoElement);
    }

    public void startQueue () {
        if (photoInfoList.Count > 0) 
            drawNext ();
    }

    private void drawNext () {
        // The last item is drawn first, so the queue drains newest-first: after adding A, B, C, C
        // is drawn before B and A.
        PhotoInfoVO vo = photoInfoList [photoInfoList.Count-1];

        photo.setPhotoInfoVO(vo);
        photo.drawPhotoTexture(drawSucc);
        
    }


    public void drawSucc ( Texture2D tex ) {

        // Assumes the finished texture belongs to the last element, which holds only while one
        // queued draw is in flight.
        GameObject photoElement = photoElementList [photoElementList.Count - 1];

        photoElement.GetComponent<MoePhotoPhotoElement> ().drawSucc (tex);

        photoElementList.RemoveAt (photoElementList.Count - 1);
        photoInfoList.RemoveAt (photoInfoList.Count - 1);
        if (photoInfoList.Count >= 1) {
            drawNext();
        }
    }


    public void drawPhotoByEditPanel ( PhotoInfoVO vo , GameObject photoEditPanel ) {
        // Stored so editDrawSucc knows which panel receives the texture.
        _photoEditPanel = photoEditPanel;
        photo.setPhotoInfoVO(vo);
        photo.drawPhotoTexture(editDrawSucc);
    }

    public void editExpression ( ExpressionConfigVO vo ) {
        photo.ChangeExpression(vo);
        photo.drawPhotoTexture(editDrawSucc);
    }

    public void editExpression2 ( ExpressionConfigVO vo ) {

        // The second expression is changed and redrawn only when photo.show2 holds a value.
        if (photo.show2 == string.Empty)
            return;

        photo.ChangeExpression2(vo);
        photo.drawPhotoTexture(editDrawSucc);
    }

    public void editDrawSucc ( Texture2D tex ) {
		_photoEditPanel.GetComponent<PhotoEditView>().DrawPhotoTextureSucc(tex);
	}

    public void drawPhotoBySharePhotoPanel(PhotoInfoVO vo, GameObject go)
    {
        _sharePhotoPanel = go;
        photo.setPhotoInfoVO(vo);
        photo.drawPhotoTexture(shareDrawSucc);
    }

    public void shareDrawSucc(Texture2D tex)
    {
        _sharePhotoPanel.GetComponent<SaveSharePhoto>().drawSucc(tex);
    }
}
