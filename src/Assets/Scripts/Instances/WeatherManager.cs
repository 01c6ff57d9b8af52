/*
 * Randomly shows wind or sand particle effects for the current level environment while the user's
 * environment-effects preference is on. Start turns both emitters off. Only if the preference is
 * on at that moment does it fetch the SoundManager from the global controllers object and start
 * CycleEffect. Each cycle rolls one random value, shows wind on River levels or sand on Sea levels
 * for a fixed duration, then sleeps. Update shows or hides both particle objects to match the
 * preference every frame.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;


[DisallowMultipleComponent]
public class WeatherManager : MonoBehaviour
{
    #region Public Fields

    [Tooltip("How often (every x seconds) will we randomly check for effect")]
    [Range(0f, 60f)]
    public float UpdateFrequency = 60;

    [Range(0f, 1f)]
    public float WindPercent = 0.25f;
    [Range(0.1f, 30f)]
    public float WindDuration = 5f;
    public ParticleSystem WindParticleSystem;

    [Range(0f, 1f)]
    public float SandPercent = 0.25f;
    [Range(0.1f, 30f)]
    public float SandDuration = 5f;
    public ParticleSystem SandParticleSystem;

    #endregion //Public Fields

    #region Private Fields

    private SoundManager _soundManager;

    #endregion //Private Fields

    private void Start()
    {
        WindParticleSystem.SetEmissionEnablement(false);
        SandParticleSystem.SetEmissionEnablement(false);

        if (UserDataManager.UserPreferences.AreEnvironementEffectsEnabled)
        {
            GameObject go = GameObject.FindGameObjectWithTag(ScriptableObjectsManager.Settings.GlobalControllersTag);
            _soundManager = go.SafeGetComponent<SoundManager>(true);

            StartCoroutine(CycleEffect());
        }
    }



    private void OnDestroy()
    {
        StopCoroutine(CycleEffect());
    }

    private IEnumerator CycleEffect()
    {
        // The first roll comes after half a period, e.g. 30 s with the default UpdateFrequency of
        // 60; later rolls follow each UpdateFrequency wait plus any effect duration.
        yield return new WaitForSeconds(UpdateFrequency / 2);
        while (isActiveAndEnabled)
        {
            // Pauses the cycle without ending it while the user has effects turned off.
            yield return new WaitUntil(() => UserDataManager.UserPreferences.AreEnvironementEffectsEnabled);
            float randomNumber = UnityEngine.Random.value;

            switch (UserDataManager.CurrentLevelEnvironment)
            {
                case LevelEnvironmentEnum.River:
                    // Random.value lies in [0,1], so WindPercent is the chance per cycle: with
                    // 0.25, a roll of 0.1 shows wind for WindDuration seconds and a roll of 0.4
                    // leaves it off.
                    bool isWindEnabled = randomNumber < WindPercent;
                    WindParticleSystem.SetEmissionEnablement(randomNumber < WindPercent);
                    if (isWindEnabled)
                    {
                        if (_soundManager != null)
                        {
                            _soundManager.PlayWindSound();
                        }
                        yield return new WaitForSeconds(WindDuration);
                        WindParticleSystem.SetEmissionEnablement(false);
                    }
                    break;

                case LevelEnvironmentEnum.Sea:
                    // Sea levels test the same roll against SandPercent and also play the wind
                    // sound.
                    bool isSandEnabled = randomNumber < SandPercent;
                    SandParticleSystem.SetEmissionEnablement(isSandEnabled);
                    if (isSandEnabled)
                    {
                        if (_soundManager != null)
                        {
                            _soundManager.PlayWindSound();
                        }
                        yield return new WaitForSeconds(SandDuration);
                        SandParticleSystem.SetEmissionEnablement(false);
                    }
                    break;

                // Other environments show nothing and just wait for the next roll.
                default:
                    break;
            }

            yield return new WaitForSeconds(UpdateFrequency);
        }
    }

    private void Update()
    {
        WindParticleSystem.gameObject.SetActive(UserDataManager.UserPreferences.AreEnvironementEffectsEnabled);
        SandParticleSystem.gameObject.SetActive(UserDataManager.UserPreferences.AreEnvironementEffectsEnabled);
    }
}
