namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// Handles compounds added from the property databank's search.
    /// </summary>
    /// <param name="sender">The databank manager.</param>
    /// <param name="compounds">An ArrayList of IDbankCompound.</param>
    public delegate void ApedSelectedCompoundsCtlEventHandler(object sender, object compounds);
}
