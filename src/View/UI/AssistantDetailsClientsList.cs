/*
 * Client-slot list for AssistantDetailsView; it adds nothing to UIViewSubList.
 */
using View.UI.Base;

namespace View.UI
{
	public class AssistantDetailsClientsList : UIViewSubList<AssistantDetailsClientItem>
	{
		
	}
}
