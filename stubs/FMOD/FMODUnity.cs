// Stand-in for FMODUnity (FMOD for Unity): RuntimeManager creates event instances by path (any path
// is accepted, nothing is heard), RuntimeUtils turns positions into 3D attributes, and
// StudioEventEmitter plays its event from its transform.
using System;
using FMOD;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        internal static bool AllPaused; // PauseAllEvents: the master bus is paused

        public static EventInstance CreateInstance(string path) => new EventInstance(path);

        public static void PlayOneShot(string path)
        {
            EventInstance instance = CreateInstance(path);
            instance.start();
            instance.release();
        }

        public static void PauseAllEvents(bool paused) => AllPaused = paused;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterHooks() => EngineLoop.Reset += () => AllPaused = false;
    }

    public static class RuntimeUtils
    {
        public static ATTRIBUTES_3D To3DAttributes(this Vector3 position)
            => new ATTRIBUTES_3D { position = new VECTOR { x = position.x, y = position.y, z = position.z } };
        public static ATTRIBUTES_3D To3DAttributes(this Transform transform) => transform.position.To3DAttributes();
    }

    [Serializable]
    public struct EventReference { public string Path; }

    public class StudioEventEmitter : MonoBehaviour
    {
        public EventReference EventReference;
        private EventInstance _instance;

        public void Play()
        {
            if (string.IsNullOrEmpty(EventReference.Path)) return;
            if (!_instance.isValid()) _instance = RuntimeManager.CreateInstance(EventReference.Path);
            _instance.set3DAttributes(transform.To3DAttributes());
            _instance.start();
        }

        public void Stop()
        {
            if (!_instance.isValid()) return;
            _instance.stop(STOP_MODE.ALLOWFADEOUT);
            _instance.release();
        }
    }
}
