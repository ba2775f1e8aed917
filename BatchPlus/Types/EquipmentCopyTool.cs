using BelneLia.BatchPlus.ApplicationABPD;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// Takes snapshots of the equipment units of a project, which a dialog restores on Revert.
    /// </summary>
    public class EquipmentCopyTool
    {
        /// <summary>
        /// The equipment manager the units belong to.
        /// </summary>
        private readonly EquipmentManager m_eqmManager;

        /// <summary>
        /// Creates the tool for the units of an equipment manager.
        /// </summary>
        /// <param name="eqmManager">The equipment manager.</param>
        public EquipmentCopyTool(EquipmentManager eqmManager)
        {
            m_eqmManager = eqmManager;
        }

        /// <summary>
        /// Takes a snapshot of a unit: a copy with its own property values, whose class is the
        /// manager's current object of the unit's class.
        /// </summary>
        /// <param name="equipment">The unit; null gives null.</param>
        /// <returns>The snapshot.</returns>
        public Equipment CloneEquipment(Equipment equipment)
        {
            if (equipment == null)
            {
                return null;
            }
            Equipment clone = (Equipment)equipment.Clone();
            TypeEquipment te;
            if (m_eqmManager.TypeEquipments.TryGetValue(clone.EquipmentClassID, out te))
            {
                clone.EquipmentClass = te;
            }
            return clone;
        }
    }
}
