namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// One bond of a component's general structure: its two atoms (number and type) and its bond
    /// type.
    /// </summary>
    public class EstStructureGeneralData
    {
        /// <summary>
        /// Creates a bond with no atoms yet.
        /// </summary>
        public EstStructureGeneralData()
        {
            ATOMNUMArray = new short?[2];
            ATOMTYPEArray = new string[2];
        }

        /// <summary>
        /// Gets or sets the material id of the component.
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// Gets the numbers of the bond's first and second atom.
        /// </summary>
        public short?[] ATOMNUMArray { get; private set; }

        /// <summary>
        /// Gets the element symbols of the bond's first and second atom.
        /// </summary>
        public string[] ATOMTYPEArray { get; private set; }

        /// <summary>
        /// Gets or sets the bond type, as the grid shows it.
        /// </summary>
        public string BondType { get; set; }
    }
}
