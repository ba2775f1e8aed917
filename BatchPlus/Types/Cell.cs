namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A material that is a predefined cell, a mixture charged per cell.
    /// </summary>
    public partial class Cell : MaterialBase
    {
        /// <summary>
        /// Creates an empty Cell.
        /// </summary>
        public Cell()
        {
            MaterialTypeID = MaterialType.Cell;
        }
    }
}
