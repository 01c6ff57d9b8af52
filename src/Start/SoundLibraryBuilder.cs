/*
 * Fills a SoundManager with Sound entries whose clips are silent AudioClips made at runtime, each
 * sized from a length in seconds. Fill assigns the fields. Fx makes non-looping FX-group effects
 * with a pitch variation and the shared lock duration. Single marks a sound as single-instance.
 * New builds the clip and its DeAudioClipData with the given group and loop flag.
 */
using DG.DeAudio;
using UnityEngine;

// The SoundManager's library as its inspector holds it: silent placeholder clips with a name and a length.
public static class SoundLibraryBuilder
{
    #region Private members

    /// <summary>
    /// This is the sample rate of every clip. A clip holds its length times this many samples, so
    /// 0.4 s gives 17640.
    /// </summary>
    private const int Frequency = 44100;
    /// <summary>
    /// This lock duration goes to every effect made by Fx. Ambience and music are made directly by
    /// New and do not get it.
    /// </summary>
    private const float LockDuration = 0.1f;

    #endregion



    public static void Fill(SoundManager sounds)
    {
        // Effects
        sounds.Error = Fx("Error", 0.4f);
        // The third argument is the pitch variation, which is 0 when left out, as for Error.
        sounds.SmallNPCHit = Fx("SmallNPCHit", 0.3f, 0.2f);
        sounds.NPCHit = Fx("NPCHit", 0.5f, 0.2f);
        // Sounds with variants are arrays of separately named clips, each with its own length.
        sounds.ShoutHit = new[] { Fx("ShoutHit1", 0.8f, 0.1f), Fx("ShoutHit2", 0.7f, 0.1f), Fx("ShoutHit3", 0.9f, 0.1f) };
        sounds.ShoutDrown = Fx("ShoutDrown", 1.2f);
        sounds.Freeze = Fx("Freeze", 0.8f);
        sounds.SpeedBoost = Fx("SpeedBoost", 0.7f);
        sounds.ButtonClicked = Fx("ButtonClicked", 0.15f);
        sounds.PickedUp = Fx("PickedUp", 0.6f);
        sounds.Dump = Fx("Dump", 0.6f);
        // Single sets SingleInstance on the Sound it is given and returns the same Sound; here it
        // is used for the whistle, campfire and wind.
        sounds.Whistle = Single(Fx("Whistle", 1f));
        sounds.Bubble = Fx("Bubble", 0.5f, 0.3f);
        sounds.Watergun = Fx("Watergun", 0.9f);
        sounds.WaveAscending = Fx("WaveAscending", 1.5f);
        sounds.WaveDescending = Fx("WaveDescending", 1.5f);
        sounds.TookPortal = Fx("TookPortal", 1f);
        sounds.PickFloatingObject = Fx("PickFloatingObject", 0.6f);
        sounds.Throw = Fx("Throw", 0.5f, 0.2f);
        sounds.ThrowOnWater = Fx("ThrowOnWater", 0.7f, 0.2f);
        sounds.Campfire = Single(Fx("Campfire", 2f));
        sounds.Wind = Single(Fx("Wind", 3f));
        sounds.ThrowableMolusActivated = Fx("ThrowableMolusActivated", 0.6f);
        sounds.MolusThrown = new[] { Fx("MolusThrown1", 0.5f, 0.1f), Fx("MolusThrown2", 0.5f, 0.1f) };
        sounds.NotThrowableMolusActivated = Fx("NotThrowableMolusActivated", 0.6f);
        sounds.OnPortal = Fx("OnPortal", 0.8f);
        sounds.OnLadder = Fx("OnLadder", 0.8f);

        // NPC
        sounds.Swim = new[] { Fx("Swim1", 0.6f, 0.2f), Fx("Swim2", 0.6f, 0.2f), Fx("Swim3", 0.7f, 0.2f) };
        sounds.Plunger = Fx("Plunger", 0.6f);
        sounds.Bomberboy = Fx("Bomberboy", 1f);
        sounds.Fisherman = Fx("Fisherman", 0.8f);
        sounds.Boomerang = Fx("Boomerang", 0.9f);
        sounds.RicochetThrow = Fx("RicochetThrow", 0.5f);
        sounds.Ricochet = Fx("Ricochet", 0.4f, 0.2f);
        sounds.Window = Fx("Window", 0.6f);
        sounds.Draught = Fx("Draught", 1.2f);
        sounds.Fish = Fx("Fish", 0.5f);
        sounds.Crab = Fx("Crab", 0.5f);

        // Random environment sounds, between ambience
        sounds.RandomSoundsMinFrequency = 6f;
        sounds.RandomSoundsMaxFrequency = 15f;
        // Each random environment entry is an ordinary non-looping FX effect.
        sounds.RandomPoolSounds = new[] { Fx("PoolKids", 3f), Fx("PoolSplash", 1.5f), Fx("PoolLifeguardWhistle", 1f) };
        sounds.RandomRiverSounds = new[] { Fx("RiverBirds", 4f), Fx("RiverFrog", 1f) };
        sounds.RandomSeaSounds = new[] { Fx("SeaGulls", 3f), Fx("SeaWave", 4f) };

        // Ambience, in the global group; music
        sounds.AmbiencePool = New("AmbiencePool", 60f, DeAudioGroupId.INTERNAL_Global, true);
        // Ambience uses looping 60 s clips in DeAudio's global group, with no pitch variation or
        // lock duration.
        sounds.AmbienceRiver = New("AmbienceRiver", 60f, DeAudioGroupId.INTERNAL_Global, true);
        sounds.AmbienceSea = New("AmbienceSea", 60f, DeAudioGroupId.INTERNAL_Global, true);
        // Music is the only sound in the Music group; its 150 s gives 6615000 samples.
        sounds.Music = New("Music", 150f, DeAudioGroupId.Music, true);
    }



    #region Helpers

    private static Sound Fx(string name, float length, float pitchVariation = 0f)
    {
        Sound sound = New(name, length, DeAudioGroupId.FX, false);
        sound.PitchVariation = pitchVariation;
        sound.LockDuration = LockDuration;
        return sound;
    }

    private static Sound Single(Sound sound)
    {
        sound.SingleInstance = true;
        return sound;
    }

    private static Sound New(string name, float length, DeAudioGroupId group, bool loop)
    {
        // The sample count is truncated to an int, so 0.15 s times 44100 gives 6615. The clip has
        // one channel, is not streamed, and has no data written to it, so it stays silent.
        AudioClip clip = AudioClip.Create(name, (int)(length * Frequency), 1, Frequency, false);
        // Volume and pitch of the clip data are not set here.
        return new Sound { Clip = new DeAudioClipData { groupId = group, clip = clip, loop = loop } };
    }

    #endregion
}
