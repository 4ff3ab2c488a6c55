// Stands in for the Unity engine (UnityEngine.UI): a UI image holding its sprite.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }
}
