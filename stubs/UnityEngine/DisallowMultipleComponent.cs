// Stand-in for the Unity engine (UnityEngine): attribute, one component of this type per GameObject (inspector rule).
using System;

namespace UnityEngine
{
    public sealed class DisallowMultipleComponent : Attribute
    {
    }
}
