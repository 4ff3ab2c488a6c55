using UnityEngine;

namespace Presentation.Facades{
	/// <summary>
	/// The character manager of the demo scene.
	/// </summary>
	[AddComponentMenu("Kingdom/Presentation/Facades/Presentation Character Manager Demo")]
	[DisallowMultipleComponent]
	public class PresentationCharacterManagerDemo : PresentationCharacterManagerBase{
	}
}
