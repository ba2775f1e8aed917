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
    /// The members of the material manager for pure components: the property catalog, custom
    /// properties, name and use checks, adding and deleting, and the preferred property categories.
    /// </summary>
    public partial class MaterialManager
    {
        /// <summary>Table of the custom material properties: PropertyID, PropertyName, ValidationID, UOMBasis.</summary>
        public const string CustomPropertyTable = "CustomMaterialProperty";

        /// <summary>Table of the drop-down choices of the custom properties: PropertyID, Choice.</summary>
        public const string CustomPropertyDropdownTable = "CustomMaterialPropDropdown";

        /// <summary>Table of the preferred-category files of the dialogs: DialogName, FilePath.</summary>
        public const string PreferNodeFileTable = "PreferNodeFile";

        /// <summary>Name of the regulatory categories database that ships with the program.</summary>
        public const string RegulatoryCategoriesFileName = "RegulatoryCategories.mdb";

        /// <summary>The ids of water, nitrogen and oxygen, which a project always keeps.</summary>
        private static readonly long[] m_alProtectedMaterialIDs = { 11450, 11488, 11507 };

        /// <summary>The custom material properties of the project, by property id.</summary>
        private readonly SortedDictionary<long, TypeCustomMaterialProperty> m_sdCustomProperties = new SortedDictionary<long, TypeCustomMaterialProperty>();

        /// <summary>The drop-down choices of the custom properties, by property id.</summary>
        private readonly SortedDictionary<long, List<CustomMaterialPropDropdownData>> m_sdCustomDropdowns = new SortedDictionary<long, List<CustomMaterialPropDropdownData>>();

        /// <summary>
        /// Gets the catalog of the kinds of material property, by property id.
        /// </summary>
        public static SortedDictionary<long, TypeMaterialProperty> BPTypeMaterialProperties
        {
            get
            {
                return MaterialPropertyCatalog.Properties;
            }
        }

        /// <summary>
        /// Gets the custom material properties of the project, by property id, as
        /// DynamicLoadCustomMatProperties read them.
        /// </summary>
        public SortedDictionary<long, TypeCustomMaterialProperty> CustomTypeMaterialProperties
        {
            get
            {
                return m_sdCustomProperties;
            }
        }

        /// <summary>
        /// Gets the drop-down choices of the custom properties, by property id.
        /// </summary>
        public SortedDictionary<long, List<CustomMaterialPropDropdownData>> CustomTypeMaterialProertyDropdown
        {
            get
            {
                return m_sdCustomDropdowns;
            }
        }

        /// <summary>
        /// Gets a new list of the element symbols of the periodic table.
        /// </summary>
        public List<string> PeriodsNames
        {
            get
            {
                List<string> lstNames = new List<string>();
                foreach (PeriodicElementData element in PeriodicElementData.Elements.Values)
                {
                    lstNames.Add(element.strSymbol);
                }
                return lstNames;
            }
        }

        /// <summary>
        /// Gets the elements of the periodic table, by symbol.
        /// </summary>
        public Dictionary<string, PeriodicElementData> PerodsAtoms
        {
            get
            {
                Dictionary<string, PeriodicElementData> dicAtoms = new Dictionary<string, PeriodicElementData>();
                foreach (PeriodicElementData element in PeriodicElementData.Elements.Values)
                {
                    dicAtoms[element.strSymbol] = element;
                }
                return dicAtoms;
            }
        }

        /// <summary>
        /// Gets a new list of the regulatory categories: those of the regulatory categories
        /// database of the program and those the project's materials already name.
        /// </summary>
        public List<string> Catergories
        {
            get
            {
                List<string> lstCategories = new List<string>();
                string strFile = System.IO.Path.Combine(FindDatabaseDirectory(AppContext.BaseDirectory), RegulatoryCategoriesFileName);
                if (File.Exists(strFile))
                {
                    DataSet dsCategories = new DataSet();
                    dsCategories.ReadXml(strFile, XmlReadMode.ReadSchema);
                    DataTable tblCategory = dsCategories.Tables["Category"];
                    if (tblCategory != null)
                    {
                        foreach (DataRow row in tblCategory.Rows)
                        {
                            AddCategory(lstCategories, row["CategoryName"] as string);
                        }
                    }
                }
                foreach (MaterialBase material in m_sdMaterials.Values)
                {
                    for (long lPropertyID = (long)PropertyID.CS1; lPropertyID < (long)PropertyID.CS1 + 10; lPropertyID++)
                    {
                        MaterialProperty property = material.GetProperty(lPropertyID);
                        if (property != null)
                        {
                            AddCategory(lstCategories, property.Value);
                        }
                    }
                }
                return lstCategories;
            }
        }

        /// <summary>
        /// Calculates the molecular weight of a formula given by element symbols.
        /// </summary>
        /// <param name="astrSymbol">The symbol of each element of the formula.</param>
        /// <param name="anCount">The number of atoms of each element.</param>
        /// <returns>The molecular weight, g/mol.</returns>
        public static double CalculateMW(string[] astrSymbol, int[] anCount)
        {
            int[] anAtomNumber = new int[astrSymbol.Length];
            double[] adCount = new double[astrSymbol.Length];
            for (int i = 0; i < astrSymbol.Length && i < anCount.Length; i++)
            {
                anAtomNumber[i] = -1;
                foreach (PeriodicElementData element in PeriodicElementData.Elements.Values)
                {
                    if (element.strSymbol == astrSymbol[i])
                    {
                        anAtomNumber[i] = element.nAtomicNum;
                        break;
                    }
                }
                adCount[i] = anCount[i];
            }
            return CalculateMW(anAtomNumber, adCount);
        }

        /// <summary>
        /// Adds to the materials the pure components of the material store that they lack,
        /// keeping the changes not submitted of those already loaded.
        /// </summary>
        public void LoadPureComponents()
        {
            LoadMaterialsOfType(MaterialType.PureComponent);
        }

        /// <summary>
        /// Adds to the materials the pseudo components of the material store that they lack.
        /// </summary>
        public void LoadPseudoComponent()
        {
            LoadMaterialsOfType(MaterialType.Variable);
        }

        /// <summary>
        /// Reads the project's custom material properties and their drop-down choices from the
        /// material store, and makes them known as kinds of material property.
        /// </summary>
        public void DynamicLoadCustomMatProperties()
        {
            foreach (long lPropertyID in m_sdCustomProperties.Keys)
            {
                m_sdTypeMaterialProperties.Remove(lPropertyID);
            }
            m_sdCustomProperties.Clear();
            m_sdCustomDropdowns.Clear();
            foreach (DataRow row in GetCustomPropertyTable().Rows)
            {
                TypeMaterialProperty propertyType = new TypeMaterialProperty();
                propertyType.PropertyID = Convert.ToInt64(row["PropertyID"]);
                propertyType.PropertyName = row["PropertyName"] as string;
                propertyType.ValidationID = Convert.ToInt32(row["ValidationID"]);
                propertyType.UOMBasis = row["UOMBasis"] as string;
                propertyType.Type = propertyType.ValidationID == 0 ? TypeValues.Enum : (propertyType.ValidationID == 1 ? TypeValues.String : TypeValues.Real);
                m_sdCustomProperties[propertyType.PropertyID] = propertyType;
                m_sdCustomDropdowns[propertyType.PropertyID] = propertyType.DropDownList;
                m_sdTypeMaterialProperties[propertyType.PropertyID] = propertyType;
            }
            foreach (DataRow row in GetCustomPropertyDropdownTable().Rows)
            {
                List<CustomMaterialPropDropdownData> lstChoices;
                if (m_sdCustomDropdowns.TryGetValue(Convert.ToInt64(row["PropertyID"]), out lstChoices))
                {
                    CustomMaterialPropDropdownData choice = new CustomMaterialPropDropdownData();
                    choice.lPropertyID = Convert.ToInt64(row["PropertyID"]);
                    choice.strPropDropdownChoice = row["Choice"] as string;
                    lstChoices.Add(choice);
                }
            }
            foreach (MaterialBase material in m_sdMaterials.Values)
            {
                foreach (KeyValuePair<long, MaterialProperty> kvp in material.Properties)
                {
                    if (kvp.Value.PropertyType == null && m_sdTypeMaterialProperties.ContainsKey(kvp.Key))
                    {
                        kvp.Value.PropertyType = m_sdTypeMaterialProperties[kvp.Key];
                    }
                }
            }
        }

        /// <summary>
        /// Tells whether a name is taken by another material that shares its names with the
        /// given one: utilities among utilities, every other kind among the others.
        /// </summary>
        /// <param name="strName">The name.</param>
        /// <param name="excluded">The material being named; it does not count. Null for a new one.</param>
        /// <param name="bIgnoreCase">True to compare the names ignoring case.</param>
        /// <returns>True when the name is taken.</returns>
        public bool IsNameDuplicated(string strName, MaterialBase excluded, bool bIgnoreCase)
        {
            return IsNameDuplicated(strName, excluded == null ? (long?)null : excluded.MaterialID,
                excluded == null ? MaterialType.PureComponent : excluded.MaterialTypeID, bIgnoreCase);
        }

        /// <summary>
        /// Tells whether a name is taken by another material that shares its names with a
        /// material of the given kind: utilities among utilities, every other kind among the others.
        /// </summary>
        /// <param name="strName">The name.</param>
        /// <param name="lExcludedID">The id of the material being named, or null for a new one.</param>
        /// <param name="nMaterialTypeID">The kind of the material being named, one of MaterialType.</param>
        /// <param name="bIgnoreCase">True to compare the names ignoring case.</param>
        /// <returns>True when the name is taken.</returns>
        public bool IsNameDuplicated(string strName, long? lExcludedID, int nMaterialTypeID, bool bIgnoreCase)
        {
            bool bUtility = nMaterialTypeID == MaterialType.Utility;
            foreach (MaterialBase material in m_sdMaterials.Values)
            {
                if (material.MaterialStatus == PersistenceStatus.Deleted
                    || (lExcludedID.HasValue && material.MaterialID == lExcludedID.Value)
                    || (material.MaterialTypeID == MaterialType.Utility) != bUtility)
                {
                    continue;
                }
                if (string.Compare(material.Name, strName, bIgnoreCase, CultureInfo.CurrentCulture) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tells whether a material is water, nitrogen or oxygen, which a project always keeps.
        /// </summary>
        /// <param name="lMaterialID">The material id.</param>
        /// <returns>True for one of the three.</returns>
        public static bool IsWaterNitrogenOxygen(long lMaterialID)
        {
            return Array.IndexOf(m_alProtectedMaterialIDs, lMaterialID) >= 0;
        }

        /// <summary>
        /// Tells whether every kind of material carries a property.
        /// </summary>
        /// <param name="lPropertyID">The property id.</param>
        /// <returns>True for a common property.</returns>
        public bool IsActualCommonProperty(long lPropertyID)
        {
            return MaterialDataManager.IsActualCommonProperty(lPropertyID);
        }

        /// <summary>
        /// Adds a new material to the project's materials; UpdateDBData writes it.
        /// </summary>
        /// <param name="material">The material, its status New.</param>
        public void AddMaterial(MaterialBase material)
        {
            material.MaterialStatus = PersistenceStatus.New;
            m_sdMaterials[material.MaterialID] = material;
        }

        /// <summary>
        /// Creates an empty material of a kind with a new id and adds it to the project's
        /// materials; the caller names it, and UpdateDBData writes it.
        /// </summary>
        /// <param name="nMaterialTypeID">The kind, one of MaterialType.</param>
        /// <returns>The new material.</returns>
        public MaterialBase AddNewMaterial(int nMaterialTypeID)
        {
            MaterialBase material = MaterialBase.CreateMaterial(nMaterialTypeID);
            material.MaterialID = UniqueID.GetUniqueMaterialID();
            AddMaterial(material);
            return material;
        }

        /// <summary>
        /// Tells whether any material of the project has a name.
        /// </summary>
        /// <param name="strName">The name.</param>
        /// <param name="bIgnoreCase">True to compare the names ignoring case.</param>
        /// <returns>True when the name is taken.</returns>
        public bool IsMaterialNameExisted(string strName, bool bIgnoreCase)
        {
            foreach (MaterialBase material in m_sdMaterials.Values)
            {
                if (material.MaterialStatus != PersistenceStatus.Deleted && string.Compare(material.Name, strName, bIgnoreCase, CultureInfo.CurrentCulture) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Deletes a material with its properties from the project's materials and from the
        /// material store at once.
        /// </summary>
        /// <param name="material">The material.</param>
        public void DeleteMaterial(MaterialBase material)
        {
            material.MaterialStatus = PersistenceStatus.Deleted;
            DataTable tblMaterial = GetMaterialTable();
            DataTable tblProperty = GetMaterialPropertyTable();
            DataRow rowMaterial = FindRow(tblMaterial, material.MaterialID, -1);
            if (rowMaterial != null)
            {
                rowMaterial.Delete();
            }
            for (DataRow rowProperty = FindRow(tblProperty, material.MaterialID, -1); rowProperty != null; rowProperty = FindRow(tblProperty, material.MaterialID, -1))
            {
                rowProperty.Delete();
            }
            DeleteCompositionAndSizeDistribution(material.MaterialID);
            m_sdMaterials.Remove(material.MaterialID);
            m_project.MaterialStore.Submit();
        }

        /// <summary>
        /// Checks a value entered in a cell of a material property: a number in the range of the
        /// property in the unit given (a temperature property not below absolute zero), or one of
        /// the units of the property. Text properties take any value.
        /// </summary>
        /// <param name="propertyType">The kind of property.</param>
        /// <param name="value">The value entered; empty is valid.</param>
        /// <param name="strUOM">The unit of the value; empty for the default unit.</param>
        /// <param name="strMessage">Set to the message for the user when the value is refused.</param>
        /// <returns>True when the value is valid.</returns>
        public bool ValidateMaterialPropertyValue(TypeMaterialProperty propertyType, object value, string strUOM, ref string strMessage)
        {
            string strValue = value == null ? string.Empty : value.ToString().Trim();
            if (strValue.Length == 0 || propertyType.Type == TypeValues.String || propertyType.Type == TypeValues.Enum || propertyType.Type == TypeValues.Boolean)
            {
                return true;
            }
            DataAccessLayer.InternalList list;
            if (!string.IsNullOrEmpty(propertyType.UOMBasis) && InternalListFile.Default.FindUnit(strValue, out list) != null && list.Name == propertyType.UOMBasis)
            {
                return true;
            }
            double dValue;
            if (!double.TryParse(strValue, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue))
            {
                strMessage = "\"" + strValue + "\" is not a number.";
                return false;
            }
            if (!propertyType.IsInRange(dValue, strUOM, out strMessage))
            {
                return false;
            }
            if (propertyType.UOMBasis == TypeUnitOfMeasure.Temperature.ToString() && !string.IsNullOrEmpty(strUOM)
                && InternalListFile.Default.FindUnit(strUOM, out list) != null && list.Name == propertyType.UOMBasis)
            {
                return Project.ResourceDlgTempValidation(dValue, strUOM, out strMessage);
            }
            return true;
        }

        /// <summary>
        /// Reads the preferred property categories of a dialog from the file recorded for it.
        /// </summary>
        /// <param name="lstNodes">Filled with the ids of the preferred categories.</param>
        /// <param name="strFilePath">Set to the file recorded for the dialog, or left as is when none is.</param>
        /// <param name="strDialogName">The name of the dialog.</param>
        /// <returns>True when a file is recorded, exists and names at least one category.</returns>
        public bool LoadPreferNodes(ref List<int> lstNodes, ref string strFilePath, string strDialogName)
        {
            DataRow row = FindPreferNodeRow(strDialogName);
            if (row == null || !File.Exists(row["FilePath"] as string))
            {
                return false;
            }
            strFilePath = row["FilePath"] as string;
            lstNodes.Clear();
            foreach (string strLine in File.ReadAllLines(strFilePath))
            {
                int nNode;
                if (int.TryParse(strLine.Trim(), out nNode))
                {
                    lstNodes.Add(nNode);
                }
            }
            return lstNodes.Count > 0;
        }

        /// <summary>
        /// Writes the preferred property categories of a dialog to a file, one id a line, and
        /// records the file for the dialog in the material store.
        /// </summary>
        /// <param name="lstNodes">The ids of the preferred categories.</param>
        /// <param name="strFilePath">The file.</param>
        /// <param name="strDialogName">The name of the dialog.</param>
        public void SavePreferNodes(List<int> lstNodes, string strFilePath, string strDialogName)
        {
            List<string> lstLines = new List<string>();
            foreach (int nNode in lstNodes)
            {
                lstLines.Add(nNode.ToString(CultureInfo.InvariantCulture));
            }
            File.WriteAllLines(strFilePath, lstLines);
            DataRow row = FindPreferNodeRow(strDialogName);
            if (row == null)
            {
                GetPreferNodeFileTable().Rows.Add(strDialogName, strFilePath);
            }
            else
            {
                row["FilePath"] = strFilePath;
            }
            m_project.MaterialStore.Submit();
        }

        /// <summary>
        /// Adds to the materials those of a kind in the material store that they lack, with
        /// their properties.
        /// </summary>
        private void LoadMaterialsOfType(int nMaterialTypeID)
        {
            Dictionary<long, MaterialBase> dicAdded = new Dictionary<long, MaterialBase>();
            foreach (DataRow row in GetMaterialTable().Rows)
            {
                long lMaterialID = Convert.ToInt64(row["MaterialID"]);
                if (Convert.ToInt32(row["MaterialTypeID"]) != nMaterialTypeID || m_sdMaterials.ContainsKey(lMaterialID))
                {
                    continue;
                }
                MaterialBase material = MaterialBase.CreateMaterial(nMaterialTypeID);
                material.MaterialID = lMaterialID;
                material.Name = row["Name"].ToString();
                material.MaterialStatus = PersistenceStatus.Original;
                m_sdMaterials[lMaterialID] = material;
                dicAdded[lMaterialID] = material;
            }
            ReadProperties(dicAdded);
        }

        /// <summary>
        /// Adds a category to a list once, skipping empty ones.
        /// </summary>
        private static void AddCategory(List<string> lstCategories, string strCategory)
        {
            if (!string.IsNullOrEmpty(strCategory) && !lstCategories.Contains(strCategory))
            {
                lstCategories.Add(strCategory);
            }
        }

        /// <summary>
        /// Finds the row of a dialog in the table of preferred-category files.
        /// </summary>
        private DataRow FindPreferNodeRow(string strDialogName)
        {
            foreach (DataRow row in GetPreferNodeFileTable().Rows)
            {
                if (row.RowState != DataRowState.Deleted && (row["DialogName"] as string) == strDialogName)
                {
                    return row;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the table of preferred-category files of the material store.
        /// </summary>
        private DataTable GetPreferNodeFileTable()
        {
            return m_project.MaterialStore.GetTable(PreferNodeFileTable,
                new DataColumn("DialogName", typeof(string)), new DataColumn("FilePath", typeof(string)));
        }

        /// <summary>
        /// Gets the table of custom material properties of the material store.
        /// </summary>
        private DataTable GetCustomPropertyTable()
        {
            return m_project.MaterialStore.GetTable(CustomPropertyTable,
                new DataColumn("PropertyID", typeof(long)), new DataColumn("PropertyName", typeof(string)),
                new DataColumn("ValidationID", typeof(int)), new DataColumn("UOMBasis", typeof(string)));
        }

        /// <summary>
        /// Gets the table of drop-down choices of the custom properties of the material store.
        /// </summary>
        private DataTable GetCustomPropertyDropdownTable()
        {
            return m_project.MaterialStore.GetTable(CustomPropertyDropdownTable,
                new DataColumn("PropertyID", typeof(long)), new DataColumn("Choice", typeof(string)));
        }
    }
}
