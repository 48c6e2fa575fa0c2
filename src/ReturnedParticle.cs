/*
 * Sends its object back to the object pool once its particles stop.
 */
using VelvoMex;
using UnityEngine;

/// <summary> 사용 완료 후 반환되는 파티클 </summary>
public class ReturnedParticle : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem particles;

    private void Reset()
    {
        particles = GetComponentInChildren<ParticleSystem>();
    }

    private void Update()
    {
        // Polled each frame, so the system must already be playing by the first Update.
        if (!particles.isPlaying)
            ObjectPoolManager.inst.Return(this);
    }

    
}
