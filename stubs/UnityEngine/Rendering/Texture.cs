// Stands in for the Unity engine: the base of textures, a plain data holder.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }
}
