using BelneLia.BatchPlus.ApplicationABPD;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A material staged to overwrite the project's material of the same name.
    /// </summary>
    public class MaterialReplace : MaterialImport
    {
        /// <summary>
        /// Stages a replacement.
        /// </summary>
        /// <param name="localMaterial">The project's material, which the import takes the place of.</param>
        /// <param name="sourceMaterial">The material to import.</param>
        /// <param name="sourceDataBank">The bank it comes from.</param>
        public MaterialReplace(MaterialBase localMaterial, MaterialBase sourceMaterial, MaterialDataBank sourceDataBank)
            : base(sourceMaterial, sourceDataBank)
        {
            LocalMaterial = localMaterial;
        }

        /// <summary>Gets the project's material that is replaced.</summary>
        public MaterialBase LocalMaterial { get; private set; }
    }
}
