/*
 * Touch input is assumed on mobile platforms, and the DPI comes straight from Screen.
 */
using UnityEngine;

public static class TouchHelper
{
    public static bool IsTouchScreen
    {
        get { return Application.isMobilePlatform; }
    }

    public static float GetDPI()
    {
        return Screen.dpi;
    }
}
