using System;
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// Plain serializable class, not a MonoBehaviour: it only advances when its holder calls
    /// Update(deltaTime) each frame.
    /// </summary>
    [Serializable]
    public class Timer
    {
        // ========== Variables ==========
        #region Variables

        [SerializeField] private ITimer _owner;
        [SerializeField] private float _maxTime;
        [SerializeField] private bool _isPlaying;

        #endregion
        // ========== Properties ==========
        #region Properties

        private bool isTimeOver => passedTime >= maxTime;

        #region Read Only

        public ITimer owner { get => _owner; set => _owner = value; }

        /// <summary>
        /// time-out이 여럿일 경우, 어떤 것에 대한 time-out인지 알려주는 kind 값.
        /// </summary>
        public int tagNum { get; set; }

        /// <summary>
        /// Negative values are stored as 0, and a 0 timer times out on the first playing Update.
        /// </summary>
        public float maxTime { get => _maxTime; set => _maxTime = Mathf.Max(0, value); }

        public bool isPlaying { get => _isPlaying; set => _isPlaying = value; }

        /// <summary>
        /// time-out 된 시간이 있을 경우, 그 값이 사라지지 않고 남는다.
        /// </summary>
        public float passedTime { get; private set; }

        /// <summary>
        /// Goes negative after a time-out, because passedTime keeps the overshoot.
        /// </summary>
        public float leftTime => maxTime - passedTime;

        /// <summary>
        /// 시간이 차면 1에 가까워진다.
        /// </summary>
        public float passedRatio => (passedTime == 0 || maxTime == 0) ? 0 : Mathf.Clamp01(passedTime / maxTime);

        #endregion // Read Only


        #endregion
        // ========== Constructor ==========
        #region Constructor

        public Timer() { }

        public Timer(float maxTime)
        {
            // isPlaying here reads the field, still false during construction, so this timer
            // starts stopped.
            Init(maxTime, isPlaying, null, 0);
        }

        public Timer(ITimer owner, int tagNum = 0)
        {
            SetOwner(owner, tagNum);
        }

        public Timer(float maxTime, ITimer owner, int tagNum = 0)
        {
            Init(maxTime, false, owner, tagNum);
        }

        public Timer(float maxTime, bool isPlaying, ITimer owner, int tagNum = 0)
        {
            Init(maxTime, isPlaying, owner, tagNum);
        }

        #endregion
        // ========== MonoBehaviour Functions ==========
        #region MonoBehaviour Functions

        /// <summary>
        /// time-over 되면 owner에게 알려준다.
        /// 그러기 위해, owner는 ITimer를 상속한 자여야 한다.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (!isPlaying) return;

            ProcessPassedTime(deltaTime);

            // Checked after adding the time, so the Update that reaches maxTime notifies the owner
            // in that same frame.
            if (isTimeOver) ProcessTimeOver();
        }

        #endregion


        public void Init(float maxTime, bool isPlaying, ITimer owner, int tagNum = 0)
        {
            Reset(maxTime, isPlaying);
            SetOwner(owner, tagNum);
        }

        public void SetOwner(ITimer owner, int tagNum = 0)
        { this.owner = owner; this.tagNum = tagNum; }


        #region Reset

        public void Reset() { Reset(maxTime); }

        public void Reset(float maxTime) { Reset(maxTime, isPlaying); }

        public void Reset(bool isPlaying) { Reset(maxTime, isPlaying); }

        public void Reset(float maxTime, bool isPlaying)
        {
            this.maxTime = maxTime;
            passedTime = 0;
            this.isPlaying = isPlaying;
        }

        /// <summary>
        /// 시간 기록을 초기화하고 다시 시작한다.
        /// (useOverTime 이 true 이고 시간이 넘었으면, 넘은 시간만큼을 남긴다.)
        /// </summary>
        public void Restart(bool useOverTime = false) { Restart(maxTime, useOverTime); }

        /// <summary>
        /// 시간 기록을 초기화하고 다시 시작한다.
        /// (useOverTime 이 true 이고 시간이 넘었으면, 넘은 시간만큼을 남긴다.)
        /// 단, 타이머 시간 설정을 새로운 값으로 적용한다.
        /// </summary>
        /// <param name="maxTime">잴 시간</param>
        public void Restart(float maxTime, bool useOverTime = false)
        {
            if (useOverTime && isTimeOver)
            {
                // Uses the old maxTime before the new one is set below, so the overshoot carries
                // over. For example, maxTime 1 and passedTime 1.3 leaves 0.3.
                passedTime -= this.maxTime;
            }
            else { passedTime = 0; }

            this.maxTime = maxTime;
            Play();
        }

        #endregion // Reset

        #region Play & Stop

        public void Play() => isPlaying = true;
        public void Start() => Play();
        public void Stop() => isPlaying = false;

        #endregion // Play & Stop

        #region Process

        /// <summary>
        /// Update마다 경과 시간 기록.
        /// </summary>
        private void ProcessPassedTime(float deltaTime)
        {
            // Not clamped, so the overshoot past maxTime stays until the next Reset or Restart.
            passedTime += deltaTime;
        }

        /// <summary>
        /// 경과한 시간이 설정한 시간을 넘었을 경우.
        /// </summary>
        private void ProcessTimeOver()
        {
            // Stops before notifying, so an owner that calls Restart inside the callback leaves
            // the timer playing.
            isPlaying = false;

            owner?.ProcessTimeOver(tagNum);
        }

        #endregion // Process
    } // class.
} // namespace.
