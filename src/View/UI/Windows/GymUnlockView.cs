
namespace View.UI.Windows
{
    /// <summary>
    /// The window that unlocks a gym room for its resource cost.
    /// </summary>
    public class GymUnlockView : CostWindowView
    {
        private void Awake()
        {
            BindCloseButton();
        }
    }
}
