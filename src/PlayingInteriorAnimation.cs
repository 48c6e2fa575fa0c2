/*
 * Plays looping sprite sequences on toy interiors per cat slot. Each AniInfo ties a slot id to a
 * frame time, a set of changers and a sequence of sprite indices. Active decides from type and
 * aniNames whether the cat's animation qualifies, then restarts the coroutine for the entry
 * matching the slot. Inactive stops that entry's coroutine and puts its changers back to frame 0,
 * and all coroutines stop once no cat is active.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 장난감 & 장난감볼 인테리어씬 애니메이션
/// </summary>
public class PlayingInteriorAnimation : InteriorAnimation
{
    [System.Serializable]
    public struct AniInfo
    {
        /// <summary>
        /// The cat slot id this entry plays for, matched by GetAniIndex.
        /// </summary>
        public int id;
        public float frameTime;
        public SpriteChanger[] changers;
        /// <summary>
        /// Sprite indices applied in order to every changer in the entry, wrapping at the end.
        /// </summary>
        public int[] spriteIndex;

        public AniInfo(int id, float frameTime, SpriteChanger[] changers, int[] spriteIndex)
        {
            this.id = id;
            this.frameTime = frameTime;
            this.changers = changers;
            this.spriteIndex = spriteIndex;
        }
    }

    public enum Type
    {
        /// <summary>
        /// aniNames에 있는 애니메이션을 재생할건지
        /// </summary>
        Play,
        /// <summary>
        /// aniNames에 있는 애니메이션들을 무시할건지
        /// </summary>
        Ignore,
    }

    [SerializeField]
    private AniInfo[] playingAni;
    /// <summary>
    /// One coroutine handle per playingAni entry, at the same index.
    /// </summary>
    private Coroutine[] aniUpdate;

    [Header("aniNames에 있는 애니메이션을 재생할건지")]
    [Header("aniNames에 있는 애니메이션들을 무시할건지")]
    [SerializeField]
    private Type type;
    [SerializeField]
    private string[] aniNames;

    private void Awake()
    {
        aniUpdate = new Coroutine[playingAni.Length];
    }

    /// <summary>
    /// 활성화시 애니메이션 설정
    /// </summary>
    public override void Active(int id, CatAnimation ani)
    {
        base.Active(id, ani);

        // Ignore starts enabled and a match turns it off by returning; Play starts disabled and a
        // match turns it on.
        bool enableAni = type == Type.Ignore;
        // Boss idle animations are matched by the fixed name BossIdle instead of their
        // animationKey.
        if(ani is BossIdleAnimation)
        {
            for(int i = 0; i < aniNames.Length; ++i)
            {
                if(aniNames[i] == "BossIdle")
                {
                    // 하나라도 포함된 상태로만 재생 시키기
                    if(type == Type.Play)
                    {
                        enableAni = true;
                        break;
                    }
                    // 하나라도 포함된 상태면 무시하기
                    else
                    {
                        return;
                    }
                }
            }
        }
        else
        {
            string aniKey = ani.animationKey;
            for(int i = 0; i < aniNames.Length; ++i)
            {
                if(aniKey == aniNames[i])
                {
                    // 하나라도 포함된 상태로만 재생 시키기
                    if(type == Type.Play)
                    {
                        enableAni = true;
                        break;
                    }
                    // 하나라도 포함된 상태면 무시하기
                    else
                    {
                        return;
                    }
                }
            }
        }

        // Plays on a Play-type match. Ignore with no match also leaves this true.
        if(enableAni)
        {
            int index = GetAniIndex(id);    // 조건상 충족 관련된 인덱스만 재생하도록 변경
            // Slots without an AniInfo entry play nothing.
            if(index == -1)
            {
                return;
            }

            // Stopped before restarting so one entry never runs two loops at once.
            if(aniUpdate[index] != null)
            {
                StopCoroutine(aniUpdate[index]);
            }

            aniUpdate[index] = StartCoroutine(PlayAnimation(index));
        }
    }

    /// <summary>
    /// 비활성화시 애니메이션 설정
    /// </summary>
    public override void Inactive(int id, CatAnimation ani)
    {
        base.Inactive(id, ani);

        int findIndex = GetAniIndex(id);    // 조건상 충족 관련된 인덱스만 재생하도록 변경
        if(findIndex == -1)
        {
            return;
        }

        if(aniUpdate[findIndex] != null)
        {
            StopCoroutine(aniUpdate[findIndex]);
        }

        // Every changer of this slot's entry is put back to frame 0 so no mid-sequence frame stays
        // visible.
        for(int i = 0; i < playingAni[findIndex].changers.Length; ++i)
        {
            playingAni[findIndex].changers[i].Change(0);
        }

        // When the last cat leaves, every remaining coroutine on this component is stopped too.
        if(activeID.Count <= 0)
        {
            StopAllCoroutines();
        }
    }

    public override Vector2 GetOffset(int id)
    {
        return transform.position;
    }

    /// <summary>
    /// Linear search returning the first entry whose id matches, or -1 when none does.
    /// </summary>
    private int GetAniIndex(int id)
    {
        for(int i = 0; i < playingAni.Length; ++i)
        {
            if(playingAni[i].id == id)
            {
                return i;
            }
        }

        return -1;
    }

    private IEnumerator PlayAnimation(int index)
    {
        AniInfo info = playingAni[index];
        int aniIndex = 0;

        while(true)
        {
            // The inner pass length comes from the first changer only. aniIndex carries across
            // passes, so the sequence continues instead of restarting. For example, spriteIndex
            // {0,1,2} with frameTime 0.1 at scale 2 shows 0, 1, 2, 0 and so on, every 0.05 s.
            for(int i = 0; i < info.changers[0].length; ++i)
            {
                for(int j = 0; j < info.changers.Length; ++j)
                {
                    info.changers[j].Change(info.spriteIndex[aniIndex]);
                }

                aniIndex++;

                if(aniIndex >= info.spriteIndex.Length)
                {
                    aniIndex = 0;
                }

                // Dividing by animationTimeScale makes a higher scale shorten each frame.
                yield return new WaitForSeconds(info.frameTime / TimeManager.inst.animationTimeScale);
            }
        }
    }
}
