using View.UI.Base;
using View;

namespace View.UI
{
	/// <summary>
	/// Client slots list; the base list supplies pooling and indexing.
	/// </summary>
	public class AssistantDetailsClientsList : UIViewSubList<AssistantDetailsClientItem>
	{
		
	}
}
