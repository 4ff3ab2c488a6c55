// Stands in for the Unity engine (UnityEngine.UI): a slider holding a value kept within its range.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        private float m_Value;

        public float minValue { get; set; } = 0.0f;
        public float maxValue { get; set; } = 1.0f;

        public virtual float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, minValue, maxValue); }
        }
    }
}
