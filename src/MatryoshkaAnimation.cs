/*
 * Shows nesting dolls whose heads lift off and settle back in turn. Awake scales each doll.
 * InitSprite gives every doll the same head and body sprites and, in custom mode, swaps the plain
 * body for the dolls. AnimationUpdate resets the heads, then loops: it opens the first and second
 * doll and closes them in reverse order. OpenHead and CloseHead both move a doll's first child
 * (its head) between the rest position and a raised, tilted one.
 */
using UnityEngine;
using System.Collections;

public class MatryoshkaAnimation : BossIdleAnimation
{
    [SerializeField] private Transform[] childs;
    [SerializeField] private AnimationCurve curve = null;

    private readonly Vector3 ORIGIN_HEAD_POS = new Vector3(-2.93f, -1.59f, 0f);

    protected override bool defaultAniValue { get { return false; } }
    public override bool useCustomAnimationInfo { get { return true; } }

    protected override void Awake()
    {
        base.Awake();

        // Each doll's uniform scale comes from BossMatryoshka.CalcNextScale for its index.
        for (int i = 0; i < childs.Length; ++i)
        {
            var value = BossMatryoshka.CalcNextScale(i);
            childs[i].transform.localScale = new Vector3(value, value, value);
        }
    }

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        base.InitSprite(group, interior);

        if (!useDefaultAni)
        {
            var head = group.Find("Matryoshka_head").sprites;
            var body = group.Find("Matryoshka_body").sprites;
            for (int i = 0; i < childs.Length; ++i)
            {
                // Relies on the head and body SpriteChangers coming first and second in hierarchy
                // order. Inactive ones are included.
                var changers = childs[i].GetComponentsInChildren<SpriteChanger>(true);
                changers[0].sprites = head;
                changers[1].sprites = body;

                changers[0].Change(0);
                changers[1].Change(0);
            }
        }

        body.gameObject.SetActive(useDefaultAni);
        for (int i = 0; i < childs.Length; ++i)
        {
            childs[i].gameObject.SetActive(!useDefaultAni);
        }
    }

    protected override IEnumerator AnimationUpdate()
    {
        // Heads are put back at rest on every run, so a run interrupted mid-open starts closed.
        for (int i = 0; i < childs.Length; ++i)
        {
            childs[i].GetChild(0).localPosition = ORIGIN_HEAD_POS;
            childs[i].GetChild(0).localRotation = Quaternion.identity;
        }

        if (useDefaultAni)
        {
            yield return base.AnimationUpdate();
        }
        else
        {
            // One cycle waits 4 s, opens doll 0, waits 0.5 s, opens doll 1, waits 2 s, then closes
            // doll 1 and doll 0. With each move taking 0.2 s, that is about 7.3 s.
            for (;;)
            {
                yield return new WaitForAnimationTime(this, 4f);
                yield return StartCoroutine(OpenHead(childs[0]));
                yield return new WaitForAnimationTime(this, 0.5f);
                yield return StartCoroutine(OpenHead(childs[1]));

                yield return new WaitForAnimationTime(this, 2f);
                yield return StartCoroutine(CloseHead(childs[1]));
                yield return StartCoroutine(CloseHead(childs[0]));
            }
        }
    }

    private IEnumerator OpenHead(Transform target)
    {
        Transform headTrans = target.GetChild(0);
        float time = 0;
        // The raised position is 1 unit left of and 7 units above the rest position.
        Vector3 targetPos = new Vector3(ORIGIN_HEAD_POS.x - 1f, ORIGIN_HEAD_POS.y + 7f, 0f);

        while (time < 0.2f)
        {
            yield return null;
            var deltaTime = TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;
            time += deltaTime;
            // Lerp clamps its fraction to 1, so overshooting time on the last frame cannot carry
            // the head past targetPos.
            headTrans.localPosition = Vector3.Lerp(ORIGIN_HEAD_POS, targetPos, time / 0.2f);
            // The spin uses unscaled TimeManager deltaTime at 70 degrees per second. The snap
            // after the loop fixes the final tilt at 14 degrees, whatever angle was reached.
            headTrans.localRotation = Quaternion.Euler(0f, 0f, headTrans.localRotation.eulerAngles.z + 70f * TimeManager.inst.deltaTime);
        }
        headTrans.localPosition = targetPos;
        headTrans.localRotation = Quaternion.Euler(0f, 0f, 14f);
    }

    private IEnumerator CloseHead(Transform target)
    {
        Transform headTrans = target.GetChild(0);
        float time = 0;
        // Starts from wherever the head actually is, so closing also works from a partly open
        // head.
        Vector3 originPos = headTrans.localPosition;

        while (time < 0.2f)
        {
            yield return null;
            var deltaTime = TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;
            time += deltaTime;
            headTrans.localPosition = Vector3.Lerp(originPos, ORIGIN_HEAD_POS, time / 0.2f);
            headTrans.localRotation = Quaternion.Euler(0f, 0f, headTrans.localRotation.eulerAngles.z - 70f * TimeManager.inst.deltaTime);
        }
        headTrans.localPosition = ORIGIN_HEAD_POS;
        headTrans.localRotation = Quaternion.identity;
    }
}
