// Stands in for the Unity engine: the base of renderers, holding material, bounds and property block; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private MaterialPropertyBlock propertyBlock;

        public Material sharedMaterial { get; set; }
        public Bounds localBounds { get; set; }

        // The local bounds moved to the object's world position and scaled by its scale (rotation is not applied).
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 size = localBounds.size;
                return new Bounds(transform.TransformPoint(localBounds.center),
                    new Vector3(System.Math.Abs(size.x * scale.x), System.Math.Abs(size.y * scale.y), System.Math.Abs(size.z * scale.z)));
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (propertyBlock == null)
                propertyBlock = new MaterialPropertyBlock();
            properties.CopyTo(propertyBlock);
        }
    }
}
