using Logic.FacadesBase;
using UnityEngine;

namespace Logic.Shop.Facade
{
    [AddComponentMenu("Kingdom/Logic/Facades/Logic Shop")]
    [DisallowMultipleComponent]
    public class LogicShop : BaseLogicFacade
    {
    }
}
