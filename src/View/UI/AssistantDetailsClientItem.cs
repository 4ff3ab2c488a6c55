/*
 * Client slot in the assistant details list that shows exactly one of four icons. Each public
 * setter first hides all four through DeactivateIcons and then enables its own, so one icon stays
 * visible whatever order the calls come in.
 */
using View.UI.Base;

namespace View.UI
{
	public class AssistantDetailsClientItem : UIBaseViewListItem 
	{
		private void DeactivateIcons()
		{
			genericView.SetActive("clientIcon", false);
			genericView.SetActive("lockerIcon", false);
			genericView.SetActive("unknownIcon", false);
			genericView.SetActive("completedIcon", false);
		}
		public void SetClientIcon()
		{
			DeactivateIcons();
			genericView.SetActive("clientIcon", true);
		}
		public void SetUnknownIcon()	
		{
			DeactivateIcons ();
			genericView.SetActive ("unknownIcon", true);
		}
		public void SetLockedIcon()
		{
			DeactivateIcons ();
			genericView.SetActive ("lockerIcon", true);
		}
		public void SetCompleteIcon()
		{
			DeactivateIcons();
			genericView.SetActive("completedIcon", true);
		}
	}
}
