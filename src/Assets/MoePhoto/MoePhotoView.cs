/*
 * Runs the photo-and-card screen. init wires the buttons, hides the card edit panel, shows the
 * stored friend if there is one and then the user's own photo, and dispatches GET_CARD. The expand
 * button switches the photo panel between its first layout and a shorter one using tweens that are
 * created on first use. Saving captures the card's area of the screen and dispatches it as a
 * MoePhotoCardTextureVO. _curFriend must be set through showFriend before init runs, or no friend
 * is shown.
 */
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using strange.extensions.command.impl;
using strange.extensions.command.api;
using strange.extensions.mediation.api;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.signal.impl;
using strange.extensions.pool.api;

public class MoePhotoView : EventView
{

	public const string BACK = "BACK";
	public const string CARD_EDIT_SAVE_SHARE = "CARD_EDIT_SAVE_SHARE";

	public const string CHANGE_AVATAR = "CHANGE_AVATAR";
	public const string GET_CARD = "GET_CARD";

	public GameObject backBtn;
	public GameObject changeAvatarBtn;
	public GameObject cardActiveTitle;
	public GameObject cardActiveBtn;
	public GameObject cardActiveArrow;
	public GameObject cardEditBtn;
	public GameObject cardShareBtn;
	public GameObject cardEditPanel;
	public GameObject photoPanel;
	public MoePhotoPhotoView photoView;
	public GameObject cardPanel;
	public GameObject cardGO;

	/// <summary>
	/// Each click of the expand button flips this flag, and the flag decides whether the tweens
	/// play forward or in reverse.
	/// </summary>
	private bool cardIsActive = false;
	private TweenPosition photoPanelTweenPosition;
	private TweenHeight photoPanelTweenHeight;
	private Rect _ScreenShotRect;

    public FriendInfoVO _curFriend;
    
	internal void init ()
	{
		UIEventListener.Get (backBtn).onClick += OnBackBtn;
		UIEventListener.Get (changeAvatarBtn).onClick += OnChangeAvatarBtn;
		UIEventListener.Get (cardActiveBtn).onClick += OnCardActiveBtn;
		UIEventListener.Get (cardEditBtn).onClick += OnCardEditBtn;
		// The share button is wired through its UIButton onClick list, not UIEventListener, so its
		// handler takes no GameObject argument.
		EventDelegate.Add (cardShareBtn.GetComponent<UIButton> ().onClick, OnCardEditSaveBtn);
		NGUITools.SetActive (cardEditPanel, false);

		photoView = photoPanel.GetComponent<MoePhotoPhotoView> ();

        if (_curFriend != null)
        {
            photoView.ShowFriend(_curFriend);
        }
        photoView.ShowSelf();

		cardGO.GetComponent<MoePhotoCard> ().labelPanel.SetActive (false);

		dispatcher.Dispatch(GET_CARD);
	}


	private void OnChangeAvatarBtn (GameObject go)
    {
        photoView.CurAvatar = photoView.avatar1Btn;
        dispatcher.Dispatch(CHANGE_AVATAR);
	}

	private void OnCardEditBtn (GameObject go)
	{
		NGUITools.SetActive (cardEditPanel, true);
		cardEditPanel.GetComponent<TweenPosition> ().PlayForward ();
		photoPanel.GetComponent<TweenPosition> ().PlayForward ();
	}

	private void OnBackBtn (GameObject go)
	{

        // The photo and card factories are torn down before navigating back, and only then is BACK
        // dispatched.
        Common.photo.RemovePhotoFactory();
        Common.card.RemoveCardFactory();
        
        Common.ui.navigationBack();

		dispatcher.Dispatch (BACK);
	}

	private void OnCardActiveBtn (GameObject go)
	{


		// The tweens are added on the first click only, and their from values are captured at that
		// moment. Reverse play returns the panel to those captured values, even if it has moved or
		// resized since.
		if (photoPanelTweenPosition == null) {

			photoPanelTweenPosition = photoPanel.AddComponent<TweenPosition> ();
			photoPanelTweenPosition.from = photoPanel.transform.localPosition;
			photoPanelTweenPosition.to.y = -278;
			photoPanelTweenPosition.duration = .2f;

			photoPanelTweenHeight = photoPanel.AddComponent<TweenHeight> ();
			photoPanelTweenHeight.duration = .2f;
			photoPanelTweenHeight.from = photoPanel.GetComponent<UIWidget> ().height;
			photoPanelTweenHeight.to = 278;
			// This fires after each play of the height tween, forward or reverse, so the scroll
			// bar is refreshed once the panel has settled.
			EventDelegate.Add (photoPanelTweenHeight.onFinished, OnCardActiveTweenFinish);
		}

		if (!cardIsActive) {
			cardActiveTitle.GetComponent<UILabel> ().text = "点击收起";
            cardGO.GetComponent<MoePhotoCard>().labelPanel.SetActive(true);           
			cardIsActive = true;

			photoPanelTweenPosition.PlayForward ();
			photoPanelTweenHeight.PlayForward ();
			cardActiveArrow.GetComponent<TweenRotation> ().PlayForward ();
		} else {
			cardActiveTitle.GetComponent<UILabel> ().text = "点击展开";
            cardGO.GetComponent<MoePhotoCard>().labelPanel.SetActive(false);
            cardIsActive = false;

			photoPanelTweenPosition.PlayReverse ();
			photoPanelTweenHeight.PlayReverse ();
			cardActiveArrow.GetComponent<TweenRotation> ().PlayReverse ();
		}
	}

	private void OnCardActiveTweenFinish ()
	{
		photoPanel.GetComponent<MoePhotoPhotoView> ().updateScrollBar ();
	}

	public void OnCardEditSaveBtn ()
	{
		shot ();
    }

    public void shot()
    {
        Vector3 screenP = UICamera.currentCamera.WorldToScreenPoint(cardGO.GetComponent<MoePhotoCard>().cardTexture.transform.position);
        UIRoot root = FindObjectOfType<UIRoot>();
        // Converts NGUI virtual units to pixels. With Screen.height 1920 and activeHeight 1280 the
        // ratio is 1.5, so a 400x600 card texture becomes 600x900 pixels.
        float ratio = (float)Screen.height / (float)root.activeHeight;
        Vector2 cardTextureSize = cardGO.GetComponent<MoePhotoCard>().cardTexture.GetComponent<UIWidget>().localSize;

        float xWidth = cardTextureSize.x * ratio;
        float yHeight = cardTextureSize.y * ratio;
        // The rect is centred on the texture's screen point and grown by 2 pixels. A centre of
        // (540, 960) with the sizes above gives x 240, y 510, width 602, height 902.
        _ScreenShotRect = new Rect(screenP.x - xWidth / 2, screenP.y - yHeight / 2, xWidth + 2, yHeight + 2);
        Common.shot.ScreenShotWriteAndBack(_ScreenShotRect, new ShotManager.BackTexAndPath(BackTexAndPath));
    }
    /// <summary>
    /// Callback from the screenshot manager. Width and height are the widget's size in UI units,
    /// not the captured pixel size.
    /// </summary>
    public void BackTexAndPath(Texture2D tex2D, string path)
    {
        MoePhotoCardTextureVO vo = new MoePhotoCardTextureVO();
        vo.path = path;
        vo.tex = tex2D;
        vo.width = cardGO.GetComponent<MoePhotoCard>().cardTexture.GetComponent<UITexture>().width; 
        vo.height = cardGO.GetComponent<MoePhotoCard>().cardTexture.GetComponent<UITexture>().height;
        
        dispatcher.Dispatch(CARD_EDIT_SAVE_SHARE, vo);
    }

	public void ShowCurCard (CardInfoVO vo)
	{
		cardEditPanel.GetComponent<MoePhotoCardEditView> ().ShowCurCard (vo);
	}

	public void OnCardEditBackBtn ()
	{
		cardEditPanel.GetComponent<TweenPosition> ().PlayReverse ();
		photoPanel.GetComponent<TweenPosition> ().PlayReverse ();
	}

    /// <summary>
    /// This only stores the friend, which takes effect when init runs afterwards.
    /// </summary>
    public void showFriend(FriendInfoVO vo)
    {
        _curFriend = vo;
    }

}
