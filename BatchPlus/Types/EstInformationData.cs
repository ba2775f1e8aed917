namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The general data of a component's estimation: its molecule, molecular weight, normal
    /// boiling point and formula (up to ten elements).
    /// </summary>
    public class EstInformationData
    {
        /// <summary>
        /// The number of formula slots.
        /// </summary>
        public const int FormulaSlots = 10;

        /// <summary>
        /// Creates empty data with ten empty formula slots.
        /// </summary>
        public EstInformationData()
        {
            ATOMOArray = new string[FormulaSlots];
            NOATOMArray = new double[FormulaSlots];
        }

        /// <summary>
        /// Gets or sets the material id of the component.
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// Gets or sets the name of the component.
        /// </summary>
        public string Componnet { get; set; }

        /// <summary>
        /// Gets or sets the compressed molecule text, or null.
        /// </summary>
        public string CompressMolfile { get; set; }

        /// <summary>
        /// Gets or sets the molecular weight, or null.
        /// </summary>
        public double? MW { get; set; }

        /// <summary>
        /// Gets or sets the normal boiling point in tb_UOM, or null.
        /// </summary>
        public double? TB { get; set; }

        /// <summary>
        /// Gets or sets the unit of the normal boiling point.
        /// </summary>
        public string tb_UOM { get; set; }

        /// <summary>
        /// Gets the element symbol of each formula slot (null for an unused slot).
        /// </summary>
        public string[] ATOMOArray { get; private set; }

        /// <summary>
        /// Gets the number of atoms of each formula slot (0 for an unused slot).
        /// </summary>
        public double[] NOATOMArray { get; private set; }
    }
}
