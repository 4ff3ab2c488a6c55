namespace UI.HUD
{
    /// <summary>
    /// Supplies the current text of an ActiveText every frame.
    /// </summary>
    public delegate string ActiveTextDelegate();
}
