using UnityEngine;
using UnityEngine.UI;

namespace View.UI.HUD
{
    /// <summary>
    /// The fold/unfold button of a HUD panel; show picks which of its two arrows is drawn.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class ButtonShowHide : MonoBehaviour
    {
        public GameObject showIcon;
        public GameObject hideIcon;

        private Button button;

        public Button btn
        {
            get
            {
                if (button == null)
                    button = GetComponent<Button>();
                return button;
            }
        }

        /// <summary>True while the panel is unfolded: the button then offers to hide it.</summary>
        public bool show
        {
            set
            {
                if (hideIcon != null)
                    hideIcon.SetActive(value);
                if (showIcon != null)
                    showIcon.SetActive(!value);
            }
        }
    }
}
