using System;
using View.UI.Base;

namespace View.UI
{
    /// <summary>
    /// The sport time quest window: the quest and its reward, claim, help, and the countdown to
    /// new quests that can be skipped; onTimerFinished fires once when the countdown ends.
    /// </summary>
    public class SportTimeQuestView : UIBaseView
    {
        public event Action onHelpButtonPressed;
        public event Action onClaimButtonPressed;
        public event Action onTimerFinished;
        public event Action onSkipWaitingForNewQuest;

        private DateTime timerEnd;
        private bool timerRunning;

        private void Awake()
        {
            genericView.SetButtonCallback("btnHelp", () => { if (onHelpButtonPressed != null) onHelpButtonPressed(); });
            genericView.SetButtonCallback("btnClaim", () => { if (onClaimButtonPressed != null) onClaimButtonPressed(); });
            genericView.SetButtonCallback("btnSkip", () => { if (onSkipWaitingForNewQuest != null) onSkipWaitingForNewQuest(); });
            BindCloseButton();
        }

        /// <summary>
        /// The sportsmen asked for against those free, the coin reward, claim only when the quest
        /// can be claimed, and the countdown while waiting for a new quest.
        /// </summary>
        public void SetQuestInfo(Presentation.SportTimeQuestInfoViewData viewData)
        {
            genericView.SetText("sportsmen", string.Format("{0}: {1}/{2}", viewData.sportsmen.sportsmanType, viewData.availableSportsmen, viewData.sportsmen.count));
            genericView.SetText("rewardCoins", viewData.rewardCoins.ToString());
            genericView.SetActive("btnClaim", viewData.canClaim);
            SetTimer(viewData.waitEndTime);
            genericView.SetActive("btnSkip", timerRunning);
        }

        /// <summary>
        /// Starts the countdown shown in "timer"; a time already past stops it.
        /// </summary>
        public void SetTimer(DateTime endTimeUtc)
        {
            timerEnd = endTimeUtc;
            timerRunning = endTimeUtc > DateTime.UtcNow;
            genericView.SetActive("timer", timerRunning);
            UpdateTimer();
        }

        private void Update()
        {
            if (timerRunning)
                UpdateTimer();
        }

        private void UpdateTimer()
        {
            if (!timerRunning)
                return;

            TimeSpan left = timerEnd - DateTime.UtcNow;
            if (left <= TimeSpan.Zero)
            {
                timerRunning = false;
                genericView.SetActive("timer", false);
                if (onTimerFinished != null)
                    onTimerFinished();
                return;
            }
            genericView.SetText("timer", PrintHelper.GetTimeString(left));
        }
    }
}
