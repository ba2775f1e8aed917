using BelneLia.BatchPlus.ApplicationABPD;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A material staged for import into the project, with the bank it comes from.
    /// </summary>
    public class MaterialImport
    {
        /// <summary>
        /// Stages a material for import.
        /// </summary>
        /// <param name="sourceMaterial">The material (a copy of the bank's).</param>
        /// <param name="sourceDataBank">The bank it comes from.</param>
        public MaterialImport(MaterialBase sourceMaterial, MaterialDataBank sourceDataBank)
            : this(sourceMaterial, sourceDataBank, sourceMaterial.Name)
        {
        }

        /// <summary>
        /// Stages a material for import under a new name.
        /// </summary>
        /// <param name="sourceMaterial">The material, already renamed.</param>
        /// <param name="sourceDataBank">The bank it comes from.</param>
        /// <param name="strOldName">Its name in the bank.</param>
        public MaterialImport(MaterialBase sourceMaterial, MaterialDataBank sourceDataBank, string strOldName)
        {
            SourceMaterial = sourceMaterial;
            SourceDataBank = sourceDataBank;
            OldName = strOldName;
        }

        /// <summary>Gets the material to import.</summary>
        public MaterialBase SourceMaterial { get; private set; }

        /// <summary>Gets the bank the material comes from.</summary>
        public MaterialDataBank SourceDataBank { get; private set; }

        /// <summary>Gets the name of the material in its bank.</summary>
        public string OldName { get; private set; }
    }
}
