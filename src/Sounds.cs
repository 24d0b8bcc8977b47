using UnityEngine;

public class Sounds : MonoBehaviour
{
    /// <summary>
    /// The getter calls GetComponent on every access.
    /// </summary>
    private AudioSource _audioSource => GetComponent<AudioSource>();

    public AudioClip[] sounds;

    public void PlaySound(AudioClip audioClip, float volume = 1f, bool loop = false, float minPitch = 1f, float maxPitch = 1f)
    {
        _audioSource.clip = audioClip;
        _audioSource.loop = loop;
        // Pitch is random between minPitch and maxPitch; the defaults give exactly 1.
        _audioSource.pitch = Random.Range(minPitch, maxPitch);
        // Play uses the clip and loop set above; StopSound cuts it.
        _audioSource.volume = volume;
        _audioSource.Play();
    }

    public void StopSound()
    {
        _audioSource.Stop();
    }
}
