// Stand-in for FMOD Studio and its Unity integration (FMOD, FMOD.Studio, FMODUnity): only the members this
// project calls, under FMOD's names. No audio is played: an event instance only keeps its state.
using FMOD.Studio;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT
    }

    public enum PLAYBACK_STATE
    {
        PLAYING,
        STOPPED
    }

    /// <summary>
    /// A released instance is freed once it is stopped; calls on a freed one answer an error result.
    /// </summary>
    public struct EventInstance
    {
        internal class Handle
        {
            public PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
            public bool released;
            public bool freed;
        }

        internal Handle handle_;

        private bool Valid => handle_ != null && !handle_.freed;

        public RESULT start()
        {
            if (!Valid)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            handle_.state = PLAYBACK_STATE.PLAYING;
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (!Valid)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            handle_.state = PLAYBACK_STATE.STOPPED;
            handle_.freed = handle_.released;
            return RESULT.OK;
        }

        public RESULT release()
        {
            if (!Valid)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            handle_.released = true;
            handle_.freed = handle_.state == PLAYBACK_STATE.STOPPED;
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = Valid ? handle_.state : PLAYBACK_STATE.STOPPED;
            return Valid ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }

    public struct Bus
    {
        internal string path_;

        public RESULT getPath(out string path)
        {
            path = path_;
            return path_ == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }
    }
}

namespace FMODUnity
{
    public struct EventReference
    {
        public string Path;
    }

    public static class RuntimeManager
    {
        public static EventInstance CreateInstance(EventReference eventReference)
        {
            return new EventInstance { handle_ = new EventInstance.Handle() };
        }

        public static Bus GetBus(string path)
        {
            return new Bus { path_ = path };
        }
    }
}
