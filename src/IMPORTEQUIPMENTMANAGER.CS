using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.ErrorReporter;
using BelneLia.BatchPlus.Utility;
using BelneLia.BatchPlus.Types;
using System.IO;
using Microsoft.Win32;
using System.Reflection;
using BelneLia.BatchPlus.Operations.Configuration;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    public class ImportEquipmentManager
    {
        private static ImportEquipmentManager m_SingleObj = null;
        private List<EquipmentDataBank> userDatabankList = new List<EquipmentDataBank>();
        private SortedDictionary<string, EquipmentDataBank> m_sdDataBank = new SortedDictionary<string, EquipmentDataBank>(SortHelper.StringComparer);
        private CatalogEquipmentDataBank catalogDataBank;
        private ProjectNameCollector m_LocalPrjNames = new ProjectNameCollector();
        private string tempCatelogEquipmentFilePath;

        private static ABPDCodeCoverage abpdcc;

        static ImportEquipmentManager(){
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(typeof(ImportEquipmentManager));
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
        }

        #region public Properties
        public SortedDictionary<string, EquipmentDataBank> DataBanks
        {
            get
            {
                return m_sdDataBank;
            }
        }

        public ABPDProjectNamesLocations DestinationLocations { get; set; }

        #endregion

        private ImportEquipmentManager(ABPDProjectNamesLocations destinationLocations)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            this.DestinationLocations = destinationLocations;
            InitialLocalProjectDataBanks();
        }

        //critial section: should only be called in the UI thread.
        public static ImportEquipmentManager GetImportEquipmentManagerSingleton(ABPDProjectNamesLocations destinationLocations)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (m_SingleObj == null)
            {
                m_SingleObj = new ImportEquipmentManager(destinationLocations);
            }
            m_SingleObj.DestinationLocations = destinationLocations;

            m_SingleObj.InitialCatalogDataBank();
            m_SingleObj.InitialUserDataBanks();
            return m_SingleObj;
        }

        private void InitialLocalProjectDataBanks()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            List<string> prjNames = new List<string>();

            //Load Project Name and Location to prjNames and prjLocations
            prjNames.AddRange(m_LocalPrjNames.GetProjectNames());
            string defaultPrjName;
            long defaultPlantID;
            if (m_LocalPrjNames.LoadDefaultProject(out defaultPrjName, out defaultPlantID)
                && defaultPlantID != 0 && !m_LocalPrjNames.IsProjectExisting(ref defaultPrjName))
            {
                prjNames.Add(defaultPrjName);
            }

            if (prjNames.Count > 0)
            {
                SortedDictionary<string, EquipmentDataBank> sdProjectDataBank = null;

                LoadLocalProject(prjNames, out sdProjectDataBank);

                foreach (KeyValuePair<string, EquipmentDataBank> de in sdProjectDataBank)
                {
                    m_sdDataBank.Add(de.Key, de.Value);
                }
            }
        }

        private void InitialUserDataBanks()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // remove the user-defined data banks from the dictionary
            userDatabankList.Clear();

            UserEquipmentDataManager uesm = UserEquipmentDataManager.GetUserEquipmentDataManagerSingleton();
            if (uesm != null)
            {
                foreach (EquipmentDataBank edb in uesm.GetDataBank())
                {
                    m_sdDataBank[edb.Name] = edb;
                    userDatabankList.Add(edb);
                }
            }
        }

        private void InitialCatalogDataBank()
        {
            string sPath = Path.Combine(MaterialManager.FindDatabaseDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)), "CatalogEquip.mdb");
            EquipmentManager equipManager = EquipmentManager.GetEquipmentManager(Project.GetProject(DestinationLocations));
            string sLocation = DestinationLocations.FullPathEquipment;
            if (DialogHelper.CopyFile(sPath, sLocation, out tempCatelogEquipmentFilePath))
            {
                catalogDataBank = new CatalogEquipmentDataBank(tempCatelogEquipmentFilePath, equipManager);
                m_sdDataBank[catalogDataBank.Name] = catalogDataBank;
            }
        }

        private void LoadLocalProject(List<string> projectNameArray,
               out SortedDictionary<string, EquipmentDataBank> sdDataBanks)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            sdDataBanks = new SortedDictionary<string, EquipmentDataBank>(SortHelper.StringComparer);
            EquipmentDataManager edManager = EquipmentDataManager.GetEquipmentDataManagerSingleton();

            string strDBPath;
            foreach (string strProjectName in projectNameArray)
            {
                if (File.Exists(strProjectName))
                {
                    strDBPath = strProjectName;
                    if (DestinationLocations != null)
                    {
                        string strSrcDir = Path.GetDirectoryName(strProjectName);
                        string strSrcFileName = Path.GetFileName(strProjectName);

                        string strDestFileName = DialogHelper.GetImportFileName(DestinationLocations.Path,
                             Path.GetFileNameWithoutExtension(strProjectName), ".ewc"); //CR83768
                        strDBPath = Path.Combine(DestinationLocations.Path, strDestFileName);
                        strDBPath = Path.ChangeExtension(strDBPath, "ewc");//cr83594
                        if (!File.Exists(strDBPath))//CR83768
                            File.Copy(strProjectName, strDBPath, true);
                    }

                    edManager.DBPath = strDBPath;
                    SortedDictionary<long, ProjectPlant> pppTemp = edManager.LoadProjectPlant();
                    if (pppTemp.Count > 0)
                    {
                        string strDBFileName = Path.GetFileName(strDBPath);
                        string strDestDir = Path.GetDirectoryName(strDBPath);
                        ABPDProjectNamesLocations destination = new ABPDProjectNamesLocations(strDestDir + Path.DirectorySeparatorChar, strDBFileName);
                        foreach (var de in pppTemp)
                        {
                            try
                            {
                                LocalProjectEquipmentDataBank localEdb = new LocalProjectEquipmentDataBank(strProjectName, destination, de.Value);
                                sdDataBanks.Add(localEdb.Name, localEdb);
                            }
                            catch (Exception)
                            { }
                        }// foreach project plant of selected ewc
                    }// if this ewc has plants
                }//if this ewc file exists

            }//foreach ewc file
        }

        public bool GetDefaultCategory(out string strDefaultCategory)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            strDefaultCategory = "";
            string strProjectName;
            long plantID;
            if (!m_LocalPrjNames.LoadDefaultProject(out strProjectName, out plantID))
                return false;

            if (plantID > 0)//current is database Project
            {
                foreach (KeyValuePair<string, EquipmentDataBank> databankPair in m_sdDataBank)
                {
                    LocalProjectEquipmentDataBank localDB = databankPair.Value as LocalProjectEquipmentDataBank;
                    if (localDB != null && localDB.IsEquivalent(strProjectName, plantID))
                    {
                        strDefaultCategory = localDB.Name;
                        return true;
                    }
                }
            }
            else
            {
                GetBpDefaultCategory(strProjectName, out strDefaultCategory);
            }

            return true;
        }

        public void SetDefaultCategory(EquipmentDataBank edb)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            long PlantID = 0;

            string strCategoryName = edb.Name;

            LocalProjectEquipmentDataBank localEdb = edb as LocalProjectEquipmentDataBank;

            if (localEdb != null)
            {
                PlantID = localEdb.PlantID;
                if (PlantID != 0)
                {
                    string strDir;
                    string strPlant;
                    ProjectNameCollector.GetOriginalProjectName(ref strCategoryName, out strDir, out strPlant);
                    strCategoryName = strDir;
                }
            }

            m_LocalPrjNames.SetDefaultProject(ref strCategoryName, PlantID);
        }

        private void GetBpDefaultCategory(string strPrjName, out string strDefaultCategory)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            strDefaultCategory = "";
            foreach (KeyValuePair<string, EquipmentDataBank> databankPair in m_sdDataBank)
            {
                if (databankPair.Value is LocalProjectEquipmentDataBank)
                    continue;

                if (string.IsNullOrEmpty(strPrjName))//@20040630 not system shipped
                {
                    strDefaultCategory = databankPair.Value.Name;
                    return;
                }
                if (string.Compare(databankPair.Key, strPrjName, true) == 0)//possible equ.dat,builtinequ.dat,CatalogEquip.mdb
                {
                    strDefaultCategory = strPrjName;
                    return;
                }
            }
        }

        public bool IsProjectExisting(ref string strProjectName)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            return m_LocalPrjNames.IsProjectExisting(ref strProjectName);
        }

        public bool AddProject(
            string strProjectName,
            out SortedDictionary<string, EquipmentDataBank> sdDataBanks)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            sdDataBanks = new SortedDictionary<string, EquipmentDataBank>(SortHelper.StringComparer);
            m_LocalPrjNames.AddProjectName(ref strProjectName);

            List<string> prjName = new List<string>();
            prjName.Add(strProjectName);
            LoadLocalProject(prjName, out sdDataBanks);

            foreach (KeyValuePair<string, EquipmentDataBank> de in sdDataBanks)
            {
                m_sdDataBank.Add(de.Key, de.Value);
            }

            return true;
        }

        public void UnInitialize()
        {
            foreach (EquipmentDataBank edb in userDatabankList)
            {
                m_sdDataBank.Remove(edb.Name);
            }
            userDatabankList.Clear();

            UserEquipmentDataManager edc = UserEquipmentDataManager.GetUserEquipmentDataManagerSingleton();
            if (edc != null)
            {
                edc.UnInitialize();
            }

            try
            {
                if (catalogDataBank != null)
                {
                    m_sdDataBank.Remove(catalogDataBank.Name);
                    catalogDataBank = null;
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Severe, ex.ToString(), true, false, true);
            }
        }
    }

    internal class ProjectNameCollector
    {
        public long GetSelectedProject()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            return nIndex;
        }

        public long GetSelectedPlantID()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            return nPlantID;
        }

        private static List<string> m_projectNameArray = new List<string>();
        private long nIndex;
        private long nPlantID;

        const string tszEquipmentProfile = @"NetworkSelect Equipment";
        const string tszEquipmentPath = "Path";
        const string tszEquipmentFacilityID = "FacilityID";
        static readonly string strRegPath;

        private static ABPDCodeCoverage abpdcc = null;

        static ProjectNameCollector()
        {
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(typeof(ProjectNameCollector));
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            strRegPath = DialogHelper.GetRegistryPath();
        }

        public ProjectNameCollector()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            nIndex = -1;
            nPlantID = -1;

            //control if path is valid, if not, reset
            for (int i = m_projectNameArray.Count - 1; i >= 0; i--)
            {
                if (!File.Exists(m_projectNameArray[i]))
                {
                    m_projectNameArray.RemoveAt(i);
                }
            }
        }

        public string[] GetProjectNames()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            return m_projectNameArray.ToArray();
        }

        private class FindName
        {
            public FindName(String s)
            {
                name = s;
            }
            public bool EqualName(String s)
            {
                return name == s;
            }

            string name;
        }

        public bool IsProjectExisting(ref string strProjectName)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            FindName fn = new FindName(strProjectName);
            return m_projectNameArray.Exists(fn.EqualName);
        }

        public void AddProjectName(ref string strProjectName)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            FindName fn = new FindName(strProjectName);
            //if already in database or name is zero
            if (strProjectName.Length == 0 || m_projectNameArray.Exists(fn.EqualName))
                return;
            m_projectNameArray.Add(strProjectName);
        }

        public bool LoadDefaultProject(out string strProjectName, out long lPlantID)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            strProjectName = "";
            lPlantID = -1;

            try
            {
                RegistryKey regKey = Registry.CurrentUser.OpenSubKey(strRegPath + @"\" + tszEquipmentProfile);
                if (regKey != null)
                {
                    strProjectName = (string)regKey.GetValue(tszEquipmentPath);
                    string strDBID = (string)regKey.GetValue(tszEquipmentFacilityID);
                    lPlantID = Convert.ToInt32(strDBID);
                    regKey.Close();
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.ErrorReporter.ReportError("ProjectNameCollector", ErrorLevel.Severe, ex.Message, false, true, true);
                return false;
            }
            return true;
        }

        public void SetDefaultProject(ref string strProjectName, long lPlantID)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            try
            {
                string strSubkey = strRegPath + @"\" + tszEquipmentProfile;
                Registry.CurrentUser.DeleteSubKey(strSubkey, false);
                Registry.CurrentUser.CreateSubKey(strSubkey);
                RegistryKey regKey = Registry.CurrentUser.OpenSubKey(strSubkey, true);
                if (regKey != null)
                {
                    regKey.SetValue(tszEquipmentPath, strProjectName);
                    regKey.SetValue(tszEquipmentFacilityID, lPlantID);
                    regKey.Close();
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.ErrorReporter.ReportError("ProjectNameCollector", ErrorLevel.Severe, ex.Message, false, true, true);
            }
        }

        public static void GetFormattedProjectName(ref string strProjectDir, ref string strProjectTitle, ref string strPlantName, out string strFormattedProjectName)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            strFormattedProjectName = "Project " + strProjectTitle + " : " + strPlantName + " <" + strProjectDir + ">";
        }

        public static void GetOriginalProjectName(ref string strFormattedProjectName, out string strProjectDir, out string strPlantName)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            int indexOfTitleBegin = strFormattedProjectName.IndexOf(':');
            int indexOfTitleEnd = strFormattedProjectName.IndexOf('<');

            strPlantName = strFormattedProjectName.Substring(indexOfTitleBegin + 1, indexOfTitleEnd - indexOfTitleBegin - 1);
            strPlantName = strPlantName.Trim();

            indexOfTitleBegin = strFormattedProjectName.IndexOf('<');
            indexOfTitleEnd = strFormattedProjectName.IndexOf('>');

            strProjectDir = strFormattedProjectName.Substring(indexOfTitleBegin + 1, indexOfTitleEnd - indexOfTitleBegin - 1);
        }
    }
}
