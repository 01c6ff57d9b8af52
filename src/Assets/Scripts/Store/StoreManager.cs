/*
 * Keeps one process-wide initialized flag for store features: Init sets it once and warns on
 * repeat calls, and most other calls check it before acting. OpenURL and HasStats do not consult
 * the flag.
 */
using UnityEngine;

public static class StoreManager
{
    /// <summary>
    /// Only Init writes this flag, setting it to true; Exit leaves it as it is.
    /// </summary>
    private static bool _isInitialized = false;
    public static bool IsInitialized { get { return _isInitialized; } }

    public static void Init()
    {
        // A repeat call logs a warning and returns without changing state.
        if (_isInitialized)
        {
            DebugHelper.LogWarning("StoreManager already initialized");
            return;
        }

        _isInitialized = true;
    }

    public static void Update()
    {
        if (_isInitialized)
        {
        }
    }

    public static void DisplayAchievementsList()
    {
        if (_isInitialized)
        {
        }
        else
            DebugHelper.LogWarning("DisplayAchievementsList: Not initialized");
    }

    public static void OpenURL(string url)
    {
        bool isWebBuild = true;
        if (isWebBuild)
            Application.OpenURL(url);
    }

    public static void CompleteAchievement(string id)
    {
        if (_isInitialized)
        {
        }
    }

    public static void UpdateStat(string id, int value)
    {
        // The log runs before the flag check, so every call is logged whether or not Init has run.
        DebugHelper.Log("Updating stat " + id + " with value " + value);
        if (_isInitialized)
        {
        }
    }

    public static void Exit()
    {
        if (_isInitialized)
        {
        }
    }

    public static bool HasStats
    {
        get
        {
            // Returns false in every case, whatever the initialized state.
            return false;
        }
    }
}
