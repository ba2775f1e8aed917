using System.Collections.Generic;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A property of an equipment class: its id, name, the list its values come from, its
    /// drop-down choices and the rule its values are checked by.
    /// </summary>
    public partial class TypeEquipmentProperty
    {
        /// <summary>
        /// Creates a property with no choices.
        /// </summary>
        public TypeEquipmentProperty()
        {
            Choices = new List<string>();
        }

        /// <summary>
        /// Gets or sets the property id.
        /// </summary>
        public long PropertyID { get; set; }

        /// <summary>
        /// Gets or sets the property name.
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// Gets or sets the name of the internal list of the values (a unit list or a choice list).
        /// </summary>
        public string InternalListName { get; set; }

        /// <summary>
        /// Gets or sets the drop-down choices of the values.
        /// </summary>
        public List<string> Choices { get; set; }

        /// <summary>
        /// Gets or sets the rule the values are checked by.
        /// </summary>
        public int ValidationID { get; set; }
    }
}
