using System.Collections.Generic;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// A source of materials that the select-material dialog imports from: the property databank,
    /// a user databank or another project's materials.
    /// </summary>
    public abstract class MaterialDataBank
    {
        /// <summary>
        /// The materials loaded from the bank, kept until the bank is uninitialized.
        /// </summary>
        protected SortedDictionary<long, MaterialBase> m_sdLoadedMaterials;

        /// <summary>
        /// Gets the name under which the bank is listed.
        /// </summary>
        public string BankName { get; protected set; }

        /// <summary>
        /// Loads the materials of the bank.
        /// </summary>
        /// <returns>The materials, by id.</returns>
        public abstract SortedDictionary<long, MaterialBase> LoadAllMaterials();

        /// <summary>
        /// Loads every property the bank holds for the given materials of the bank.
        /// </summary>
        /// <param name="sdType">The kinds of property of the program.</param>
        /// <param name="sourceMaterialArray">The materials.</param>
        /// <returns>False when no materials are given.</returns>
        public abstract bool LoadAllProperties(SortedDictionary<long, TypeMaterialProperty> sdType, params MaterialBase[] sourceMaterialArray);

        /// <summary>
        /// Lets the user search the bank for materials to add to the project.
        /// </summary>
        /// <param name="ExistedMats">The materials the project already has.</param>
        public abstract void OnSearch(SortedDictionary<long, MaterialBase> ExistedMats);

        /// <summary>
        /// Searches the materials of the bank. A text criterion equal to
        /// MaterialManager.NotSpecifiedString and a bound equal to MaterialManager.NotSpecifiedDouble
        /// are not applied.
        /// </summary>
        /// <returns>The materials that meet every criterion given, by id.</returns>
        public virtual Dictionary<long, MaterialBase> ExecuteSearch(string strMatName, double dMolWLow, double dMolWHig, double dBoilTempLow, double dBoilTempHig,
            string strCASNum, string strCompCode)
        {
            return MaterialManager.SearchMaterials(LoadAllMaterials().Values, strMatName, dMolWLow, dMolWHig, dBoilTempLow, dBoilTempHig, strCASNum, strCompCode);
        }

        /// <summary>
        /// Drops the materials loaded, so that the next load reads the bank again.
        /// </summary>
        public virtual void UnInitialize()
        {
            m_sdLoadedMaterials = null;
        }

        /// <summary>
        /// Gets the name of the bank.
        /// </summary>
        /// <returns>The name.</returns>
        public override string ToString()
        {
            return BankName;
        }
    }
}
