using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Core
{
    /// <summary>
    /// The object that lives as long as the app: it switches between the game modes by loading
    /// their scenes, hears when a mode's game has started, shows the confirm dialogs queued for
    /// the player one at a time and holds the analytics.
    /// </summary>
    [DisallowMultipleComponent]
    public class PersistentCore : MonoBehaviour
    {
        public static PersistentCore instance { get; private set; }

        /// <summary>
        /// Where the demo mode takes its level from; set with each mode switch.
        /// </summary>
        public static DemoLevelSource demoLevelSource = DemoLevelSource.FromResource;

        /// <summary>
        /// The mode whose scene is loaded (or being loaded).
        /// </summary>
        public static GameMode gameMode { get; private set; }

        private static GameMode? scheduledGameMode;

        [Header("Game modes")]
        [Tooltip("The mode started when the app starts.")]
        public GameMode startGameMode = GameMode.MainGame;
        public string mainGameSceneName = "MainGame";
        public string demoSceneName = "Demo";

        [Header("Windows")]
        [Tooltip("Shows the queued confirm dialogs, one at a time.")]
        public global::View.UI.Windows.ConfirmWindow confirmWnd;

        private readonly Queue<ModalConfirmMessage> modalMessages = new Queue<ModalConfirmMessage>();

        public global::Core.Analytics.Analytics analytics { get; private set; }

        /// <summary>
        /// The social networks, through the SocialManager component on this object.
        /// </summary>
        public global::Core.SocialAPI.ISocialManager socialManager
        {
            get { return GetComponent<global::Core.SocialAPI.ISocialManager>(); }
        }

        /// <summary>
        /// The client of the game's server.
        /// </summary>
        public global::Core.Network.NetworkController networkController = new global::Core.Network.NetworkController();

        /// <summary>
        /// Asks for a switch to the mode; the switch (the load of the mode's scene) happens on
        /// the persistent core's next update.
        /// </summary>
        public static void ScheduleGameModeSwitching(GameMode mode, DemoLevelSource levelSource)
        {
            demoLevelSource = levelSource;
            scheduledGameMode = mode;
        }

        private void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            analytics = new global::Core.Analytics.Analytics();
            // The confirm window shows and hides through a window manager of its own.
            new global::View.UI.Windows.WindowsManager(null).Register(confirmWnd, global::View.UI.Windows.Type.Confirm);
        }

        private void Start()
        {
            if (scheduledGameMode == null)
                scheduledGameMode = startGameMode;
            if (socialManager != null)
                socialManager.Initialize();
        }

        private void Update()
        {
            if (scheduledGameMode != null)
            {
                gameMode = scheduledGameMode.Value;
                scheduledGameMode = null;
                SceneManager.LoadScene(gameMode == GameMode.MainGame ? mainGameSceneName : demoSceneName);
            }
        }

        private void OnDestroy()
        {
            if (instance == this)
                instance = null;
        }

        public void NotifyGameStarted(bool isFreshInstall)
        {
            Debug.LogFormat("Game started in mode {0} (fresh install: {1}).", gameMode, isFreshInstall);
            var friendsManager = GetComponent<global::Core.Network.Friends.IFriendsManager>();
            if (friendsManager != null)
                friendsManager.StartInGameJobs();
        }

        public void QueueModalConfirmMessage(string header, string message, Action onConfirm, string confirmLabel, Action onCancel, string cancelLabel)
        {
            var modal = new ModalConfirmMessage
            {
                header = header,
                message = message,
                onConfirm = onConfirm,
                confirmLabel = confirmLabel,
                onCancel = onCancel,
                cancelLabel = cancelLabel
            };
            modalMessages.Enqueue(modal);
            if (modalMessages.Count == 1)
                ShowModalMessage();
        }

        /// <summary>
        /// The player confirmed the first queued dialog: it is removed, the next one shows and its
        /// confirm action runs.
        /// </summary>
        public void ConfirmModalMessage()
        {
            if (modalMessages.Count > 0)
            {
                var modal = modalMessages.Dequeue();
                if (modalMessages.Count > 0)
                    ShowModalMessage();
                if (modal.onConfirm != null)
                    modal.onConfirm();
            }
        }

        /// <summary>
        /// The player cancelled the first queued dialog: it is removed, the next one shows and its
        /// cancel action runs.
        /// </summary>
        public void CancelModalMessage()
        {
            if (modalMessages.Count > 0)
            {
                var modal = modalMessages.Dequeue();
                if (modalMessages.Count > 0)
                    ShowModalMessage();
                if (modal.onCancel != null)
                    modal.onCancel();
            }
        }

        /// <summary>
        /// Shows the first queued dialog in the confirm window, whose buttons answer it.
        /// </summary>
        private void ShowModalMessage()
        {
            var modal = modalMessages.Peek();
            confirmWnd.OnCustom(modal.header, modal.message, ConfirmModalMessage, modal.cancelLabel != null, CancelModalMessage);
            confirmWnd.genericView.SetText("btnConfirm", modal.confirmLabel);
            confirmWnd.genericView.SetText("btnCancel", modal.cancelLabel);
        }
    }
}
