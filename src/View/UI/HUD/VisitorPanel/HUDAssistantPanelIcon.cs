using UnityEngine;

namespace View.UI.HUD.VisitorPanel
{
	[DisallowMultipleComponent]
	[AddComponentMenu("Kingdom/View/UI/HUD/Assistant Panel/Assistant Panel Icon")]
	public class HUDAssistantPanelIcon : HUDGenericCharacterPanelIcon
	{
        /// <summary>Defines text of the task end time label.</summary>
		protected string taskTimeText { set { genericView.SetText("TaskTime", value); } }
        /// <summary>Enables/Disables taks end time label.</summary>
		protected bool taskTimeActive { set { genericView.SetActive("TaskTime", value); } }
		
		/// <summary>Defines text of the task end time label and enables it.</summary>
		public virtual string txtTaskTime { set { taskTimeText = value; taskTimeActive = true; } }
		
		/// <summary>Disables task end time label if the set value is true.</summary>
        public override bool empty { set { base.empty = value; taskTimeActive = !value; } }
	}
}
