/*
 * Drives the lane quest window's widgets. A caller pushes tab names, tab states, quest details,
 * progress and reward through setters, and hears back through onQuestSelected,
 * onClaimButtonPressed and onSkipCooldown. The tab list is built lazily from the prefab on first
 * use, and its selection callback is turned into onQuestSelected with the tab's index. Button
 * callbacks are bound in Awake, so the buttons do nothing before it runs.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using View.UI.Base;

namespace View.UI
{
    /// <summary>
    /// The sport lane quest window: quest tabs, the selected quest's info, the progress of the
    /// quest sequence and its reward.
    /// </summary>
    public class SportLaneQuestView : UIBaseView
    {
        public GameObject questNamePrefab;

        public event Action<int> onQuestSelected;
        public event Action onClaimButtonPressed;
        public readonly UnityEvent onSkipCooldown = new UnityEvent();

        private LaneQuestNameList questNamesInstance;

        /// <summary>
        /// Built on first access under the element named questNames and subscribed once, so
        /// changing questNamePrefab afterwards has no effect on the existing list.
        /// </summary>
        private LaneQuestNameList questNames
        {
            get
            {
                if (questNamesInstance == null)
                {
                    questNamesInstance = UIViewSubListFactory<LaneQuestNameList, LaneQuestNameItem>.CreateUiList(genericView.GetTransform("questNames"), questNamePrefab);
                    questNamesInstance.OnItemSelected_Callback += OnQuestNameSelected;
                }
                return questNamesInstance;
            }
        }

        public bool progressOn { set { genericView.SetActive("progress", value); } }
        /// <summary>
        /// Writes straight to the slider, so the value is clamped to the slider's own min and max.
        /// </summary>
        public float progress { set { genericView.GetComponent<Slider>("progressSlider").value = value; } }

        public bool sequenceRewardOn { set { genericView.SetActive("sequenceReward", value); } }

        public Data.Cost sequenceReward
        {
            set
            {
                // BucksOnly shows the bucks value. Otherwise the resource amounts are summed into
                // one number, e.g. resources of 3 and 5 show 8, and null resources show 0.
                int amount = 0;
                if (value.type == Data.Cost.CostType.BucksOnly)
                    amount = value.value;
                else if (value.resources != null)
                    foreach (var res in value.resources)
                        amount += res.Value;
                genericView.SetText("sequenceRewardAmount", amount.ToString());
            }
        }

        /// <summary>
        /// Both read the same sequenceReward element that sequenceRewardOn toggles.
        /// </summary>
        public CanvasGroup sequenceRewardCanvas { get { return genericView.GetComponent<CanvasGroup>("sequenceReward"); } }
        public Vector3 sequenceRewardPos { get { return genericView.GetTransform("sequenceReward").position; } }

        private void Awake()
        {
            genericView.SetButtonCallback("btnClaim", OnClaimClick);
            // The skip-cooldown button invokes the UnityEvent itself, so its AddListener
            // subscribers run on click with no wrapper.
            genericView.SetButtonCallback("btnSkipCooldown", onSkipCooldown.Invoke);
            BindCloseButton();
        }

        /// <summary>
        /// Shows one tab per quest and marks the selected one without raising selection.
        /// </summary>
        public void SetQuestNames(string[] names, int selectedIndex)
        {
            genericView.SetActive("questNames", true);
            // Resizes the list to the number of names, then stores each tab's index, which is the
            // value selection later reports back.
            questNames.UpdateItemsCount(names.Length);
            for (int i = 0; i < names.Length; i++)
            {
                questNames[i].idx = i;
                questNames[i].questName = names[i];
            }
            // An out-of-range selectedIndex leaves the current selection as it was, because
            // SetSelectedQuest's false result is ignored here.
            SetSelectedQuest(selectedIndex);
        }

        public void HideQuestNames()
        {
            genericView.SetActive("questNames", false);
        }

        /// <summary>
        /// False, and nothing changes, for an index with no tab.
        /// </summary>
        public bool SetSelectedQuest(int index)
        {
            // Reading Count also builds the list if it does not exist yet. An empty list gives
            // false for any index, e.g. -1 or 0.
            if (index < 0 || index >= questNames.Count)
                return false;

            questNames.SetSelectedItem(questNames[index], false);
            return true;
        }

        public void SetQuestComplete(LaneQuestNameItem.QuestState[] states)
        {
            // Stops at the shorter of the two arrays. With 5 tabs and 3 states, only the first 3
            // tabs change, and any extra states are ignored.
            for (int i = 0; i < states.Length && i < questNames.Count; i++)
                questNames[i].state = states[i];
        }

        /// <summary>
        /// The quest name, each required sportsman count as "free/required", the bubble, and a
        /// claim button that is interactable when the quest can be claimed as it is or buying the
        /// missing sportsmen is allowed.
        /// </summary>
        public void SetQuestInfo(Presentation.SportLaneQuestInfoViewData viewData)
        {
            genericView.SetText("questName", viewData.questName);
            var required = new System.Text.StringBuilder();
            // One line per required type, e.g. a type with 1 free of 3 needed shows its name then
            // 1/3. availableSportsmen is read at the same index, so it needs at least as many
            // entries as requiredSportsmen.
            for (int i = 0; i < viewData.requiredSportsmen.Length; i++)
            {
                if (i > 0)
                    required.Append('\n');
                required.AppendFormat("{0}: {1}/{2}", viewData.requiredSportsmen[i].sportsmanType, viewData.availableSportsmen[i], viewData.requiredSportsmen[i].count);
            }
            genericView.SetText("requiredSportsmen", required.ToString());
            genericView.SetText("bubbleText", viewData.bubbleText);
            // claimReady shows only when the quest can be claimed as it is, while the button can
            // still be usable for buying.
            genericView.SetActive("claimReady", viewData.canClaim);
            genericView.GetComponent<Button>("btnClaim").interactable = viewData.canClaim || viewData.isBuyButtonInteractable;
        }

        private void OnQuestNameSelected(LaneQuestNameItem item)
        {
            // Reports the tab's stored idx, and does nothing when no one is subscribed.
            if (onQuestSelected != null)
                onQuestSelected(item.idx);
        }

        private void OnClaimClick()
        {
            if (onClaimButtonPressed != null)
                onClaimButtonPressed();
        }
    }
}
