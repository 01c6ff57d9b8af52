// Stand-in for the Unity engine (UnityEngine.UI): button; a click is onClick.Invoke().
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}
