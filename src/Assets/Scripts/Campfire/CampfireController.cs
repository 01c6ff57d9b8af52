/*
 * When enabled, and if environment effects are on in user preferences, finds the global
 * controllers object by its tag and plays the campfire sound through its SoundManager, when one is
 * found.
 */
using UnityEngine;


public class CampfireController : EntityWithParticlesController
{
    void OnEnable ()
    {
        if (UserDataManager.UserPreferences.AreEnvironementEffectsEnabled)
        {
            GameObject globalControllers = GameObject.FindGameObjectWithTag(ScriptableObjectsManager.Settings.GlobalControllersTag);
            SoundManager soundManager = globalControllers.SafeGetComponent<SoundManager>(true);
            if (soundManager != null)
            {
                soundManager.PlayCampfireSound();
            }
        }
	}
}
