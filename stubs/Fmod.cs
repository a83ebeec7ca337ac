// Stand-in for FMOD's audio engine (FMOD, FMOD.Studio) and its Unity integration (FMODUnity). No
// sound is made: an event instance keeps its path, volume, parameters and whether it plays, and a
// bank counts as loaded once loaded by name.
using System.Collections.Generic;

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
        ALLOWFADEOUT,
        IMMEDIATE
    }

    public enum PLAYBACK_STATE
    {
        PLAYING,
        STOPPED
    }

    public struct System
    {
    }

    /// <summary>
    /// A handle: calls on one that was never created, or that was released and has stopped, change
    /// nothing and return an error.
    /// </summary>
    public struct EventInstance
    {
        internal Playback playback;

        internal class Playback
        {
            public string path;
            public float volume = 1;
            public bool playing, released;
            public Dictionary<string, float> parameters = new Dictionary<string, float>();
        }

        public bool isValid() => playback != null && !(playback.released && !playback.playing);

        RESULT Check() => isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;

        RESULT Do(global::System.Action<Playback> change)
        {
            RESULT result = Check();
            if (result == RESULT.OK)
            {
                change(playback);
            }
            return result;
        }

        public RESULT start() => Do(p => p.playing = true);
        /// <summary>
        /// The mode is ignored, and the instance reads STOPPED at once; in FMOD, ALLOWFADEOUT
        /// passes through STOPPING while the event fades out.
        /// </summary>
        public RESULT stop(STOP_MODE mode) => Do(p => p.playing = false);
        public RESULT release() => Do(p => p.released = true);
        public RESULT setVolume(float volume) => Do(p => p.volume = volume);
        public RESULT setParameterByName(string name, float value, bool ignoreSeekSpeed = false) => Do(p => p.parameters[name] = value);

        public RESULT getVolume(out float volume)
        {
            volume = isValid() ? playback.volume : 0;
            return Check();
        }

        public RESULT getParameterByName(string name, out float value)
        {
            value = 0;
            return isValid() && playback.parameters.TryGetValue(name, out value) ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = isValid() && playback.playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
            return Check();
        }

        public RESULT getDescription(out EventDescription description)
        {
            description = new EventDescription { path = playback?.path };
            return Check();
        }
    }

    public struct EventDescription
    {
        internal string path;

        public RESULT getPath(out string path)
        {
            path = this.path;
            return path == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }
    }
}

namespace FMODUnity
{
    public class EventRefAttribute : global::System.Attribute
    {
    }

    public static class RuntimeManager
    {
        internal static HashSet<string> banks = new HashSet<string>();

        public static FMOD.Studio.EventInstance CreateInstance(string path)
        {
            return new FMOD.Studio.EventInstance { playback = new FMOD.Studio.EventInstance.Playback { path = path } };
        }

        public static void LoadBank(string bankName, bool loadSamples = false)
        {
            // Only records the name and reads no bank file, unlike FMOD's RuntimeManager, which
            // loads the bank's data; HasBankLoaded then reports true for any name recorded here.
            banks.Add(bankName);
        }

        public static bool HasBankLoaded(string bankName) => banks.Contains(bankName);
    }
}
