// Stand-in for the Unity engine (UnityEngine.Events): listener delegate of UnityEvents.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
