using Logic.FacadesBase;
using UnityEngine;

namespace Logic.Facades
{
    /// <summary>
    /// The sport shop's logic component on the core object.
    /// </summary>
    [AddComponentMenu("Kingdom/Logic/Facades/Logic Sport Shop")]
    [DisallowMultipleComponent]
    public class LogicSportShop : BaseLogicFacade
    {
    }
}
