// Stands in for the Unity engine (UnityEngine.UI): the outline effect of a UI graphic; only its on/off state is kept.
namespace UnityEngine.UI
{
    public class Outline : MonoBehaviour
    {
    }
}
