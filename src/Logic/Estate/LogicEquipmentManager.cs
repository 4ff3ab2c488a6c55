/*
 * Keeps the club's placed equipment as a map from id to Equipment objects, built from the saved
 * EquipmentData list, and tracks the one item the player has selected. The save system reads and
 * writes persistentData under the property name Equipment. InitDefaultData and OnLoaded both
 * rebuild the map from that list, and OnPreLoad empties it first. After loading, equipment still
 * held for a person the person manager does not know is released. Selection changes go out as
 * EquipmentSelectionEvent, with the old item switched off before the new one is switched on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.EventSystem;
using Data.Estate;
using Data.Estate.Info;
using Logic.Estate.Events;
using Logic.Estate.Facade;
using Logic.FacadesBase;
using Logic.Serialization;
using Logic.Shop;
using UnityEngine;

namespace Logic.Estate
{
    /// <summary>
    /// The club's placed equipment, saved under "Equipment", and the player's equipment
    /// selection.
    /// </summary>
    [DisallowMultipleComponent]
    public class LogicEquipmentManager : BaseLogicFacade, IEquipmentManager, ILogicEquipmentManager, IPersistent, IShopPurchaseProtocol
    {
        [Tooltip("The equipment a fresh club starts with.")]
        public EquipmentData[] defaultEquipment = new EquipmentData[0];

        /// <summary>
        /// Holds the list the map is built from, and is what Serialize hands to the save system.
        /// </summary>
        private EquipmentPersistentData persistentData;
        /// <summary>
        /// Keyed by each EquipmentData id and refilled only by Rebuild.
        /// </summary>
        private readonly Dictionary<int, Equipment> equipment_ = new Dictionary<int, Equipment>();
        private int selectedEquipmentId_ = EquipmentData.InvalidId;

        public IDictionary<int, Equipment> equipment
        {
            get { return equipment_; }
        }

        public bool isInEditMode { get; set; }

        public IShopPurchaseProtocol purchaseProtocol
        {
            get { return this; }
        }

        public int selectedEquipmentId
        {
            get { return selectedEquipmentId_; }
        }

        public int GetEquipmentsCount(int id, EstateType.Subtype type)
        {
            // An id of -1 counts every item of the subtype; otherwise only items of that estate
            // type id are counted. With two items of type 4 and one of type 5 in subtype S, (-1,
            // S) gives 3 and (4, S) gives 2.
            return equipment_.Values.Count(e => e.estateType.itemType == type && (id == -1 || e.estateType.id == id));
        }

        public IEquipmentInfo GetEquipmentInfo(int id)
        {
            Equipment e;
            // Returns null for an unknown id instead of throwing.
            return equipment_.TryGetValue(id, out e) ? e : null;
        }

        public bool SelectEquipmentRequest(int id)
        {
            Equipment next = null;
            // An unknown id fails without changing the selection; InvalidId is allowed and means
            // deselect.
            if (id != EquipmentData.InvalidId && !equipment_.TryGetValue(id, out next))
                return false;
            // Selecting the current id again sends no events.
            if (id == selectedEquipmentId_)
                return true;

            Equipment last;
            if (equipment_.TryGetValue(selectedEquipmentId_, out last))
            {
                // The selection is cleared before the deselect event, so its handlers see nothing
                // selected. With 3 selected and 7 requested, 3 gets false, then 7 becomes selected
                // and gets true.
                selectedEquipmentId_ = EquipmentData.InvalidId;
                StaticEvent<EquipmentSelectionEvent.Delegate, Equipment, bool>.Send(last, false);
            }

            selectedEquipmentId_ = id;
            if (next != null)
                StaticEvent<EquipmentSelectionEvent.Delegate, Equipment, bool>.Send(next, true);
            return true;
        }

        public void DeselectEquipmentIfSelectedRequest(int id)
        {
            // Acts only when id is the current selection, so other ids and InvalidId do nothing.
            if (id != EquipmentData.InvalidId && id == selectedEquipmentId_)
                SelectEquipmentRequest(EquipmentData.InvalidId);
        }

        #region IPersistent

        string IPersistent.propertyName
        {
            get { return "Equipment"; }
        }

        Type IPersistent.propertyType
        {
            get { return typeof(EquipmentPersistentData); }
        }

        public object Serialize()
        {
            return persistentData;
        }

        public bool Deserialize(object obj)
        {
            if (obj is EquipmentPersistentData)
            {
                // Any other type returns false and leaves the current data in place.
                persistentData = (EquipmentPersistentData)obj;
                return true;
            }
            return false;
        }

        public void InitDefaultData()
        {
            // Builds a new list from the defaults array, so items added later go into the list and
            // the array stays as it was.
            persistentData.equipmentData = new List<EquipmentData>(defaultEquipment);
            Rebuild();
        }

        public void OnPreLoad()
        {
            // Clears the selection and the map so nothing from the earlier state remains until the
            // map is rebuilt.
            selectedEquipmentId_ = EquipmentData.InvalidId;
            equipment_.Clear();
        }

        public void OnLoaded(bool success)
        {
            // A failed load, or a save with no list, gives an empty club rather than the defaults.
            if (!success || persistentData.equipmentData == null)
                persistentData.equipmentData = new List<EquipmentData>();
            Rebuild();
        }

        public void OnPostLoad(TimeSpan timePassedSinceSave)
        {
            // Equipment held for a person who was not loaded (a client dropped at load, still on
            // the way to it or done with it) is given back; nothing else would free it.
            foreach (var item in equipment_.Values.Where(e => e.isOccupied && gameCore.personManager.GetPerson(e.data.occupantCharacterId) == null))
                item.EndExercise(null, true);
        }

        public void OnLoadSkipped()
        {
        }

        #endregion

        private void Rebuild()
        {
            equipment_.Clear();
            // A repeated id keeps the later entry, because the indexer overwrites.
            foreach (var data in persistentData.equipmentData)
                equipment_[data.id] = new Equipment(gameCore, data);
        }
    }
}
