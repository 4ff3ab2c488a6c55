// Stands in for the Unity engine (UnityEngine.UI): a UI text label holding its string.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public virtual string text { get; set; } = string.Empty;
    }
}
