// Stands in for the Unity engine: a mesh, a plain data holder.
namespace UnityEngine
{
    public class Mesh : Object
    {
    }
}
