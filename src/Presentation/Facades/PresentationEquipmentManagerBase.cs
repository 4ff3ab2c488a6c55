using System.Collections.Generic;
using BridgeBinder;
using Data.Estate.Info;
using Logic.Estate;
using Logic.Estate.Facade;
using Presentation.Base;
using Presentation.Providers;
using UnityEngine;
using View.Actors;
using View.Rooms;

namespace Presentation.Facades
{
    /// <summary>
    /// Presentation of the club's equipment: finds the equipment actors that characters approach
    /// and work on in the room views, and reports equipment selection to presenters and views.
    /// Nothing is selectable here; the main game's subclass follows the logic's selection.
    /// </summary>
    public abstract class PresentationEquipmentManagerBase : BasePresentationFacade<ILogicEquipmentManager>, IEquipmentInteractionProvider
    {
        public event OnEquipmentSelected onEquipmentSelected;
        public event OnEquipmentDeselected onEquipmentDeselected;

        protected readonly Dictionary<int, IEquipmentActor> equipmentActors = new Dictionary<int, IEquipmentActor>();

        public virtual int selectedEquipmentId
        {
            get { return Data.Estate.EquipmentData.InvalidId; }
        }

        [BindBridgeSubscribe]
        protected void Subscribe(ILogicEquipmentManager logicEquipmentManager)
        {
            logic = logicEquipmentManager;
        }

        [BindBridgeUnsubscribe]
        protected void Unsubscribe(ILogicEquipmentManager logicEquipmentManager)
        {
            logic = null;
        }

        /// <summary>
        /// The actor of the equipment with this id, or null. It is looked for once among the objects
        /// of the equipment's room (equipment not placed yet takes a free place there) and then kept.
        /// </summary>
        public IEquipmentActor GetEquipmentActor(int id)
        {
            IEquipmentActor actor;
            if (!equipmentActors.TryGetValue(id, out actor) || actor == null || actor.gameObject == null)
            {
                actor = FindEquipmentActor(id);
                if (actor != null)
                    equipmentActors[id] = actor;
            }
            return actor;
        }

        public virtual void DeselectEquipmentIfSelectedRequest(int id)
        {
        }

        protected void SendEquipmentSelectedEvent(int id, IEquipmentInfo equipmentInfo)
        {
            if (onEquipmentSelected != null) onEquipmentSelected(id, equipmentInfo);
        }

        protected void SendEquipmentDeselectedEvent(int id)
        {
            if (onEquipmentDeselected != null) onEquipmentDeselected(id);
        }

        private IEquipmentActor FindEquipmentActor(int id)
        {
            Equipment equipment = logic.GetEquipmentInfo(id) as Equipment;
            IRoomView room = equipment != null ? clubInteractionProvider.GetRoom(equipment.roomName) : null;
            if (room == null)
                return null;
            EquipmentActor freePlace = null;
            foreach (MonoBehaviour component in room.roomConductor.roomObject.GetComponentsInChildren<MonoBehaviour>())
            {
                IEquipmentActor actor = component as IEquipmentActor;
                if (actor != null && actor.equipmentInfo != null && actor.equipmentInfo.id == id)
                    return actor;
                if (freePlace == null && actor is EquipmentActor && actor.equipmentInfo == null)
                    freePlace = (EquipmentActor)actor;
            }
            // Equipment not placed yet takes the room's first free equipment place.
            if (freePlace != null)
                freePlace.Init(equipment);
            return freePlace;
        }
    }
}
