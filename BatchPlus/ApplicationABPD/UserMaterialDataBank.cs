using PropertyDatabank;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// A databank that the user keeps in the property databank's format, in the user databank folder.
    /// </summary>
    public class UserMaterialDataBank : APEDMaterialDataBank
    {
        /// <summary>
        /// Creates the bank of one databank of a user catalog.
        /// </summary>
        /// <param name="catalog">The user catalog.</param>
        /// <param name="strBankName">The databank name.</param>
        public UserMaterialDataBank(Databank catalog, string strBankName)
            : base(catalog, strBankName)
        {
        }
    }
}
