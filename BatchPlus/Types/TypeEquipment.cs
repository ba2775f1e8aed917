using System.Collections.Generic;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// An equipment class of the catalog: its id, name, process type, the category lists it
    /// belongs to and the properties its units carry, by property id.
    /// </summary>
    public class TypeEquipment
    {
        /// <summary>
        /// Creates a class with no categories and no properties.
        /// </summary>
        public TypeEquipment()
        {
            EquipmentCategories = new List<string>();
            Properties = new SortedDictionary<long, TypeEquipmentProperty>();
        }

        /// <summary>
        /// Gets or sets the id of the class.
        /// </summary>
        public long EquipmentClassID { get; set; }

        /// <summary>
        /// Gets or sets the name of the class.
        /// </summary>
        public string EquipmentClassName { get; set; }

        /// <summary>
        /// Gets or sets the process type of the class.
        /// </summary>
        public TypeEquipmentProcess ProcessType { get; set; }

        /// <summary>
        /// Gets the keys of the category lists the class belongs to (e.g. "ReactorList").
        /// </summary>
        public List<string> EquipmentCategories { get; private set; }

        /// <summary>
        /// Gets the properties of the class, by property id.
        /// </summary>
        public SortedDictionary<long, TypeEquipmentProperty> Properties { get; private set; }

        /// <summary>
        /// Gets or sets what the store must do with the class on the next submit.
        /// </summary>
        public PersistenceStatus Status { get; set; }
    }
}
