// Stand-in for the Unity engine (UnityEngine): attribute, a field the inspector does not show.
using System;

namespace UnityEngine
{
    public sealed class HideInInspector : Attribute
    {
    }
}
