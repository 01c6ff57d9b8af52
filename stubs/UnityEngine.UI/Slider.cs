// Stand-in for the Unity engine (UnityEngine.UI): slider (value clamped to its default 0..1 range).
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField] private float m_Value;

        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
    }
}
