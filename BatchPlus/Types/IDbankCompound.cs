namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A compound that the user chose in the property databank's search.
    /// </summary>
    public interface IDbankCompound
    {
        /// <summary>
        /// Gets the databank's record of the compound, which APEDMaterialDataManager.FormMaterial
        /// turns into a material.
        /// </summary>
        object Compound { get; }
    }
}
