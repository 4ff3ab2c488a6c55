/*
 * Two hint popup components: ShowHintWindow clones a hint prefab under the canvas on the object
 * named _GUIRoot and writes its message into the clone's Text, and HintWindow destroys its own
 * game object.
 */
using UnityEngine;

namespace View.UI.HintWindow
{
	/// <summary>
	/// Hint window.
	/// </summary>
	[AddComponentMenu("Kingdom/View/UI/Hint Window/Hint Window")]
	[System.Obsolete("Update code before use!")]
	public class HintWindow : MonoBehaviour
	{
		void Start()
		{
		}

		/// <summary>
		/// Kills the window.
		/// </summary>
		public void KillWindow()
		{
			GameObject.Destroy(gameObject);
		}
	}

	[System.Obsolete("Update code before use!")]
	[AddComponentMenu("Kingdom/View/UI/Hint Window/Show Hint Window")]
	public class ShowHintWindow : MonoBehaviour
	{
		public GameObject hintWindow;
		public string message;

		Canvas canvas;

		void Awake()
		{
			// The canvas is found once, by object name.
			canvas = GameObject.Find("_GUIRoot").GetComponent<Canvas>();
		}

		public void DisplayHintMessage()
		{
			// Does nothing when the canvas or the prefab is missing.
			if ((canvas != null) && (hintWindow != null))
			{
				GameObject g = Object.Instantiate(hintWindow);
				if (g != null)
				{
					// Passing false keeps the prefab's local layout instead of its world position.
					g.transform.SetParent(canvas.transform, false);
					UnityEngine.UI.Text text = g.GetComponent<UnityEngine.UI.Text>();
					if (text != null)
					{
						text.text = message;
						text.Rebuild(UnityEngine.UI.CanvasUpdate.PostLayout);
					}
				}
			}
		}
	}
}
