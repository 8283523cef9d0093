/*
 * Mediates the extra AR panel. Its shot-share event is re-dispatched as SHOW_SAVE_SHARE_PANEL with
 * the view's photo path. Listeners are added before view.Init and removed on remove.
 */
using UnityEngine;

public class ExtraARMediator : strange.extensions.mediation.impl.EventMediator {

    [Inject] public ExtraARView view{get;set;}

    public void UpdateListener(bool toAdd){
        // ExtraARView dispatches ARView's event names, so these keys match what it sends.
        this.view.dispatcher.UpdateListener(toAdd,ARView.BACK,this.OnBack);
        this.view.dispatcher.UpdateListener(toAdd,ARView.SHOT_SHARE,this.OnShotShare);
    }

    void OnShotShare(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt){
        this.dispatcher.Dispatch("SHOW_SAVE_SHARE_PANEL",this.view.ShotSharePath);
    }

    void OnBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt){
    }

    public override void OnRegister(){
        this.UpdateListener(true);

        this.view.Init();
    }
    
    public override void OnRemove()
    {   
        this.UpdateListener(false);
        
    }
}
