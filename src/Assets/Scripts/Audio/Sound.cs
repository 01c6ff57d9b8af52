using System;
using DG.DeAudio;
using UnityEngine;

// One sound of the SoundManager's library, as its inspector holds it
[Serializable]
public class Sound
{
    #region Public members

    /// <summary>
    /// Unity serializes these public fields for the inspector. IsLocked is excluded and starts
    /// false on every load.
    /// </summary>
    public DeAudioClipData Clip;

    /// <summary>
    /// Range keeps the inspector value between 0 and 1.
    /// </summary>
    [Tooltip("Pitch randomly moved by up to half this value, up or down")]
    [Range(0f, 1f)]
    public float PitchVariation;

    [Tooltip("Locked for the clip's whole length after it starts")]
    public bool SingleInstance;

    [Tooltip("Otherwise locked this long after it starts (anti-spam)")]
    public float LockDuration;

    // Runtime state: while locked, SoundManager skips the sound
    [NonSerialized]
    public bool IsLocked;

    #endregion
}
