/*
 * Starts or stops a main particle system and, when NeeedMoreMushrom is set, two more systems
 * alongside it.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour
{
    public ParticleSystem particleSystems;
    public ParticleSystem particleSystems1;
    public ParticleSystem particleSystems2;
    public bool NeeedMoreMushrom;
    // Этот метод включает все частицы
    public void PlayParticles()
    {
        // The two extra systems are touched only when the main system is assigned.
        if (particleSystems != null) // Проверяем, что система частиц назначена
        {
            particleSystems.Play();

            if (NeeedMoreMushrom)
            {
                particleSystems1.Play();
                particleSystems2.Play();
            }
        }
    }

    // Этот метод выключает все частицы
    public void StopParticles()
    {
       
        if (particleSystems != null)
        {
            particleSystems.Stop(); 
            if (NeeedMoreMushrom)
            {
                particleSystems1.Stop();
                particleSystems2.Stop();
            }
        }
    }
}
