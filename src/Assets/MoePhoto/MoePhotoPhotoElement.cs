/*
 * A photo list entry. It queues its PhotoInfoVO for drawing with Common.photo, shows the
 * description, and raises onShare or onEdit when tapped, recording itself in the static current
 * first.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoePhotoPhotoElement : MonoBehaviour
{
    /// <summary>
    /// Set to the last tapped element just before its delegates run, so that handlers can read
    /// which photo was chosen.
    /// </summary>
    public static MoePhotoPhotoElement current;

    public GameObject ShareBtn;

    public GameObject EditBtn;

    public GameObject PhotoTexture;

    public GameObject Label;

    public PhotoInfoVO curPhotoInfoVO;


    public List<EventDelegate> onShare = new List<EventDelegate>();
    public List<EventDelegate> onEdit = new List<EventDelegate>();


    private void Awake()
    {
        // Sharing is triggered by tapping the photo texture itself, not ShareBtn.
        UIEventListener.Get(this.PhotoTexture).onClick += OnShareBtn;
        UIEventListener.Get(this.EditBtn).onClick += OnEditBtn;
    }

    private void OnShareBtn(GameObject go)
    {
        MoePhotoPhotoElement.current = this;

        if (EventDelegate.IsValid(this.onShare))
        {
            EventDelegate.Execute(this.onShare);
        }
    }


    private void OnEditBtn(GameObject go)
    {
        MoePhotoPhotoElement.current = this;

        if (EventDelegate.IsValid(this.onEdit))
        {
            EventDelegate.Execute(this.onEdit);
        }
    }

    public void SetPhotoInfoVO(PhotoInfoVO photoInfoVO)
    {
        this.curPhotoInfoVO = photoInfoVO;
        Common.photo.drawQueueAdd(photoInfoVO, this.gameObject);

        this.Label.GetComponent<UILabel>().text = this.curPhotoInfoVO.desc;
    }

    public void drawSucc(Texture2D tex)
    {
        this.PhotoTexture.GetComponent<UITexture>().mainTexture = tex;
    }

    /// <summary>
    /// Queues the same photo again; MoePhotoPhotoView calls this after avatar changes.
    /// </summary>
    public void UpdatePhoto()
    {
        Common.photo.drawQueueAdd(this.curPhotoInfoVO, this.gameObject);
    }
}
