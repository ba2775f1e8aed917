using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using BelneLia.BatchPlus.DataAccessLayer;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// The materials of a project with their properties, kept in the project's material store,
    /// and the calculations from a material's formula.
    /// </summary>
    public partial class MaterialManager
    {
        /// <summary>Table of the materials: MaterialID, Name, MaterialTypeID.</summary>
        public const string MaterialTable = "Material";

        /// <summary>Table of the material properties: MaterialID, PropertyID, Value, UOM, Comment.</summary>
        public const string MaterialPropertyTable = "MaterialProperty";

        /// <summary>The ratio of the biochemical to the theoretical oxygen demand used when no BOD is known.</summary>
        public const double DEFAULT_BOD_ThOD_RATIO = 0.5;

        /// <summary>Name of the folder of the databases that ship with the program.</summary>
        public const string DatabaseFolderName = "Database";

        /// <summary>The project of the materials.</summary>
        private readonly Project m_project;

        /// <summary>The materials, by id.</summary>
        private readonly SortedDictionary<long, MaterialBase> m_sdMaterials = new SortedDictionary<long, MaterialBase>();

        /// <summary>The kinds of material property, by property id.</summary>
        private readonly SortedDictionary<long, TypeMaterialProperty> m_sdTypeMaterialProperties = new SortedDictionary<long, TypeMaterialProperty>(MaterialPropertyCatalog.Properties);

        /// <summary>
        /// Creates the material manager of a project and loads its materials.
        /// </summary>
        /// <param name="project">The project.</param>
        public MaterialManager(Project project)
        {
            m_project = project;
            LoadAllMaterial();
        }

        /// <summary>
        /// Gets the project of the materials.
        /// </summary>
        public Project Project
        {
            get
            {
                return m_project;
            }
        }

        /// <summary>
        /// Gets the materials of the project, by id.
        /// </summary>
        public SortedDictionary<long, MaterialBase> Materials
        {
            get
            {
                return m_sdMaterials;
            }
        }

        /// <summary>
        /// Gets the kinds of material property, by property id.
        /// </summary>
        public SortedDictionary<long, TypeMaterialProperty> TypeMaterialProperties
        {
            get
            {
                return m_sdTypeMaterialProperties;
            }
        }

        /// <summary>
        /// Gets the elements of the periodic table, by atomic number.
        /// </summary>
        public SortedDictionary<int, PeriodicElementData> Periods
        {
            get
            {
                return PeriodicElementData.Elements;
            }
        }

        /// <summary>
        /// Reads the materials and their properties from the material store again, dropping
        /// changes not submitted.
        /// </summary>
        public void LoadAllMaterial()
        {
            m_sdMaterials.Clear();
            foreach (DataRow row in GetMaterialTable().Rows)
            {
                MaterialBase material = MaterialBase.CreateMaterial(Convert.ToInt32(row["MaterialTypeID"]));
                material.MaterialID = Convert.ToInt64(row["MaterialID"]);
                material.Name = row["Name"].ToString();
                material.MaterialStatus = PersistenceStatus.Original;
                m_sdMaterials[material.MaterialID] = material;
            }
            ReadProperties(m_sdMaterials);
            LoadCompositionsAndSizeDistributions(m_sdMaterials.Values);
        }

        /// <summary>
        /// Reads the stored properties of the given materials from the property table.
        /// </summary>
        /// <param name="dicMaterials">The materials, by material ID.</param>
        private void ReadProperties(IDictionary<long, MaterialBase> dicMaterials)
        {
            foreach (DataRow row in GetMaterialPropertyTable().Rows)
            {
                MaterialBase material;
                if (dicMaterials.TryGetValue(Convert.ToInt64(row["MaterialID"]), out material))
                {
                    long lPropertyID = Convert.ToInt64(row["PropertyID"]);
                    material.Properties[lPropertyID] = ReadProperty(row, lPropertyID);
                }
            }
        }

        /// <summary>
        /// Makes a material property as a row of the property table stores it.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="lPropertyID">The property of the row.</param>
        /// <returns>The property, as stored.</returns>
        private MaterialProperty ReadProperty(DataRow row, long lPropertyID)
        {
            MaterialProperty property = new MaterialProperty();
            property.Value = row["Value"] as string;
            property.UOM = row["UOM"] as string;
            property.Comment = row["Comment"] as string;
            TypeMaterialProperty propertyType;
            m_sdTypeMaterialProperties.TryGetValue(lPropertyID, out propertyType);
            property.PropertyType = propertyType;
            property.PropertyStatus = PersistenceStatus.Original;
            return property;
        }

        /// <summary>
        /// Writes the materials to the material store as their statuses ask: new ones are added,
        /// modified ones updated, deleted ones removed, with their properties likewise. Afterwards
        /// every material and property is as stored.
        /// </summary>
        public void UpdateDBData()
        {
            DataTable tblMaterial = GetMaterialTable();
            DataTable tblProperty = GetMaterialPropertyTable();
            UpdateCompositionsAndSizeDistributions();
            List<long> lstDeleted = new List<long>();
            foreach (MaterialBase material in m_sdMaterials.Values)
            {
                DataRow rowMaterial = FindRow(tblMaterial, material.MaterialID, -1);
                if (material.MaterialStatus == PersistenceStatus.Deleted)
                {
                    if (rowMaterial != null)
                    {
                        rowMaterial.Delete();
                    }
                    foreach (long lPropertyID in material.Properties.Keys)
                    {
                        DataRow rowProperty = FindRow(tblProperty, material.MaterialID, lPropertyID);
                        if (rowProperty != null)
                        {
                            rowProperty.Delete();
                        }
                    }
                    lstDeleted.Add(material.MaterialID);
                    continue;
                }
                if (rowMaterial == null)
                {
                    rowMaterial = tblMaterial.Rows.Add(material.MaterialID, material.Name, material.MaterialTypeID);
                }
                else if (material.MaterialStatus != PersistenceStatus.Original)
                {
                    rowMaterial["Name"] = material.Name;
                    rowMaterial["MaterialTypeID"] = material.MaterialTypeID;
                }
                material.MaterialStatus = PersistenceStatus.Original;
                UpdateProperties(tblProperty, material);
            }
            foreach (long lMaterialID in lstDeleted)
            {
                m_sdMaterials.Remove(lMaterialID);
            }
            WriteAllEstimateData(lstDeleted);
            m_project.MaterialStore.Submit();
        }

        /// <summary>
        /// Checks a value entered for a material property: it must be a number in the range the
        /// property catalog gives, and a temperature may not be below absolute zero.
        /// </summary>
        /// <param name="nMaterialTypeID">The kind of the material.</param>
        /// <param name="lPropertyID">The property.</param>
        /// <param name="strValue">The value entered; empty is valid.</param>
        /// <param name="strUOM">The unit of the value.</param>
        /// <param name="strMessage">Set to the message for the user when the value is refused, else empty.</param>
        /// <returns>True when the value is valid.</returns>
        public bool ValidateMaterialPropertyValue(int nMaterialTypeID, long lPropertyID, string strValue, string strUOM, out string strMessage)
        {
            strMessage = string.Empty;
            if (string.IsNullOrEmpty(strValue))
            {
                return true;
            }
            double dValue;
            if (!double.TryParse(strValue, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue))
            {
                strMessage = "\"" + strValue + "\" is not a number.";
                return false;
            }
            TypeMaterialProperty propertyType;
            if (m_sdTypeMaterialProperties.TryGetValue(lPropertyID, out propertyType) && !propertyType.IsInRange(dValue, strUOM, out strMessage))
            {
                return false;
            }
            DataAccessLayer.InternalList list;
            DataAccessLayer.InternalListItem unit = InternalListFile.Default.FindUnit(strUOM, out list);
            if (unit != null && list.Name == TypeUnitOfMeasure.Temperature.ToString())
            {
                return Project.ResourceDlgTempValidation(dValue, strUOM, out strMessage);
            }
            return true;
        }

        /// <summary>
        /// Finds the folder of the databases that ship with the program: the Database folder
        /// in or above the given folder, else the given folder itself.
        /// </summary>
        /// <param name="strStartFolder">The folder of the program.</param>
        /// <returns>The database folder.</returns>
        public static string FindDatabaseDirectory(string strStartFolder)
        {
            DirectoryInfo folder = new DirectoryInfo(strStartFolder);
            while (folder != null)
            {
                string strCandidate = System.IO.Path.Combine(folder.FullName, DatabaseFolderName);
                if (Directory.Exists(strCandidate))
                {
                    return strCandidate;
                }
                folder = folder.Parent;
            }
            return strStartFolder;
        }

        /// <summary>
        /// Calculates the molecular weight of a formula.
        /// </summary>
        /// <param name="anAtomNumber">The atomic number of each element of the formula; 0 or less for none.</param>
        /// <param name="adCount">The number of atoms of each element.</param>
        /// <returns>The molecular weight, g/mol.</returns>
        public static double CalculateMW(int[] anAtomNumber, double[] adCount)
        {
            double dWeight = 0.0;
            for (int i = 0; i < anAtomNumber.Length && i < adCount.Length; i++)
            {
                PeriodicElementData element;
                if (PeriodicElementData.Elements.TryGetValue(anAtomNumber[i], out element))
                {
                    dWeight += element.dAtomicWeight * adCount[i];
                }
            }
            return dWeight;
        }

        /// <summary>
        /// Calculates the theoretical oxygen demand with nitrification (nitrogen to nitrate):
        /// 16 [2C + (H - Cl - Br - I - F)/2 + 5N/2 + 3S + 5P/2 + Na/2 - O] / MW (OECD 301).
        /// </summary>
        /// <param name="dMolecularWeight">The molecular weight.</param>
        /// <param name="anAtomNumber">The atomic number of each element.</param>
        /// <param name="adCount">The number of atoms of each element.</param>
        /// <returns>The oxygen demand, kg O2 per kg.</returns>
        public static double CalculateThOD(double dMolecularWeight, int[] anAtomNumber, double[] adCount)
        {
            return CalculateOxygenDemand(dMolecularWeight, anAtomNumber, adCount, 2.5);
        }

        /// <summary>
        /// Calculates the chemical oxygen demand, nitrogen staying as ammonia:
        /// 16 [2C + (H - Cl - Br - I - F - 3N)/2 + 3S + 5P/2 + Na/2 - O] / MW (OECD 301).
        /// </summary>
        /// <param name="dMolecularWeight">The molecular weight.</param>
        /// <param name="anAtomNumber">The atomic number of each element.</param>
        /// <param name="adCount">The number of atoms of each element.</param>
        /// <returns>The oxygen demand, kg O2 per kg.</returns>
        public static double CalculateCOD(double dMolecularWeight, int[] anAtomNumber, double[] adCount)
        {
            return CalculateOxygenDemand(dMolecularWeight, anAtomNumber, adCount, -1.5);
        }

        /// <summary>
        /// Estimates the biochemical oxygen demand as DEFAULT_BOD_ThOD_RATIO of the theoretical one.
        /// </summary>
        /// <param name="dMolecularWeight">The molecular weight.</param>
        /// <param name="anAtomNumber">The atomic number of each element.</param>
        /// <param name="adCount">The number of atoms of each element.</param>
        /// <returns>The oxygen demand, kg O2 per kg.</returns>
        public static double CalculateBOD(double dMolecularWeight, int[] anAtomNumber, double[] adCount)
        {
            return CalculateThOD(dMolecularWeight, anAtomNumber, adCount) * DEFAULT_BOD_ThOD_RATIO;
        }

        /// <summary>
        /// Calculates the total organic carbon: the mass fraction of carbon.
        /// </summary>
        /// <param name="dMolecularWeight">The molecular weight.</param>
        /// <param name="anAtomNumber">The atomic number of each element.</param>
        /// <param name="adCount">The number of atoms of each element.</param>
        /// <returns>The carbon, kg per kg.</returns>
        public static double CalculateTOC(double dMolecularWeight, int[] anAtomNumber, double[] adCount)
        {
            return CalculateMassFraction(dMolecularWeight, anAtomNumber, adCount, 6);
        }

        /// <summary>
        /// Calculates the nitrogen content: the mass fraction of nitrogen.
        /// </summary>
        /// <param name="dMolecularWeight">The molecular weight.</param>
        /// <param name="anAtomNumber">The atomic number of each element.</param>
        /// <param name="adCount">The number of atoms of each element.</param>
        /// <returns>The nitrogen, kg per kg.</returns>
        public static double CalculateNitrogen(double dMolecularWeight, int[] anAtomNumber, double[] adCount)
        {
            return CalculateMassFraction(dMolecularWeight, anAtomNumber, adCount, 7);
        }

        /// <summary>
        /// Calculates an oxygen demand with the given oxygen per nitrogen atom.
        /// </summary>
        private static double CalculateOxygenDemand(double dMolecularWeight, int[] anAtomNumber, double[] adCount, double dOxygenPerNitrogen)
        {
            if (dMolecularWeight <= 0.0)
            {
                return 0.0;
            }
            double dOxygenAtoms = 2.0 * CountAtoms(anAtomNumber, adCount, 6)
                + 0.5 * (CountAtoms(anAtomNumber, adCount, 1) - CountAtoms(anAtomNumber, adCount, 9) - CountAtoms(anAtomNumber, adCount, 17)
                    - CountAtoms(anAtomNumber, adCount, 35) - CountAtoms(anAtomNumber, adCount, 53))
                + dOxygenPerNitrogen * CountAtoms(anAtomNumber, adCount, 7)
                + 3.0 * CountAtoms(anAtomNumber, adCount, 16)
                + 2.5 * CountAtoms(anAtomNumber, adCount, 15)
                + 0.5 * CountAtoms(anAtomNumber, adCount, 11)
                - CountAtoms(anAtomNumber, adCount, 8);
            return Math.Max(0.0, 15.999 * dOxygenAtoms / dMolecularWeight);
        }

        /// <summary>
        /// Calculates the mass fraction of one element.
        /// </summary>
        private static double CalculateMassFraction(double dMolecularWeight, int[] anAtomNumber, double[] adCount, int nElement)
        {
            if (dMolecularWeight <= 0.0)
            {
                return 0.0;
            }
            return PeriodicElementData.Elements[nElement].dAtomicWeight * CountAtoms(anAtomNumber, adCount, nElement) / dMolecularWeight;
        }

        /// <summary>
        /// Counts the atoms of one element in a formula.
        /// </summary>
        private static double CountAtoms(int[] anAtomNumber, double[] adCount, int nElement)
        {
            double dCount = 0.0;
            for (int i = 0; i < anAtomNumber.Length && i < adCount.Length; i++)
            {
                if (anAtomNumber[i] == nElement)
                {
                    dCount += adCount[i];
                }
            }
            return dCount;
        }

        /// <summary>
        /// Writes the properties of a material as their statuses ask.
        /// </summary>
        private static void UpdateProperties(DataTable tblProperty, MaterialBase material)
        {
            List<long> lstDeleted = new List<long>();
            foreach (KeyValuePair<long, MaterialProperty> kvp in material.Properties)
            {
                DataRow rowProperty = FindRow(tblProperty, material.MaterialID, kvp.Key);
                MaterialProperty property = kvp.Value;
                if (property == null || property.PropertyStatus == PersistenceStatus.Deleted)
                {
                    if (rowProperty != null)
                    {
                        rowProperty.Delete();
                    }
                    lstDeleted.Add(kvp.Key);
                    continue;
                }
                if (rowProperty == null)
                {
                    tblProperty.Rows.Add(material.MaterialID, kvp.Key, property.Value, property.UOM, property.Comment);
                }
                else if (property.PropertyStatus != PersistenceStatus.Original)
                {
                    rowProperty["Value"] = (object)property.Value ?? DBNull.Value;
                    rowProperty["UOM"] = (object)property.UOM ?? DBNull.Value;
                    rowProperty["Comment"] = (object)property.Comment ?? DBNull.Value;
                }
                property.PropertyStatus = PersistenceStatus.Original;
            }
            foreach (long lPropertyID in lstDeleted)
            {
                material.Properties.Remove(lPropertyID);
            }
        }

        /// <summary>
        /// Finds the row of a material (lPropertyID below 0) or of one of its properties.
        /// </summary>
        private static DataRow FindRow(DataTable table, long lMaterialID, long lPropertyID)
        {
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState != DataRowState.Deleted && Convert.ToInt64(row["MaterialID"]) == lMaterialID
                    && (lPropertyID < 0 || Convert.ToInt64(row["PropertyID"]) == lPropertyID))
                {
                    return row;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the table of materials of the material store.
        /// </summary>
        private DataTable GetMaterialTable()
        {
            return m_project.MaterialStore.GetTable(MaterialTable,
                new DataColumn("MaterialID", typeof(long)), new DataColumn("Name", typeof(string)), new DataColumn("MaterialTypeID", typeof(int)));
        }

        /// <summary>
        /// Gets the table of material properties of the material store.
        /// </summary>
        private DataTable GetMaterialPropertyTable()
        {
            return m_project.MaterialStore.GetTable(MaterialPropertyTable,
                new DataColumn("MaterialID", typeof(long)), new DataColumn("PropertyID", typeof(long)), new DataColumn("Value", typeof(string)),
                new DataColumn("UOM", typeof(string)), new DataColumn("Comment", typeof(string)));
        }
    }
}
