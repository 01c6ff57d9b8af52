using UnityEngine;

// One live instance of T, kept across scene loads (the Global Controllers object carries Main, SettingsManager and SoundManager)
public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T>
{
    #region Public members

    // Set in Awake, never looked up: SoundManager.Awake tests it before registering itself
    public static T Instance
    {
        get { return _instance; }
    }

    #endregion



    #region Private members

    private static T _instance;

    #endregion



    #region Event Handlers

    protected virtual void Awake()
    {
        _instance = (T)this;
        DontDestroyOnLoad(gameObject);
    }

    #endregion
}
