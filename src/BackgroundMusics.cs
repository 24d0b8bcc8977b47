/*
 * Picks one serialized FMOD emitter at random, plays it, and remembers it in CurrentMusic so
 * StopMusic stops that same track.
 */
using FMODUnity;
using UnityEngine;

public class BackgroundMusics : MonoBehaviour
{
    [SerializeField] private StudioEventEmitter[] _musics;

    public StudioEventEmitter CurrentMusic;

    public void PlayMusic()
    {
        int index = Random.Range(0, _musics.Length);

        _musics[index].Play();

        CurrentMusic = _musics[index];
    }

    public void StopMusic()
    {
        CurrentMusic.Stop();
    }
}
