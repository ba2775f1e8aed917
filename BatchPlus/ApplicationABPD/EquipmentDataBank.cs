using System.Collections.Generic;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// A source of equipment units to import into a plant of the project: the equipment catalog,
    /// a user's databank or a plant of another project.
    /// </summary>
    public abstract class EquipmentDataBank
    {
        /// <summary>
        /// Gets the name the bank is listed under.
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// Gets or sets whether a unit taken from the bank is given a name of its own in the plant
        /// (the units of a catalog are models, not units of a plant).
        /// </summary>
        protected bool IsRenameNeeded { get; set; }

        /// <summary>
        /// Tells whether a unit taken from the bank must be given a name of its own in the plant.
        /// </summary>
        /// <returns>True when the user is asked for the name of each imported unit.</returns>
        public bool NeedRename()
        {
            return IsRenameNeeded;
        }

        /// <summary>
        /// Loads the units of the bank.
        /// </summary>
        /// <returns>The units, by id.</returns>
        public abstract SortedDictionary<long, Equipment> LoadAllEquipments();

        /// <summary>
        /// Loads units of the bank with all their property values.
        /// </summary>
        /// <param name="sdType">The properties of the equipment classes of the project that imports.</param>
        /// <param name="equipmentIDArray">The ids of the units.</param>
        /// <returns>The units found, in the order of the ids; null when no id is given.</returns>
        public abstract Equipment[] LoadAllProperties(SortedDictionary<long, TypeEquipmentProperty> sdType, params long[] equipmentIDArray);
    }
}
