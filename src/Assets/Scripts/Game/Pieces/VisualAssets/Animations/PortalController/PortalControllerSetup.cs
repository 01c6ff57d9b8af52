/*
 * Inspector settings for a portal's arrow object and its alpha while disabled.
 */
using UnityEngine;


public class PortalControllerSetup : MonoBehaviour
{
    public GameObject Arrow;

    [Range(0.0f, 1.0f)]
    public float ArrowAlphaWhenDisabled = 0.25f;
}
