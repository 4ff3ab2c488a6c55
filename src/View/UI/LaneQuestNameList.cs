using View.UI.Base;

namespace View.UI
{
    /// <summary>
    /// The quest tabs of the sport lane quest window.
    /// </summary>
    public class LaneQuestNameList : UIViewSubList<LaneQuestNameItem>
    {
    }
}
