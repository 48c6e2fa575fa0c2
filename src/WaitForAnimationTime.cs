using UnityEngine;

/// <summary>
/// Yield instruction that waits a time scaled by the global animation time scale and the cat's
/// animation speed. For example, 2 s at scale 1 and speed 2 waits 1 s.
/// </summary>
public class WaitForAnimationTime : CustomYieldInstruction {
	private float startTime;
	public float waitTime;
	private CatAnimation ani;

    public WaitForAnimationTime(CatAnimation ani, float time) {
        startTime = TimeManager.inst.time;
        this.waitTime = time;
		this.ani = ani;
    }

    public override bool keepWaiting {
        get {
            return (TimeManager.inst.time - startTime) < waitTime * (1.0f / (TimeManager.inst.animationTimeScale * ani.animationSpeed));
        }
    }
}
