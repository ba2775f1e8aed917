namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The value of one property of a material, with its unit.
    /// </summary>
    public partial class MaterialProperty
    {
        /// <summary>
        /// Gets or sets the value as entered.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the unit of the value.
        /// </summary>
        public string UOM { get; set; }

        /// <summary>
        /// Gets or sets a comment on the value, e.g. its source.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets the kind of property.
        /// </summary>
        public TypeMaterialProperty PropertyType { get; set; }

        /// <summary>
        /// Gets or sets what the store must do with the value on the next submit.
        /// </summary>
        public PersistenceStatus PropertyStatus { get; set; }
    }
}
