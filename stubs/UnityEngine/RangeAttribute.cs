// Stand-in for the Unity engine (UnityEngine): attribute, inspector slider range of a number field.
namespace UnityEngine
{
    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
