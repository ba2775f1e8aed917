using BelneLia.BatchPlus.DataAccessLayer;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// What the material data access shares: the last error of a databank operation and the
    /// properties every kind of material carries.
    /// </summary>
    public static class MaterialDataManager
    {
        /// <summary>
        /// The last error of a material databank operation.
        /// </summary>
        private static readonly MaterialDataError m_errManager = new MaterialDataError();

        /// <summary>
        /// Gets the last error of a material databank operation; Number 0 means none.
        /// </summary>
        public static MaterialDataError ErrMananger
        {
            get
            {
                return m_errManager;
            }
        }

        /// <summary>
        /// Tells whether every kind of material carries a property (alias, availability,
        /// cost, codes, notes), as the material property catalog marks it.
        /// </summary>
        /// <param name="lPropertyID">The property id.</param>
        /// <returns>True for a common property.</returns>
        public static bool IsActualCommonProperty(long lPropertyID)
        {
            TypeMaterialProperty propertyType;
            return MaterialPropertyCatalog.Properties.TryGetValue(lPropertyID, out propertyType) && propertyType.IsCommon;
        }
    }
}
