namespace View.UI
{
    /// <summary>
    /// The icon a reward effect flies with.
    /// </summary>
    public enum UiFxSprite
    {
        Coins = 0,
        Bucks,
        Experience,
        Platinum
    }
}
