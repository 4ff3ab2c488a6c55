/*
 * Shop logic facade that adds nothing to BaseLogicFacade, one per GameObject.
 */
using Logic.FacadesBase;
using UnityEngine;

namespace Logic.Shop.Facade
{
    [DisallowMultipleComponent]
    public class LogicShop : BaseLogicFacade
    {
    }
}
