// Stand-in for FMOD and FMOD.Studio (FMOD Studio API): an event instance keeps its path, playback
// state, pause, volume, pitch and 3D position in a shared handle (copies of the struct share it).
// There are no banks and no sound: a started event plays until stopped; a released event becomes
// invalid once stopped.
namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE }

    public struct VECTOR { public float x, y, z; }

    public struct ATTRIBUTES_3D { public VECTOR position; }
}

namespace FMOD.Studio
{
    /// <summary>
    /// Only two states here; FMOD also has SUSTAINING, STARTING and STOPPING, which this stub never
    /// reports.
    /// </summary>
    public enum PLAYBACK_STATE { PLAYING = 0, STOPPED = 2 }
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public struct EventInstance
    {
        private sealed class Handle
        {
            public string Path;
            public PLAYBACK_STATE State = PLAYBACK_STATE.STOPPED;
            public bool Released, Invalid, Paused;
            public float Volume = 1f, Pitch = 1f;
            public ATTRIBUTES_3D Attributes;
        }

        private readonly Handle _h;
        internal EventInstance(string path) => _h = new Handle { Path = path };

        public bool isValid() => _h != null && !_h.Invalid;
        private RESULT Result => isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;

        public RESULT start()
        {
            if (isValid()) _h.State = PLAYBACK_STATE.PLAYING;
            return Result;
        }
        /// <summary>
        /// The mode is ignored and the event stops at once, unlike FMOD, where ALLOWFADEOUT lets it
        /// fade out while in the STOPPING state.
        /// </summary>
        public RESULT stop(STOP_MODE mode)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            _h.State = PLAYBACK_STATE.STOPPED;
            _h.Invalid = _h.Released;
            return RESULT.OK;
        }
        public RESULT release()
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            _h.Released = true;
            _h.Invalid = _h.State == PLAYBACK_STATE.STOPPED;
            return RESULT.OK;
        }
        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = isValid() ? _h.State : PLAYBACK_STATE.STOPPED;
            return Result;
        }
        public RESULT setPaused(bool paused)
        {
            if (isValid()) _h.Paused = paused;
            return Result;
        }
        public RESULT getPaused(out bool paused)
        {
            paused = isValid() && _h.Paused;
            return Result;
        }
        public RESULT setVolume(float volume)
        {
            if (isValid()) _h.Volume = volume;
            return Result;
        }
        public RESULT setPitch(float pitch)
        {
            if (isValid()) _h.Pitch = pitch;
            return Result;
        }
        public RESULT getPitch(out float pitch)
        {
            pitch = isValid() ? _h.Pitch : 0f;
            return Result;
        }
        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            if (isValid()) _h.Attributes = attributes;
            return Result;
        }
    }
}
