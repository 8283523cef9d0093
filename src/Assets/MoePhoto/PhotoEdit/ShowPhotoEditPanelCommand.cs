/*
 * Pushes the photo edit panel onto the navigation stack and passes the event data, cast to
 * PhotoEditVO, to its PhotoEditView.
 */
using UnityEngine;

public class ShowPhotoEditPanelCommand : strange.extensions.command.impl.EventCommand
{

    public ShowPhotoEditPanelCommand() : base()
    {

    }
	
	public override void Execute ()
	{
        GameObject showView = Common.ui.navigationPush("UI/PhotoEdit/PhotoEditPanel");
        PhotoEditView photoEditView = showView.GetComponent<PhotoEditView>();
        photoEditView.setPhotoInfoVO( evt.data as PhotoEditVO );
	}
}
