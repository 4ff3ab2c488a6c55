/*
 * Equipment selection callbacks: selecting passes the id and info, deselecting only the id.
 */
using Data.Estate.Info;

namespace Presentation.Providers
{
    public delegate void OnEquipmentSelected(int id, IEquipmentInfo equipmentInfo);
    public delegate void OnEquipmentDeselected(int id);
}
