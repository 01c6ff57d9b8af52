// Stand-in for the Unity engine (UnityEngine.UI): base of the UI controls.
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        // Interactable and not in a non-interactable CanvasGroup, as in Unity.
        public bool IsInteractable()
        {
            if (!interactable) return false;
            // No stop at ignoreParentGroups, unlike Unity.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable) return false;
            }
            return true;
        }
    }
}
