namespace View.UI.Windows
{
    /// <summary>
    /// The windows the window manager knows; None when no window is shown.
    /// </summary>
    public enum Type
    {
        None = 0,
        HireAssistants,
        AssistantDetails,
        SportLaneQuest,
        SportTimeQuest,
        SportsmanTraining,
        SportsmenAgency,
        ShopUltimate,
        BuyWithResources,
        GymUnlock,
        Confirm,
        ConfirmWithBucks,
        FeatureLocked,
        Other
    }
}
