/*
 * Captures a screenshot and, when not running in the editor, opens the Android share chooser with
 * it. Share starts the coroutine only if no run is in progress. The coroutine hides the toast and
 * waits for the frame to finish. It then names the file from a counter stored in PlayerPrefs,
 * captures, waits one second and restores the UI lock. Finally it builds an ACTION_SEND intent
 * through JNI, carrying a file URI under persistentDataPath, the PNG type and ShareMessage, and
 * starts a chooser for it.
 */
using System.Collections;
using UnityEngine;
using VelvoMex;

/// <summary> 
/// https://docs.unity3d.com/ScriptReference/Application.CaptureScreenshot.html 
/// http://answers.unity.com/answers/1308514/view.html 
/// </summary> 
public class NativeShare : MonoBehaviour
{

    /// <summary> 
    ///  Filename. Note that CaptureScreenshot actually takes a "super size" screenshot, which might be much larger then the screen size. 
    /// </summary> 
    public string ScreenshotName = "meow_screenshot";

    /// <summary> 
    /// Filetype/extension to use. PNG is usually never slower and generates smaller files totally lossless. Use PNG, say NO to JPG.
    /// </summary> 
    public string extension { get { return ".png"; } }

    public string subject;
    public string ShareMessage;
    public string url;

    /// <summary>
    /// Set when the coroutine begins and cleared only at its end, so repeated Share calls during a
    /// run are ignored.
    /// </summary>
    bool isProcessing = false;


    public void ShareScreenshotWithText()
    {
    }

    public void Share()
    {
        if (!isProcessing)
            StartCoroutine(ShareScreenshot());
    }

    public IEnumerator ShareScreenshot()
    {
        isProcessing = true;
        // wait for graphics to render
        Toast.inst.Hide();
        // Capturing after the end of the frame means the image includes the fully rendered frame,
        // with the toast already hidden.
        yield return new WaitForEndOfFrame();
        int idx = PlayerPrefs.GetInt("Screenshot Index", 1);
        // ToString("00") pads to two digits; with the default name, index 3 gives
        // meow_screenshot_03.png. The next index is stored before capturing, so the following
        // share uses another name.
        string fileName = ScreenshotName + "_" + idx.ToString("00") + extension;
        PlayerPrefs.SetInt("Screenshot Index", JUtility.CircularNum(idx + 1, 1, 11));

        Application.CaptureScreenshot(fileName);
        // Gives the capture a second before the UI is restored and the file path is handed to
        // Android.
        yield return new WaitForSeconds(1);

        UI.inst.hidableUI.ResetUILock();
        GetComponent<UILock>().OnClick(false);

        if (!Application.isEditor)
        {
            // The capture is given only a file name, and this path expects it under
            // persistentDataPath.
            string screenShotPath = Application.persistentDataPath + "/" + fileName;

            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + screenShotPath);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject>("setType", @"image/png");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), ShareMessage);

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            // The chooser title comes from UIStringKey.android_native_save_message.
            AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, UIStringKey.android_native_save_message);
            currentActivity.Call("startActivity", jChooser);
        }




        // Reset only after the chooser is started, or after the editor skips that step, so a new
        // share can begin.
        isProcessing = false;
    }
}
