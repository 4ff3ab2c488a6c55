// Stands in for the Unity engine: the alpha and input flags shared by a UI subtree.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1.0f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool blocksRaycasts { get; set; } = true;
    }
}
