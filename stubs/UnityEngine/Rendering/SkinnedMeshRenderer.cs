// Stands in for the Unity engine: a skinned mesh renderer holding its mesh; nothing is drawn.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }
}
