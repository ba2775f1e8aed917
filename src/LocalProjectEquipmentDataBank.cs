using System;
using System.IO;
using System.Collections.Generic;

using BelneLia.BatchPlus.ErrorReporter;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Types;
using BelneLia.BatchPlus.ApplicationABPD;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// The local project equipment data bank which convert project equipments into 
    /// a equipment data bank
    /// </summary>
    public class LocalProjectEquipmentDataBank : EquipmentDataBank
    {
        /// <summary>
        /// m_prj and m_plant stay null until LoadAllEquipments assigns them.
        /// </summary>
        ABPDProjectNamesLocations m_Location;
        ProjectPlant m_PrjPlant;
        Project m_prj;
        Plant m_plant;
        string m_sourceFullPath;
        private ABPDCodeCoverage abpdcc;

        #region Public functions

        /// <summary>
        /// The plant id
        /// </summary>
        public long PlantID
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                // Returns 0 until LoadAllEquipments has found the selected plant in the project.
                if (m_plant == null) return 0;
                return m_plant.ProjectPlant.PlantID;
            }
        }

        /// <summary>
        /// The project's equipment manager.
        /// </summary>
        public EquipmentManager EquipmentManager
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                // m_prj is assigned only by LoadAllEquipments, so this reads the project opened by
                // the latest load.
                return m_prj.EquipmentManager;
            }
        }

        /// <summary>
        /// The project's plant. A plant is selected when the databank is created.
        /// </summary>
        public Plant Plant
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                return m_plant;
            }
        }

        /// <summary>
        /// Initialize an instance of LocalProjectEquipmentDataBank.
        /// </summary>
        /// <param name="sourceFullPath">The project path.</param>
        /// <param name="location">The project location.</param>
        /// <param name="prjPlant">The plant selected.</param>
        public LocalProjectEquipmentDataBank(string sourceFullPath, ABPDProjectNamesLocations location, ProjectPlant prjPlant)
        {
            // This must be assigned first, because every member logs through it, including
            // GetFormattedProjectName called below.
            abpdcc =  ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
            
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            m_sourceFullPath = sourceFullPath;
            m_Location = location;
            m_PrjPlant = prjPlant;
            // The name is built from the path and plant name, so the fields above must be set
            // before this call.
            Name = GetFormattedProjectName();
        }

        /// <summary>
        /// Load all equipments in the project
        /// </summary>
        /// <returns>The loaded equipments of the selected plant. An empty dictionary is returned
        /// if the plant can't be found in the project.</returns>
        public override SortedDictionary<long, Equipment> LoadAllEquipments()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Each call reopens the project for import and replaces the previous m_prj.
            m_prj = Project.GetProjectForImport(m_Location);
            // The import flag is set on the manager before its plants are read.
            m_prj.EquipmentManager.ForImport = true;
            if (m_prj.EquipmentManager.Plants.ContainsKey(m_PrjPlant.PlantID))
            {
                m_plant = m_prj.EquipmentManager.Plants[m_PrjPlant.PlantID];
            }
            else
            {
                string msg = "Can't find specified plant id =" + m_PrjPlant.PlantID.ToString() + " in project " +
                    m_Location.FullPathEquipment;
                // The error is reported rather than thrown, so callers get an empty result and
                // m_plant is cleared.
                m_plant = null;
                ErrorReporter.ErrorReporter.ReportError("LocalProjectEquipmentDataBank", ErrorLevel.FatalError, msg, false, true, true);
                return new SortedDictionary<long, Equipment>();
            }
            return m_plant.Equipments;
        }

        /// <summary>
        /// Get the formatted project name for the equipment manager to display
        /// The format is:
        /// Project ExportedEquipments.xml : PlantName &lt;Project FullName&gt;
        /// </summary>
        /// <returns>The name representing the project.</returns>
        public string GetFormattedProjectName()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            string projectFileName = Path.GetFileName(m_sourceFullPath);
            // With path C:\P\Eq.xml and plant Mix this gives "Project Eq.xml : Mix <C:\P\Eq.xml>".
            return "Project " + projectFileName + " : " + m_PrjPlant.PlantName + " <" + m_sourceFullPath + ">";
        }

        /// <summary>
        /// Determine whether the data bank represent a certain project.
        /// </summary>
        /// <param name="equipmentFileName"></param>
        /// <returns>True if the data bank represent the project.</returns>
        public bool IsEquivalent(string equipmentFileName, long plantID)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // The paths are compared ignoring case, and the plant id must match as well.
            return (String.Compare(m_sourceFullPath, equipmentFileName, true) == 0) && (plantID == m_PrjPlant.PlantID);
        }

        /// <summary>
        /// Load the required equipment properties for each required equipment.
        /// </summary>
        /// <param name="sdType">The equipment type used to determine which properties will be loaded.</param>
        /// <param name="equipmentIDArray">The equipment IDs for which properties will be loaded.</param>
        /// <returns>The equipments loaded.</returns>
        public override Equipment[] LoadAllProperties(SortedDictionary<long, TypeEquipmentProperty> sdType, params long[] equipmentIDArray)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // A missing or empty id list yields null rather than an empty array.
            if (equipmentIDArray == null || equipmentIDArray.Length == 0)
                return null;

            // Properties are filled for every requested id before the equipments are collected.
            m_plant.FillAllProperties(equipmentIDArray);

            List<Equipment> lst = new List<Equipment>();
            foreach (long id in equipmentIDArray)
            {
                // Ids not found in the plant are skipped, so the result can be shorter than the
                // request. Order follows the request, and a repeated id appears again.
                if (m_plant.Equipments.ContainsKey(id))
                    lst.Add(m_plant.Equipments[id]);
            }
            return lst.ToArray();
        }

        #endregion
    }
}
