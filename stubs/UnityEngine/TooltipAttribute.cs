// Stand-in for the Unity engine (UnityEngine): attribute, inspector tooltip of a field.
namespace UnityEngine
{
    public sealed class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}
