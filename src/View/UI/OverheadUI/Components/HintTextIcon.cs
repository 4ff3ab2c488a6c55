using UnityEngine;
using UnityEngine.UI;

namespace View.UI.OverheadUI.Components
{
    /// <summary>
    /// An overhead speech bubble with a line of text.
    /// </summary>
    public class HintTextIcon : MonoBehaviour
    {
        public Text txtHint;
    }
}
