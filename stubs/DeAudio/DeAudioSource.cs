// Stand-in for DeAudio (DG.DeAudio): a clip playing in a group (read-only state; the time runs on EngineHost.Updating).
using UnityEngine;

namespace DG.DeAudio
{
    public class DeAudioSource
    {
        public AudioClip clip { get; internal set; }
        public float pitch { get; internal set; }
        public bool loop { get; internal set; }
        public bool isPaused { get; internal set; }
        public float time { get; internal set; }
    }
}
