using Logic.FacadesBase;
using UnityEngine;

namespace Logic.Facades
{
    /// <summary>
    /// The sport shop's logic component on the core object.
    /// </summary>
    [DisallowMultipleComponent]
    public class LogicSportShop : BaseLogicFacade
    {
    }
}
