// Stand-in for UnityEngine.ParticleSystem (Unity engine): keeps whether it plays; no particles. It
// plays from Play until Stop (no play-on-awake, no end of a non-looping run).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
