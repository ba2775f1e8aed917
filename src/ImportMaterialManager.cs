/*
 * Imports materials into a project from material data banks and fills in derived material
 * properties. GetMaterialImportManager returns a single shared instance, which keeps a static
 * name-to-bank dictionary merging user banks, APED banks and local project banks. The instance
 * constructor reads a registry value, copies the local project file it points to into the owner
 * project's folder, and registers that working copy as a bank. UpdateMaterialArray then completes
 * each imported material: phase first, regulatory categories next because they read the phase,
 * then oxygen-demand, carbon and nitrogen values computed from ten atom-number and occurrence
 * properties. UnInitialize releases the banks and drops the user and APED entries again.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

using BelneLia.BatchPlus.Types;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.ErrorReporter;
using BelneLia.BatchPlus.Operations.Configuration;
using Microsoft.Win32;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// The constructor is private, so GetMaterialImportManager is the only way to get an instance.
    /// The bank dictionary is static, while the bank lists, the local project list and the
    /// error-file markers belong to the one instance.
    /// </summary>
    public class ImportMaterialManager
    {
        // Methods
        static ImportMaterialManager()
        {
            abpdcc = null;
            m_sdDataBank = new SortedDictionary<string, MaterialDataBank>();
            // The coverage logger must exist before any other member runs, since every method and
            // property here starts by logging its own call through it.
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(typeof(ImportMaterialManager));
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // REGISTRY_KEY_PATH is readonly and set only here; both registry helpers build their
            // subkey path from it.
            REGISTRY_KEY_PATH = DialogHelper.GetRegistryPath();
        }

        private ImportMaterialManager(BelneLia.BatchPlus.ApplicationABPD.Project project)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // The owner project is stored before the copy below, because CopyToTempLocation builds
            // the working-copy path from m_prjOwner.Path.
            m_prjOwner = project;
            string localCfgPath = string.Empty;
            BelneLia.BatchPlus.Operations.Configuration.ABPDProjectNamesLocations tempPrjLoc = null;
            BelneLia.BatchPlus.Operations.Configuration.ABPDProjectNamesLocations realPrjLoc = null;
            // A missing key or a failed read leaves localCfgPath empty or null, which GetLocalPath
            // turns into "", so no local bank is loaded and construction still succeeds.
            this.GetDatabankNameFromRegister(out localCfgPath);

            // A local project is loaded only when the bracketed path names an existing file, the
            // copy succeeds and every check in CopyToTempLocation passes; the bank returned by
            // InitializeLocalPrj is not kept here, only registered in the shared dictionary.
            if (!String.IsNullOrEmpty(GetLocalPath(localCfgPath)))
                if(CopyToTempLocation(GetLocalPath(localCfgPath), ref realPrjLoc, ref tempPrjLoc))
                    InitializeLocalPrj(realPrjLoc, tempPrjLoc);
        }

        /// <summary>
        /// Takes the text between the first '&lt;' and the first '&gt;' of the registry value and
        /// keeps it only if it names an existing file. Example: "x&lt;b.mwc&gt;" gives "b.mwc" when
        /// that file exists, otherwise "". A value without both brackets, or with '&gt;' before
        /// '&lt;', yields "".
        /// </summary>
        private string GetLocalPath(string strLocPrj)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            string realPath = string.Empty;
            if (string.IsNullOrEmpty(strLocPrj))
            {
                return realPath;
            }
            int begin = strLocPrj.IndexOf('<');
            int end = strLocPrj.IndexOf('>');
            // "<>" passes this test but yields an empty candidate, which the existence check turns
            // back into "".
            if (begin >= 0 && end > begin)
            {
                realPath = strLocPrj.Substring(begin + 1, end - begin - 1);
                try
                {
                    if (File.Exists(realPath) == false)
                        realPath = string.Empty;
                }
                catch
                {
                    // Any exception from the existence check is treated the same as a missing
                    // file.
                    realPath = string.Empty;
                } 
            }
            return realPath;
        }

        /// <summary>
        /// Returns the one shared instance, creating it with the first project passed in. Later
        /// calls swap in the new owner project but don't rerun the constructor, so the local
        /// project copied at creation is not loaded again for the new owner. Every call re-reads
        /// user and APED banks into the shared dictionary, replacing entries with the same name.
        /// </summary>
        public static ImportMaterialManager GetMaterialImportManager(BelneLia.BatchPlus.ApplicationABPD.Project prj)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (m_ImportMgr == null)
            {
                m_ImportMgr = new ImportMaterialManager(prj);
            }
            // Reassigned on every call so the APED reload below and any later copy use the
            // caller's project.
            m_ImportMgr.m_prjOwner = prj;

            //Reload Databank configured in the current project and APED databank
            m_ImportMgr.InitializeUserDatabank();
            m_ImportMgr.InitializeAPEDDataBank();
            return m_ImportMgr;
        }


        /// <summary>
        /// Fills NIT only when it is missing or empty; a non-empty value is kept. MaterialManager
        /// computes the molecular weight and then the nitrogen value from ten atom numbers and
        /// occurrences; when the first atom number is missing the material is left unchanged. The
        /// result is stored as a string with the OXYGEN_DEMAND_UOM unit.
        /// </summary>
        private void SetNitrogen(BelneLia.BatchPlus.Types.MaterialBase Mat)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (IsPropContained(Mat, (long)PropertyID.NIT))
            {
                return;
            }

            // Both arrays need ten slots, since the readers below write indexes 0 to 9.
            int[] atomsNumber = new int[10];
            double[] atomsOccurence = new double[10];
            double NIT = 0.0;

            GetAtomsNumber(Mat, (long)PropertyID.AN1, atomsNumber);
            GetAtomsOccurence(Mat, (long)PropertyID.OC1, atomsOccurence);
            // -1 marks a missing or empty first atom number; any other value, including 0, lets
            // the calculation run.
            if (atomsNumber[0] != -1)
            {
                NIT = MaterialManager.CalculateNitrogen(MaterialManager.CalculateMW(atomsNumber, atomsOccurence), atomsNumber, atomsOccurence);
                // The key can exist here only with an empty value, since a non-empty one returned
                // earlier, so it is overwritten in place.
                if (Mat.Properties.ContainsKey((long)PropertyID.NIT))
                {
                    Mat.Properties[(long)PropertyID.NIT].Value = NIT.ToString();
                    Mat.Properties[(long)PropertyID.NIT].UOM = OXYGEN_DEMAND_UOM;
                }
                else
                {
                    // A new property takes its type from the owner project's material manager,
                    // carries PersistenceStatus.New and is keyed by that type's PropertyID.
                    BelneLia.BatchPlus.Types.MaterialProperty MatProperty = new BelneLia.BatchPlus.Types.MaterialProperty();
                    MatProperty.PropertyStatus = BelneLia.BatchPlus.Types.PersistenceStatus.New;
                    MatProperty.PropertyType = m_prjOwner.MaterialManager.TypeMaterialProperties[(long)PropertyID.NIT];
                    MatProperty.Value = NIT.ToString();
                    MatProperty.UOM = OXYGEN_DEMAND_UOM;
                    Mat.Properties.Add(MatProperty.PropertyType.PropertyID, MatProperty);
                }
            }
        }

        /// <summary>
        /// Same steps as SetNitrogen for the TOC property, using MaterialManager.CalculateTOC;
        /// skipped when TOC already holds a value or the first atom number is missing.
        /// </summary>
        private void SetTOC(BelneLia.BatchPlus.Types.MaterialBase Mat)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (IsPropContained(Mat, (long)PropertyID.TOC))
            {
                return;
            }

            int[] atomsNumber = new int[10];
            double[] atomsOccurence = new double[10];
            double toc = 0.0;

            GetAtomsNumber(Mat, (long)PropertyID.AN1, atomsNumber);
            GetAtomsOccurence(Mat, (long)PropertyID.OC1, atomsOccurence);
            if (atomsNumber[0] != -1)
            {
                toc = MaterialManager.CalculateTOC(MaterialManager.CalculateMW(atomsNumber, atomsOccurence), atomsNumber, atomsOccurence);
                if (Mat.Properties.ContainsKey((long)PropertyID.TOC))
                {
                    Mat.Properties[(long)PropertyID.TOC].Value = toc.ToString();
                    Mat.Properties[(long)PropertyID.TOC].UOM = OXYGEN_DEMAND_UOM;
                }
                else
                {
                    BelneLia.BatchPlus.Types.MaterialProperty MatProperty = new BelneLia.BatchPlus.Types.MaterialProperty();
                    MatProperty.PropertyStatus = BelneLia.BatchPlus.Types.PersistenceStatus.New;
                    MatProperty.PropertyType = m_prjOwner.MaterialManager.TypeMaterialProperties[(long)PropertyID.TOC];
                    MatProperty.Value = toc.ToString();
                    MatProperty.UOM = OXYGEN_DEMAND_UOM;
                    Mat.Properties.Add(MatProperty.PropertyType.PropertyID, MatProperty);
                }
            }
        }

        /// <summary>
        /// Same steps as SetNitrogen for the COD property, using MaterialManager.CalculateCOD;
        /// skipped when COD already holds a value or the first atom number is missing.
        /// </summary>
        private void SetCOD(BelneLia.BatchPlus.Types.MaterialBase Mat)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (IsPropContained(Mat, (long)PropertyID.COD))
            {
                return;
            }

            int[] atomsNumber = new int[10];
            double[] atomsOccurence = new double[10];
            double cod = 0.0;

            GetAtomsNumber(Mat, (long)PropertyID.AN1, atomsNumber);
            GetAtomsOccurence(Mat, (long)PropertyID.OC1, atomsOccurence);
            if (atomsNumber[0] != -1)
            {
                cod = MaterialManager.CalculateCOD(MaterialManager.CalculateMW(atomsNumber, atomsOccurence), atomsNumber, atomsOccurence);
                if (Mat.Properties.ContainsKey((long)PropertyID.COD))
                {
                    Mat.Properties[(long)PropertyID.COD].Value = cod.ToString();
                    Mat.Properties[(long)PropertyID.COD].UOM = OXYGEN_DEMAND_UOM;
                }
                else
                {
                    BelneLia.BatchPlus.Types.MaterialProperty MatProperty = new BelneLia.BatchPlus.Types.MaterialProperty();
                    MatProperty.PropertyStatus = BelneLia.BatchPlus.Types.PersistenceStatus.New;
                    MatProperty.PropertyType = m_prjOwner.MaterialManager.TypeMaterialProperties[(long)PropertyID.COD];
                    MatProperty.Value = cod.ToString();
                    MatProperty.UOM = OXYGEN_DEMAND_UOM;
                    Mat.Properties.Add(MatProperty.PropertyType.PropertyID, MatProperty);
                }
            }
        }
        /// <summary>
        /// Same steps as SetNitrogen for the THO property, using MaterialManager.CalculateThOD;
        /// skipped when THO already holds a value or the first atom number is missing.
        /// </summary>
        private void SetThOD(BelneLia.BatchPlus.Types.MaterialBase Mat)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (IsPropContained(Mat, (long)PropertyID.THO))
            {
                return;
            }

            int[] atomsNumber = new int[10];
            double[] atomsOccurence = new double[10];
            double tho = 0.0;

            GetAtomsNumber(Mat, (long)PropertyID.AN1, atomsNumber);
            GetAtomsOccurence(Mat, (long)PropertyID.OC1, atomsOccurence);
            if (atomsNumber[0] != -1)
            {
                tho = MaterialManager.CalculateThOD(MaterialManager.CalculateMW(atomsNumber, atomsOccurence), atomsNumber, atomsOccurence);
                if (Mat.Properties.ContainsKey((long)PropertyID.THO))
                {
                    Mat.Properties[(long)PropertyID.THO].Value = tho.ToString();
                    Mat.Properties[(long)PropertyID.THO].UOM = OXYGEN_DEMAND_UOM;
                }
                else
                {
                    BelneLia.BatchPlus.Types.MaterialProperty MatProperty = new BelneLia.BatchPlus.Types.MaterialProperty();
                    MatProperty.PropertyStatus = BelneLia.BatchPlus.Types.PersistenceStatus.New;
                    MatProperty.PropertyType = m_prjOwner.MaterialManager.TypeMaterialProperties[(long)PropertyID.THO];
                    MatProperty.Value = tho.ToString();
                    MatProperty.UOM = OXYGEN_DEMAND_UOM;
                    Mat.Properties.Add(MatProperty.PropertyType.PropertyID, MatProperty);
                }
            }
        }
        /// <summary>
        /// BOD is derived as the theoretical oxygen demand times
        /// MaterialManager.DEFAULT_BOD_ThOD_RATIO. The demand is recomputed from the atom
        /// properties rather than read from THO, so a THO value already stored on the material does
        /// not change the BOD result.
        /// </summary>
        private void SetBOD(BelneLia.BatchPlus.Types.MaterialBase Mat)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (IsPropContained(Mat, (long)PropertyID.BOD))
            {
                return;
            }

            int[] atomsNumber = new int[10];
            double[] atomsOccurence = new double[10];
            double bod = 0.0;

            GetAtomsNumber(Mat, (long)PropertyID.AN1, atomsNumber);
            GetAtomsOccurence(Mat, (long)PropertyID.OC1, atomsOccurence);
            if (atomsNumber[0] != -1)
            {
                bod = MaterialManager.CalculateThOD(MaterialManager.CalculateMW(atomsNumber, atomsOccurence), atomsNumber, atomsOccurence) * MaterialManager.DEFAULT_BOD_ThOD_RATIO;
                if (Mat.Properties.ContainsKey((long)PropertyID.BOD))
                {
                    Mat.Properties[(long)PropertyID.BOD].Value = bod.ToString();
                    Mat.Properties[(long)PropertyID.BOD].UOM = OXYGEN_DEMAND_UOM;
                }
                else
                {
                    BelneLia.BatchPlus.Types.MaterialProperty MatProperty = new BelneLia.BatchPlus.Types.MaterialProperty();
                    MatProperty.PropertyStatus = BelneLia.BatchPlus.Types.PersistenceStatus.New;
                    MatProperty.PropertyType = m_prjOwner.MaterialManager.TypeMaterialProperties[(long)PropertyID.BOD];
                    MatProperty.Value = bod.ToString();
                    MatProperty.UOM = OXYGEN_DEMAND_UOM;
                    Mat.Properties.Add(MatProperty.PropertyType.PropertyID, MatProperty);
                }
            }
        }

        /// <summary>
        /// Keeps a non-empty MPA. Otherwise it compares DEFAULT_AVAILABLE_TEMPERATURE (298) with
        /// the MPT and NBP values; the three tests run in order and the last one that matches wins.
        /// Examples: MPT 273 and NBP 373 give Liquid1; MPT 400 alone gives Solid; NBP 250 gives Gas
        /// even with MPT 400, since the boiling test runs last. Non-empty MPT and NBP values must
        /// parse as numbers.
        /// </summary>
        private void SetAvailablePhase(BelneLia.BatchPlus.Types.MaterialBase Mat)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (Mat.Properties.ContainsKey((long)PropertyID.MPA) && !IsEmpty(Mat.Properties[(long)PropertyID.MPA].Value))
            {
                return;
            }

            // Liquid1 is also the result when both values are empty, or when MPT is at or below
            // 298 and NBP is empty, because no test below matches then.
            string MPA = Liquid1;
            string Tb = "";
            string Tm = "";
            if (Mat.Properties.ContainsKey((long)PropertyID.NBP))
            {
                Tb = Mat.Properties[(long)PropertyID.NBP].Value;
            }
            if (Mat.Properties.ContainsKey((long)PropertyID.MPT))
            {
                Tm = Mat.Properties[(long)PropertyID.MPT].Value;
            }

            //Tm < T
            if (!IsEmpty(Tm) && DEFAULT_AVAILABLE_TEMPERATURE < Convert.ToDouble(Tm))
            {
                MPA = Solid;
            }

            //Tm <= T and T < Tb
            if (!IsEmpty(Tm) && !IsEmpty(Tb) && DEFAULT_AVAILABLE_TEMPERATURE >= Convert.ToDouble(Tm) && DEFAULT_AVAILABLE_TEMPERATURE < Convert.ToDouble(Tb))
            {
                MPA = Liquid1;
            }

            //Tb <= T
            if (!IsEmpty(Tb) && DEFAULT_AVAILABLE_TEMPERATURE >= Convert.ToDouble(Tb))
            {
                // This test runs last, so a boiling point at or below 298 overrides both tests
                // above.
                MPA = Gas;
            }

            if (Mat.Properties.ContainsKey((long)PropertyID.MPA))
            {
                // An existing but empty MPA is overwritten in place.
                Mat.Properties[(long)PropertyID.MPA].Value = MPA;
            }
            else
            {
                BelneLia.BatchPlus.Types.MaterialProperty MatProperty = new BelneLia.BatchPlus.Types.MaterialProperty();
                MatProperty.PropertyStatus = BelneLia.BatchPlus.Types.PersistenceStatus.New;
                MatProperty.PropertyType = m_prjOwner.MaterialManager.TypeMaterialProperties[(long)PropertyID.MPA];
                MatProperty.Value = MPA;
                // The phase is a plain label, so no unit is stored.
                MatProperty.UOM = null;
                Mat.Properties.Add(MatProperty.PropertyType.PropertyID, MatProperty);
            }
        }

        /// <summary>
        /// Fills CS1 and up to nine following category properties from
        /// MaterialManager.GRetrieveRegulatoryValues, unless CS1 already holds a value. The inputs
        /// are the SMI text, the phase and the ten atom numbers; destRegCatDbFile is passed through
        /// unchanged. When called from UpdateMaterialArray, SetAvailablePhase has run first, so MPA
        /// exists by then.
        /// </summary>
        private void SetRegulatoryCategories(BelneLia.BatchPlus.Types.MaterialBase Mat, string destRegCatDbFile)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (Mat.Properties.ContainsKey((long)PropertyID.CS1) && !IsEmpty(Mat.Properties[(long)PropertyID.CS1].Value))
            {
                return;
            }

            string MolSrc = "";
            if (Mat.Properties.ContainsKey((long)PropertyID.SMI))
            {
                MolSrc = Mat.Properties[(long)PropertyID.SMI].Value;
                // A present SMI property with a null value is passed on as "".
                if (MolSrc == null)
                {
                    MolSrc = "";
                }
            }

            // Solid is used only when the material has no MPA property at all.
            string Phase = Solid;
            if (Mat.Properties.ContainsKey((long)PropertyID.MPA))
            {
                Phase = Mat.Properties[(long)PropertyID.MPA].Value;
            }

            int[] atomsNumber = new int[10];
            GetAtomsNumber(Mat, (long)PropertyID.AN1, atomsNumber);

            double NormalBoilingPoint = -1;
            if (Mat.Properties.ContainsKey((long)PropertyID.NBP) && !IsEmpty(Mat.Properties[(long)PropertyID.NBP].Value))
            {
                NormalBoilingPoint = Convert.ToDouble(Mat.Properties[(long)PropertyID.NBP].Value);
            }

            double Tb1 = -1;
            // When both a value and a unit are present, the MPT value is converted with
            // ABPDConversion.UserToInternal and compared with DEF_COMP_TB. A converted value at or
            // below that limit sets the phase to Liquid1, overriding the MPA value read above.
            BelneLia.BatchPlus.Types.MaterialProperty TbProp = Mat.GetProperty((long)PropertyID.MPT);
            if (TbProp != null && !string.IsNullOrEmpty(TbProp.Value) && !string.IsNullOrEmpty(TbProp.UOM))
            {
                Tb1 = Convert.ToDouble(TbProp.Value);
                double? Tb2 = ABPDConversion.UserToInternal(TbProp.UOM, Tb1, 1.0, 1.0);
                // A null conversion result leaves the phase as read from MPA.
                if (Tb2.HasValue && Tb2 <= DEF_COMP_TB)
                {
                    Phase = Liquid1;
                }
            }

            List<string> ret = new List<string>();
            MaterialManager.GRetrieveRegulatoryValues(ret, MolSrc, Phase, atomsNumber, destRegCatDbFile);

            // At most ten results are written, to CS1 through CS1+9. Fewer results leave the
            // remaining category properties as they were, and results past the tenth are ignored.
            // Example: three results fill CS1, CS1+1 and CS1+2.
            for (int i = 0; i < 10; i++)
            {
                if (i >= ret.Count)
                {
                    break;
                }
                BelneLia.BatchPlus.Types.MaterialProperty MatProperty = new BelneLia.BatchPlus.Types.MaterialProperty();
                MatProperty.PropertyStatus = BelneLia.BatchPlus.Types.PersistenceStatus.New;
                // The category property IDs must be consecutive from CS1, since each one is found
                // as CS1 plus the index.
                MatProperty.PropertyType = m_prjOwner.MaterialManager.TypeMaterialProperties[(long)(PropertyID.CS1 + i)];
                MatProperty.Value = ret[i];
                MatProperty.UOM = null;
                // For an existing property only the value is replaced, and the MaterialProperty
                // built above is not used.
                if (Mat.Properties.ContainsKey(MatProperty.PropertyType.PropertyID))
                    Mat.Properties[MatProperty.PropertyType.PropertyID].Value = ret[i];
                else
                    Mat.Properties.Add(MatProperty.PropertyType.PropertyID, MatProperty);
            }
        }

        /// <summary>
        /// Reads the properties with IDs PropId through PropId+9 into slots 0 to 9, writing -1 for
        /// each one that is absent or empty. Every slot is overwritten, so the array needs at least
        /// ten elements, and a non-empty value must parse as an int. Example: only PropId and
        /// PropId+1 set to "6" and "1" gives {6, 1, -1, ..., -1}.
        /// </summary>
        private void GetAtomsNumber(BelneLia.BatchPlus.Types.MaterialBase Mat, long PropId, int[] AtomNumber)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            for (int i = 0; i < 10; i++)
            {
                if (Mat.Properties.ContainsKey(PropId + i))
                {
                    if (!IsEmpty(Mat.Properties[PropId + i].Value))
                    {
                        AtomNumber[i] = Convert.ToInt32(Mat.Properties[PropId + i].Value);
                    }
                    else
                    {
                        AtomNumber[i] = -1;
                    }
                }
                else
                {
                    AtomNumber[i] = -1;
                }
            }
        }

        /// <summary>
        /// Gets the atom occurrence base on the specified form.
        /// </summary>
        /// <param name="Mat">The mat.</param>
        /// <param name="PropId">The prop id.</param>
        /// <param name="AtomOccr">The atom occr.</param>
        private void GetAtomsOccurence(BelneLia.BatchPlus.Types.MaterialBase Mat, long PropId, double[] AtomOccr)
        {
            // Same ten-slot scan as GetAtomsNumber, but values are parsed as doubles; absent or
            // empty ones become -1.
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            for (int i = 0; i < 10; i++)
            {
                if (Mat.Properties.ContainsKey(PropId + i))
                {
                    if (!IsEmpty(Mat.Properties[PropId + i].Value))
                    {
                        AtomOccr[i] = Convert.ToDouble(Mat.Properties[PropId + i].Value);
                    }
                    else
                    {
                        AtomOccr[i] = -1;
                    }
                }
                else
                {
                    AtomOccr[i] = -1;
                }
            }
        }

        /// <summary>
        /// Returns the raw registry value whenever it can be read, even if no loaded bank has that
        /// name, and without the bracket parsing the constructor applies to the same value. When
        /// the key is missing or the read fails, it falls back to DEFAULT_APED_DATABANK if that
        /// bank is loaded. If the result is still null or empty, the first key of the shared
        /// dictionary in its sort order is used; with an empty dictionary the result is null or "".
        /// </summary>
        public string GetDefaultDataBankName()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            string defaultDatabank = null;
            if (!this.GetDatabankNameFromRegister(out defaultDatabank))
            {
                if (m_sdDataBank.ContainsKey(DEFAULT_APED_DATABANK))
                    defaultDatabank = DEFAULT_APED_DATABANK;
            }
            if (string.IsNullOrEmpty(defaultDatabank))
            {
                foreach (KeyValuePair<string, MaterialDataBank> pair in m_sdDataBank)
                {
                    defaultDatabank = pair.Key;
                    break;
                }
            }
            return defaultDatabank;
        }

        /// <summary>
        /// Writes the given name to the Path value of the material profile key under the current
        /// user, creating the key when it doesn't exist. Failures are reported and return false.
        /// GetDefaultDataBankName and the instance constructor read this same value.
        /// </summary>
        public bool SetDatabankNameToRegister(string projectName)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            bool ret_val = true;
            try
            {
                RegistryKey key =
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REGISTRY_KEY_PATH + @"\" + MATERIAL_PROFILE, true);
                if (key == null)
                {
                    key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REGISTRY_KEY_PATH + @"\" + MATERIAL_PROFILE);
                }
                key.SetValue(MATERIAL_PATH, projectName);
                key.Close();
            }
            catch (Exception e)
            {
                ret_val = false;
                ErrorReporter.ErrorReporter.ReportError(m_CulHelper.GetString("BatchPlus"), ErrorLevel.Error,
                    e.Message, false, true, true);
            }
            return ret_val;
        }
        /// <summary>
        /// True only when the key exists and its value is neither null nor "".
        /// </summary>
        private bool IsPropContained(BelneLia.BatchPlus.Types.MaterialBase Mat, long PropId)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (Mat.Properties.ContainsKey(PropId) && !IsEmpty(Mat.Properties[PropId].Value))
            {
                return true;
            }

            return false;

        }
        /// <summary>
        /// A string of only whitespace is not treated as empty.
        /// </summary>
        private bool IsEmpty(string str)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if ((str == null) || (str == ""))
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Never leaves sdLoadInMaterials null. A failed or refused load is reported and replaced
        /// by an empty dictionary, so callers can iterate the result without checks. A null
        /// dataBank also takes this error path and shows the same out-of-time message.
        /// </summary>
        public void LoadAllMaterials(MaterialDataBank dataBank, 
                                                out SortedDictionary<long, MaterialBase> sdLoadInMaterials)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            bool bHasError = false;

            sdLoadInMaterials = this.LoadAllMaterials(dataBank, 0, out bHasError);

            if (bHasError)
            {
                // return a empty dictionary
                BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("MaterialDialog"),
                BelneLia.BatchPlus.ErrorReporter.ErrorLevel.Error,
                ResourceKey.GetString("LoadSrcMatsOutOfTime"),
                true, true, true);
                sdLoadInMaterials = new SortedDictionary<long, MaterialBase>();
            }

            // Covers a bank that returns null without throwing.
            if (sdLoadInMaterials == null)
            {
                sdLoadInMaterials = new SortedDictionary<long, MaterialBase>();
            }
        }

        /// <summary>
        /// Retries through recursion. failedTime counts earlier failures, and the call gives up
        /// once it reaches MAX_LOAD_TIMES. With MAX_LOAD_TIMES 2, a bank that always throws is
        /// tried at failedTime 0 and 1, and the third call returns null with bHasError true.
        /// Exceptions are swallowed, so only bHasError tells the caller.
        /// </summary>
        private SortedDictionary<long, MaterialBase> LoadAllMaterials(
                                                        MaterialDataBank dataBank, 
                                                        int failedTime,
                                                        out bool bHasError)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            bHasError = false;
            SortedDictionary<long, MaterialBase> ret = null;

            // no data bank is selected, no need to load
            if (dataBank == null || failedTime >= MAX_LOAD_TIMES)
            {
                bHasError = true;
                return null;
            }

            try
            {
                ret = dataBank.LoadAllMaterials();

                bHasError = false;
            }
            catch
            {
                bHasError = true;
                // The recursive call overwrites bHasError, so a retry that succeeds clears the
                // flag set just above.
                ret = this.LoadAllMaterials(dataBank,
                                            failedTime + 1,
                                            out bHasError);
            }

            return ret;
        }

        /// <summary>
        /// The local databank will be initiallized. An error is recorded if
        /// the local project had been initiallized before.
        /// </summary>
        /// <param name="RealLoc">The location of the real project</param>
        /// <param name="TempLoc">The location of the working copy</param>
        /// <returns>If initialize the project then return the databank, else return null</returns>
        public LocalProjectMaterialDataBank InitializeLocalPrj(ABPDProjectNamesLocations RealLoc, ABPDProjectNamesLocations TempLoc)
        {
            // Registers a local project bank in the shared dictionary under the real project's
            // full path. The error manager is cleared first, so any count afterwards comes from
            // building this bank; recorded errors, a duplicate path or an exception all return
            // null. The finally block then either clears the error state after success, or shows
            // the recorded errors and, when FileWithError is set, marks that file in WrongFile so
            // CopyToTempLocation refuses it next time.
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            string filePath = RealLoc.FullPathProject;
            /* before create a LocalProjectMaterialDataBank, Clean the ErrorMananger */
            BelneLia.BatchPlus.ApplicationABPD.MaterialDataManager.ErrMananger.Clean();

            bool IsCleanErrM = false;

            try
            {
                LocalProjectMaterialDataBank tempPrj = new LocalProjectMaterialDataBank(RealLoc, TempLoc);

                // The bank constructor records problems in the error manager rather than throwing,
                // so a non-zero count counts as a failed load.
                if (BelneLia.BatchPlus.ApplicationABPD.MaterialDataManager.ErrMananger.Number != 0) return null;

                // The key is the real project path, not the path of the working copy.
                if (!MaterialDataBanks.ContainsKey(filePath))
                {
                    MaterialDataBanks.Add(filePath, tempPrj);
                    IsCleanErrM = true;
                    return tempPrj;
                }
                else
                {
                    // On a duplicate path the new bank is not registered, and the existing entry
                    // stays.
                    MessageBox.Show(((string)m_CulHelper.GetString("LocMatDBExisted")),
                        ((string)m_CulHelper.GetString("MaterialDialog")), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return null;
                }
            }
            catch (Exception e)
            {
                // Exceptions are reported as fatal errors; the finally block below still runs
                // afterwards.
                string strCap = m_CulHelper.GetString("MaterialDialog");
                string strData = m_CulHelper.GetString("MatDBInvalid") + ", " + e.Message;
                BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError(
                    strCap,
                    BelneLia.BatchPlus.ErrorReporter.ErrorLevel.FatalError,
                    strData,
                    true,
                    false,
                    false
                    );
                return null;
            }
            finally
            {
                // IsCleanErrM is true only after a successful registration.
                if (IsCleanErrM)
                {
                    // Clearing WrongFile lets a previously flagged file be imported again once any
                    // local project loads successfully.
                    WrongFile = "";
                    BelneLia.BatchPlus.ApplicationABPD.MaterialDataManager.ErrMananger.Clean();
                }
                else
                {
                    if (BelneLia.BatchPlus.ApplicationABPD.MaterialDataManager.ErrMananger.Number != 0)
                    {
                        string message = "";
                        if (!String.IsNullOrEmpty(FileWithError))
                        {
                            // FileWithError holds the real path last handed to CopyToTempLocation,
                            // which is the file whose load just failed.
                            WrongFile = FileWithError;
                            message = "The file " + WrongFile + " was detected with an error.\n";
                        }
                        message += BelneLia.BatchPlus.ApplicationABPD.MaterialDataManager.ErrMananger.Message;
                        MessageBox.Show(message, "Material Error Mananger", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }
            }
        }
        /// <summary>
        /// Static and shared by all calls. Keys are bank names for user and APED banks and real
        /// project paths for local project banks.
        /// </summary>
        public static SortedDictionary<string, BelneLia.BatchPlus.ApplicationABPD.MaterialDataBank> MaterialDataBanks
        {
            get { return m_sdDataBank; }
            private set { m_sdDataBank = value; }
        }

        /// <summary>
        /// Holds the real paths of local projects accepted by CopyToTempLocation. It returns the
        /// live list, so changes made by callers affect the duplicate checks there.
        /// </summary>
        public List<string> LocalProjectList
        {
            get
            {
                abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
                return m_FromProjectList;
            }
        }

        /// <summary>
        /// Set to false at the start of each APED reload and to true only when that reload finds at
        /// least one bank.
        /// </summary>
        public bool ApedStatus
        {
            get; private set;
        }
        /// <summary>
        /// Copy the current project to a temporary path and returns the paht of the working copy.
        /// </summary>
        /// <param name="realPrjPath">The file path of the project to copy.</param>
        /// <param name="realPrjLoc">Initialized object with the path configuration of the project.</param>
        /// <param name="tempPrjLoc">Initialized object with the tempath configuration of the project.</param>
        /// <returns>True if the process was achieved correctly; otherwise false</returns>
        public bool CopyToTempLocation(string realPrjPath, ref ABPDProjectNamesLocations realPrjLoc, ref ABPDProjectNamesLocations tempPrjLoc)
        {
            // Makes a working copy of a local project file in the owner project's folder and
            // builds location objects for both files. It refuses a file flagged in WrongFile, a
            // path already in LocalProjectList and the owner project's own material file. Each
            // refusal reports or shows a message and returns false with the ref arguments
            // unchanged. On success the real path joins LocalProjectList, and the location objects
            // are ready for InitializeLocalPrj.
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (!File.Exists(realPrjPath))
                return false;

            // Separate the real project path in file path and folder path
            string realPrjName = Path.GetFileNameWithoutExtension(realPrjPath);
            // Both folder paths end with a separator, and both names lack the extension, when
            // handed to ABPDProjectNamesLocations.
            string realPrjFoldPath = Path.GetDirectoryName(realPrjPath) + Path.DirectorySeparatorChar;
            // Build the new project path based in the transfer temporary path
            string strImportPrjName = DialogHelper.GetImportFileName(m_prjOwner.Path, realPrjName, ".mwc");
            // m_prjOwner.Path is joined without a separator, so it must already end with one for
            // the copy to land inside that folder. The working-copy name comes from
            // DialogHelper.GetImportFileName, with ".mwc" appended.
            string tempPrjPath = m_prjOwner.Path + strImportPrjName + ".mwc";
            string tempPrjFoldPath = Path.GetDirectoryName(tempPrjPath) + Path.DirectorySeparatorChar;

            // Set before any check, so InitializeLocalPrj can name this file if loading it records
            // errors.
            FileWithError = realPrjPath;
            try
            {
                // An existing working copy is reused rather than overwritten. A copy failure is
                // reported and stops the steps below.
                if (!File.Exists(tempPrjPath))
                {
                    File.Copy(realPrjPath, tempPrjPath, true);
                }
            }
            catch (Exception e)
            {
                ErrorReporter.ErrorReporter.ReportError(
                    "Error happened in copy data file to temp dir",
                    ErrorLevel.Error,
                    e.Message,
                    true, true, true);
                return false;
            }
            // The copy has already been made when this check refuses a flagged file. The path is
            // also dropped from LocalProjectList, which is the only removal from that list in this
            // class.
            if (WrongFile == realPrjPath)
            {
                if (LocalProjectList.Contains(WrongFile))
                    LocalProjectList.Remove(WrongFile);
                string message = "The file " + realPrjName + " was previously detected with an error.\n";
                if (BelneLia.BatchPlus.ApplicationABPD.MaterialDataManager.ErrMananger.Number != 0)
                {
                    message += BelneLia.BatchPlus.ApplicationABPD.MaterialDataManager.ErrMananger.Message;
                }
                MessageBox.Show(message, "Material Error Mananger", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
            // File.Copy keeps the source attributes, so resetting them lets the working copy be
            // written even when the source was read-only.
            File.SetAttributes(tempPrjPath, FileAttributes.Normal);
           
            // A path accepted earlier is refused as a duplicate, whether or not its bank later
            // loaded.
            if (LocalProjectList.Contains(realPrjPath))
            {
                BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError(
                    m_CulHelper.GetString("MaterialDialog"),
                    BelneLia.BatchPlus.ErrorReporter.ErrorLevel.FatalError,
                    m_CulHelper.GetString("MatDataBankExisted"),
                    true, false, false);
                return false;
            }

            // This compares against the owner project's own material file, which cannot be
            // imported into itself.
            if (m_prjOwner.Locations.FullPathMaterial == realPrjPath)
            {
                BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError(
                    m_CulHelper.GetString("MaterialDialog"),
                    BelneLia.BatchPlus.ErrorReporter.ErrorLevel.FatalError,
                    m_CulHelper.GetString("MatDataBankRepeated"),
                    true, false, false);
                return false;
            }
            // The path is recorded before InitializeLocalPrj runs, so it counts for the duplicate
            // check even if that call later returns null.
            LocalProjectList.Add(realPrjPath);
            realPrjLoc = new ABPDProjectNamesLocations(realPrjFoldPath, realPrjName);
            realPrjLoc.IsWorkingCopy = false;
            tempPrjLoc = new ABPDProjectNamesLocations(tempPrjFoldPath, strImportPrjName);
            tempPrjLoc.IsWorkingCopy = true;
            return true;
        }

        /// <summary>
        /// Holds the real path of a local project whose load recorded errors. CopyToTempLocation
        /// refuses that path until a successful InitializeLocalPrj resets this to "".
        /// </summary>
        string WrongFile { get; set; }
        /// <summary>
        /// Holds the last real path passed to CopyToTempLocation that got past its existence check.
        /// </summary>
        string FileWithError { get; set; }


        /// <summary>
        /// Gets the name of the data bank from register.
        /// </summary>
        /// <returns>the name of the data bank</returns>
        private bool GetDatabankNameFromRegister(out string name)
        {
            // Returns false without reporting when the key is missing, and reports and returns
            // false on any exception, such as a non-string value failing the cast. True can come
            // with a null name when the key exists but has no Path value. name starts as "", so on
            // failure callers see "" rather than stale text.
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            name = string.Empty;
            bool ret_val = true;
            try
            {
                RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(string.Concat(REGISTRY_KEY_PATH,
                    @"\",
                    MATERIAL_PROFILE));

                if (registryKey == null)
                {
                    return false;
                }
                else
                {
                    name = (string)registryKey.GetValue(MATERIAL_PATH);
                }
                registryKey.Close();
            }
            catch (Exception e)
            {
                ret_val = false;
                BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError(
                    m_CulHelper.GetString("BatchPlus"),
                    BelneLia.BatchPlus.ErrorReporter.ErrorLevel.Error,
                    e.Message,
                    false, true, true);
            }
            return ret_val;
        }

        /// <summary>
        /// Re-reads the user banks from UserMaterialDataBankManager into the shared dictionary
        /// under their BankName, replacing same-named entries. It also records them in
        /// userDatabankList so UnInitialize can remove them. Clearing the list does not remove
        /// entries that earlier calls added to the dictionary.
        /// </summary>
        private void InitializeUserDatabank()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            this.userDatabankList.Clear();
            // A null manager leaves userDatabankList empty and the dictionary unchanged.
            UserMaterialDataBankManager userBankManager = UserMaterialDataBankManager.GetSingleton();
            if (userBankManager != null)
            {
                foreach (MaterialDataBank databank in userBankManager.GetDataBank())
                {
                    m_sdDataBank[databank.BankName] = databank;
                    this.userDatabankList.Add(databank);
                }
            }
        }

        private void InitializeAPEDDataBank()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            this.apedDatabankList.Clear();
            // The APED manager is fetched for the owner project's material file path, so
            // m_prjOwner must be set before this runs, as GetMaterialImportManager does.
            SortedDictionary<string, APEDMaterialDataBank> datananks = APEDMaterialDataManager.GetAPEDMaterialManaterSingleton(m_prjOwner.Locations.FullPathMaterial).GetAllDataBanks();
            ApedStatus = false;
            // ApedStatus reflects only whether this reload returned any bank; earlier APED entries
            // stay in the dictionary either way.
            if (datananks.Count > 0)
            {
                ApedStatus = true;
                foreach (KeyValuePair<string, APEDMaterialDataBank> pair in datananks)
                {
                    m_sdDataBank[pair.Key] = pair.Value;
                    this.apedDatabankList.Add(pair.Value);
                }
            }

        }

        /// <summary>
        /// Completes every material in array order. The step order matters because
        /// SetRegulatoryCategories reads the MPA phase that SetAvailablePhase has just filled. The
        /// oxygen-demand, carbon and nitrogen steps don't depend on each other, and each one fills
        /// only a missing value. A null or empty array returns at once.
        /// </summary>
        public void UpdateMaterialArray(string destRegCatDbFile, params MaterialBase[] materialArray)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (materialArray == null || materialArray.Length == 0)
            {
                return;
            }

            foreach (MaterialBase Mat in materialArray)
            {
                SetAvailablePhase(Mat);
                SetRegulatoryCategories(Mat, destRegCatDbFile);
                SetBOD(Mat);
                SetThOD(Mat);
                SetCOD(Mat);
                SetTOC(Mat);
                SetNitrogen(Mat);
            }
        }

        /// <summary>
        /// Calls UnInitialize on every bank in the shared dictionary, including local project
        /// banks, but removes only the banks listed in the two lists, by BankName, so local project
        /// entries stay in the dictionary. The shared instance and LocalProjectList are left as
        /// they are; a later GetMaterialImportManager call reloads the user and APED banks.
        /// </summary>
        public void UnInitialize()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            foreach (MaterialDataBank dataBank in m_sdDataBank.Values)
            {
                dataBank.UnInitialize();
            }
            // The two-element array lets one loop body remove entries for both the user and the
            // APED lists.
            foreach (List<MaterialDataBank> bankList in new List<MaterialDataBank>[2] { this.userDatabankList, this.apedDatabankList })
            {
                foreach (MaterialDataBank dataBank in bankList)
                {
                    m_sdDataBank.Remove(dataBank.BankName);
                }
            }
            UserMaterialDataBankManager.GetSingleton().UnInitialize();
            this.userDatabankList.Clear();
            this.apedDatabankList.Clear();
        }

        // Fields
        private static ABPDCodeCoverage abpdcc;
        /// <summary>
        /// The one shared instance. It is assigned on the first GetMaterialImportManager call and
        /// never reset in this class.
        /// </summary>
        private static ImportMaterialManager m_ImportMgr = null;
        /// <summary>
        /// Replaced on each GetMaterialImportManager call, and read by the APED reload, the
        /// working-copy path and the property-type lookups.
        /// </summary>
        private BelneLia.BatchPlus.ApplicationABPD.Project m_prjOwner;
        /// <summary>
        /// Static, so banks loaded for one owner project remain visible after the owner changes.
        /// </summary>
        private static SortedDictionary<string, MaterialDataBank> m_sdDataBank = new SortedDictionary<string, MaterialDataBank>();
        /// <summary>
        /// Holds the user banks added by the last reload; UnInitialize uses this list to remove
        /// them.
        /// </summary>
        private List<MaterialDataBank> userDatabankList = new List<MaterialDataBank>();
        /// <summary>
        /// Holds the APED banks added by the last reload; UnInitialize uses this list to remove
        /// them.
        /// </summary>
        private List<MaterialDataBank> apedDatabankList = new List<MaterialDataBank>();
        /// <summary>
        /// Backing list for LocalProjectList.
        /// </summary>
        private List<string> m_FromProjectList = new List<string>();
        /// <summary>
        /// SetAvailablePhase compares this with the stored MPT and NBP values as they stand, with
        /// no unit conversion.
        /// </summary>
        public const double DEFAULT_AVAILABLE_TEMPERATURE = 298.0;
        /// <summary>
        /// SetRegulatoryCategories compares this with the MPT value after it has been converted to
        /// internal units.
        /// </summary>
        public const double DEF_COMP_TB = 373.15;       // from EqSolve, used for the components detection
        /// <summary>
        /// Unit stored with every computed NIT, TOC, COD, THO and BOD value.
        /// </summary>
        public const string OXYGEN_DEMAND_UOM = "kg/kg";
        /// <summary>
        /// GetDefaultDataBankName uses this name only when the registry can't be read and a bank
        /// with this name is loaded.
        /// </summary>
        public const string DEFAULT_APED_DATABANK = "APV120.PURE38";
        /// <summary>
        /// Supplies the localized captions and messages used in this class's dialogs and error
        /// reports.
        /// </summary>
        private BelneLia.BatchPlus.Operations.Configuration.CultureHelper m_CulHelper = new BelneLia.BatchPlus.Operations.Configuration.CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(ImportMaterialManager).Assembly);
        
        /// <summary>
        /// Both registry helpers join this to REGISTRY_KEY_PATH with a backslash.
        /// </summary>
        private const string MATERIAL_PROFILE = "NetworkSelect Material";   // name of the key under the current user of the registry key in BatchPlus
        private const string MATERIAL_PATH = "Path"; // value name in MATERIAL_PROFILE
        private static readonly string REGISTRY_KEY_PATH; // base folder of Registry key
        /// <summary>
        /// These three labels are the only values SetAvailablePhase writes to MPA; Liquid1 is also
        /// its default.
        /// </summary>
        public const string Liquid1 = "Liquid1";
        public const string Gas = "Gas";
        public const string Solid = "Solid";
        // the max time trying to reload the databank
        private const int MAX_LOAD_TIMES = 2;
    }

}
