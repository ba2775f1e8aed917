using System.Collections.Generic;
using System.Windows;
using BelneLia.BatchPlus.Types;
using PropertyDatabank;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// A databank of the property databank: pure components formed from its compounds.
    /// </summary>
    public class APEDMaterialDataBank : MaterialDataBank
    {
        /// <summary>The catalog that holds the databank.</summary>
        private readonly Databank m_catalog;

        /// <summary>
        /// Creates the bank of one databank of a catalog.
        /// </summary>
        /// <param name="catalog">The catalog.</param>
        /// <param name="strBankName">The databank name.</param>
        public APEDMaterialDataBank(Databank catalog, string strBankName)
        {
            m_catalog = catalog;
            BankName = strBankName;
        }

        /// <summary>
        /// Forms the pure components of the databank's compounds.
        /// </summary>
        /// <returns>The pure components, by compound id.</returns>
        public override SortedDictionary<long, MaterialBase> LoadAllMaterials()
        {
            if (m_sdLoadedMaterials == null)
            {
                m_sdLoadedMaterials = new SortedDictionary<long, MaterialBase>();
                APEDMaterialDataManager manager = APEDMaterialDataManager.GetAPEDMaterialManaterSingleton(string.Empty);
                foreach (DatabankCompound compound in m_catalog.GetCompounds(BankName))
                {
                    MaterialBase material;
                    manager.FormMaterial(out material, compound);
                    m_sdLoadedMaterials[material.MaterialID] = material;
                }
            }
            return m_sdLoadedMaterials;
        }

        /// <summary>
        /// Gives the properties of the materials (formed with every constant the databank holds)
        /// their kinds of property.
        /// </summary>
        /// <param name="sdType">The kinds of property of the program.</param>
        /// <param name="sourceMaterialArray">The materials.</param>
        /// <returns>False when no materials are given.</returns>
        public override bool LoadAllProperties(SortedDictionary<long, TypeMaterialProperty> sdType, params MaterialBase[] sourceMaterialArray)
        {
            if (sourceMaterialArray == null)
            {
                return false;
            }
            foreach (MaterialBase material in sourceMaterialArray)
            {
                foreach (KeyValuePair<long, MaterialProperty> kvp in material.Properties)
                {
                    TypeMaterialProperty propertyType;
                    if (sdType != null && sdType.TryGetValue(kvp.Key, out propertyType))
                    {
                        kvp.Value.PropertyType = propertyType;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Opens the databank's search; the compounds the user adds reach the listeners of
        /// APEDMaterialDataManager.NewCompoundsAdded.
        /// </summary>
        /// <param name="ExistedMats">The materials the project already has; they are not offered.</param>
        public override void OnSearch(SortedDictionary<long, MaterialBase> ExistedMats)
        {
            List<string> lstNames = new List<string>();
            foreach (MaterialBase material in ExistedMats.Values)
            {
                lstNames.Add(material.Name);
            }
            APEDMaterialDataManager manager = APEDMaterialDataManager.GetAPEDMaterialManaterSingleton(string.Empty);
            CompoundSearchWindow searchWindow = new CompoundSearchWindow(m_catalog, BankName, lstNames);
            searchWindow.Owner = Application.Current == null ? null : Application.Current.MainWindow;
            searchWindow.CompoundsSelected += (sender, lstCompounds) => manager.OnCompoundsSelected(lstCompounds);
            searchWindow.ShowDialog();
        }
    }
}
