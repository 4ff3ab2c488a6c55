// Stands in for the Unity engine (UnityEngine.UI): the base of UI controls the user can operate.
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        public virtual bool IsInteractable()
        {
            return interactable && isActiveAndEnabled;
        }
    }
}
