namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A material that equipment is built of, with the part it applies to ("Wall" or "Lining").
    /// </summary>
    public class TypeMaterialOfConstruction
    {
        /// <summary>
        /// Gets or sets the name of the material.
        /// </summary>
        public string MaterialOfConstruction { get; set; }

        /// <summary>
        /// Gets or sets the part of the equipment the material applies to.
        /// </summary>
        public string AppliesTo { get; set; }
    }
}
