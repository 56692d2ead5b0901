using UnityEngine;

/// <summary>
/// A particle effect shown on the UI; Play starts the particle system on this object.
/// </summary>
public class Particle2DUGUI : MonoBehaviour
{
    private ParticleSystem m_Particle;

    private void Awake()
    {
        m_Particle = GetComponent<ParticleSystem>();
    }

    public void Play()
    {
        m_Particle.Play();
    }
}
