/*
 * Records this camera's rendered image to an MP4 file on Android by driving a Java object through
 * raw JNI calls. StartCapturing looks up the Java method IDs and sends the camera into a
 * RenderTexture that a UI texture shows. It then creates the Java object as a global reference,
 * configures it with size, frame rate and bit rate, and starts writing to a timestamped file.
 * While isRunning is set, OnPostRender passes the texture's native ID to captureFrame once per
 * frame interval. StopCapturing clears the flag, stops the Java side and releases the render
 * target.
 */
using UnityEngine;
using System.Collections;
using System;

[RequireComponent (typeof(Camera))]
public class Capture : MonoBehaviour {

	/// <summary>
	/// JNI method IDs are static, so all Capture instances share them; every StartCapturing call
	/// looks them up again and overwrites them.
	/// </summary>
	private static IntPtr constructorMethodID = IntPtr.Zero;

    private static IntPtr initCapturingMethodID = IntPtr.Zero;
    private static IntPtr startCapturingMethodID = IntPtr.Zero;
    private static IntPtr captureFrameMethodID = IntPtr.Zero;
    private static IntPtr stopCapturingMethodID = IntPtr.Zero;

    private static IntPtr beginCaptureFrameMethodID = IntPtr.Zero;
    private static IntPtr endCaptureFrameMethodID = IntPtr.Zero;
    private static IntPtr getDirectoryDCIMMethodID = IntPtr.Zero;

    /// <summary>
    /// Filled from the Java getDirectoryDCIM result; the file name is appended with no separator,
    /// so the value acts as a path prefix.
    /// </summary>
    private string videoDir;

    // default settings (if not executed under editor)
    private int videoWidth = 480;
    /// <summary>
    /// StartCapturing replaces these defaults only when the screen is taller than 800 pixels.
    /// </summary>
    private int videoHeight = 640;
	/// <summary>
	/// At 15 fps the capture interval is 1/15 ≈ 0.0667 seconds.
	/// </summary>
	private int videoFrameRate = 15;

	private int videoBitRate = 3000;
    private string fileName = "moe_capture";

	/// <summary>
	/// Global JNI reference to the Java capturing object; zero means it was never created, and
	/// every method that calls into Java checks this first.
	/// </summary>
	private IntPtr capturingObject = IntPtr.Zero;

    private float startTime;
    /// <summary>
    /// Measured from startTime, not from Time.time's origin, and advanced by one interval per
    /// captured frame.
    /// </summary>
    private float nextCaptureTime;

    private bool isRunning = false;
    private bool finalizeFrame = false;

    private AndroidJavaObject playerActivityContext;
    private RenderTexture rt;
    /// <summary>
    /// Native texture ID of rt; CaptureFrame does nothing while it is 0.
    /// </summary>
    private int textureID;

	void Start()
    {
	}

    void OnPreRender ()
    {
    }

    /// <summary>
    /// Unity runs an IEnumerator OnPostRender as a coroutine, so the capture check happens once
    /// after each render of this camera.
    /// </summary>
    public IEnumerator OnPostRender()
    {     
        if (isRunning)
        {
            float frameCounter = Time.time - startTime;
            if (frameCounter >= nextCaptureTime)
            {
                CaptureFrame();
                // Advancing by one interval rather than from the current time means that when
                // rendering falls behind, every rendered frame is captured until the schedule
                // catches up.
                nextCaptureTime += 1.0f / videoFrameRate;
            }

            yield return new WaitForEndOfFrame();
        }
        else
        {
            yield return null;
        }
    }
	
	public void StartCapturing ()
	{
        // In the editor all JNI setup is skipped, capturingObject stays zero, and the method
        // returns at the zero check below without starting.
        if (!Application.isEditor)
        {
        // get the AndroidJavaObject for the current activity context
        using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            // The current activity is passed as the Context argument of the Java constructor.
            playerActivityContext = player.GetStatic<AndroidJavaObject>("currentActivity");
        }

        IntPtr captureClass = AndroidJNI.FindClass("org/yanzi/captrue/Capturing");
         
        // "<init>" is the JNI name for a constructor; this signature takes a Context and two ints,
        // the video width and height. Each failed lookup logs and returns before isRunning is
        // touched.
        constructorMethodID = AndroidJNI.GetMethodID(captureClass, "<init>", "(Landroid/content/Context;II)V");
        if (constructorMethodID == IntPtr.Zero)
        {
            Debug.LogError("Can't find Capturing constructor.");
            return;
        }

        initCapturingMethodID = AndroidJNI.GetMethodID(captureClass, "initCapturing","(IIII)V");
        if (initCapturingMethodID == IntPtr.Zero)
        {
            Debug.LogError("Can't find initCapturing() method.");
            return;
        }

        startCapturingMethodID = AndroidJNI.GetMethodID(captureClass, "startCapturing", "(Ljava/lang/String;)V");
        if (startCapturingMethodID == IntPtr.Zero)
        {
            Debug.LogError("Can't find startCapturing() method.");
            return;
        }

        captureFrameMethodID = AndroidJNI.GetMethodID(captureClass, "captureFrame", "(I)V");
        if (captureFrameMethodID == IntPtr.Zero)
        {
            Debug.LogError("Can't find captureFrame() method.");
            return;
        }

        beginCaptureFrameMethodID = AndroidJNI.GetMethodID(captureClass, "beginCaptureFrame", "()V");
        if (beginCaptureFrameMethodID == IntPtr.Zero)
        {
            Debug.LogError("Can't find beginCaptureFrameMethodID() method.");
            return;
        }

        endCaptureFrameMethodID = AndroidJNI.GetMethodID(captureClass, "endCaptureFrame", "()V");
        if (endCaptureFrameMethodID == IntPtr.Zero)
        {
            Debug.LogError("Can't find endCaptureFrameMethodID() method.");
            return;
        }

        stopCapturingMethodID = AndroidJNI.GetMethodID(captureClass, "stopCapturing", "()V");
        if (stopCapturingMethodID == IntPtr.Zero)
        {
            Debug.LogError("Can't find stopCapturingMethodID() method.");
            return;
        }

        getDirectoryDCIMMethodID = AndroidJNI.GetStaticMethodID(captureClass, "getDirectoryDCIM", "()Ljava/lang/String;");

        jvalue[] args = new jvalue[0];
        videoDir = AndroidJNI.CallStaticStringMethod(captureClass, getDirectoryDCIMMethodID, args);

        // Despite its name this holds the height/width ratio, e.g. 1920/1080 ≈ 1.778.
        float isPortrait = (float)Screen.height / Screen.width;

        // set to portait size
        if (Screen.height > 800) {
            videoHeight = 800;
            // With that ratio, videoWidth = (int)(800 / 1.778) = 450, keeping the screen's aspect.
            videoWidth = (int)(videoHeight / isPortrait);
        }

        // conf render
        rt = new RenderTexture(Screen.currentResolution.width, Screen.currentResolution.height, 24);
        rt.antiAliasing = QualitySettings.antiAliasing;

        // The camera now draws into rt instead of the screen; rendering once right away gives rt
        // an image before its native ID is read.
        this.camera.targetTexture = rt;
        this.camera.Render();

        RenderTexture.active = rt;
        // Because the camera no longer draws to the screen, this UI texture is what displays its
        // output.
        Common.ui.RT.GetComponent<UITexture>().mainTexture = rt;

        textureID = rt.GetNativeTextureID();

        // can't call methods like (new Capture(this, textureID, width, height, fps, bitrate))
        // as "Native object is only alive on the thread that was used for its creation"
        // so we'll explicitly create the object on the Unity/main thread
        jvalue[] jArgs = AndroidJNIHelper.CreateJNIArgArray(new System.Object[] { playerActivityContext, videoWidth, videoHeight });
        // NewObject returns a local reference that is only valid during the current native call,
        // so it is promoted to a global reference and the local one is released.
        IntPtr tmpObject = AndroidJNI.NewObject(captureClass, constructorMethodID, jArgs);
        if (tmpObject == IntPtr.Zero)
        {
            Debug.LogError("Can't create Capturing object.");
            return;
        }
        capturingObject = AndroidJNI.NewGlobalRef(tmpObject);
        AndroidJNI.DeleteLocalRef(tmpObject);

        AndroidJNI.DeleteLocalRef(captureClass);
        }

        // Kept false during setup so OnPostRender captures nothing before initCapturing and
        // startCapturing have run.
        isRunning = false;

        Debug.Log("--- videoFrameRate = " + videoFrameRate);
        Debug.Log("--- 1.0f / videoFrameRate = " + 1.0f / videoFrameRate);

        Debug.Log("--StartCapturing-- textureID:" + textureID);

        if (capturingObject == IntPtr.Zero) {
            return;
        }

        // The order matches the (IIII) signature: width, height, frame rate, bit rate.
        jvalue[] args2 = new jvalue[4];
        args2[0].i = videoWidth;
        args2[1].i = videoHeight;
        args2[2].i = videoFrameRate;
        args2[3].i = videoBitRate;

        Debug.Log("videoWidth:" + videoWidth);
        Debug.Log("videoHeight:" + videoHeight);
        Debug.Log("videoFrameRate:" + videoFrameRate);
        Debug.Log("videoBitRate:" + videoBitRate);

        AndroidJNI.CallVoidMethod(capturingObject, initCapturingMethodID, args2);

        DateTime dateTime = DateTime.Now;
        // Day, month, two-digit year, then hour on a 12-hour clock with no AM/PM marker, minutes,
        // seconds and milliseconds.
        string currentTime = dateTime.ToString("ddMMyy-hhmmss.fff");
        string videoFileName = fileName + currentTime + ".mp4";
        jvalue[] args3 = new jvalue[1];
        args3[0].l = AndroidJNI.NewStringUTF(videoDir + videoFileName);
        AndroidJNI.CallVoidMethod(capturingObject, startCapturingMethodID, args3);

        startTime = Time.time;
        // A zero target means the first post-render after starting captures at once.
        nextCaptureTime = 0.0f;

        isRunning = true;
    }

    private void CaptureFrame()
    {
        if (capturingObject == IntPtr.Zero)
        {
            return;
        }

        if (textureID != 0) {
            jvalue[] args = new jvalue[1];
            args[0].i = textureID;
            AndroidJNI.CallVoidMethod(capturingObject, captureFrameMethodID, args);
        }
    }

    private void BeginCaptureFrame()
    {
        if (capturingObject == IntPtr.Zero)
        {
            return;
        }

        jvalue[] args = new jvalue[0];
        AndroidJNI.CallVoidMethod(capturingObject, beginCaptureFrameMethodID, args);
    }

    private void EndCaptureFrame()
    {
        if (capturingObject == IntPtr.Zero)
        {
            return;
        }

        jvalue[] args = new jvalue[0];
        AndroidJNI.CallVoidMethod(capturingObject, endCaptureFrameMethodID, args);
    }

    /// <summary>
    /// The flag is cleared first so OnPostRender stops capturing even when no Java object exists.
    /// </summary>
    public void StopCapturing()
    {
        isRunning = false;

        if (capturingObject == IntPtr.Zero)
        {
            return;
        }

		jvalue[] args = new jvalue[0];
        AndroidJNI.CallVoidMethod(capturingObject, stopCapturingMethodID, args);

        // Detaching rt makes the camera render to the screen again before the texture is
        // destroyed.
        this.camera.targetTexture = null;
        RenderTexture.active = null;
        GameObject.Destroy(rt);

        Common.ui.RT.GetComponent<UITexture>().mainTexture = null;
    }
}
