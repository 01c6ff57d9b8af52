// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): the camera blur; the game only toggles `enabled`.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>
    /// Blurs nothing, unlike the real effect.
    /// </summary>
    public class BlurOptimized : MonoBehaviour
    {
    }
}
