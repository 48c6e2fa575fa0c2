/*
 * Runs a boss that, once the research entry time has passed, launches wisps from outside toward
 * its center on a timer. A wisp that reaches the center heals the boss by a fraction of total HP
 * and makes it hop, while a tapped wisp is marked hidden and fades out without healing.
 * ResearchUpdate fills free slots in wispAniCoroutine, MoveWisp drives each wisp and frees its
 * slot at the end, and TouchCat sets flags in hide. All three share these per-wisp arrays, so
 * Awake must size them to wisp.Length first.
 */
using System.Collections.Generic;
using UnityEngine;
using VelvoMex;

public class BossExorcist : AreaCat
{
    private BossDatabase.ExorcistInfo detailInfo;
    [SerializeField]
    private SpriteChanger body2;
    [SerializeField]
    private SpriteChanger eye;
    [SerializeField]
    private SpriteChanger[] wisp;
    /// <summary>
    /// Fixed buffer for the non-allocating raycast, so at most five overlapping colliders are
    /// checked per tap.
    /// </summary>
    private RaycastHit2D[] hits = new RaycastHit2D[5];
    private Coroutine jumpUpdate;
    /// <summary>
    /// One slot per wisp; null means the wisp is idle and free to be launched again.
    /// </summary>
    private Coroutine[] wispAniCoroutine;
    /// <summary>
    /// Polled by MoveWisp every frame; setting it ends the approach and starts the fade-out,
    /// whether the wisp was tapped or reached the center.
    /// </summary>
    private bool[] hide;
    /// <summary>
    /// Time accumulated toward the next spawn; it carries its remainder across cycles.
    /// </summary>
    private float wispRegenDeltaTime;
    private ResearchTouchArea touchArea;
    /// <summary>
    /// Increased on every spawn, so a newer wisp always sorts above older ones.
    /// </summary>
    private int sortingOrder = 10;

    protected override BossDatabase.BossInfo bossInfo => bossDB.Exorcist;
    protected override float researchEntryBodyScale => 0.6f;

    /// <summary>
    /// These index the level tables in detailInfo, which is only set in InitStatus, so they are
    /// valid only after it has run.
    /// </summary>
    private float wispRegenCycle => detailInfo.wispRegenCycle[researchLevel];
    private float wispSpeed => detailInfo.wispSpeed[researchLevel];
    private float hpRecovery => detailInfo.hpRecovery[researchLevel];

    protected override void Awake()
    {
        base.Awake();
        wispAniCoroutine = new Coroutine[wisp.Length];
        hide = new bool[wisp.Length];
    }

    protected override void InitStatus(double defaultHP, float defaultResearchTime)
    {
        base.InitStatus(defaultHP, defaultResearchTime);
        // With "as", a boss entry of another type leaves detailInfo null, and the properties above
        // would then throw.
        detailInfo = bossInfo as BossDatabase.ExorcistInfo;
    }

    protected override void ActivateResearchTool(bool useDefaultTouchArea, int activeTouchCount)
    {
        // The arguments are ignored; touch area 1 is always a 400 by 950 box centered on its
        // anchor.
        base.ActivateResearchTool(true, 1);
        touchArea = ResearchTool.inst.GetTouch(1);
        touchArea.rectTransform.anchoredPosition = Vector2.zero;
        touchArea.rectTransform.sizeDelta = new Vector2(400, 950);
    }

    public override bool TouchCat(int touchAreaIndex)
    {
        Ray ray = MeowCamera.cam.ScreenPointToRay(Input.mousePosition);
        int hitCount = Physics2D.GetRayIntersectionNonAlloc(ray, hits, 20, LayerMask.GetMask("Hittable"));
        for (int i = 0; i < hitCount; i++)
        {
            if (hits[i].collider == null) continue;
            // The collider's sibling index is used as the wisp index, so the hit objects' order
            // under their parent must match the wisp array; only wisps with a running coroutine
            // get hidden.
            int index = hits[i].collider.transform.GetSiblingIndex();
            if (wispAniCoroutine[index] != null)
                hide[index] = true;
        }
        // A tap inside touch area 1 does full damage, any other tap uses _noHitDmgRatio; hitting a
        // wisp does not change this.
        _dmgRatio = touchAreaIndex == 1 ? 1 : _noHitDmgRatio;
        _isDefaultTouchAnimated = touchAreaIndex == 1;
        return base.TouchCat(touchAreaIndex);
    }

    protected override bool ResearchUpdate()
    {
        var ret = base.ResearchUpdate();
        if (ret == true)
        {
            spriteChanger.gameObject.SetActive(false);
            body2.gameObject.SetActive(true);
            eye.gameObject.SetActive(true);
            StartCoroutine(EyeAniUpdate());
        }
        if (elapsedTime > researchEntryTime)
        {
            wispRegenDeltaTime += TimeManager.inst.deltaTime;
            // Example: cycle 2 and accumulated 2.05 gives one spawn and 0.05 carried over. At most
            // one wisp starts per frame, in the lowest free slot; if every slot is busy, the tick
            // is used up with no spawn.
            if (wispRegenDeltaTime > wispRegenCycle)
            {
                wispRegenDeltaTime -= wispRegenCycle;
                for (int i = 0; i < wispAniCoroutine.Length; i++)
                {
                    if (wispAniCoroutine[i] == null)
                    {
                        wisp[i].gameObject.SetActive(true);
                        wisp[i].spriteRenderer.sortingOrder = sortingOrder++;
                        wisp[i].alpha = 1;
                        hide[i] = false;
                        wispAniCoroutine[i] = StartCoroutine(MoveWisp(i));
                        break;
                    }
                }
            }
        }
        return ret;
    }

    private System.Collections.IEnumerator EyeAniUpdate()
    {
        while (true)
        {
            // Toggles the eye between frames 0 and 1 every 0.08 seconds while research time
            // remains, and otherwise waits a frame and checks again.
            if (researchTime > 0)
            {
                eye.Change(eye.index == 0 ? 1 : 0);
                yield return new WaitForSeconds(0.08f);
            }
            else
            {
                yield return null;
            }
        }
    }

    private System.Collections.IEnumerator MoveWisp(int index)
    {
        Vector3 targetPos = Vector3.zero;
        // The integer overload gives 45 to 134 degrees. Rotating up by a positive angle points
        // left, so even-index wisps start on the left and odd-index wisps on the right, 14 units
        // out, then travel back along the same line.
        float angle = Random.Range(45, 135);
        angle *= index % 2 == 0 ? 1 : -1;
        Vector3 vel = Quaternion.Euler(0, 0, angle) * Vector3.up;
        wisp[index].transform.localPosition = targetPos;
        wisp[index].transform.localPosition += 14 * vel;
        var aniUpdate = StartCoroutine(WispAniUpdate(wisp[index]));
        while (true)
        {
            yield return null;
            if (hide[index])
                break;
            wisp[index].transform.localPosition -= vel * wispSpeed * TimeManager.inst.deltaTime;
            // Example: from 14 units out, the wisp heals after covering 10.5 units, which takes
            // 3.5 seconds at wispSpeed 3. With totalHP 1000, hpRecovery 0.1 and currentHP 950, HP
            // becomes 1050 and is clamped to 1000.
            if (Vector3.Distance(wisp[index].transform.localPosition, targetPos) < 3.5f)
            {
                currentHP += totalHP * hpRecovery;
                if (currentHP > totalHP) currentHP = totalHP;
                DamageViewer.inst.Init(currentHP);
                hide[index] = true;
                // Keeps a single hop running at a time; Jump clears the field when it finishes.
                if (jumpUpdate == null)
                {
                    jumpUpdate = StartCoroutine(Jump());
                }
                MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/dark bell", pitch: 0.5f, volume: 0.5f);
                break;
            }
        }
        float deltaTime = 0;
        // The fade lasts 0.4 seconds; the wisp keeps drifting inward while alpha goes from 1 to 0.
        while (deltaTime < 0.4f)
        {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
            wisp[index].transform.localPosition -= vel * wispSpeed * TimeManager.inst.deltaTime;
            wisp[index].alpha = Mathf.Lerp(1, 0, deltaTime / 0.4f);
        }
        wisp[index].gameObject.SetActive(false);
        // Frees the slot so ResearchUpdate can relaunch this wisp.
        wispAniCoroutine[index] = null;
        StopCoroutine(aniUpdate);
        aniUpdate = null;
    }

    private System.Collections.IEnumerator Jump()
    {
        float deltaTime = 0;
        var originBodyPos = body.localPosition;
        // Lifts the body 1 unit over 0.1 seconds and lowers it back over 0.1 seconds.
        while (deltaTime < 0.1f)
        {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
            body.localPosition = Vector3.Lerp(originBodyPos, originBodyPos + new Vector3(0, 1, 0), deltaTime / 0.1f);
        }
        deltaTime = 0;
        while (deltaTime < 0.1f)
        {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
            body.localPosition = Vector3.Lerp(originBodyPos + new Vector3(0, 1, 0), originBodyPos, deltaTime / 0.1f);
        }
        jumpUpdate = null;
    }

    private System.Collections.IEnumerator WispAniUpdate(SpriteChanger wisp)
    {
        // The parameter hides the field of the same name. Frames alternate every 0.4 seconds until
        // MoveWisp stops this coroutine.
        while (true)
        {
            yield return new WaitForSeconds(0.4f);
            wisp.Change(1);
            yield return new WaitForSeconds(0.4f);
            wisp.Change(0);
        }
    }
}
