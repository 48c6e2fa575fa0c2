/*
 * Holds a singleton for a camp particle effect. Start pins it to the top centre of the camera view
 * and parents it to the camera, so it follows. Play and Stop do nothing without an assigned
 * system, and Stop also clears live particles.
 */
using UnityEngine;

// 효과
public class CampParticlePlayer : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem ps = null;

    public static CampParticlePlayer inst { get; private set; }

    private void Awake()
    {
        inst = this;
    }

    private void Start()
    {
        transform.position = MeowCamera.cam.ViewportToWorldPoint(new Vector3(0.5f, 1.0f, 0));
        transform.SetParent(MeowCamera.cam.transform);
    }

    public void Play()
    {
        if(ps != null)
        {
            ps.Play();
        }
    }

    public void Stop()
    {
        if(ps != null)
        {
            ps.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
    }
}
