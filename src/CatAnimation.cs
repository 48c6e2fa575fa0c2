/*
 * Base class for the cat sprite animations. Init binds a cat and an optional interior, registers
 * with the interior's ani tracker and applies a sorting offset. It then has the subclass assign
 * sprites through InitSprite and starts its AnimationUpdate coroutine. PropertyInitialize collects
 * the child SpriteChangers, ParticleSystems and SpriteMasks once, and for objects without a
 * RectTransform it records their prefab sorting orders. LateUpdate counts down the fever boost and
 * can snap the object to the interior's pivot for this cat, while OnDisable unregisters and
 * restores the recorded orders.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public abstract class CatAnimation : MonoBehaviour
{
    protected RectTransform rectTransform;
    protected Interior interior;
    protected FunnyCat funnyCat;
    protected SpriteChanger[] changers;
    /// <summary>
    /// Parallel to changers: the sorting order each renderer had when PropertyInitialize ran. It is
    /// captured only when there is no RectTransform.
    /// </summary>
    protected int[] originSortingOrders;
    protected ParticleSystem[] particles;
    protected int[] particleSortingOrder;
    protected SpriteMask[] spriteMask;
    protected int[] spriteMaskSortingOrder;

    protected abstract IEnumerator AnimationUpdate(); 
    protected abstract void InitSprite(SpriteAtlasGroup group, Interior interior);

    float speed = 1;
    /// <summary>
    /// The fever speed is reported only while feverTime is still counting down; otherwise the speed
    /// is 1, whatever speed holds.
    /// </summary>
    public virtual float animationSpeed => feverTime > 0 ? speed : 1;
    protected virtual float maxAnimationSpeed => 60;
    public string catKey => funnyCat.info.key;
    /// <summary>
    /// The clone name minus its suffix, e.g. "GroomingAnimation(Clone)" gives "Grooming".
    /// </summary>
    public string animationKey => gameObject.name.Replace("Animation(Clone)", string.Empty);

    int cachedID;
    int relativeOrder;
    public int sortingOrderRelative
    {
        get { return relativeOrder; }
        // Offsets are absolute, not cumulative: each renderer gets its recorded origin plus value.
        // Setting 3 twice on an origin of 5 leaves 8.
        set
        {
            relativeOrder = value;
            for (int i = 0; i < changers.Length; i++)
            {
                changers[i].spriteRenderer.sortingOrder = originSortingOrders[i] + relativeOrder;
            }

            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].GetComponent<ParticleSystemRenderer>().sortingOrder = particleSortingOrder[i] + relativeOrder;
            }

            for(int i = 0; i < spriteMask.Length; i++)
            {
                spriteMask[i].GetComponent<Renderer>().sortingOrder = spriteMaskSortingOrder[i] + relativeOrder;
            }
        }
    }

    protected virtual void Awake()
    {
        if (!propertiesInit)
            PropertyInitialize();
    }
    bool propertiesInit;
    /// <summary>
    /// Public and guarded by the flag, so a caller can prepare the component lists before Awake;
    /// the later Awake call then does nothing.
    /// </summary>
    public void PropertyInitialize()
    {
        if (propertiesInit)
            return;

        rectTransform = GetComponent<RectTransform>();

        // The true argument includes inactive children, so parts that are hidden at this moment
        // still get sorting offsets and fades.
        changers = GetComponentsInChildren<SpriteChanger>(true);
        particles = GetComponentsInChildren<ParticleSystem>(true);
        spriteMask = GetComponentsInChildren<SpriteMask>(true);

        if (rectTransform == null)
        {
            originSortingOrders = new int[changers.Length];
            for (int i = 0; i < originSortingOrders.Length; i++)
            {
                originSortingOrders[i] = changers[i].spriteRenderer.sortingOrder;
            }

            particleSortingOrder = new int[particles.Length];
            for (int i = 0; i < particleSortingOrder.Length; i++)
            {
                particleSortingOrder[i] = particles[i].GetComponent<ParticleSystemRenderer>().sortingOrder;
            }
            spriteMaskSortingOrder = new int[spriteMask.Length];
            for (int i = 0; i < spriteMaskSortingOrder.Length; i++)
            {
                spriteMaskSortingOrder[i] = spriteMask[i].GetComponent<Renderer>().sortingOrder;
            }
        }

        propertiesInit = true;
    }

    void LateUpdate()
    {
        // The fever countdown uses TimeManager's delta time, not the animation-scaled time.
        if (feverTime > 0)
            feverTime -= TimeManager.inst.deltaTime;

        // Following the interior's pivot happens only on frames where isChangeTransform is set,
        // and needs both an interior and a cat.
        if (interior == null || !interior.isChangeTransform)
            return;
        if (funnyCat == null)
            return;

        RefreshTransform();
    }

    protected virtual void OnDisable()
    {
        if (interior == null)
            return;
        if (interior.ani != null && funnyCat != null)
            interior.ani.Inactive(cachedID, this);
        if (rectTransform == null)
            ResetSortingOrder();

        // Only speed is reset. If feverTime is still positive when the object is enabled again,
        // animationSpeed reads this 1 until the countdown ends.
        speed = 1;
    }

    public void Init(SpriteAtlasGroup group, FunnyCat funnyCat = null, Interior interior = null, int sortingOrder = 0)
    {
        this.interior = interior;
        this.funnyCat = funnyCat;
        if (funnyCat != null)
            cachedID = funnyCat.id;

        if (this.interior != null && this.interior.ani != null && this.funnyCat != null)
            this.interior.ani.Active(cachedID, this);
        if (rectTransform == null)
        {
            // Resetting first zeroes relativeOrder, so the += below yields exactly sortingOrder.
            // With an origin of 5 and a sortingOrder of 10, the renderer ends at 15 even when the
            // object is reused.
            ResetSortingOrder();
            sortingOrderRelative += sortingOrder;
        }
        // Sprites are assigned before the coroutine starts, so the first Change calls in
        // AnimationUpdate already see this cat's sprite sets.
        InitSprite(group, interior);
        StartCoroutine(AnimationUpdate());
    }

    public void RefreshTransform()
    {
        transform.position = interior.GetPivotPosition(funnyCat.id);
        transform.localRotation = interior.GetRotation(funnyCat.id);
    }

    public void CrossFadeAlpha(float from, float to, float time)
    {
        // Active parts start at from and fade to to; inactive ones jump straight to to, so they
        // show the target alpha once enabled.
        for (int i = 0; i < changers.Length; i++)
        {
            if (changers[i].gameObject.activeInHierarchy)
            {
                changers[i].alpha = from;
                changers[i].CrossFadeAlpha(to, time);
            }
            else
                changers[i].alpha = to;
        }
    }

    void ResetSortingOrder()
    {
        relativeOrder = 0;
        for (int i = 0; i < changers.Length; i++)
        {
            changers[i].spriteRenderer.sortingOrder = originSortingOrders[i];
        }
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].GetComponent<ParticleSystemRenderer>().sortingOrder = particleSortingOrder[i];
        }
        for (int i = 0; i < spriteMask.Length; i++)
        {
            spriteMask[i].GetComponent<Renderer>().sortingOrder = spriteMaskSortingOrder[i];
        }
    }

    float feverTime;
    /// <summary>
    /// The first call sets speed 3. Each call made while feverTime is positive adds 1, up to
    /// maxAnimationSpeed, and every call restarts the 4-second window. Calls at 0 s and 1 s give
    /// speed 4 until 5 s.
    /// </summary>
    public virtual void Fever()
    {
        if (feverTime > 0)
            speed = Mathf.Min(speed + 1, maxAnimationSpeed);
        else
            speed = 3;

        feverTime = 4;
    }
}
