/*
 * Exposes OffsetX (default true) and OffsetY (default false) inspector flags; Awake is empty.
 */
using UnityEngine;

public class LargeScreenPanelOffsetter : MonoBehaviour
{

    public bool OffsetY = false;
    public bool OffsetX = true;

    void Awake()
    {
    }

}
