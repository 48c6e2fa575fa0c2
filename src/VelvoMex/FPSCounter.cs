/*
 * A Text component that shows the best, worst and average frame rate, refreshed every updatePeriod
 * seconds of real time. Update feeds samples into an FPS object until the period has passed, then
 * prints its statistics and resets it for the next window.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;

namespace VelvoMex
{
    [RequireComponent(typeof(Text))]
    [DisallowMultipleComponent]
    public class FPSCounter : MonoBehaviour
    {
        private float accumTime = 0.0f;

        [SerializeField]
        private float _updatePeriod = 0.5f;

        public Text uiTxt;
        private FPS fps = new FPS();
        private StringBuilder sb = new StringBuilder();

        public RectTransform rtTr { get { return transform as RectTransform; } }

        public float updatePeriod
        {
            get { return _updatePeriod; }
            set { _updatePeriod = value; }
        }

        private void Awake()
        {
            uiTxt = GetComponent<Text>();
        }

        private void OnEnable()
        {
            // Only the window timer restarts on enable; samples already collected are kept.
            accumTime = 0.0f;
        }

        private void Update()
        {
            if (accumTime < updatePeriod)
            {
                // Unscaled time keeps the readings independent of Time.timeScale.
                fps.Update(Time.unscaledDeltaTime);
                accumTime += Time.unscaledDeltaTime;
            }
            else
            {
                // Subtracting keeps the overshoot: with a 0.5 s period and 0.2 s frames, time
                // reaches 0.6, so the next frame prints and carries 0.1 into the new window. The
                // frame that prints adds no sample.
                accumTime -= updatePeriod;
                sb.Length = 0;

                sb.AppendFormat("Best       : {0}\nWorst     : {1}\nAverage : {2}",
                    System.Math.Round(fps.best, 1).ToString("0.0"),
                    System.Math.Round(fps.worst, 1).ToString("0.0"),
                    System.Math.Round(fps.avr, 1).ToString("0.0")
                );

                uiTxt.text = sb.ToString();
                fps.Reset();
            }
        }
    }
}
