// Stand-in for DeAudio (DG.DeAudio): a clip with its group and play settings, set up like in the inspector.
using System;
using UnityEngine;

namespace DG.DeAudio
{
    [Serializable]
    public class DeAudioClipData
    {
        public DeAudioGroupId groupId;
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
    }
}
