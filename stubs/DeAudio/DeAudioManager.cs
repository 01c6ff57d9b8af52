// Stand-in for DeAudio (DG.DeAudio): the groups and what they play, kept as state that runs on EngineHost.Updating; cleared on EngineHost.Resetting.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.DeAudio
{
    public class DeAudioManager : MonoBehaviour
    {
        static readonly Dictionary<DeAudioGroupId, DeAudioGroup> _groups = new Dictionary<DeAudioGroupId, DeAudioGroup>();

        static DeAudioManager()
        {
            EngineHost.Updating += Update;
            EngineHost.Resetting += _groups.Clear;
        }

        // Builds the groups (the global group, Music and FX) once.
        public static void Init(string resourcePath)
        {
            if (_groups.Count > 0) return;
            foreach (DeAudioGroupId id in Enum.GetValues(typeof(DeAudioGroupId))) _groups[id] = new DeAudioGroup();
        }

        // For the host: the group's volume and sources (null before Init).
        public static DeAudioGroup GetAudioGroup(DeAudioGroupId groupId)
        {
            _groups.TryGetValue(groupId, out DeAudioGroup group);
            return group;
        }

        public static void Play(DeAudioClipData clipData) => Play(clipData, clipData.volume, clipData.pitch);

        public static void Play(DeAudioClipData clipData, float volume, float pitch) => PlayFrom(clipData, 0, volume, pitch, clipData.loop);

        public static void PlayFrom(DeAudioClipData clipData, float fromTime, float volume, float pitch, bool loop)
        {
            DeAudioGroup group = GetAudioGroup(clipData.groupId);
            if (group == null || clipData.clip == null) return;
            // This stub only records the clip, pitch, loop flag and start time and drops the
            // volume argument, so nothing is heard, unlike DeAudio, which plays the clip through
            // an AudioSource at that volume.
            group._sources.Add(new DeAudioSource { clip = clipData.clip, pitch = pitch, loop = loop, time = fromTime });
        }

        public static void Resume(DeAudioGroupId groupId)
        {
            DeAudioGroup group = GetAudioGroup(groupId);
            if (group != null) foreach (DeAudioSource s in group._sources) s.isPaused = false;
        }

        public static void Stop()
        {
            foreach (DeAudioGroup group in _groups.Values) group._sources.Clear();
        }

        public static void Stop(DeAudioGroupId groupId) => GetAudioGroup(groupId)?._sources.Clear();

        // Sets the group's volume at once (a running fade stops).
        public static void SetVolume(DeAudioGroupId groupId, float volume)
        {
            DeAudioGroup group = GetAudioGroup(groupId);
            if (group == null) return;
            group.volume = volume;
            group._fadeElapsed = -1;
        }

        public static void FadeTo(DeAudioGroupId groupId, float to, float duration) => Fade(groupId, to, duration, true, FadeBehaviour.None);

        public static void FadeOut(DeAudioGroupId groupId, float duration, bool ignoreTimeScale, FadeBehaviour onCompleteBehaviour)
            => Fade(groupId, 0, duration, ignoreTimeScale, onCompleteBehaviour);

        static void Fade(DeAudioGroupId groupId, float to, float duration, bool unscaled, FadeBehaviour end)
        {
            DeAudioGroup group = GetAudioGroup(groupId);
            if (group == null) return;
            group._fadeFrom = group.volume;
            group._fadeTo = to;
            group._fadeDuration = duration;
            group._fadeElapsed = 0;
            group._fadeUnscaled = unscaled;
            group._fadeEnd = end;
        }

        // Fades go on (linear); playing clips advance, and a clip that does not loop stops at its end.
        static void Update()
        {
            foreach (DeAudioGroup group in _groups.Values)
            {
                if (group._fadeElapsed >= 0)
                {
                    group._fadeElapsed += group._fadeUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                    float f = group._fadeDuration > 0 ? Math.Min(1, group._fadeElapsed / group._fadeDuration) : 1;
                    group.volume = group._fadeFrom + (group._fadeTo - group._fadeFrom) * f;
                    if (f >= 1)
                    {
                        group._fadeElapsed = -1;
                        if (group._fadeEnd == FadeBehaviour.Stop) group._sources.Clear();
                        else if (group._fadeEnd == FadeBehaviour.Pause) foreach (DeAudioSource s in group._sources) s.isPaused = true;
                    }
                }
                group._sources.RemoveAll(s =>
                {
                    if (s.isPaused) return false;
                    s.time += Time.unscaledDeltaTime * s.pitch;
                    if (s.loop && s.clip.length > 0) s.time %= s.clip.length;
                    return !s.loop && s.time >= s.clip.length;
                });
            }
        }
    }
}
