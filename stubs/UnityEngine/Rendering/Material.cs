// Stands in for the Unity engine: a material, a plain data holder.
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
