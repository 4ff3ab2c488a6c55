/*
 * Objective-row list for AssistantDetailsView; it adds nothing to UIViewSubList.
 */
using View.UI.Base;

namespace View.UI
{
	public class AssistantDetailsObjectiveList : UIViewSubList<AssistantDetailsObjectiveItem>
	{
		
	}
}
