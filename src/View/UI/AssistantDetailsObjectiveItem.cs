/*
 * One objective row in the assistant details view. Its write-only properties push the tier sprite,
 * exercise icon, completion mark and progress text into named elements of the generic view.
 */
using View.UI.Base;
using UnityEngine;
using Core.Assets;

namespace View.UI
{
	public class AssistantDetailsObjectiveItem : UIBaseViewListItem 
	{
		public int tier
		{
			set
			{
				// An index outside the tier sprite array, such as -1, leaves the sprite null,
				// which also hides the tier icon.
				Sprite sprite = null;
				if(value >= 0 && value < SingletonResource<GUICollections>.instance.exerciseLevelSpritesList.array.Length)
				{
					sprite = SingletonResource<GUICollections>.instance.exerciseLevelSpritesList.array[value];
				}
				genericView.SetSprite("tierIcon", sprite);
				genericView.SetActive("tierIcon", sprite != null);
			}
		}
		public Sprite exerciseIcon
		{
			set
			{
				genericView.SetSprite("exerciseIcon", value);
			}
		}
		public bool isCompleted
		{
			set
			{
				genericView.SetActive("isComplete", value);
			}
		}
		public string countTxt
		{
			set
			{
				genericView.SetText ("countTxt", value);
			}
		}
	}
}
