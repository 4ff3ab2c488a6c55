/*
 * Whether a tween is set up as FromTo or only To a target.
 */
namespace DentedPixel.LTEditor
{
    public enum LeanTweenBetween
    {
        FromTo,
        To
    }
}
