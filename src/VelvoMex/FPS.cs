/*
 * Keeps running frame-rate statistics from frame times. Each Update turns a delta into a
 * frames-per-second sample and folds it into a sum, a count, and the lowest and highest values.
 * Reset returns every value to its starting state.
 */
using UnityEngine;

namespace VelvoMex
{
    public class FPS
    {
        public FPS()
        {
            worst = float.MaxValue;
        }

        private float accum { get; set; }
        public float worst { get; private set; }
        public float best { get; private set; }
        public int cnt { get; private set; }

        /// <summary>
        /// With no samples this is 0/0, which for floats gives NaN rather than an exception.
        /// </summary>
        public float avr  { get { return accum / (float)cnt; } }

        public void Update(float deltaTime)
        {
            // A delta of 0.02 s gives a sample of 50.
            float fps = (1.0f / deltaTime);
            cnt++;
            accum += fps;

            if (fps < worst)        worst = fps;
            else if (fps > best)    best = fps;
        }

        public void Reset()
        {
            accum = best = 0.0f;
            worst = float.MaxValue;
            cnt = 0;
        }
    }
}
