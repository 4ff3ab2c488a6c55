using Logic.Core;
using Logic.PlayerProfile;
using UnityEngine;

namespace Logic.FacadesBase
{
    /// <summary>
    /// Base of every logic facade: a component on the game core's object that reaches the core
    /// and that the bridge binds to its presentation partner.
    /// </summary>
    public abstract class BaseLogicFacade : MonoBehaviour
    {
        private IGameCore gameCore_;

        /// <summary>
        /// The core on the same object, found on first use, so it is there whichever Awake runs
        /// first.
        /// </summary>
        public IGameCore gameCore
        {
            get
            {
                if (gameCore_ == null)
                    gameCore_ = GetComponent<IGameCore>();
                return gameCore_;
            }
        }

        public IPlayerProfileManager playerProfile
        {
            get { return gameCore.playerProfile; }
        }

        /// <summary>
        /// Subclasses declare their own Awake and OnDestroy, which hide the base's, so the facade
        /// joins the bridge when it is enabled (right after Awake) and leaves it when disabled
        /// (right before OnDestroy).
        /// </summary>
        protected void OnEnable()
        {
            BridgeBinder.Bridge.Register(this);
        }

        protected void OnDisable()
        {
            BridgeBinder.Bridge.Unregister(this);
        }
    }
}
