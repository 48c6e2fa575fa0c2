/*
 * Runs a key-triggered capture loop that survives scene loads. Pressing actionKey or calling
 * OnCapture toggles CaptureCoroutine through the single captureCo handle. The loop calls
 * UI.inst.SetToggleNothing once, then calls nativeShare.Share at the end of a frame, once in Once
 * mode or every captureItv seconds in Continuously mode. CaptureScreenshot separately saves a PNG
 * into a Screenshot folder.
 */
#pragma warning disable 0649

using System;
using System.Collections;
using System.IO;
using UnityEngine;

public sealed class ScreenCapturer : MonoBehaviour
{
    #region Define

    public enum Mode
    {
        Once,
        Continuously
    }

    public static class FileExtentions
    {
        public const string ASSET = ".asset";
        public const string PNG = ".png";
    }

    #endregion

    #region SerializeField

    [SerializeField] private Mode _mode;
    [SerializeField] private KeyCode _actionKey = KeyCode.Return;
    [SerializeField, Tooltip("캡쳐 주기.(Only use Continuously mode)")]private float _captureSecondsInterval = 1f;
    #endregion

    #region private Fields

    private const string SCREENSHOT_FOLDER_NAME = "Screenshot";
    private const string SCREENSHOT_FILE_EXTENSION = ".png";

    #endregion
    #region Field
    [SerializeField]
    private NativeShare nativeShare;
    private Coroutine captureCo { get; set; }
    public KeyCode actionKey
    {
        get => _actionKey;
        set => _actionKey = value;
    }

    public Mode mode
    {
        get => _mode;
        set
        {
            // Switching to Once stops a running loop at once; switching to Continuously starts
            // nothing by itself.
            _mode = value;
            if (value == Mode.Once && captureCo != null)
            {
                StopCoroutine(captureCo);
                captureCo = null;
            }
        }
    }
 
    public float captureItv
    {
        get => _captureSecondsInterval;
        set => _captureSecondsInterval = value;
    }

    #endregion

    #region Methods : UnityMessages
    private void Awake() => DontDestroyOnLoad(gameObject);
    /// <summary>
    /// Deactivating the GameObject stops its coroutines but leaves the handle set; clearing it here
    /// lets the next press start a new loop instead of stopping a finished one.
    /// </summary>
    private void OnEnable() => captureCo = null;
    private void Update()
    {
        if (Input.GetKeyDown(actionKey))
        {
            if (captureCo == null)
            {
                captureCo = StartCoroutine(CaptureCoroutine());
            }
            else
            {
                StopCoroutine(captureCo);
                captureCo = null;
            }
        }
    }

    public void OnCapture()
    {
        if (captureCo == null)
        {
            captureCo = StartCoroutine(CaptureCoroutine());
        }
        else
        {
            StopCoroutine(captureCo);
            captureCo = null;
        }
    }

    #endregion

    #region Methods

    private IEnumerator CaptureCoroutine()
    {
        UI.inst.SetToggleNothing();
        while (true)
        {
            yield return new WaitForEndOfFrame();
            nativeShare.Share();
            if (mode == Mode.Once)
                break;

            yield return new WaitForSeconds(captureItv);
        }
        // Reached only in Once mode; clearing the handle lets the next press start a capture
        // rather than stop one.
        captureCo = null;
    }

    /// <summary>
    /// The file name is the folder name, a timestamp and .png. The timestamp uses full-width colon
    /// characters instead of ':', which Windows file names cannot contain.
    /// </summary>
    public void CaptureScreenshot()
    {
  
        // 스크린샷이 저장될 폴더 정보 가져오기.
        // Screenshot 폴더 없으면 생성.
        DirectoryInfo directoryInfo = new DirectoryInfo(Directory.GetCurrentDirectory());
        // GetDirectories with the folder name as its pattern returns the match, so an empty array
        // means the folder is missing from the current working directory.
        if (directoryInfo.GetDirectories(SCREENSHOT_FOLDER_NAME).Length <= 0)
        {
            directoryInfo.CreateSubdirectory(SCREENSHOT_FOLDER_NAME);
        }

        // 저장될 스크린샷 파일 이름 생성.
        string filename = string.Format("{0} {1}{2}", SCREENSHOT_FOLDER_NAME, DateTime.Now.ToString("yyyy.MM.dd(HH：mm：ss)"), SCREENSHOT_FILE_EXTENSION);
        // 스크린샷 저장.
        Application.CaptureScreenshot(string.Format("{0}\\{1}", SCREENSHOT_FOLDER_NAME, filename));
    }

    #endregion
}
