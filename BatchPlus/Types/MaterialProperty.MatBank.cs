namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The copy of a property value made with the copy of its material.
    /// </summary>
    public partial class MaterialProperty
    {
        /// <summary>
        /// Copies the value, unit, comment, kind and status.
        /// </summary>
        /// <returns>The copy.</returns>
        public MaterialProperty Clone()
        {
            return (MaterialProperty)MemberwiseClone();
        }
    }
}
