/*
 * Reacts to Vuforia tracking changes on the same object's TrackableBehaviour. Detected, tracked or
 * extended-tracked states spawn a fresh avatar under avatarObject and notify the Common services;
 * any other status stops them and removes the avatar. The spawned avatar is published through
 * Common.avatar.avatar and cleared whenever it is destroyed, so each handler keeps at most one.
 */
using UnityEngine;

namespace Vuforia
{
    public class ARTrackableEventHandler : MonoBehaviour,ITrackableEventHandler
    {
        public GameObject avatarObject;

        private TrackableBehaviour mTrackableBehaviour;
        private GameObject AvatarGO;

        void Start()
        {
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            // Without a TrackableBehaviour the handler is never registered and receives no state
            // changes.
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }


        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus,TrackableBehaviour.Status newStatus)
        {
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                OnTrackingFound();
            }
            else
            {
                OnTrackingLost();
            }
        }

        private void OnTrackingFound()
        {
			showAvatar();
            Common.ar.FoundTarget(gameObject);
			Common.plugin.StartTom();
        }

		private void showAvatar(){
			// An avatar from an earlier detection is destroyed first, so repeated found events
			// don't stack copies.
			if(AvatarGO != null){
				Destroy(AvatarGO);
				AvatarGO = null;
				Common.avatar.avatar = null;
			}
			
			GameObject go = Resources.Load<GameObject>("Avatar/Avatar");
			AvatarGO = NGUITools.AddChild(avatarObject,go);
			Common.avatar.avatar = AvatarGO.GetComponent<Avatar>();
			Common.avatar.avatar.parseSkinInfoVO(Common.ar.CurSkinInfoVO,false);
			Common.action.MainAvatarStartWink();
		}

        private void OnTrackingLost()
        {
			Common.plugin.StopTom();
            hideAvatar();
            Common.ar.LostTarget();
        }
		
		
		private void hideAvatar(){
			if(AvatarGO != null){
				Destroy(AvatarGO);
				AvatarGO = null;
				Common.avatar.avatar = null;
			}
		}
    }
}
