using APIExtensions;

namespace UI.HUD
{
	/// Implements active [time] text in a sliding UI panel or UI element.
	[UnityEngine.AddComponentMenu("Kingdom/View/UI/HUD/Active Text")]
	[UnityEngine.DisallowMultipleComponent]
	public class ActiveText : UnityEngine.MonoBehaviour
	{
		/// The UI.Text component where to print the time message
		protected UnityEngine.UI.Text text_;

		protected string timeValue {set
			{
				// The Text is looked up lazily on first assignment and cached; if none is found
				// the value is dropped and the lookup is retried on the next assignment.
				if (text_ == null)
				{
					text_ = gameObject.GetComponentInSelfOrChild<UnityEngine.UI.Text>("ActiveText");
					if (text_ == null)
						return;
				}
				text_.text = value;
				// An empty or null value hides the label's object, so panels without active text
				// show no blank label.
				text_.gameObject.SetActive(value != null && value != string.Empty);
			}
		}

		public ActiveTextDelegate textGetter = null;

		/// Also updates the content of the text in each game loop call
		private void Update()
		{
			// Runs every frame; with no getter the label stays hidden.
			timeValue = textGetter == null ? string.Empty : textGetter();
		}
	}
}
