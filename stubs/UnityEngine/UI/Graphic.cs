// Stands in for the Unity engine (UnityEngine.UI): the base of drawn UI elements; nothing is drawn here.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        // Nothing is laid out or drawn by the stand-in, so a rebuild has no work to do.
        public virtual void Rebuild(CanvasUpdate update)
        {
        }
    }
}
