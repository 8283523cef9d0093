// Stand-in for Vuforia (the AR camera SDK): the camera accepts the calls and logs its direction and focus;
// a trackable reports found or lost when the player says so. No camera or tracking is run.
using UnityEngine;

namespace Vuforia
{
	public class CameraDevice
	{
		public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }
		public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_CONTINUOUSAUTO }
		static readonly CameraDevice instance = new CameraDevice();
		public static CameraDevice Instance { get { return instance; } }
		CameraDirection direction = CameraDirection.CAMERA_DEFAULT;
		public bool Init(CameraDirection cameraDirection) { direction = cameraDirection; Debug.Log("Vuforia camera " + cameraDirection); return true; }
		public bool Deinit() { return true; }
		public bool Start() { return true; }
		public bool Stop() { return true; }
		public CameraDirection GetCameraDirection() { return direction; }
		public bool SetFocusMode(FocusMode mode) { Debug.Log("Vuforia focus " + mode); return true; }
	}

	public interface ITrackableEventHandler
	{
		void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
	}

	public class TrackableBehaviour : MonoBehaviour
	{
		public enum Status { UNKNOWN, NOT_FOUND, UNDEFINED, DETECTED, TRACKED, EXTENDED_TRACKED }
		readonly System.Collections.Generic.List<ITrackableEventHandler> handlers = new System.Collections.Generic.List<ITrackableEventHandler>();
		Status status = Status.NOT_FOUND;
		public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { handlers.Add(handler); }
		// the player's "send <trackable> Found|Lost"
		void Found() { Report(Status.TRACKED); }
		void Lost() { Report(Status.NOT_FOUND); }
		void Report(Status next)
		{
			Status previous = status;
			status = next;
			foreach (ITrackableEventHandler h in handlers.ToArray()) h.OnTrackableStateChanged(previous, next);
		}
	}
}
