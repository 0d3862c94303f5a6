/*
 * Pooled particle effect. It plays all child particle systems, optionally recolored, and marks
 * itself free after duration seconds by invoking Stop. Callers pick a free instance by checking
 * isPlaying.
 */
using UnityEngine;

public class PoolableParticleFX : MonoBehaviour {
    private ParticleSystem[] particleSystems;
    private GameObject ownObject;
    public float duration;
    [HideInInspector] public bool isPlaying;
    void Awake()
    {
        particleSystems = GetComponentsInChildren<ParticleSystem>();
        ownObject = gameObject;
    }

    public void Play(Color color)
    {
        isPlaying = true;
        foreach (var p in particleSystems)
        {
            var m = p.main;
            m.startColor = color;
            p.Play();
        }

        // Stop is invoked by its name, so renaming Stop breaks the timed release and leaves
        // isPlaying true.
        Invoke("Stop", duration);
    }

    public void Play()
    {
        isPlaying = true;
        foreach (var p in particleSystems)
        {
            p.Play();
        }

        Invoke("Stop", duration);
    }

    public void Stop()
    {
        isPlaying = false;
        for(var i = 0; i < particleSystems.Length; ++i)
        {
            var ps = particleSystems[i];
            // Only running systems are stopped, so an early Stop from Finish and the later timed
            // one are both harmless.
            if (ps.isPlaying)
            {
                ps.Stop();
            }
        }
    }
}
