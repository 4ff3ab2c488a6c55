/*
 * Declares a Unity component, allowed once per GameObject, that adds no behaviour to its base and
 * is tagged for bridge binding to ILogicEquipmentManager.
 */
namespace Presentation.Facades {
    [UnityEngine.AddComponentMenu("Kingdom/Presentation/Facades/Presentation Equipment Manager Demo")]
    [UnityEngine.DisallowMultipleComponent]
    [BridgeBinder.BindBridgeInterface(typeof(Logic.Estate.Facade.ILogicEquipmentManager))]
    public class PresentationEquipmentManagerDemo : PresentationEquipmentManagerBase {
        #region Constructor

        /// <summary>
        /// Has an empty body, so construction does only what the base class does.
        /// </summary>
        public PresentationEquipmentManagerDemo() {
        }
        #endregion
    }
}
