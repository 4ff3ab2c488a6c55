using Logic.FacadesBase;
using UnityEngine;

namespace Logic.Shop.Facade
{
    /// <summary>
    /// The premium (ultimate) shop's logic component on the core object.
    /// </summary>
    [DisallowMultipleComponent]
    public class LogicUltimateShop : BaseLogicFacade
    {
    }
}
