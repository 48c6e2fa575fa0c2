/*
 * Tracks which cat slots on a placed piece of furniture are taken and, for each slot, which
 * animation entry a cat there uses, turning that entry into a position, rotation and sorting
 * order. Awake builds five tables keyed by slot id 0 to 4 from the serialized arrays and sizes the
 * occupancy arrays by placeCatCount, so one slot id indexes both. Callers reserve a slot with a
 * GenerateID overload, choose an entry with SetAnimation, read placement through GetPivotPosition,
 * GetRotation and GetSortingOrder, and release it with ReturnID. Init must follow Awake; it
 * offsets child sprite sorting orders from their captured originals, and FadeInAlpha ramps their
 * alpha over FADE_TIME.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Meow.Network;
using UnityEngine;

public class Interior : MonoBehaviour
{
    public const float FADE_TIME = 1.0f;
    public const int ANIMATION_INFO_COUNT = 5;

    /// <summary>
    /// Slot ids that GenerateID(true) and IsPlaceSpecialCat choose from when the kind is
    /// ParticularCats; each value must be below placeCatCount, because it indexes idSlots.
    /// </summary>
    [HeaderAttribute("스페셜 고양이가 배치될 수 있는 위치 지정")]
    [HeaderAttribute("대형 스페셜 가구(ParticularCats)에서만 사용됨")]
    [SerializeField] private int[] specialID;

    /// <summary>
    /// Both dictionaries are keyed by slot id 0 to 4 and filled in Awake from the five serialized
    /// arrays; aniNames holds the same entries' names in the same order, so an index found in one
    /// is valid in the other.
    /// </summary>
    private Dictionary<int, CatAnimationInfo[]> aniInfo = new Dictionary<int, CatAnimationInfo[]>();
    private Dictionary<int, string[]> aniNames = new Dictionary<int, string[]>();
    [SerializeField] private CatAnimationInfo[] animationInfo;
    [SerializeField] private CatAnimationInfo[] animationInfo1;
    [SerializeField] private CatAnimationInfo[] animationInfo2;
    [SerializeField] private CatAnimationInfo[] animationInfo3;
    [SerializeField] private CatAnimationInfo[] animationInfo4;
    [SerializeField] private SpriteRenderer shadow;

    [HeaderAttribute("지속적으로 고양이 애니메이션 위치가 바뀌는지(최적화용)")]
    public bool isChangeTransform = false; //거의 모든 가구의 애니메이션이 바뀌지 않음. true일 때만 최적화 적용
    private SpriteChanger[] changers;
    /// <summary>
    /// Each child SpriteChanger's sorting order as captured in Awake, in the same order as
    /// changers, so ResetSortingOrder can undo the offset Init adds.
    /// </summary>
    private int[] originSortingOrders;

    private float positionScale;
    
    /// <summary>
    /// Read in Awake to size selectAniIndex and idSlots, so changing it later has no effect; the
    /// range caps it at the five animation tables.
    /// </summary>
    [SerializeField]
    [RangeAttribute(1, ANIMATION_INFO_COUNT)]
    [HeaderAttribute("애니메이션 정보에 placeCatCount만큼 추가해줘야 함")]
    private int _placeCatCount = 1;
    public int placeCatCount
    {
        get
        {
            return _placeCatCount;
        }
    }
    
    private int[] selectAniIndex;//현재 idx에 어떤 인덱스 배치 했는지
    /// <summary>
    /// True while a slot id is reserved; set by the GenerateID overloads and cleared by ReturnID.
    /// </summary>
    private bool[] idSlots;

    public ItemDatabase.InteriorInfo info { get; private set; }
    public InteriorAnimation ani { get; private set; }
    public bool showShadow
    {
        get
        {
            return shadow.enabled;
        }
        set
        {
            shadow.enabled = value;
        }
    }
    public bool canGoOutCat
    {
        get
        {
            // With no InteriorAnimation component, cats may always leave.
            if (ani != null) return ani.canGoOut;
            return true;
        }
    }

    protected virtual void Awake()
    {
        aniInfo.Add(0, animationInfo); aniInfo.Add(1, animationInfo1); aniInfo.Add(2, animationInfo2); aniInfo.Add(3, animationInfo3); aniInfo.Add(4, animationInfo4);
        string[] names = new string[animationInfo.Length];
        for (int i = 0; i < names.Length; ++i) names[i] = animationInfo[i].name;
        aniNames.Add(0, names);
        names = new string[animationInfo1.Length];
        for (int i = 0; i < names.Length; ++i) names[i] = animationInfo1[i].name;
        aniNames.Add(1, names);
        names = new string[animationInfo2.Length];
        for (int i = 0; i < names.Length; ++i) names[i] = animationInfo2[i].name;
        aniNames.Add(2, names);
        names = new string[animationInfo3.Length];
        for (int i = 0; i < names.Length; ++i) names[i] = animationInfo3[i].name;
        aniNames.Add(3, names);
        names = new string[animationInfo4.Length];
        for (int i = 0; i < names.Length; ++i) names[i] = animationInfo4[i].name;
        aniNames.Add(4, names);

        // Slot ids therefore run from 0 to placeCatCount - 1, even though five animation tables
        // exist.
        selectAniIndex = new int[_placeCatCount];
        idSlots = new bool[_placeCatCount];

        // Includes inactive children, so hidden pieces also get sorting and alpha changes.
        changers = GetComponentsInChildren<SpriteChanger>(true);
        originSortingOrders = new int[changers.Length];
        for (int i = 0; i < originSortingOrders.Length; ++i)
            originSortingOrders[i] = changers[i].spriteRenderer.sortingOrder;
        ani = GetComponent<InteriorAnimation>();
    }

    void OnDisable()
    {
        ResetSortingOrder();
    }

    public void Init(ItemDatabase.InteriorInfo info, int sortingOrder, float positionScale, bool showShadow)
    {
        this.info = info;
        this.showShadow = showShadow;
        this.positionScale = positionScale;

        if (this.showShadow)
        {
            shadow.sprite = CampManager.inst.shadowSprite;
        }

        // Resetting before adding keeps repeated Init calls from stacking offsets: a piece with
        // original order 3 gets 103 from Init with 100 every time, not 203 on the second call.
        ResetSortingOrder();
        for (int i = 0; i < changers.Length; ++i)
        {
            SpriteRenderer renderer = changers[i].spriteRenderer;
            renderer.sortingOrder += sortingOrder;
        }

        ResetAnimation();

        if(ani != null) ani.Place();
    }

    public string[] GetAnimationNames(int id)
    {
        return aniNames[id];
    }

    public float GetAnimationProbability(int id, string key)
    {
        // Matches key against the slot's names and returns the probability at the same index; an
        // unknown name gives 0, and an id with no table throws from the dictionary.
        string[] aniNames = this.aniNames[id];
        for(int i = 0; i < aniNames.Length; ++i)
        {
            if (aniNames[i] == key) return aniInfo[id][i].probability;
        }
        return 0;
    }

    /// <summary>
    /// 고양이 ID배정, 기본적으로 fasle(스페셜 고양이 제외한 일반 고양이 배치)
    /// </summary>
    public int GenerateID(bool specialID)
    {
        // Special requests draw only from free ids in the specialID list when the kind is
        // ParticularCats; for any other kind the request falls through to the general pool below.
        if(specialID)
        {
            if(info.kind == InteriorKind.ParticularCats)
            {
                List<int> ids = new List<int>();
                for (int i = 0; i < this.specialID.Length; ++i)
                {
                    if (idSlots[this.specialID[i]] == false) ids.Add(this.specialID[i]);
                }

                // -1 means every special slot is taken; ReturnID ignores negative ids.
                if (ids.Count == 0)
                {
                    Logger.LogError(string.Format("슬롯부족... {0}, {1}", ani, gameObject.name));
                    return -1;
                }

                // Picks uniformly among the free ids and marks the chosen one taken before
                // returning it.
                int result = UnityEngine.Random.Range(0, ids.Count);
                //몇 번째 고양이가 배치될 위치인지 0번째, 1번째
                idSlots[ids[result]] = true;

                return ids[result];
            }
        }

        List<int> emptyIDs = GetEmptyID();
        if (emptyIDs.Count == 0)
        {
            Logger.LogError(string.Format("슬롯부족... {0}, {1}", ani, gameObject.name));
            return -1;
        }

        {
            int result = UnityEngine.Random.Range(0, emptyIDs.Count);
            //몇 번째 고양이가 배치될 위치인지 0번째, 1번째
            idSlots[emptyIDs[result]] = true;

            return emptyIDs[result];
        }
    }

    /// <summary>
    /// 고양이가 못 돌아오는 곳은 해당 슬롯 제거
    /// </summary>
    public void ReturnID(int id)
    {
        // Ignores negative or too-large ids, including the -1 the GenerateID overloads return on
        // failure.
        if (id >= 0 && idSlots.Length > id)
            idSlots[id] = false;
    }

    /// <summary>
    /// 스페셜 고양이가 배치되는 가구인지 체크
    /// </summary>
    public bool IsPlaceSpecialCat()
    {
        //커스터마이징 가구는 무조건 스페셜 고양이 배치
        if (info.kind == InteriorKind.Particular)
            return true;
        //특별한 곳에만 스페셜 고양이 배치
        else if (info.kind == InteriorKind.ParticularCats)
        { 
            // True as soon as one special slot is free; an empty list or all slots taken leads to
            // false.
            for (int i = 0; i < specialID.Length; ++i)
            {
                if (idSlots[specialID[i]] == false)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 원하는 이름의 애니메이션을 한 고양이 자리에 배치해서 원할 때 사용, 넣은 배치 비워짐
    /// </summary>
    public int GenerateID(string aniName)
    {
        // Unlike the random overload, this takes the lowest free id whose table holds an entry
        // named aniName and reserves it; -1 means no free slot or no match. It does not select the
        // entry, so SetAnimation must still be called.
        List<int> emptyIDs = GetEmptyID();
        if (emptyIDs.Count == 0) return -1;
        
        for(int i = 0; i < emptyIDs.Count; ++i)
        {
            CatAnimationInfo[] infos = aniInfo[emptyIDs[i]];
            for(int j = 0; j < infos.Length; ++j)
            {
                if(infos[j].name == aniName)
                {
                    idSlots[emptyIDs[i]] = true;
                    return emptyIDs[i];
                }
            }
        }

        return -1;
    }

    public void SetAnimation(int id, string aniName)
    {
        // When aniName is not in the slot's table, the previous selection stays in place.
        CatAnimationInfo[] infos = aniInfo[id];
        for(int i = 0; i < infos.Length; ++i)
        {
            if(infos[i].name == aniName)
            {
                selectAniIndex[id] = i;
                break;
            }
        }
    }

    public void ResetAnimation()
    {
        // Puts every piece back on its first sprite.
        for(int i = 0; i < changers.Length; ++i)
        {
            changers[i].Change(0);
        }
    }

    public SpriteChanger FindPiece(string name)
    {
        for(int i = 0; i < changers.Length; ++i)
        {
            if (changers[i].gameObject.name == name) return changers[i];
        }
        return null;
    }

    public Vector2 GetPivotPosition(int id)
    {
        // The pivot comes from InteriorAnimation when present, otherwise the furniture's own
        // position. The selected entry's offset is scaled by positionScale and rotated by the slot
        // angle: offset (1, 0), scale 2 and angle 90 give (0, 2), which is then added to the
        // pivot.
        Vector2 pivot = ani != null ? ani.GetOffset(id) : (Vector2)transform.position;
        Vector3 offset = (Vector3)(aniInfo[id][selectAniIndex[id]].offset * positionScale);

        Vector2 position = GetRotation(id) * offset;
        return position + pivot;
    }

    public Quaternion GetRotation(int id)
    {
        float angle = ani != null ? ani.GetAngle(id) : 0;
        return Quaternion.Euler(0, 0, angle);
    }

    public int GetSortingOrder(int id)
    {
        return aniInfo[id][selectAniIndex[id]].sortingOrder;
    }

    private List<int> GetEmptyID()
    {
        List<int> emptyID = new List<int>();
        for(int i = 0; i < idSlots.Length; ++i)
        {
            if (!idSlots[i])
                emptyID.Add(i);
        }
        return emptyID;
    }

    private void ResetSortingOrder()
    {
        for(int i = 0; i < changers.Length; ++i)
        {
            changers[i].spriteRenderer.sortingOrder = originSortingOrders[i];
        }
    }
    
    public void FadeInAlpha()
    {
        SetAlpha(0);
        StartCoroutine(FadeUpdate());
    }

    private void SetAlpha(float alpha)
    {
        for (int i = 0; i < changers.Length; ++i)
        {
            changers[i].alpha = alpha;
        }
    }

    private IEnumerator FadeUpdate()
    {
        // Elapsed time uses TimeManager's deltaTime, so the fade follows that clock. The last step
        // can overshoot, which is why alpha is set to 1 after the loop: steps of 0.4 give 0.4,
        // 0.8, 1.2, then 1.
        float deltaTime = 0;
        while (deltaTime < FADE_TIME)
        {
            deltaTime += TimeManager.inst.deltaTime;
            SetAlpha(deltaTime / FADE_TIME);
            yield return null;
        }
        SetAlpha(1);
    }
}
