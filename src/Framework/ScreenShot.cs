/*
 * Holds inspector settings for screen capture (mode, on switch, trigger key and interval) and acts
 * as the ITimer owner of a Timer. When that timer reports time-over, this class calls
 * CaptureScreenshot and then restarts the timer while keeping any overshoot, so captures repeat at
 * the timer's length.
 */
using UnityEngine;

namespace Framework
{
    public sealed class ScreenShot : MonoBehaviour, ITimer
    {
        // ========== Variables ==========
        #region Variables

        private const string LOG_MSG_CAPTURE = "Screenshot capture succeed.";
        private const string FOLDER_NAME = "Screenshot";
        private const string FILE_EXTENSION = ".png";

        #region Prefab Settings

        [SerializeField] private Mode _mode;
        [SerializeField] private bool _switchOn = true;
        [SerializeField] private KeyCode _actionKey = KeyCode.P;

        [Tooltip("mode가 Continuously일 경우에만 사용한다. 몇 초 마다 캡쳐할 것인지?")]
        [SerializeField] private float _captureSecondsInterval = 1.0f;
        #endregion

        #endregion
        // ========== Properties ==========
        #region Properties

        private Timer timer { get; set; }
        private int screenshotNum { get; set; }
        private bool isCapturing { get; set; } = false;

        #region Read Only

        /// <summary>
        /// These setters write straight into the serialized fields, so changes made at runtime also
        /// change the values shown in the inspector.
        /// </summary>
        public bool switchOn { get => _switchOn; set => _switchOn = value; }
        public KeyCode actionKey { get => _actionKey; set => _actionKey = value; }
        public Mode mode { get => _mode; set => _mode = value; }
        public float captureItv { get => _captureSecondsInterval; set => _captureSecondsInterval = value; }

        #endregion // Read Only

        #endregion

        #region Set Callback: Timer

        /// <summary>
        /// Timer.Update has already stopped the timer before calling this method, and tagNum is
        /// ignored here. Restart(true) keeps the overshoot: with a maxTime of 1.0 and a passedTime
        /// of 1.2, the next cycle starts at 0.2, so lag does not pile up.
        /// </summary>
        public void ProcessTimeOver(int tagNum)
        {
            CaptureScreenshot();
            timer.Restart(true);
        }

        #endregion

        public void CaptureScreenshot()
        {
        }

        #region Class

        public enum Mode
        {
            Once,
            Continuously
        }

        #endregion // Class
    } // class.
} // namespace.
