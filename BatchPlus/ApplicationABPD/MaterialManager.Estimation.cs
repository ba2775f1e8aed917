using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// The property-estimation data of the pure components (structure, general data and
    /// estimated results), kept per component in the material store.
    /// </summary>
    public partial class MaterialManager
    {
        /// <summary>Table of the estimation general data, one row per component.</summary>
        public const string EstInformationTable = "EstInformation";

        /// <summary>Table of the bonds of the general structures.</summary>
        public const string EstStructureGeneralTable = "EstStructureGeneral";

        /// <summary>Table of the functional groups of the structures.</summary>
        public const string EstStructureGroupsTable = "EstStructureGroups";

        /// <summary>Table of the estimation run history, one row per component.</summary>
        public const string EstPropertyTable = "EstProperty";

        /// <summary>Table of the estimated results.</summary>
        public const string EstPropResultTable = "EstPropResult";

        /// <summary>Name of the file of the estimation tables that ships beside the program.</summary>
        public const string EstimationTablesFileName = "Estimation.xml";

        /// <summary>The estimation general data, by material id.</summary>
        private readonly Dictionary<long, EstInformationData> m_dictEstInformation = new Dictionary<long, EstInformationData>();

        /// <summary>The bonds of the general structures, by material id.</summary>
        private readonly Dictionary<long, List<EstStructureGeneralData>> m_dictEstGeneral = new Dictionary<long, List<EstStructureGeneralData>>();

        /// <summary>The functional groups, by material id.</summary>
        private readonly Dictionary<long, List<EstStructureGroupsData>> m_dictEstGroups = new Dictionary<long, List<EstStructureGroupsData>>();

        /// <summary>The estimated results, by material id.</summary>
        private readonly Dictionary<long, EstPropertyData> m_dictEstProperties = new Dictionary<long, EstPropertyData>();

        /// <summary>True once the estimation data was read from the store.</summary>
        private bool m_bEstimateLoaded;

        /// <summary>The estimation tables that ship beside the program, read once.</summary>
        private static DataSet m_dsEstimationTables;

        /// <summary>
        /// Gets the estimation general data of the components, by material id.
        /// </summary>
        public Dictionary<long, EstInformationData> EstimateInformation
        {
            get
            {
                return m_dictEstInformation;
            }
        }

        /// <summary>
        /// Gets the bonds of the components' general structures, by material id.
        /// </summary>
        public Dictionary<long, List<EstStructureGeneralData>> EstimateGeneralStructure
        {
            get
            {
                return m_dictEstGeneral;
            }
        }

        /// <summary>
        /// Gets the functional groups of the components' structures, by material id.
        /// </summary>
        public Dictionary<long, List<EstStructureGroupsData>> EstimateGroupStructure
        {
            get
            {
                return m_dictEstGroups;
            }
        }

        /// <summary>
        /// Gets the estimated results of the components, by material id.
        /// </summary>
        public Dictionary<long, EstPropertyData> EstimateProperties
        {
            get
            {
                return m_dictEstProperties;
            }
        }

        /// <summary>
        /// Gets the full path of the material store; the estimation run files go beside it.
        /// </summary>
        /// <returns>The full path of the material store file.</returns>
        public string GetMaterialsDBPath()
        {
            return m_project.MaterialStore.FullPath;
        }

        /// <summary>
        /// Reads the estimation data of all components from the material store into the four
        /// dictionaries, the first time it is asked; afterwards the dictionaries are the working
        /// copy that SubmitEstimateData and UpdateDBData write back.
        /// </summary>
        public void LoadAllEstimateInfo()
        {
            if (m_bEstimateLoaded)
            {
                return;
            }
            m_bEstimateLoaded = true;

            foreach (DataRow row in GetEstTable(EstInformationTable).Rows)
            {
                EstInformationData info = new EstInformationData();
                info.ID = Convert.ToInt64(row["MaterialID"]);
                info.Componnet = row["Component"] as string;
                info.CompressMolfile = row["CompressMolfile"] as string;
                info.MW = row["MW"] == DBNull.Value ? (double?)null : Convert.ToDouble(row["MW"]);
                info.TB = row["TB"] == DBNull.Value ? (double?)null : Convert.ToDouble(row["TB"]);
                info.tb_UOM = row["TbUOM"] as string;
                for (int i = 0; i < EstInformationData.FormulaSlots; i++)
                {
                    info.ATOMOArray[i] = row["Atom" + i] as string;
                    info.NOATOMArray[i] = row["NoAtom" + i] == DBNull.Value ? 0.0 : Convert.ToDouble(row["NoAtom" + i]);
                }
                m_dictEstInformation[info.ID] = info;
                m_dictEstGeneral[info.ID] = new List<EstStructureGeneralData>();
                m_dictEstGroups[info.ID] = new List<EstStructureGroupsData>();
                m_dictEstProperties[info.ID] = new EstPropertyData();
                m_dictEstProperties[info.ID].ID = info.ID;
            }

            foreach (DataRow row in SortedRows(GetEstTable(EstStructureGeneralTable)))
            {
                EstStructureGeneralData general = new EstStructureGeneralData();
                general.ID = Convert.ToInt64(row["MaterialID"]);
                general.ATOMNUMArray[0] = Convert.ToInt16(row["Atom1Num"]);
                general.ATOMTYPEArray[0] = row["Atom1Type"] as string;
                general.ATOMNUMArray[1] = Convert.ToInt16(row["Atom2Num"]);
                general.ATOMTYPEArray[1] = row["Atom2Type"] as string;
                general.BondType = row["BondType"] as string;
                if (m_dictEstGeneral.ContainsKey(general.ID))
                {
                    m_dictEstGeneral[general.ID].Add(general);
                }
            }

            foreach (DataRow row in SortedRows(GetEstTable(EstStructureGroupsTable)))
            {
                EstStructureGroupsData group = new EstStructureGroupsData();
                group.ID = Convert.ToInt64(row["MaterialID"]);
                group.Method = row["Method"] as string;
                group.Group = row["FuncGroup"] as string;
                group.Noccur = Convert.ToInt32(row["Noccur"]);
                if (m_dictEstGroups.ContainsKey(group.ID))
                {
                    m_dictEstGroups[group.ID].Add(group);
                }
            }

            foreach (DataRow row in GetEstTable(EstPropertyTable).Rows)
            {
                long lID = Convert.ToInt64(row["MaterialID"]);
                if (m_dictEstProperties.ContainsKey(lID))
                {
                    m_dictEstProperties[lID].History = row["History"] as string;
                }
            }

            foreach (DataRow row in SortedRows(GetEstTable(EstPropResultTable)))
            {
                long lID = Convert.ToInt64(row["MaterialID"]);
                if (!m_dictEstProperties.ContainsKey(lID))
                {
                    continue;
                }
                EstPropResultTblRecord rec = new EstPropResultTblRecord();
                rec.Header.Description = row["Description"] as string;
                rec.Header.PropName = row["PropName"] as string;
                rec.Value = row["Value"] as string;
                rec.UOM = row["UOM"] as string;
                rec.UOM2 = row["UOM2"] as string;
                rec.IsDoubUOM = Convert.ToBoolean(row["IsDoubUOM"]);
                rec.Method = row["Method"] as string;
                rec.IsPrimary = Convert.ToBoolean(row["IsPrimary"]);
                rec.IsTempDepd = Convert.ToBoolean(row["IsTempDepd"]);
                rec.PurePropId = Convert.ToInt64(row["PurePropId"]);
                rec.ValCol = row["ValCol"] as string;
                rec.UOMCol = row["UOMCol"] as string;
                rec.UOM2Col = row["UOM2Col"] as string;
                rec.MethodCol = row["MethodCol"] as string;
                m_dictEstProperties[lID].ResultRecords.Add(rec);
            }
        }

        /// <summary>
        /// Writes the estimation data of a component to the material store, replacing what the
        /// store held for it.
        /// </summary>
        /// <param name="lMaterialID">The material id of the component.</param>
        public void SubmitEstimateData(long lMaterialID)
        {
            WriteEstimateRows(lMaterialID);
            m_project.MaterialStore.Submit();
        }

        /// <summary>
        /// Drops the estimation data of components, from the dictionaries and from the material
        /// store.
        /// </summary>
        /// <param name="alMaterialIDs">The material ids of the components.</param>
        public void DeleteEstimationData(long[] alMaterialIDs)
        {
            foreach (long lID in alMaterialIDs)
            {
                m_dictEstInformation.Remove(lID);
                m_dictEstGeneral.Remove(lID);
                m_dictEstGroups.Remove(lID);
                m_dictEstProperties.Remove(lID);
                WriteEstimateRows(lID);
            }
            m_project.MaterialStore.Submit();
        }

        /// <summary>
        /// Gets the atomic number of an element symbol (ignoring case).
        /// </summary>
        /// <param name="strSymbol">The element symbol.</param>
        /// <returns>The atomic number; -1 for a symbol that is no element.</returns>
        public int GetPeriodicAtomNumberBySymbol(string strSymbol)
        {
            foreach (ABPDUnmanagedInterface.PPAtoms atom in ABPDUnmanagedInterface.EstimateConstant.PPATOMLIST2)
            {
                if (string.Compare(atom.Atom, strSymbol, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return atom.AtomicNumber;
                }
            }
            return -1;
        }

        /// <summary>
        /// Reads the transform table: how each estimated parameter goes into the pure-component
        /// properties.
        /// </summary>
        /// <param name="sdTransforms">Set to the transforms, by parameter name (ignoring case).</param>
        public void LoadAPEDTrasformTbl(out SortedDictionary<string, APEDTransformData> sdTransforms)
        {
            sdTransforms = new SortedDictionary<string, APEDTransformData>(StringComparer.OrdinalIgnoreCase);
            foreach (DataRow row in GetEstimationTables().Tables["APEDTransform"].Rows)
            {
                APEDTransformData transform = new APEDTransformData();
                transform.strPropertyName = row["PropertyName"].ToString();
                transform.lPropertyId = Convert.ToInt64(row["PropertyId"], CultureInfo.InvariantCulture);
                transform.nElementNumber = Convert.ToInt32(row["ElementNumber"], CultureInfo.InvariantCulture);
                sdTransforms[transform.strPropertyName] = transform;
            }
        }

        /// <summary>
        /// Gets the known estimated results, each with the store columns of its value, units
        /// and method, and whether it is primary and temperature-dependent.
        /// </summary>
        /// <returns>The known results.</returns>
        public List<EstPropResultTblRecord> ESTPORPRESULTSLST()
        {
            List<EstPropResultTblRecord> lstResults = new List<EstPropResultTblRecord>();
            foreach (DataRow row in GetEstimationTables().Tables["EstPropResult"].Rows)
            {
                EstPropResultTblRecord rec = new EstPropResultTblRecord();
                rec.Header.Description = row["Description"].ToString();
                rec.Header.PropName = row["PropName"].ToString();
                rec.IsPrimary = Convert.ToBoolean(row["IsPrimary"], CultureInfo.InvariantCulture);
                rec.IsTempDepd = Convert.ToBoolean(row["IsTempDepd"], CultureInfo.InvariantCulture);
                rec.ValCol = row["ValCol"].ToString();
                rec.UOMCol = row["UOMCol"].ToString();
                rec.UOM2Col = row["UOM2Col"].ToString();
                rec.MethodCol = row["MethodCol"].ToString();
                lstResults.Add(rec);
            }
            return lstResults;
        }

        /// <summary>
        /// Writes the estimation data held in the dictionaries into the material store's tables
        /// (without submitting), and drops the rows of deleted materials.
        /// </summary>
        /// <param name="lstDeleted">The ids of the materials deleted.</param>
        private void WriteAllEstimateData(List<long> lstDeleted)
        {
            foreach (long lID in lstDeleted)
            {
                m_dictEstInformation.Remove(lID);
                m_dictEstGeneral.Remove(lID);
                m_dictEstGroups.Remove(lID);
                m_dictEstProperties.Remove(lID);
                WriteEstimateRows(lID);
            }
            foreach (long lID in new List<long>(m_dictEstInformation.Keys))
            {
                WriteEstimateRows(lID);
            }
        }

        /// <summary>
        /// Replaces the rows of a component in the estimation tables by what the dictionaries
        /// hold for it (no rows when they hold nothing).
        /// </summary>
        private void WriteEstimateRows(long lMaterialID)
        {
            DataTable tblInformation = GetEstTable(EstInformationTable);
            DataTable tblGeneral = GetEstTable(EstStructureGeneralTable);
            DataTable tblGroups = GetEstTable(EstStructureGroupsTable);
            DataTable tblProperty = GetEstTable(EstPropertyTable);
            DataTable tblResult = GetEstTable(EstPropResultTable);
            foreach (DataTable table in new DataTable[] { tblInformation, tblGeneral, tblGroups, tblProperty, tblResult })
            {
                foreach (DataRow row in table.Select("MaterialID = " + lMaterialID.ToString(CultureInfo.InvariantCulture)))
                {
                    row.Delete();
                }
            }

            EstInformationData info;
            if (m_dictEstInformation.TryGetValue(lMaterialID, out info))
            {
                DataRow row = tblInformation.NewRow();
                row["MaterialID"] = lMaterialID;
                row["Component"] = (object)info.Componnet ?? DBNull.Value;
                row["CompressMolfile"] = (object)info.CompressMolfile ?? DBNull.Value;
                row["MW"] = info.MW.HasValue ? (object)info.MW.Value : DBNull.Value;
                row["TB"] = info.TB.HasValue ? (object)info.TB.Value : DBNull.Value;
                row["TbUOM"] = (object)info.tb_UOM ?? DBNull.Value;
                for (int i = 0; i < EstInformationData.FormulaSlots; i++)
                {
                    row["Atom" + i] = (object)info.ATOMOArray[i] ?? DBNull.Value;
                    row["NoAtom" + i] = info.NOATOMArray[i];
                }
                tblInformation.Rows.Add(row);
            }

            List<EstStructureGeneralData> lstGeneral;
            if (m_dictEstGeneral.TryGetValue(lMaterialID, out lstGeneral))
            {
                for (int i = 0; i < lstGeneral.Count; i++)
                {
                    EstStructureGeneralData general = lstGeneral[i];
                    tblGeneral.Rows.Add(lMaterialID, i, general.ATOMNUMArray[0].Value, general.ATOMTYPEArray[0],
                        general.ATOMNUMArray[1].Value, general.ATOMTYPEArray[1], general.BondType);
                }
            }

            List<EstStructureGroupsData> lstGroups;
            if (m_dictEstGroups.TryGetValue(lMaterialID, out lstGroups))
            {
                for (int i = 0; i < lstGroups.Count; i++)
                {
                    tblGroups.Rows.Add(lMaterialID, i, lstGroups[i].Method, lstGroups[i].Group, lstGroups[i].Noccur);
                }
            }

            EstPropertyData property;
            if (m_dictEstProperties.TryGetValue(lMaterialID, out property) && property != null)
            {
                tblProperty.Rows.Add(lMaterialID, (object)property.History ?? DBNull.Value);
                for (int i = 0; i < property.ResultRecords.Count; i++)
                {
                    EstPropResultTblRecord rec = property.ResultRecords[i];
                    tblResult.Rows.Add(lMaterialID, i, rec.Header.Description, rec.Header.PropName, rec.Value, rec.UOM, rec.UOM2,
                        rec.IsDoubUOM, rec.Method, rec.IsPrimary, rec.IsTempDepd, rec.PurePropId, rec.ValCol, rec.UOMCol, rec.UOM2Col, rec.MethodCol);
                }
            }
        }

        /// <summary>
        /// The rows of a table in the order of their Seq column.
        /// </summary>
        private static DataRow[] SortedRows(DataTable table)
        {
            return table.Select(string.Empty, "MaterialID, Seq");
        }

        /// <summary>
        /// Gets an estimation table of the material store, with its columns.
        /// </summary>
        private DataTable GetEstTable(string strTableName)
        {
            List<DataColumn> lstColumns = new List<DataColumn>();
            lstColumns.Add(new DataColumn("MaterialID", typeof(long)));
            switch (strTableName)
            {
                case EstInformationTable:
                    lstColumns.Add(new DataColumn("Component", typeof(string)));
                    lstColumns.Add(new DataColumn("CompressMolfile", typeof(string)));
                    lstColumns.Add(new DataColumn("MW", typeof(double)));
                    lstColumns.Add(new DataColumn("TB", typeof(double)));
                    lstColumns.Add(new DataColumn("TbUOM", typeof(string)));
                    for (int i = 0; i < EstInformationData.FormulaSlots; i++)
                    {
                        lstColumns.Add(new DataColumn("Atom" + i, typeof(string)));
                        lstColumns.Add(new DataColumn("NoAtom" + i, typeof(double)));
                    }
                    break;
                case EstStructureGeneralTable:
                    lstColumns.Add(new DataColumn("Seq", typeof(int)));
                    lstColumns.Add(new DataColumn("Atom1Num", typeof(short)));
                    lstColumns.Add(new DataColumn("Atom1Type", typeof(string)));
                    lstColumns.Add(new DataColumn("Atom2Num", typeof(short)));
                    lstColumns.Add(new DataColumn("Atom2Type", typeof(string)));
                    lstColumns.Add(new DataColumn("BondType", typeof(string)));
                    break;
                case EstStructureGroupsTable:
                    lstColumns.Add(new DataColumn("Seq", typeof(int)));
                    lstColumns.Add(new DataColumn("Method", typeof(string)));
                    lstColumns.Add(new DataColumn("FuncGroup", typeof(string)));
                    lstColumns.Add(new DataColumn("Noccur", typeof(int)));
                    break;
                case EstPropertyTable:
                    lstColumns.Add(new DataColumn("History", typeof(string)));
                    break;
                case EstPropResultTable:
                    lstColumns.Add(new DataColumn("Seq", typeof(int)));
                    foreach (string strColumn in new string[] { "Description", "PropName", "Value", "UOM", "UOM2" })
                    {
                        lstColumns.Add(new DataColumn(strColumn, typeof(string)));
                    }
                    lstColumns.Add(new DataColumn("IsDoubUOM", typeof(bool)));
                    lstColumns.Add(new DataColumn("Method", typeof(string)));
                    lstColumns.Add(new DataColumn("IsPrimary", typeof(bool)));
                    lstColumns.Add(new DataColumn("IsTempDepd", typeof(bool)));
                    lstColumns.Add(new DataColumn("PurePropId", typeof(long)));
                    foreach (string strColumn in new string[] { "ValCol", "UOMCol", "UOM2Col", "MethodCol" })
                    {
                        lstColumns.Add(new DataColumn(strColumn, typeof(string)));
                    }
                    break;
            }
            return m_project.MaterialStore.GetTable(strTableName, lstColumns.ToArray());
        }

        /// <summary>
        /// Reads the estimation tables that ship beside the program, once.
        /// </summary>
        private static DataSet GetEstimationTables()
        {
            if (m_dsEstimationTables == null)
            {
                DataSet dsTables = new DataSet();
                dsTables.ReadXml(Path.Combine(AppContext.BaseDirectory, EstimationTablesFileName));
                m_dsEstimationTables = dsTables;
            }
            return m_dsEstimationTables;
        }
    }
}
