using UnityEngine;


public class CampfireController : EntityWithParticlesController
{
    void OnEnable ()
    {
        if (UserDataManager.UserPreferences.AreEnvironementEffectsEnabled)
        {
            GameObject obj = GameObject.FindGameObjectWithTag(ScriptableObjectsManager.Settings.GlobalControllersTag);
            SoundManager sm = obj.SafeGetComponent<SoundManager>(true);
            if (sm != null)
            {
                sm.PlayCampfireSound();
            }
        }
	}
}
