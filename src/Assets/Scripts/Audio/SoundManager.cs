/*
 * Plays game audio through DeAudioManager: one-shot effects, looping ambience for the current
 * level environment with random background sounds, and music, with crossfades between ambience and
 * music. Every effect goes through PlaySound, which picks a pitch, plays the clip and locks the
 * Sound for a set time so repeat calls in that window are dropped. Delayed effects use coroutines
 * that call PlaySound later. Static fields hold state shared by all instances: library
 * initialization, whether music has begun, whether ambience is on, and the running random-sound
 * coroutine. Volumes are set per DeAudio group, and ambience uses the global group.
 */
using System.Collections;
using DG.DeAudio;
using DG.Tweening;
using UnityEngine;

public class SoundManager : MonoBehaviourSingleton<SoundManager>
{
    /// <summary>
    /// Set by the first PlayMusic call. After that, PlayMusic resumes the Music group instead of
    /// starting the clip again, so music continues where FadeOutMusic paused it.
    /// </summary>
    static bool _hasMusicStarted = false;
    /// <summary>
    /// _isInitialized guards the one DeAudioManager.Init call shared by Awake and the volume
    /// setters. _isPlayingAmbience keeps the random-sound loop running and stops PlayAmbience from
    /// starting a second ambience loop.
    /// </summary>
    static bool _isInitialized, _isPlayingAmbience;
    /// <summary>
    /// Handle of the PlayRandomSounds coroutine, kept so PlayAmbience and SwitchToMusic can stop it
    /// before starting another loop or switching away.
    /// </summary>
    static Coroutine _randomSoundsCoroutine;

    [Header("Settings")]
    public string LibraryName = "DeAudioManager";

    [Header("Effects")]
    public Sound Error;
    public Sound SmallNPCHit;
    public Sound NPCHit;
    public Sound[] ShoutHit;
    public Sound ShoutDrown;
    public Sound Freeze;
    public Sound SpeedBoost;
    public Sound ButtonClicked;
    public Sound PickedUp;
    public Sound Dump;
    public Sound Whistle;
    public Sound Bubble;
    public Sound Watergun;
    public Sound WaveAscending;
    public Sound WaveDescending;
    public Sound TookPortal;
    public Sound PickFloatingObject;
    public Sound Throw;
    public Sound ThrowOnWater;
    public Sound Campfire;
    public Sound Wind;
    public Sound ThrowableMolusActivated;
    public Sound[] MolusThrown;
    public Sound NotThrowableMolusActivated;
    public Sound OnPortal;
    public Sound OnLadder;

    [Header("NPC")]
    public Sound[] Swim;
    public Sound Plunger;
    public Sound Bomberboy;
    public Sound Fisherman;
    public Sound Boomerang;
    public Sound RicochetThrow;
    public Sound Ricochet;
    public Sound Window;
    public Sound Draught;
    public Sound Fish;
    public Sound Crab;

    [Header("Random sounds")]
    public float RandomSoundsMinFrequency;
    public float RandomSoundsMaxFrequency;
    public Sound[] RandomPoolSounds;
    public Sound[] RandomRiverSounds;
    public Sound[] RandomSeaSounds;

    [Header("Ambience")]
    public Sound AmbiencePool;
    public Sound AmbienceRiver;
    public Sound AmbienceSea;

    [Header("Musics")]
    public Sound Music;

    void Awake()
    {
        // When Instance is already set, this copy skips the base setup and the library
        // initialization.
        if (Instance != null)
        {
            return;
        }
        base.Awake();

        DeAudioManager.Init(LibraryName);
        _isInitialized = true;
    }

    public void PlayErrorSound(float pitch = 1f)
    {
        Instance.PlaySound(Error, pitch);
    }

    public void PlaySwimSound()
    {
        // The int overload of Random.Range excludes the upper bound, so index runs from 0 to
        // Length - 1.
        int index = UnityEngine.Random.Range(0, Swim.Length);
        Instance.PlaySound(Swim[index]);
    }

    public void PlaySmallHitSound(float pitch = 1f)
    {
        Instance.PlaySound(SmallNPCHit, pitch);
    }

    public void PlayHitSound(float pitch = 1f)
    {
        Instance.PlaySound(NPCHit, pitch);
    }

    public void PlayNPCHitSound(float pitch = 1f)
    {
        // The hit plays now and a random shout follows 0.1 seconds later; each sound is subject to
        // its own lock.
        Instance.PlayHitSound(pitch);
        int index = UnityEngine.Random.Range(0, ShoutHit.Length);
        StartCoroutine(Instance.DoPlaySoundAfterDelay(ShoutHit[index], 0.1f));
    }

    public void PlayButtonClickedSound()
    {
        Instance.PlaySound(ButtonClicked);
    }

    public void PlayPickedUpSound()
    {
        Instance.PlaySound(PickedUp);
    }

    public void PlayDumpSound()
    {
        Instance.PlaySound(Dump);
    }

    public void PlayWhistleSound()
    {
        Instance.PlaySound(Whistle);
    }

    public void PlayBubbleSound()
    {
        Instance.PlaySound(Bubble);
    }

    public void PlayShoutDrownSound()
    {
        Instance.PlaySound(ShoutDrown);
    }

    public void PlayFreezeSound()
    {
        // Freeze plays 0.2 seconds after the call.
        StartCoroutine(Instance.DoPlaySoundAfterDelay(Freeze, 0.2f));
    }

    public void PlaySpeedBoostSound()
    {
        Instance.PlaySound(SpeedBoost);
    }

    public void PlayWatergunSound()
    {
        Instance.PlaySound(Watergun);
    }

    public void PlayThrowSound()
    {
        Instance.PlaySound(Throw);
    }

    public void PlayThrowOnWaterSound()
    {
        Instance.PlaySound(ThrowOnWater);
    }

    public void PlayPlungerSound(float pitch = 1f)
    {
        Instance.PlaySound(Plunger, pitch);
    }

    public void PlayFishermanSound()
    {
        Instance.PlaySound(Fisherman);
    }

    public void PlayBomberboySound()
    {
        Instance.PlaySound(Bomberboy);
    }

    public void PlayBoomerangSound()
    {
        Instance.PlaySound(Boomerang);
    }

    public void PlayRicochetThrowSound()
    {
        Instance.PlaySound(RicochetThrow);
    }

    public void PlayRicochetSound()
    {
        Instance.PlaySound(Ricochet);
    }

    public void PlayWindowSound()
    {
        Instance.PlaySound(Window);
    }

    public void PlayDraughtSound()
    {
        Instance.PlaySound(Draught);
    }

    public void PlayFishSound()
    {
        Instance.PlaySound(Fish);
    }

    public void PlayCrabSound()
    {
        Instance.PlaySound(Crab);
    }

    public void PlayWaveSound(bool isAscending)
    {
        Instance.PlaySound(isAscending ? WaveAscending : WaveDescending);
    }

    public void PlayTookPortalSound()
    {
        Instance.PlaySound(TookPortal);
    }

    public void PlayPickFloatingObjectSound()
    {
        StartCoroutine(Instance.DoPlaySoundAfterDelay(PickFloatingObject, 0.2f));
    }

    public void PlayCampfireSound()
    {
        Instance.PlaySound(Campfire);
    }

    public void PlayWindSound()
    {
        // Wind starts 5 seconds after the call, and it is dropped if the Sound is still locked at
        // that moment.
        StartCoroutine(Instance.DoPlaySoundAfterDelay(Wind, 5f));
    }

    public void PlayThrowableMolusActivatedSound()
    {
        Instance.PlaySound(ThrowableMolusActivated);
    }

    public void PlayMolusThrownSound()
    {
        int index = UnityEngine.Random.Range(0, MolusThrown.Length);
        Instance.PlaySound(MolusThrown[index]);
    }

    public void PlayNotThrowableMolusActivatedSound()
    {
        Instance.PlaySound(NotThrowableMolusActivated);
    }

    public void PlayOnPortalSound()
    {
        Instance.PlaySound(OnPortal);
    }

    public void PlayOnLadderSound()
    {
        Instance.PlaySound(OnLadder);
    }

    public void SwitchToMusic()
    {
        // Ambience is flagged off before the fades, so PlayRandomSounds exits at its next check
        // and the next PlayAmbience starts a fresh loop. The ambience group then fades out over 1
        // second and stops.
        Instance.StopRandomSounds();
        _isPlayingAmbience = false;
        Instance.PlayMusic();
        Instance.FadeInMusic();
        Instance.FadeOutAmbience();
    }

    public void SwitchToAmbience()
    {
        // PlayAmbience runs while _isPlayingAmbience is still false from SwitchToMusic, so a new
        // loop is started, and the flag is set last. Music fades over 3.5 seconds and is paused
        // rather than stopped, so PlayMusic can resume it.
        Instance.PlayAmbience();
        Instance.FadeOutMusic();
        Instance.FadeInAmbience();
        _isPlayingAmbience = true;
    }

    public void PlayMusic()
    {
        if (!_hasMusicStarted)
        {
            DeAudioManager.Play(Music.Clip);
            _hasMusicStarted = true;
        }
        else
        {
            DeAudioManager.Resume(DeAudioGroupId.Music);
        }
    }

    public void PlayAmbience()
    {
        // A loop is started only when none is marked as running. An environment with no case
        // leaves ambienceSound null, and PlayAmbienceLoopFromRandomPosition just logs a warning.
        if (!_isPlayingAmbience)
        {
            Sound ambienceSound = null;
            switch(UserDataManager.CurrentLevelEnvironment)
            {
                case LevelEnvironmentEnum.SwimmingPool:
                    ambienceSound = AmbiencePool;
                    break;
                case LevelEnvironmentEnum.River:
                    ambienceSound = AmbienceRiver;
                    break;
                case LevelEnvironmentEnum.Sea:
                    ambienceSound = AmbienceSea;
                    break;
            }

            Instance.PlayAmbienceLoopFromRandomPosition(ambienceSound);
        }

        // The random-sound coroutine is restarted on every call, and any previous one is stopped
        // first, so only one loop runs.
        Instance.StopRandomSounds();
        _randomSoundsCoroutine = StartCoroutine(Instance.PlayRandomSounds());
    }

    void StopRandomSounds()
    {
        if (_randomSoundsCoroutine != null)
            StopCoroutine(_randomSoundsCoroutine);
    }

    IEnumerator PlayRandomSounds()
    {
        // The first 1-second wait gives SwitchToAmbience time to set _isPlayingAmbience after this
        // coroutine is started.
        yield return new WaitForSeconds(1f);
        while (_isPlayingAmbience)
        {
            Sound[] randomSoundsEnvironnment = null;
            // The chapter is captured here so that, if the chapter changes during the wait, the
            // chosen sound is skipped and the loop ends.
            var chapterNb = UserDataManager.CurrentChapter;
            switch(UserDataManager.CurrentLevelEnvironment)
            {
                case LevelEnvironmentEnum.SwimmingPool:
                    randomSoundsEnvironnment = RandomPoolSounds;
                    break;
                case LevelEnvironmentEnum.River:
                    randomSoundsEnvironnment = RandomRiverSounds;
                    break;
                case LevelEnvironmentEnum.Sea:
                    randomSoundsEnvironnment = RandomSeaSounds;
                    break;
            }

            // An empty pool ends the loop.
            if (randomSoundsEnvironnment.Length > 0)
            {
                // Example: with min 5 and max 15, the pause is any value from 5 to 15 seconds.
                // After a sound plays, the loop also waits the clip's full length, so sounds from
                // this loop never overlap.
                float delay = Random.Range(RandomSoundsMinFrequency, RandomSoundsMaxFrequency);
                yield return new WaitForSeconds(delay);
                
                if (_isPlayingAmbience && chapterNb == UserDataManager.CurrentChapter)
                {
                    var index = Random.Range(0, randomSoundsEnvironnment.Length);
                    Sound sound = randomSoundsEnvironnment[index];
                    PlaySound(sound);
                    yield return new WaitForSeconds(sound.Clip.clip.length);
                }
                else
                    yield break;
            }
            else
                yield break;
        }
    }

    public void StopAll()
    {
        DeAudioManager.Stop();
    }

    public void StopAllSounds()
    {
        DeAudioManager.Stop(DeAudioGroupId.FX);
    }

    public void StopAllMusic()
    {
        DeAudioManager.Stop(DeAudioGroupId.Music);
    }

    public void FadeInMusic()
    {
        // Volume is forced to 0 first, so the fade always rises from silence to the saved
        // preference over 2 seconds, whatever the current volume.
        DeAudioManager.SetVolume(DeAudioGroupId.Music, 0f);
        DeAudioManager.FadeTo(DeAudioGroupId.Music, UserDataManager.UserPreferences.MusicVolume, 2f);
    }

    public void FadeInAmbience()
    {
        // Ambience is controlled through the global group: it starts at 0 and rises to the saved
        // ambience volume over 3 seconds.
        DeAudioManager.SetVolume(DeAudioGroupId.INTERNAL_Global, 0f);
        DeAudioManager.FadeTo(DeAudioGroupId.INTERNAL_Global, UserDataManager.UserPreferences.AmbienceVolume, 3f);
    }

    public void FadeOutMusic()
    {
        DeAudioManager.FadeOut(DeAudioGroupId.Music, 3.5f, true, FadeBehaviour.Pause);
    }

    public void FadeOutAmbience()
    {
        DeAudioManager.FadeOut(DeAudioGroupId.INTERNAL_Global, 1f, true, FadeBehaviour.Stop);
    }

    public void SetSoundVolume(float volume)
    {
        // Initializes the library on demand if Awake has not already done so, for example when
        // SettingsManager.UpdateAudioSettings sets volumes.
        if (!_isInitialized)
        {
            DeAudioManager.Init(LibraryName);
            _isInitialized = true;
        }

        DeAudioManager.SetVolume(DeAudioGroupId.FX, volume);
    }

    public void SetMusicVolume(float volume)
    {
        if (!_isInitialized)
        {
            DeAudioManager.Init(LibraryName);
            _isInitialized = true;
        }

        DeAudioManager.SetVolume(DeAudioGroupId.Music, volume);
    }

    public void SetAmbienceVolume(float volume)
    {
        if (!_isInitialized)
        {
            DeAudioManager.Init(LibraryName);
            _isInitialized = true;
        }

        DeAudioManager.SetVolume(DeAudioGroupId.INTERNAL_Global, volume);
    }

    void PlaySound(Sound sound, float? fixedPitch = null, bool skipIfLocked = true)
    {
        // A missing Sound or clip is logged and ignored instead of throwing.
        if (sound == null || sound.Clip == null)
        {
            DebugHelper.LogWarning("sound is null");
            return;
        }

        // A locked Sound is dropped unless skipIfLocked is false. Every call in this class uses
        // the default, so all of them respect the lock.
        if (sound.IsLocked && skipIfLocked)
            return;

        var pitch = 0f;
        // A fixed pitch replaces both the clip pitch and the variation. Otherwise the clip pitch
        // gets a random offset within plus or minus half the variation: a clip pitch of 1 and a
        // PitchVariation of 0.2 give 0.9 to 1.1.
        if (fixedPitch != null)
            pitch = fixedPitch.Value;
        else
        {
            pitch = sound.Clip.pitch;
            if (sound.PitchVariation > 0)
                pitch += Random.Range(-sound.PitchVariation/2, sound.PitchVariation/2);
        }
        var volume = sound.Clip.volume;
        DeAudioManager.Play(sound.Clip, volume, pitch);

        // Single-instance sounds stay locked for the whole clip length, and others for
        // LockDuration seconds. The unlock coroutine waits that duration before clearing the lock
        // set just below.
        var lockDuration = sound.SingleInstance ? sound.Clip.clip.length : sound.LockDuration;
        StartCoroutine(Instance.UnlockSoundAfterDuration(sound, lockDuration));
        sound.IsLocked = true;
    }

    void PlayAmbienceLoopFromRandomPosition(Sound sound)
    {
        if (sound == null || sound.Clip == null)
        {
            DebugHelper.LogWarning("sound is null");
            return;
        }

        // A random start between 0 and the clip length keeps successive entries from always
        // beginning at the same point. Looping follows the clip's own loop setting.
        var randomTime = Random.Range(0f, sound.Clip.clip.length);
        DeAudioManager.PlayFrom(sound.Clip, randomTime, sound.Clip.volume, sound.Clip.pitch, sound.Clip.loop);
    }

    IEnumerator DoPlaySoundAfterDelay(Sound sound, float delay)
    {
        yield return new WaitForSeconds(delay);
        // This goes through PlaySound, so a delayed sound is dropped if the same Sound is locked
        // when the delay ends.
        Instance.PlaySound(sound);
    }

    IEnumerator UnlockSoundAfterDuration(Sound sound, float duration)
    {
        // A null Sound leaves nothing to unlock, so the coroutine ends at once.
        if (sound != null)
        {
            yield return new WaitForSeconds(duration);
            sound.IsLocked = false;
        }
    }
}
