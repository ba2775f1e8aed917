using System.Collections.Generic;
using BelneLia.BatchPlus.ErrorReporter;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// class for the material data bank of the local project(s)
    /// </summary>
    public class LocalProjectMaterialDataBank : MaterialDataBank
    {
        private ABPDCodeCoverage abpdcc;

        // the material manager of the project containing the material databank
        public MaterialManager LocalPrjMatMgr
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                return m_mManager;
            }
        }
        // the project containing the material databank
        public Project LocalProject
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                return m_Prj;
            }
        }

        // the locations of the project containing the material databank
        public ABPDProjectNamesLocations LocalProjectLocation
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                return m_Location;
            }
        }

        // Loaded Materials for the Project
        List<MaterialBase> LoadedMaterials = new List<MaterialBase> ();

        // the locations of the project containing the material databank
        private BelneLia.BatchPlus.Operations.Configuration.ABPDProjectNamesLocations m_Location;

        // the project containing the material databank
        private MaterialManager m_mManager;
        private Project m_Prj;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="RealLoc">the locations of the project </param>
        /// <param name="TempLoc">the temporary working locations of the project (The one actually used)</param>
        public LocalProjectMaterialDataBank(BelneLia.BatchPlus.Operations.Configuration.ABPDProjectNamesLocations RealLoc, BelneLia.BatchPlus.Operations.Configuration.ABPDProjectNamesLocations TempLoc)
        {
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(GetType()); //auto-generated code
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod()); // auto-generated code

            // The temporary working location is the one opened and searched; RealLoc is used only
            // to build the display name, so the bank reads the working copy while showing the real
            // project's name and path.
            m_Location = TempLoc;
            BankName = GetFormattedProjectName(RealLoc);
            // The material manager is taken from the project once here; later calls reuse this
            // cached reference rather than reading it from the project again.
            m_Prj = Project.GetProjectForImport(m_Location);
            m_mManager = m_Prj.MaterialManager;

            // Materials and custom properties are loaded only when the shared error manager
            // reports no errors; otherwise the bank is left with whatever the manager holds, and
            // nothing here reports the skip.
            if (MaterialDataManager.ErrMananger.Number == 0)
            {
                m_mManager.LoadAllMaterial();
                m_mManager.DynamicLoadCustomMatProperties();
            }
        }

        /// <summary>
        /// get a formatted full pathname for the project
        /// </summary>
        /// <param name="RealLoc">The locations of the project</param>
        /// <returns>The Full Path of the Material</returns>
        private string GetFormattedProjectName(BelneLia.BatchPlus.Operations.Configuration.ABPDProjectNamesLocations RealLoc)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod()); // auto-generated code

            // For example, a file named A.mat at C:\P\A.mat gives "Project A.mat :  <C:\P\A.mat>",
            // with two spaces after the colon.
            return "Project " + RealLoc.FileNameMaterial + " :  <" + RealLoc.FullPathMaterial + ">";
        }

        /// <summary>
        /// Load all the information available for each of the material available in the bank
        /// </summary>
        public override SortedDictionary<long, BelneLia.BatchPlus.Types.MaterialBase> LoadAllMaterials()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod()); // auto-generated code

            SortedDictionary<long, MaterialBase> returnCol = new SortedDictionary<long, MaterialBase>();

            // When the project has no material manager, the error is reported and an empty
            // collection is returned, so callers never receive null from here.
            if (m_Prj.MaterialManager != null)
            {
                // The manager's own collection is returned, not a copy, so changes made by the
                // caller affect the project's material list.
                returnCol = m_Prj.MaterialManager.Materials;
            }
            else
            {
                string strReport = "Material Manager not been initialized, in project " + m_Location.FullPathMaterial;
                BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError("Error happens in load local Material databank", BelneLia.BatchPlus.ErrorReporter.ErrorLevel.Error,
                strReport, false, true, true);
            }

            return returnCol;
        }

        /// <summary>
        /// load all the properties for the materials in the source list
        /// </summary>
        public override bool LoadAllProperties(SortedDictionary<long, TypeMaterialProperty> sdType, params MaterialBase[] sourceMaterialArray)
        {
            // The property types passed in sdType are not used by this bank.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod()); // auto-generated code

            // A null array yields false without touching the manager; an empty array still goes to
            // the manager and yields true.
            if (sourceMaterialArray == null)
            {
                return false;
            }

            m_mManager.LoadAllProperties(sourceMaterialArray);
            return true;
        }

        /// <summary>
        /// Execute a search in the material databank
        /// </summary>
        public override void OnSearch(SortedDictionary<long, MaterialBase> ExistedMats)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Execute search with the given information
        /// </summary>
        public override Dictionary<long, MaterialBase> ExecuteSearch(string strMatName, double dMolWLow, double dMolWHig, double dBoilTempLow, double dBoilTempHig,
            string strCASNum, string strCompCode)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod()); // auto-generated code
            // All criteria, including the molecular weight and boiling temperature ranges, are
            // passed unchanged to the project's material manager.
            return m_mManager.ExecuteSearch(strMatName, dMolWLow, dMolWHig, dBoilTempLow, dBoilTempHig, strCASNum, strCompCode);
        }

    }
}
