using UnityEngine;

namespace Presentation.Facades{
	/// <summary>
	/// 角色管理器示例
	/// </summary>
	[AddComponentMenu("Kingdom/Presentation/Facades/Presentation Character Manager Demo")]
	[DisallowMultipleComponent]
	public class PresentationCharacterManagerDemo : PresentationCharacterManagerBase{
	}
}
