// Stand-in for UnityEngine.AudioSource and AudioClip (Unity engine): the source keeps its settings and
// whether it plays (from Play or PlayOneShot of a clip until Stop); no sound is played.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = clip != null;
        public void PlayOneShot(AudioClip clip, float volumeScale) => isPlaying |= clip != null;
        public void Stop() => isPlaying = false;
    }
}
