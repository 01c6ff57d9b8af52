// Stand-in for Rewired: the input manager component (a marker; input comes from Rewired.InputHost).
using UnityEngine;

namespace Rewired
{
    public class InputManager : MonoBehaviour
    {
    }
}
