// Stands in for the Unity engine: the root of a UI hierarchy; nothing is drawn.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
