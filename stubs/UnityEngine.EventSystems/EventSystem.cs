// Stand-in for the Unity engine (UnityEngine.EventSystems): event system (current selection; the pointer is never over UI).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> Enabled = new List<EventSystem>();

        static EventSystem() { EngineHost.Resetting += Enabled.Clear; }

        private GameObject _currentSelected;

        // The first enabled event system, as in Unity (a destroyed one got OnDisable).
        public static EventSystem current => Enabled.Count > 0 ? Enabled[0] : null;

        public GameObject currentSelectedGameObject => _currentSelected;

        /// <summary>
        /// Sends no deselect or select events, unlike Unity.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => _currentSelected = selected;

        // UI is not hit-tested here: pointer clicks always reach the scene.
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;

        private void OnEnable() => Enabled.Add(this);
        private void OnDisable() => Enabled.Remove(this);
    }
}
