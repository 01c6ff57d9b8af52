// Stand-in for DeAudio (DG.DeAudio): a group's volume (fading over unscaled or scaled time) and what it is playing.
using System.Collections.Generic;

namespace DG.DeAudio
{
    public class DeAudioGroup
    {
        internal readonly List<DeAudioSource> _sources = new List<DeAudioSource>();
        internal float _fadeFrom, _fadeTo, _fadeDuration, _fadeElapsed = -1;
        internal bool _fadeUnscaled;
        internal FadeBehaviour _fadeEnd;

        public float volume { get; internal set; } = 1;
        public IReadOnlyList<DeAudioSource> sources => _sources;
    }
}
