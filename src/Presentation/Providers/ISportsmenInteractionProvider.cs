using Data;
using Data.Sport;

namespace Presentation.Providers
{
    public interface ISportsmenInteractionProvider
    {
        /// <summary>
        /// The bucks price of buying these athletes instead of sending owned ones.
        /// </summary>
        Cost GetSportsmenCost(SportsmanCostUnit[] sportsmen);
    }
}
