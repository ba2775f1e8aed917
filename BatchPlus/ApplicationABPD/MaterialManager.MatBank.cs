using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// The material manager's part for the material banks: importing, searching and the
    /// regulatory categories of a substance.
    /// </summary>
    public partial class MaterialManager
    {
        /// <summary>A text search criterion that is not specified.</summary>
        public const string NotSpecifiedString = "_Not_Specified_String_Varable_";

        /// <summary>A numeric search bound that is not specified.</summary>
        public const double NotSpecifiedDouble = 1.0e+35;

        /// <summary>The properties that a search result lists for each material found.</summary>
        private static readonly PropertyID[] m_aSearchSummary = { PropertyID.ALI, PropertyID.FOR, PropertyID.MW, PropertyID.NBP, PropertyID.CAS, PropertyID.CCO };

        /// <summary>
        /// Gets the material manager of a project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns>Its material manager.</returns>
        public static MaterialManager GetMaterialManager(Project project)
        {
            return project.MaterialManager;
        }

        /// <summary>
        /// Applies what the select-material dialog staged and writes the materials to the store:
        /// the removed materials are deleted, each replacing material takes the id (and place) of
        /// the project's material it replaces, and each imported material is added, under a new id
        /// when its id is taken by another material of the project.
        /// </summary>
        /// <param name="lstRemove">The project's materials to delete.</param>
        /// <param name="lstImport">The materials to add.</param>
        /// <param name="lstReplace">The materials that overwrite project materials of the same name.</param>
        public void ImportMaterial(List<MaterialBase> lstRemove, List<MaterialImport> lstImport, List<MaterialReplace> lstReplace)
        {
            foreach (MaterialBase material in lstRemove)
            {
                MaterialBase held;
                if (m_sdMaterials.TryGetValue(material.MaterialID, out held) && held == material)
                {
                    material.MaterialStatus = PersistenceStatus.Deleted;
                }
            }
            foreach (MaterialReplace replace in lstReplace)
            {
                TakePlaceOf(replace.LocalMaterial, replace.SourceMaterial);
            }
            foreach (MaterialImport import in lstImport)
            {
                MaterialBase material = import.SourceMaterial;
                MaterialBase held;
                if (m_sdMaterials.TryGetValue(material.MaterialID, out held) && held.MaterialStatus == PersistenceStatus.Deleted)
                {
                    TakePlaceOf(held, material);
                    continue;
                }
                if (held != null)
                {
                    material.MaterialID = UniqueID.GetUniqueMaterialID();
                }
                material.MaterialStatus = PersistenceStatus.New;
                foreach (MaterialProperty property in material.Properties.Values)
                {
                    property.PropertyStatus = PersistenceStatus.New;
                }
                m_sdMaterials[material.MaterialID] = material;
            }
            UpdateDBData();
            OnMaterialImported();
        }

        /// <summary>
        /// Searches the project's materials. A text criterion equal to NotSpecifiedString and a
        /// bound equal to NotSpecifiedDouble are not applied.
        /// </summary>
        /// <param name="strMatName">Text the name contains, in any case.</param>
        /// <param name="dMolWLow">The lowest molecular weight.</param>
        /// <param name="dMolWHig">The highest molecular weight.</param>
        /// <param name="dBoilTempLow">The lowest normal boiling point, K.</param>
        /// <param name="dBoilTempHig">The highest normal boiling point, K.</param>
        /// <param name="strCASNum">The CAS number, with or without its dashes.</param>
        /// <param name="strCompCode">Text the compound code contains, in any case.</param>
        /// <returns>The materials found, by id, each with the properties a result lists.</returns>
        public Dictionary<long, MaterialBase> ExecuteSearch(string strMatName, double dMolWLow, double dMolWHig, double dBoilTempLow, double dBoilTempHig,
            string strCASNum, string strCompCode)
        {
            return SearchMaterials(m_sdMaterials.Values, strMatName, dMolWLow, dMolWHig, dBoilTempLow, dBoilTempHig, strCASNum, strCompCode);
        }

        /// <summary>
        /// Searches materials as ExecuteSearch does. Each material found gets an entry for each
        /// property a result lists (empty when it has no value) and its name as property.
        /// </summary>
        /// <returns>The materials found, by id.</returns>
        public static Dictionary<long, MaterialBase> SearchMaterials(IEnumerable<MaterialBase> materials, string strMatName, double dMolWLow, double dMolWHig,
            double dBoilTempLow, double dBoilTempHig, string strCASNum, string strCompCode)
        {
            Dictionary<long, MaterialBase> dicFound = new Dictionary<long, MaterialBase>();
            foreach (MaterialBase material in materials)
            {
                if (material.MaterialStatus == PersistenceStatus.Deleted
                    || !TextMatches(material.Name, strMatName, false)
                    || !TextMatches(CasDigits(PropertyText(material, PropertyID.CAS)), CasDigits(strCASNum), true)
                    || !TextMatches(PropertyText(material, PropertyID.CCO), strCompCode, false)
                    || !InRange(PropertyNumber(material, PropertyID.MW, null), dMolWLow, dMolWHig)
                    || !InRange(PropertyNumber(material, PropertyID.NBP, "K"), dBoilTempLow, dBoilTempHig))
                {
                    continue;
                }
                foreach (PropertyID id in m_aSearchSummary)
                {
                    if (!material.Properties.ContainsKey((long)id))
                    {
                        material.Properties[(long)id] = new MaterialProperty { Value = string.Empty, PropertyStatus = PersistenceStatus.New };
                    }
                }
                material.Properties[(long)PropertyID.NAM] = new MaterialProperty { Value = material.Name, PropertyStatus = PersistenceStatus.New };
                dicFound.Add(material.MaterialID, material);
            }
            return dicFound;
        }

        /// <summary>
        /// Reads from the store the properties of the given materials that they don't hold yet;
        /// values held (and perhaps changed) are kept.
        /// </summary>
        /// <param name="materials">The materials of this manager.</param>
        public void LoadAllProperties(MaterialBase[] materials)
        {
            foreach (MaterialBase material in materials)
            {
                foreach (DataRow row in GetMaterialPropertyTable().Rows)
                {
                    long lPropertyID = Convert.ToInt64(row["PropertyID"]);
                    if (row.RowState == DataRowState.Deleted || Convert.ToInt64(row["MaterialID"]) != material.MaterialID
                        || material.Properties.ContainsKey(lPropertyID))
                    {
                        continue;
                    }
                    MaterialProperty property = ReadProperty(row, lPropertyID);
                    material.Properties[lPropertyID] = property;
                }
            }
        }

        /// <summary>
        /// Finds the regulatory categories of a substance in a regulatory category store (a
        /// DataSet file with a Category table), by the substance's CAS number or its SMILES, which
        /// the category lists both name. A category that lists members holds exactly those
        /// substances; any other holds the substances in one of its phases, with
        /// carbon when it requires carbon (without when carbon must be absent), with one of its
        /// elements when it names some, and not on its exempt list.
        /// </summary>
        /// <param name="lstCategories">Gets the names of the categories found.</param>
        /// <param name="strCasNumber">The CAS number or the SMILES of the substance; may be empty.</param>
        /// <param name="strPhase">The phase: Solid, Liquid1 or Gas.</param>
        /// <param name="anAtomNumber">The atomic numbers of the elements of its formula; -1 for none.</param>
        /// <param name="strDbFile">The full path of the category store.</param>
        public static void GRetrieveRegulatoryValues(List<string> lstCategories, string strCasNumber, string strPhase, int[] anAtomNumber, string strDbFile)
        {
            if (string.IsNullOrEmpty(strDbFile) || !File.Exists(strDbFile))
            {
                ErrorReporter.ErrorReporter.ReportError("Regulatory categories", ErrorReporter.ErrorLevel.Error,
                    "The regulatory category database " + strDbFile + " was not found.", false, true, false);
                return;
            }
            DataSet dsCategories = new DataSet();
            dsCategories.ReadXml(strDbFile, XmlReadMode.ReadSchema);
            List<int> lstAtoms = new List<int>(anAtomNumber);
            bool bFormulaKnown = lstAtoms.Exists(n => n > 0);
            string strCas = (strCasNumber ?? string.Empty).Trim();
            foreach (DataRow row in dsCategories.Tables["Category"].Rows)
            {
                List<string> lstMembers = SplitList(row["MemberKeys"]);
                bool bIn;
                if (lstMembers.Count > 0)
                {
                    bIn = lstMembers.Contains(strCas);
                }
                else
                {
                    List<string> lstPhases = SplitList(row["Phases"]);
                    List<string> lstElements = SplitList(row["AnyElements"]);
                    string strCarbon = row["Carbon"] as string;
                    bIn = (lstPhases.Count == 0 || lstPhases.Exists(p => string.Equals(p, strPhase, StringComparison.OrdinalIgnoreCase)))
                        && (string.IsNullOrEmpty(strCarbon) || (bFormulaKnown && lstAtoms.Contains(6) == (strCarbon == "Required")))
                        && (lstElements.Count == 0 || lstElements.Exists(e => lstAtoms.Contains(int.Parse(e, CultureInfo.InvariantCulture))))
                        && !SplitList(row["ExemptKeys"]).Contains(strCas);
                }
                if (bIn)
                {
                    lstCategories.Add((string)row["CategoryName"]);
                }
            }
        }

        /// <summary>
        /// Puts a material in the place of a project material: it takes its id, the properties
        /// only the old one has are deleted, and every property of the new one is written.
        /// </summary>
        private void TakePlaceOf(MaterialBase oldMaterial, MaterialBase newMaterial)
        {
            newMaterial.MaterialID = oldMaterial.MaterialID;
            foreach (MaterialProperty property in newMaterial.Properties.Values)
            {
                property.PropertyStatus = PersistenceStatus.New;
            }
            foreach (long lPropertyID in oldMaterial.Properties.Keys)
            {
                if (!newMaterial.Properties.ContainsKey(lPropertyID))
                {
                    newMaterial.Properties[lPropertyID] = new MaterialProperty { PropertyStatus = PersistenceStatus.Deleted };
                }
            }
            newMaterial.MaterialStatus = PersistenceStatus.Modified;
            m_sdMaterials[newMaterial.MaterialID] = newMaterial;
        }

        /// <summary>
        /// Tells whether a text meets a text criterion: equal (exact) or containing it, in any case.
        /// </summary>
        private static bool TextMatches(string strValue, string strCriterion, bool bExact)
        {
            if (string.IsNullOrEmpty(strCriterion) || strCriterion == NotSpecifiedString)
            {
                return true;
            }
            string strText = (strValue ?? string.Empty).Trim();
            return bExact ? string.Equals(strText, strCriterion.Trim(), StringComparison.OrdinalIgnoreCase)
                : strText.IndexOf(strCriterion.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Gets a CAS number as digits only, as the program keeps it: "67-56-1" gives "67561".
        /// </summary>
        private static string CasDigits(string strCas)
        {
            return strCas == null ? null : strCas.Replace("-", string.Empty);
        }

        /// <summary>
        /// Tells whether a value lies within the bounds given; an unknown value meets no bound.
        /// </summary>
        private static bool InRange(double? dValue, double dLow, double dHigh)
        {
            bool bLow = dLow != NotSpecifiedDouble;
            bool bHigh = dHigh != NotSpecifiedDouble;
            if (!bLow && !bHigh)
            {
                return true;
            }
            return dValue.HasValue && (!bLow || dValue.Value >= dLow) && (!bHigh || dValue.Value <= dHigh);
        }

        /// <summary>
        /// Gets the text of a property of a material, or null.
        /// </summary>
        private static string PropertyText(MaterialBase material, PropertyID id)
        {
            MaterialProperty property = material.GetProperty((long)id);
            return property == null ? null : property.Value;
        }

        /// <summary>
        /// Gets the number of a property of a material, converted to a unit when one is given
        /// (a value without unit is taken to be in that unit), or null.
        /// </summary>
        private static double? PropertyNumber(MaterialBase material, PropertyID id, string strUOM)
        {
            MaterialProperty property = material.GetProperty((long)id);
            double dValue;
            if (property == null || !double.TryParse(property.Value, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue))
            {
                return null;
            }
            if (strUOM == null || string.IsNullOrEmpty(property.UOM) || property.UOM == strUOM)
            {
                return dValue;
            }
            return ABPDConversion.ConvertUOM(property.UOM, dValue, strUOM);
        }

        /// <summary>
        /// Splits a ';'-separated list of a category row; empty gives no items.
        /// </summary>
        private static List<string> SplitList(object value)
        {
            List<string> lstItems = new List<string>();
            foreach (string strItem in (value as string ?? string.Empty).Split(';'))
            {
                if (strItem.Trim().Length > 0)
                {
                    lstItems.Add(strItem.Trim());
                }
            }
            return lstItems;
        }
    }
}
