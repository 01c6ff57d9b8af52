// Stand-in for the Unity engine (UnityEngine): attribute, base of the inspector drawing attributes.
using System;

namespace UnityEngine
{
    public abstract class PropertyAttribute : Attribute
    {
    }
}
