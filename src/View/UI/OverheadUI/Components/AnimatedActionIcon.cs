namespace View.UI.OverheadUI.Components
{
    /// <summary>
    /// A single action icon that fades in and out on its own.
    /// </summary>
    public class AnimatedActionIcon : SingleActionIcon
    {
        public float fadeTime = 0.3f;

        private void OnEnable()
        {
            var group = GetComponent<UnityEngine.CanvasGroup>();
            if (group != null)
            {
                group.alpha = 0.0f;
                LeanTween.alphaCanvas(group, 1.0f, fadeTime);
            }
        }
    }
}
