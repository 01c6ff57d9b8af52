using UnityEngine;

public static class TouchHelper
{
    // Screens that give no DPI get the usual desktop value
    private const float DEFAULT_DPI = 96f;

    public static bool IsTouchScreen
    {
        get { return Application.isMobilePlatform; }
    }

    public static float GetDPI()
    {
        float dpi = Screen.dpi;
        return dpi > 0f ? dpi : DEFAULT_DPI;
    }
}
