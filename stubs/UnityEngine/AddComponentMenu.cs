// Stand-in for the Unity engine (UnityEngine): attribute, the component's place in the editor menu.
using System;

namespace UnityEngine
{
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
