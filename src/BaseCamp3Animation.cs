/*
 * Runs a camp scene's idle decorations as independent endless coroutines. They are a left and
 * right transform rocked by ±10 degrees, sprites swapped at random intervals, a sprite that drops
 * in and fades out, ghost-cat sprites fading in at random spots, a bat following spline paths, and
 * a wandering sprite with its own frame cycle. Awake caches the thunder start position, the ghost
 * appear points and the CampPoint listeners. OnEnable starts every loop and OnDisable stops them.
 * Every wait and per-frame step is scaled by TimeManager.inst.animationTimeScale, so a scale of 2
 * runs everything twice as fast.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseCamp3Animation : MonoBehaviour
{
    [System.Serializable]
    public struct RandomSpriteChanger
    {
        /// <summary>
        /// The changer's frame is replaced with a random index after each pause; spriteMinTime and
        /// spriteMaxTime bound that pause before time scaling.
        /// </summary>
        public SpriteChanger changer;
        public float spriteMinTime;
        public float spriteMaxTime;
    }

    [System.Serializable]
    public struct CastleFly
    {
        /// <summary>
        /// The two transforms rock in opposite directions. The rest pose is left +10 and right -10
        /// degrees about Z, held for a random minTime..maxTime, followed by three quick pose swaps
        /// of frameTime each.
        /// </summary>
        public Transform left;
        public Transform right;
        public float minTime;
        public float maxTime;
        public float frameTime;
    }

    [System.Serializable]
    public struct Thunder
    {
        /// <summary>
        /// moveTime is used both for the drop from 8 units above originPos and for the fade-out
        /// after it; viewTime is the hold between the two.
        /// </summary>
        public SpriteRenderer spriteRenderer;
        public float minTime;
        public float maxTime;
        public float moveTime;
        public float viewTime;
        public float hideTime;
        /// <summary>
        /// Filled in Awake from the sprite's starting local position rather than from serialized
        /// data, because UpdateAnimation moves the sprite away from it.
        /// </summary>
        [System.NonSerialized]
        public Vector3 originPos;
    }

    [System.Serializable]
    public struct SpriteActivator
    {
        /// <summary>
        /// The renderer is shown while target holds a cat; see OnPlaceCat and OnRemoveCat.
        /// </summary>
        public SpriteRenderer obj;
        public CampPoint target;
    }

    [System.Serializable]
    public struct GhostCat
    {
        /// <summary>
        /// One renderer from this pool is moved to an appear point each cycle. The PositionData
        /// children of appearPointRoot, inactive ones included, supply both the position and the
        /// sorting order.
        /// </summary>
        public SpriteRenderer[] targets;
        public Transform appearPointRoot;
        public float minTime;
        public float maxTime;
        public float fadeTime;
        public float viewTime;
    }

    [System.Serializable]
    public struct Bat
    {
        public SpriteRenderer target;
        /// <summary>
        /// Each path's point transforms are read once, as local positions, to build one spline when
        /// UpdateBat starts; moveSpeed is distance per unit of scaled time along it.
        /// </summary>
        [System.Serializable]
        public struct Path
        {
            public Transform[] points;
        }
        public Path[] paths;
        public float moveSpeed;
        public float minTime;
        public float maxTime;
    }

    [SerializeField]
    private GhostCat ghostCat = default(GhostCat);
    [SerializeField]
    private SpriteChanger whisper = default(SpriteChanger);
    [SerializeField]
    private CastleFly castleFly = default(CastleFly);
    [SerializeField]
    private RandomSpriteChanger[] face = null;
    [SerializeField]
    private Thunder thunder = default(Thunder);
    [SerializeField]
    private SpriteActivator[] activator = null;
    [SerializeField]
    private Bat bat = default(Bat);

    /// <summary>
    /// RandomPositionUpdate picks from this array with replacement, so the same point can come up
    /// twice in a row.
    /// </summary>
    private PositionData[] ghostAppearPoints;

    private void Awake()
    {
        // Cached here because Awake runs before OnEnable starts UpdateAnimation, which overwrites
        // the sprite's position each cycle.
        thunder.originPos = thunder.spriteRenderer.transform.localPosition;
        for (int i = 0; i < activator.Length; ++i)
        {
            // Registered once in Awake, so these listeners stay in place across disable and enable
            // cycles even though the coroutines restart.
            activator[i].target.AddPlaceCatListener(OnPlaceCat);
            activator[i].target.AddRemoveCatListener(OnRemoveCat);
        }

        ghostAppearPoints = ghostCat.appearPointRoot.GetComponentsInChildren<PositionData>(true);
    }

    private void Start()
    {
    }

    private void OnDisable()
    {
        // This also stops the SpriteUpdate loop that UpdateWhisper starts, since it runs on this
        // behaviour too.
        StopAllCoroutines();
    }

    private void OnEnable()
    {
        // Runs on every enable. OnDisable stops this behaviour's coroutines, so
        // restarting them here does not stack copies.
        StartCoroutine(UpdateFlyAnimation());
        StartCoroutine(UpdateAnimation());
        StartCoroutine(UpdateBat());
        StartCoroutine(RandomPositionUpdate());
        StartCoroutine(UpdateWhisper());
        for (int i = 0; i < face.Length; ++i)
            StartCoroutine(UpdateRandomSpritePlay(face[i]));
    }

    private void OnPlaceCat(CampPoint cp)
    {
        // Enables the renderer of the first entry whose target is the point that just gained a
        // cat; the break leaves any later entry for the same point untouched.
        for (int i = 0; i < activator.Length; ++i)
        {
            if (activator[i].target == cp)
            {
                activator[i].obj.enabled = true;
                break;
            }
        }
    }

    private void OnRemoveCat(CampPoint cp)
    {
        for (int i = 0; i < activator.Length; ++i)
        {
            // Hides the renderer only once the point reports no cats left, so removing one of two
            // cats keeps it visible.
            if (activator[i].target == cp && cp.emptyCat == true)
            {
                activator[i].obj.enabled = false;
                break;
            }
        }
    }

    private IEnumerator UpdateFlyAnimation()
    {
        // Each loop is two flaps: rest pose for a random time, then swapped, rest, swapped for
        // frameTime each, before returning to rest. Example: minTime 2, maxTime 4, frameTime 0.1
        // and scale 1 give 2 to 4 s still, then 0.3 s of flapping.
        while (true)
        {
            castleFly.left.localRotation = Quaternion.Euler(0, 0, 10);
            castleFly.right.localRotation = Quaternion.Euler(0, 0, -10);
            yield return new WaitForSeconds(Random.Range(castleFly.minTime, castleFly.maxTime) / TimeManager.inst.animationTimeScale);

            castleFly.left.localRotation = Quaternion.Euler(0, 0, -10);
            castleFly.right.localRotation = Quaternion.Euler(0, 0, 10);
            yield return new WaitForSeconds(castleFly.frameTime / TimeManager.inst.animationTimeScale);

            castleFly.left.localRotation = Quaternion.Euler(0, 0, 10);
            castleFly.right.localRotation = Quaternion.Euler(0, 0, -10);
            yield return new WaitForSeconds(castleFly.frameTime / TimeManager.inst.animationTimeScale);

            castleFly.left.localRotation = Quaternion.Euler(0, 0, -10);
            castleFly.right.localRotation = Quaternion.Euler(0, 0, 10);
            yield return new WaitForSeconds(castleFly.frameTime / TimeManager.inst.animationTimeScale);
        }
    }

    private IEnumerator UpdateRandomSpritePlay(RandomSpriteChanger target)
    {
        while (true)
        {
            // target is a struct copy made when the coroutine starts, so its min and max times are
            // fixed until the next OnEnable. Random.Range(int, int) excludes its upper bound, so
            // the frame index runs from 0 to length-1.
            yield return new WaitForSeconds(Random.Range(target.spriteMinTime, target.spriteMaxTime) / TimeManager.inst.animationTimeScale);
            target.changer.Change(Random.Range(0, target.changer.length));
        }
    }

    private IEnumerator UpdateAnimation()
    {
        // The start point is 8 units straight above the cached origin; each drop lerps from here
        // down to originPos.
        Vector2 startPos = (Vector2)thunder.originPos + Vector2.up * 8f;
        Color targetColor = new Color(1, 1, 1, 0);
        float deltaTime = 0;

        while (true)
        {
            // Each cycle restores the high position and full opacity, undoing the previous cycle's
            // fade.
            thunder.spriteRenderer.transform.localPosition = startPos;
            thunder.spriteRenderer.color = Color.white;

            // hide
            yield return new WaitForSeconds(Random.Range(thunder.minTime, thunder.maxTime) / TimeManager.inst.animationTimeScale);

            deltaTime = 0;
            // Progress is added after the yield, so the last frame can overshoot moveTime, and
            // Vector3.Lerp clamps t to 1, landing exactly on originPos. Example: moveTime 0.5,
            // scale 2 and 0.1 s frames add 0.2 per frame, so t reaches 1.2 (clamped) on the third
            // frame.
            while (deltaTime < thunder.moveTime)
            {
                yield return null;
                deltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale;
                thunder.spriteRenderer.transform.localPosition = Vector3.Lerp(startPos, thunder.originPos, deltaTime / thunder.moveTime);
            }

            // view
            yield return new WaitForSeconds(thunder.viewTime / TimeManager.inst.animationTimeScale);

            deltaTime = 0;
            // The fade reuses moveTime and takes only alpha to 0; RGB stays white.
            while (deltaTime < thunder.moveTime)
            {
                yield return null;
                deltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale;
                thunder.spriteRenderer.color = Color.Lerp(Color.white, targetColor, deltaTime / thunder.moveTime);
            }
        }
    }

    private IEnumerator RandomPositionUpdate()
    {
        Color startColor = Color.white;
        Color targetColor = new Color(1, 1, 1, 0);
        float deltaTime = 0f;
        // Every ghost renderer starts fully transparent, so only the currently selected one is
        // visible.
        for (int i = 0; i < ghostCat.targets.Length; ++i)
        {
            ghostCat.targets[i].color = targetColor;
        }

        while (true)
        {
            yield return new WaitForSeconds(Random.Range(ghostCat.minTime, ghostCat.maxTime) / TimeManager.inst.animationTimeScale);
            // The cat and the point are drawn independently each cycle, so the same cat can come
            // back, even at the same point.
            SpriteRenderer cat = ghostCat.targets[Random.Range(0, ghostCat.targets.Length)];
            PositionData point = ghostAppearPoints[Random.Range(0, ghostAppearPoints.Length)];

            cat.transform.position = point.transform.position;
            // Copying the point's sortingOrder makes the cat's draw order follow the spot it
            // appears at.
            cat.sortingOrder = point.sortingOrder;

            deltaTime = 0f;
            while (deltaTime < ghostCat.fadeTime)
            {
                // The Lerp runs before time advances, so t stays below 1 inside the loop and the
                // assignment after it snaps to full opacity. With fadeTime 0 the loop is skipped
                // and the cat appears at once.
                cat.color = Color.Lerp(targetColor, startColor, deltaTime / ghostCat.fadeTime);
                yield return null;
                deltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale;
            }
            cat.color = startColor;

            yield return new WaitForSeconds(ghostCat.viewTime / TimeManager.inst.animationTimeScale);

            deltaTime = 0f;
            while (deltaTime < ghostCat.fadeTime)
            {
                cat.color = Color.Lerp(startColor, targetColor, deltaTime / ghostCat.fadeTime);
                yield return null;
                deltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale;
            }
            // As with the fade-in, this snap finishes the fade-out that the loop leaves just short
            // of alpha 0.
            cat.color = targetColor;
        }
    }

    private IEnumerator UpdateBat()
    {
        float distance = 0f;
        float lastPosX = 0f;
        // Splines are built once per coroutine start, so moving the path transforms later has no
        // effect until the behaviour is re-enabled.
        Spline[] splines = new Spline[bat.paths.Length];
        for (int i = 0; i < splines.Length; ++i)
        {
            splines[i] = new Spline();
            List<Vector2> temp = new List<Vector2>();
            for (int j = 0; j < bat.paths[i].points.Length; ++j)
            {
                temp.Add(bat.paths[i].points[j].localPosition);
            }
            splines[i].GenerateCurve(temp);
        }

        while (true)
        {
            yield return new WaitForSeconds(Random.Range(bat.minTime, bat.maxTime) / TimeManager.inst.animationTimeScale);
            distance = 0f;
            int select = Random.Range(0, splines.Length);
            // A flight ends once the travelled distance reaches the spline's TotalLength; distance
            // restarts at 0 for each flight.
            while (splines[select].TotalLength > distance)
            {
                yield return null;
                distance += bat.moveSpeed * TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale;
                Vector2 calcPos = GameUtils.CalcLocalPosition(splines[select], distance);

                bat.target.transform.localPosition = calcPos;
                // Faces left when x decreased since the previous frame. lastPosX carries over
                // between flights, so a new flight's first frame compares against where the last
                // flight ended.
                bat.target.flipX = (calcPos.x - lastPosX < 0);
                lastPosX = calcPos.x;
            }
        }
    }

    private IEnumerator UpdateWhisper()
    {
        // The frame-cycling loop runs alongside the movement loop on this behaviour, so OnDisable
        // stops it as well.
        StartCoroutine(SpriteUpdate(whisper));

        // distance is the phase of a sine bob and starts at a random value in 0..10.
        float distance = Random.Range(0, 10f);
        float vel = Random.Range(-2f, 2f);

        // flipX true means moving right, matching the ±0.2 rule further down.
        whisper.spriteRenderer.flipX = (vel > 0);

        Vector3 pos = Vector3.zero;
        pos.x = Random.Range(-3f, 3f);
        pos.y = Mathf.Sin(distance) * 0.125f;
        whisper.transform.localPosition = pos;

        while (true)
        {
            yield return null;
            float dt = TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale;
            distance += dt * WhisperAnimation.speed.y;
            Vector3 newPos = whisper.transform.localPosition;
            // Velocity does a random walk: each frame adds up to ±speed.x·dt and is then clamped
            // to ±2.5. Example: vel 2.4, dt 0.1, speed.x 2 and a roll of 0.8 give 2.56, clamped to
            // 2.5.
            vel = Mathf.Clamp(vel + Random.Range(-1f, 1f) * dt * WhisperAnimation.speed.x, -2.5f, 2.5f);
            newPos.x += vel * dt;
            // The sine term is added to y every frame rather than assigned, so the vertical offset
            // is a running sum of per-frame steps of at most 0.0625.
            newPos.y += Mathf.Sin(distance) * 0.125f * 0.5f;
            whisper.transform.localPosition = newPos;

            // The bounce at x = ±3 tests only the side the sprite is heading toward, so after
            // reversing it is not flipped again while still outside the edge.
            if (vel > 0)
            {
                if (whisper.transform.localPosition.x > 3f)
                {
                    vel *= -1;
                }
            }
            else
            {
                if (whisper.transform.localPosition.x < -3f)
                {
                    vel *= -1;
                }
            }

            // Facing changes only beyond ±0.2 velocity. Between those values the previous facing
            // is kept, so small wobbles around 0 don't flip the sprite back and forth.
            if (vel >= 0.2f && whisper.spriteRenderer.flipX == false)
            {
                whisper.spriteRenderer.flipX = true;
            }
            else if (vel <= -0.2f && whisper.spriteRenderer.flipX == true)
            {
                whisper.spriteRenderer.flipX = false;
            }
        }
    }

    private IEnumerator SpriteUpdate(SpriteChanger target)
    {
        // Each frame lasts a fixed 0.2 before scaling, and index wraps, so a 3-frame changer shows
        // 0, 1, 2, 0 and so on.
        float time = 0.2f;
        int index = 0;
        while (true)
        {
            for (int k = 0; k < target.length; ++k)
            {
                target.Change(index);
                index++;
                if (index >= target.length)
                    index = 0;
                yield return new WaitForSeconds(time / TimeManager.inst.animationTimeScale);
            }
        }
    }
}
