// Stand-in for the Unity engine (UnityEngine): attribute, a private field that is serialized (copied by Instantiate).
using System;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute
    {
    }
}
