// Stand-in for the Unity engine (UnityEngine.UI): button; a click is onClick.Invoke().
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }
}
