namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A kind of material property: its id, name, value kind and unit list.
    /// </summary>
    public partial class TypeCustomMaterialProperty
    {
        /// <summary>
        /// Gets or sets the property id.
        /// </summary>
        public long PropertyID { get; set; }

        /// <summary>
        /// Gets or sets the property name.
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// Gets or sets the kind of value the property holds.
        /// </summary>
        public TypeValues Type { get; set; }

        /// <summary>
        /// Gets or sets the name of the unit list of the property's values, e.g. "Temperature".
        /// </summary>
        public string UOMBasis { get; set; }

        /// <summary>
        /// Gets or sets the rule the values are checked by.
        /// </summary>
        public int ValidationID { get; set; }
    }
}
