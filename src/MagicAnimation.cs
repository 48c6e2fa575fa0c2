/*
 * Loops a magic gesture: the arm rises, wobbles and returns to its original pose, where the one
 * registered callback fires before a 4 s hold.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 매직 연출
/// </summary>
public class MagicAnimation : CatAnimation
{
    [SerializeField]
    protected SpriteChanger body;
    [SerializeField]
    protected SpriteChanger arm;
    [SerializeField]
    protected SpriteChanger head;

    private UnityAction onEndFrame;

    /// <summary>
    /// 애니메이션이 엔드 프레임이 되었을 때 이벤트 발생.
    /// Arm.Original 일 때 호출됨.
    /// </summary>
    public void RegistEndFrameListener(UnityAction action)
    {
        // Replaces any earlier listener instead of adding to it, so only one action is held at a
        // time.
        onEndFrame = action;

    }
    /// <summary>
    /// 애니메이션 이벤트 끊기. 안 그러면 갯수만큼 호출됨.
    /// </summary>
    public void RemoveEventAll()
    {
        onEndFrame = null;
    }

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        body.sprites = group.Find("Magic_body").sprites;
        arm.sprites = group.Find("Magic_arm").sprites;
        head.sprites = group.Find("Magic_head").sprites;

        // Shows the original pose of each part right away, before the loop starts.
        body.Change((int)Body.Original);
        arm.Change((int)Arm.Original);
        head.Change((int)Head.Original);
    }

    protected override IEnumerator AnimationUpdate()
    {
        // One loop has four 0.1 s steps up, five 0.05 s wobble steps, two 0.1 s steps down and the
        // 4 s hold, about 4.85 s in all; the first callback comes about 0.85 s in.
        float waitTime = 0.1f;
        while (true)
        {
            arm.Change((int)Arm.Original);
            yield return new WaitForAnimationTime(this, waitTime);
            arm.Change((int)Arm.Move1);
            yield return new WaitForAnimationTime(this, waitTime);
            arm.Change((int)Arm.Move2);
            yield return new WaitForAnimationTime(this, waitTime);
            arm.Change((int)Arm.Move3);
            yield return new WaitForAnimationTime(this, waitTime);
            arm.Change((int)Arm.Move4);
            yield return new WaitForAnimationTime(this, waitTime / 2);
            arm.Change((int)Arm.Move3);
            yield return new WaitForAnimationTime(this, waitTime / 2);
            arm.Change((int)Arm.Move2);
            yield return new WaitForAnimationTime(this, waitTime / 2);
            arm.Change((int)Arm.Move3);
            yield return new WaitForAnimationTime(this, waitTime / 2);
            arm.Change((int)Arm.Move4);
            yield return new WaitForAnimationTime(this, waitTime / 2);
            arm.Change((int)Arm.Move3);
            yield return new WaitForAnimationTime(this, waitTime);
            arm.Change((int)Arm.Move2);
            yield return new WaitForAnimationTime(this, waitTime);
            arm.Change((int)Arm.Original);

            //원래 자세에서 이벤트 발생.
            if (onEndFrame != null)
                onEndFrame.Invoke();
            yield return new WaitForAnimationTime(this, 4.0f);
        }
    }
}
