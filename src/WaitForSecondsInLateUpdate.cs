using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 지정한 시간 동안 대기하면서, 매 확인 시점마다 액션을 수행합니다.
/// </summary>
public class WaitForSecondsDuring : CustomYieldInstruction
{
    /// <summary>
    /// 대기 중 수행할 액션.
    /// </summary>
    UnityAction<WaitForSecondsDuring> action;

    public float startTime;
    public float waitTime;

    public WaitForSecondsDuring(float sec, UnityAction<WaitForSecondsDuring> action)
    {
        startTime = Time.time;
        waitTime = sec;
        this.action = action;
    }

    /// <summary>
    /// 대기 시작 후 경과한 시간.
    /// </summary>
    public virtual float passedTime => Time.time - startTime;
    public float leftTime => waitTime - passedTime;
    public float passedRatio => Mathf.Clamp01(passedTime / waitTime);
    public override bool keepWaiting
    {
        get
        {
            // Runs before the time test, so the action also runs on the final check that ends the
            // wait. A null action throws here.
            action(this);
            return passedTime < waitTime;
        }
    }
}

public class WaitForSecondsRealtimeDuring : WaitForSecondsDuring
{
    public WaitForSecondsRealtimeDuring(float sec, UnityAction<WaitForSecondsDuring> action) : base(sec, action)
    {
        // Replaces the Time.time value set by the base constructor, so the wait ignores
        // Time.timeScale.
        startTime = Time.realtimeSinceStartup;
    }

    public override float passedTime => Time.realtimeSinceStartup - startTime;
}
