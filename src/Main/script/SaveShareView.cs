/*
 * Shows what is being saved or shared, chosen by the type of data set before Init. A photo is
 * drawn and then captured from the screen, a card texture is scaled and saved, and a string is
 * treated as a file path that is loaded from disk and sent for filtering. Each path ends by
 * setting sharePath, which the share buttons pass to the plugin. Filter results come back through
 * filterImageSucc, which replaces sharePath and reloads the shown texture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SaveShareView : strange.extensions.mediation.impl.EventView
{
    public GameObject card;
    public GameObject backBtn;
    public GameObject homeBtn;
    public GameObject wxBtn;
    public GameObject pyqBtn;
    public GameObject qqBtn;
    public GameObject weiboBtn;

    public GameObject photo;
    public GameObject texture;

    private MoePhotoCardView moePhotoCard;

    /// <summary>
    /// 照片，卡片等传递过来的数据对象
    /// </summary>
    public object data;

    public string shareType;

    /// <summary>
    /// 分享出去图片的地址
    /// </summary>
    private string sharePath;

    public void Init()
    {
        NGUITools.SetActive(card, false);
        NGUITools.SetActive(photo, false);
        NGUITools.SetActive(texture, false);

        moePhotoCard = card.GetComponent<MoePhotoCardView>();

        UIEventListener.Get(backBtn).onClick += OnBackBtn;
        UIEventListener.Get(pyqBtn).onClick += OnPYQBtn;
        UIEventListener.Get(wxBtn).onClick += OnWXBtn;
        UIEventListener.Get(weiboBtn).onClick += OnWeiBoBtn;
        UIEventListener.Get(qqBtn).onClick += OnQQBtn;
        UIEventListener.Get(texture).onClick += OnTextureClick;

        if (data is PhotoInfoVO)
        {
            showPhoto(data as PhotoInfoVO);
        }
        if(data is MoePhotoCardTextureVO)
        {
            showCard(data as MoePhotoCardTextureVO);
        }
        if (data is string)
        {
            showTexture(data as string);
        }

        // weiboBtn is hidden after its handler is attached, whatever the data.
        weiboBtn.SetActive(false);
    }



    private void OnWeiBoBtn(GameObject go)
    {
        Common.plugin.ShareToWB(sharePath);
    }

    private void OnQQBtn(GameObject go)
    {
        Common.plugin.ShareEmoticonToQQ(sharePath , sharePath);
    }

    private void OnWXBtn(GameObject go)
    {
        Common.plugin.ShareToWX(sharePath);
    }

    private void OnPYQBtn(GameObject go)
    {
        Common.plugin.ShareToPYQ(sharePath);
    }

    private void OnBackBtn(GameObject go)
    {
        Common.ui.navigationBack();
    }

    public void showTexture(string path)
    {
        NGUITools.SetActive(texture , true);        
        sharePath = path;
        // Loading the file and starting a filter run begin together; filterImageSucc later swaps
        // in the filtered path and image.
        StartCoroutine(IGetTexture(path));

        Common.plugin.FilterImage(sharePath, this);
    }

    private IEnumerator IGetTexture(string path)
    {
        WWW www = new WWW("file://" + path);
        yield return www;
        if (www.error == null && www.isDone)
        {
            texture.GetComponent<SaveShareTexture>().SetTexture(www.texture);
        }
        else
        {
            Debug.Log(www.error);
        }
    }


    public void showCard(MoePhotoCardTextureVO vo)
    {
        NGUITools.SetActive(card ,true);

        Texture tex = vo.tex;
        float scaleX = 1,scaleY = 1;
         card.GetComponent<UITexture>().mainTexture = tex;
        // The longer side keeps scale 1 and the shorter side shrinks by the ratio: an 800×600
        // texture gives scaleY 0.75.
        if (tex.width > tex.height)
        {
            
            scaleY = (float)tex.height / (float)tex.width;

        }
        else
        {
            scaleX = (float)tex.width / (float)tex.height;
        }
        card.transform.localScale = new Vector3(scaleX,scaleY,1);

        sharePath = vo.path;

        Common.plugin.SavePhotoByPathWithRect(sharePath, new Rect(0, 0, vo.tex.width, vo.tex.height));
    }


    public void showPhoto(PhotoInfoVO vo)
    {
        NGUITools.SetActive(photo, true);
        photo.GetComponent<SaveSharePhoto>().setPhotoInfoVO(vo);
        StartCoroutine( savePhoto() );
    }

    private IEnumerator savePhoto()
    {
        
        // Measures after a 0.6 s wait, then turns the photo widget's centre and UI size into a
        // screen rectangle.
        yield return new WaitForSeconds(0.6f);
        Vector3 vec3 = UICamera.currentCamera.WorldToScreenPoint(photo.transform.position);
        UIRoot uIRoot = GameObject.FindObjectOfType<UIRoot>();
        float scale = (float)Screen.height / (float)uIRoot.activeHeight;
        Vector2 size = photo.GetComponent<UIWidget>().localSize;
        float swidth = size.x * scale;
        float sheight = size.y * scale;
        // The rectangle is inset by one pixel on each side, then x and y are rounded up and width
        // and height down to even numbers: centre (540, 960), size 600×800 and scale 1.5 give x
        // 91→92, y 361→362, width 898 and height 1198.
        int x = (int)Mathf.Ceil( vec3.x - swidth / 2 ) + 1;
        int y = (int)Mathf.Ceil( vec3.y - sheight / 2) + 1;
        int width = (int)Mathf.Floor(swidth) - 2;
        int height = (int)Mathf.Floor(sheight) - 2;
        if (x % 2 > 0)
        {
            x++;
        }
        if (y % 2 > 0)
        {
            y++;
        }
        if (width % 2 > 0)
        {
            width--;
        }
        if (height % 2 > 0)
        {
            height--;
        }
        Rect shotRect = new Rect(x, y, width, height);
        Common.shot.ScreenShotWriteAndBack(shotRect, BackTexAndPath);

    }
    /// <summary>
    /// Screenshot callback: the written file becomes sharePath and is saved with a rect that covers
    /// the whole texture.
    /// </summary>
    private void BackTexAndPath( Texture2D tex2D , string path )
    {
        sharePath = path;
        Common.plugin.SavePhotoByPathWithRect(path, new Rect(0, 0, tex2D.width, tex2D.height));
    }

    private void OnTextureClick(GameObject go)
    {
        // Filters the current sharePath, which may already be a filtered result.
        Common.plugin.FilterImage(sharePath, this);
    }

    public void filterImageSucc(string path)
    {
        sharePath = path;
        StartCoroutine( IGetTexture(path) );
    }
}
