/*
 * Attaches the save-and-share view: on registration it sets the count view to "SaveShare" and runs
 * view.Init; UpdateListener has no listeners to add or remove.
 */
using UnityEngine;

public class SaveShareMediator : strange.extensions.mediation.impl.EventMediator {

    [Inject]
    public SaveShareView view { get; set; }

    [Inject]
    public ICountModel countModel { get; set; }

    public void UpdateListener(bool toAdd)
    {
        
    }

    public override void OnRegister()
    {
        UpdateListener(true);
        countModel.SetCountView("SaveShare");

        view.Init();
    }

    public override void OnRemove()
    {
        UpdateListener(false);
    }
}
