using UnityEngine;
using View.UI.Base;

namespace View.UI.Windows
{
    /// <summary>
    /// A small title-and-text bubble shown next to a UI element; it is not a managed window.
    /// </summary>
    public class TooltipView : UIGenericMonoBehaviour
    {
        public Vector3 offset = new Vector3(0.0f, 40.0f, 0.0f);

        public string title { set { genericView.SetText("title", value); } }
        public string description { set { genericView.SetText("description", value); } }

        public void Show(RectTransform target)
        {
            if (target != null)
                transform.position = target.position + offset;
            gameObject.SetActive(true);
            transform.SetAsLastSibling();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
