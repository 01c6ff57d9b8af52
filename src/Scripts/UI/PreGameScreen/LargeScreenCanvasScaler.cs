/*
 * On large screens, makes the attached CanvasScaler match screen height only.
 */
using UnityEngine;

public class LargeScreenCanvasScaler : MonoBehaviour
{
    void Awake()
    {
        if (GameDataHelper.IsLargeScreen)
            GetComponent<UnityEngine.UI.CanvasScaler>().matchWidthOrHeight = 1;
    }
}
