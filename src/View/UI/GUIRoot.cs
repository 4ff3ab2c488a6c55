/*
 * Holds the scene's UI pieces behind one static reference. Awake creates the WindowsManager over
 * the overhead icon root, registers each inspector-assigned window under its Type value, and hides
 * the tooltip, so code that uses windows must run after this Awake. The opening time and easing
 * are public settings read elsewhere, defaulting here to 0.2 seconds with a back-style overshoot.
 * The windows property can only be set from inside this class, so every registration happens here.
 */
using UnityEngine;
using View.UI.Windows;

namespace View.UI
{
    /// <summary>
    /// The root of the game UI (the object "_GUIRoot"): the HUD, every window, the window manager
    /// that shows them one at a time, and the shared opening animation of windows.
    /// </summary>
    [DisallowMultipleComponent]
    public class GUIRoot : MonoBehaviour
    {
        public static GUIRoot instance { get; private set; }

        public float windowOpeningTime = 0.2f;
        public LeanTweenType windowOpeningType = LeanTweenType.easeOutBack;

        public HUD.HUDView hud;
        public UIFx fx;
        public TooltipView tooltip;
        /// <summary>Parent of the overhead icons; hidden while a window asks for it.</summary>
        public GameObject overheadUIRoot;

        public HireAssistantsView hireAssistants;
        public AssistantDetailsView assistantDetails;
        public SportLaneQuestView sportLaneQuest;
        public SportTimeQuestView sportTimeQuest;
        public SportsmanTrainingView sportsmanTrainingView;
        public SportsmenAgencyView sportsmenAgency;
        public ShopUltimateView shopUltimate;
        public BuyWithResourcesView buyWithResources;
        public GymUnlockView gymUnlock;
        public ConfirmWindow confirmWnd;
        public ConfirmWithBucksView confirmWithBucks;
        public FeatureLockedView featureLocked;

        public WindowsManager windows { get; private set; }

        private void Awake()
        {
            instance = this;

            windows = new WindowsManager(overheadUIRoot);
            // Each call pairs one serialized window field with the Type value it is registered
            // under; the fields must be assigned in the scene for the pairing to mean anything.
            windows.Register(hireAssistants, Type.HireAssistants);
            windows.Register(assistantDetails, Type.AssistantDetails);
            windows.Register(sportLaneQuest, Type.SportLaneQuest);
            windows.Register(sportTimeQuest, Type.SportTimeQuest);
            windows.Register(sportsmanTrainingView, Type.SportsmanTraining);
            windows.Register(sportsmenAgency, Type.SportsmenAgency);
            windows.Register(shopUltimate, Type.ShopUltimate);
            windows.Register(buyWithResources, Type.BuyWithResources);
            windows.Register(gymUnlock, Type.GymUnlock);
            windows.Register(confirmWnd, Type.Confirm);
            windows.Register(confirmWithBucks, Type.ConfirmWithBucks);
            windows.Register(featureLocked, Type.FeatureLocked);

            // The tooltip starts hidden, and the null check lets a scene without a tooltip still
            // start.
            if (tooltip != null)
                tooltip.Hide();
        }

        private void OnDestroy()
        {
            // Only the current instance clears the static reference, so destroying a stale GUIRoot
            // leaves the live one reachable.
            if (instance == this)
                instance = null;
        }
    }
}
