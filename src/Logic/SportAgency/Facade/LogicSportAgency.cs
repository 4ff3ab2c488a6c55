using Logic.FacadesBase;
using UnityEngine;

namespace Logic.SportAgency.Facade
{
    /// <summary>
    /// The sportsmen agency's logic component on the core object; the training window hands it to
    /// its view data.
    /// </summary>
    [DisallowMultipleComponent]
    public class LogicSportAgency : BaseLogicFacade
    {
    }
}
