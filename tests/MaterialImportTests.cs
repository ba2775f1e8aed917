/*
 * Exercises importing materials from one project into another. A source project is written with
 * three pure components, and its material file is copied into the destination folder and opened as
 * a LocalProjectMaterialDataBank. ImportMaterialManager then loads materials from that bank and
 * fills in derived and regulatory properties, and MaterialManager.ImportMaterial adds them to the
 * destination or puts them in place of local materials. The bank's search and the deep copy of an
 * imported mixture are checked as well, along with the lookup of regulatory categories by CAS
 * number or structure, phase and elements. Each test makes its own projects in new temporary
 * folders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Types;
using Xunit;

namespace BelneLia.BatchPlus.ResourceDialogs.Tests
{
    /// <summary>
    /// Importing materials from another project's store as the select-material dialog joins
    /// ImportMaterialManager and LocalProjectMaterialDataBank, and the search of that store.
    /// </summary>
    public class MaterialImportTests
    {
        /// <summary>What the search dialog passes for a criterion left empty.</summary>
        private const string NotSpecified = "_Not_Specified_String_Varable_";

        /// <summary>What the search dialog passes for a bound left empty.</summary>
        private const double NoBound = 1.0e+35;

        /// <summary>The regulatory category store that ships in the database folder.</summary>
        private static readonly string RegulatoryDb = Path.Combine(AppContext.BaseDirectory, "Database", "RegulatoryCategories.mdb");

        /// <summary>
        /// Makes a project in a folder of its own.
        /// </summary>
        private static ABPDProjectNamesLocations NewProject(string strName)
        {
            // A random folder name for each project keeps tests from reading or overwriting each
            // other's files.
            string strFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strFolder);
            return new ABPDProjectNamesLocations(strFolder, strName);
        }

        /// <summary>
        /// Adds a pure component with its formula (atomic number, count pairs) and constants.
        /// </summary>
        private static PureComponent AddPure(MaterialManager manager, long lID, string strName, double dMW, double dNbpK, double dMptK, string strCas, params int[] anFormula)
        {
            // CreateMaterial returns the base type, so the result is cast to reach the
            // pure-component members.
            PureComponent pure = (PureComponent)MaterialBase.CreateMaterial(MaterialType.PureComponent);
            pure.MaterialID = lID;
            pure.Name = strName;
            // Marks the material as not yet stored, so UpdateDBData writes it as new.
            pure.MaterialStatus = PersistenceStatus.New;
            SetProperty(pure, PropertyID.MW, dMW.ToString(CultureInfo.CurrentCulture), null);
            SetProperty(pure, PropertyID.NBP, dNbpK.ToString(CultureInfo.CurrentCulture), "K");
            SetProperty(pure, PropertyID.MPT, dMptK.ToString(CultureInfo.CurrentCulture), "K");
            SetProperty(pure, PropertyID.CAS, strCas, null);
            // The formula is read in pairs; for 6, 2, 1, 6, 8, 1 the loop runs three times: AN1=6
            // with OC1=2, AN2=1 with OC2=6, and AN3=8 with OC3=1. Integer division drops a
            // trailing odd value.
            for (int i = 0; i < anFormula.Length / 2; i++)
            {
                // AN1 + i and OC1 + i depend on the numbered formula IDs following one another in
                // PropertyID.
                SetProperty(pure, PropertyID.AN1 + i, anFormula[2 * i].ToString(CultureInfo.InvariantCulture), null);
                SetProperty(pure, PropertyID.OC1 + i, anFormula[2 * i + 1].ToString(CultureInfo.InvariantCulture), null);
            }
            // Assigning through the indexer replaces any material already held under the same ID.
            manager.Materials[lID] = pure;
            return pure;
        }

        private static void SetProperty(MaterialBase material, PropertyID id, string strValue, string strUOM)
        {
            // The indexer overwrites an existing property with the same ID, which lets a test set
            // a property to an empty value.
            material.Properties[(long)id] = new MaterialProperty { Value = strValue, UOM = strUOM, PropertyStatus = PersistenceStatus.New };
        }

        /// <summary>
        /// Writes a source project with ethanol, toluene and water and opens its working copy
        /// in the destination folder as the dialog's Project button does.
        /// </summary>
        private static LocalProjectMaterialDataBank OpenSourceBank(ABPDProjectNamesLocations destination)
        {
            ABPDProjectNamesLocations source = NewProject("Solvents");
            MaterialManager manager = Project.GetProject(source).MaterialManager;
            // The source gets IDs 101, 102 and 11450: ethanol C2H6O, toluene C7H8 and water H2O,
            // with boiling and melting points in K.
            AddPure(manager, 101, "ETHANOL", 46.069, 351.44, 159.05, "64175", 6, 2, 1, 6, 8, 1);
            AddPure(manager, 102, "TOLUENE", 92.141, 383.78, 178.18, "108883", 6, 7, 1, 8);
            AddPure(manager, 11450, "WATER", 18.015, 373.15, 273.15, "7732185", 1, 2, 8, 1);
            // Writes the source store, so the material file exists for the copy below.
            manager.UpdateDBData();
            // The bank reads this copy in the destination folder, which is what the dialog's
            // Project button opens.
            File.Copy(source.FullPathMaterial, destination.Path + "Solvents.mwc");
            // The bank is given both the source locations and the locations of the working copy.
            return new LocalProjectMaterialDataBank(source, new ABPDProjectNamesLocations(destination.Path, "Solvents.mwc"));
        }

        [Fact]
        public void MaterialsOfAnotherProjectAreFilledInImportedAndReadBack()
        {
            ABPDProjectNamesLocations destination = NewProject("Plant");
            Project project = Project.GetProject(destination);
            ImportMaterialManager importManager = ImportMaterialManager.GetMaterialImportManager(project);
            LocalProjectMaterialDataBank bank = OpenSourceBank(destination);

            SortedDictionary<long, MaterialBase> sdLoaded;
            // Results are keyed and ordered by material ID, so the names come out in the order
            // 101, 102, 11450.
            importManager.LoadAllMaterials(bank, out sdLoaded);
            Assert.Equal(new[] { "ETHANOL", "TOLUENE", "WATER" }, new List<MaterialBase>(sdLoaded.Values).ConvertAll(m => m.Name));

            // Clones are filled in, so the loaded objects in sdLoaded are left unchanged.
            MaterialBase[] aImport = { (MaterialBase)sdLoaded[101].Clone(), (MaterialBase)sdLoaded[11450].Clone() };
            // Loads every property type's values from the bank into the clones and reports
            // success.
            Assert.True(bank.LoadAllProperties(MaterialManager.BPTypeMaterialProperties, aImport));
            // A category property that is there but empty is filled in like a missing one.
            SetProperty(aImport[1], PropertyID.CS1, string.Empty, null);
            // Fills in the derived properties and, from the regulatory store, the category
            // property of each material in the array.
            importManager.UpdateMaterialArray(RegulatoryDb, aImport);

            MaterialBase ethanol = aImport[0];
            Assert.Equal(ImportMaterialManager.Liquid1, ethanol.Properties[(long)PropertyID.MPA].Value);
            // The asserted values make BOD exactly half of THO (1.042 against 2.084) and TOC a
            // quarter of it (0.521).
            Assert.Equal(2.084, double.Parse(ethanol.Properties[(long)PropertyID.THO].Value), 3);
            Assert.Equal(1.042, double.Parse(ethanol.Properties[(long)PropertyID.BOD].Value), 3);
            Assert.Equal(0.521, double.Parse(ethanol.Properties[(long)PropertyID.TOC].Value), 3);
            // Ethanol had no category property at all and gets "VOC" from the lookup.
            Assert.Equal("VOC", ethanol.Properties[(long)PropertyID.CS1].Value);
            Assert.Equal("Inorganic", aImport[1].Properties[(long)PropertyID.CS1].Value);

            List<MaterialImport> lstImport = new List<MaterialImport> { new MaterialImport(aImport[0], bank), new MaterialImport(aImport[1], bank) };
            // No plain materials and no replacements: both clones are added through the import
            // list, with their bank as the source.
            project.MaterialManager.ImportMaterial(new List<MaterialBase>(), lstImport, new List<MaterialReplace>());

            // The destination is reopened so the imported values are read from its store.
            Project.CloseProject(destination);
            MaterialManager reread = Project.GetProject(destination).MaterialManager;
            Assert.Equal("ETHANOL", reread.Materials[101].Name);
            Assert.Equal("VOC", reread.Materials[101].Properties[(long)PropertyID.CS1].Value);
            // COD is checked against the value computed during fill-in, so the import stores it
            // unchanged.
            Assert.Equal(ethanol.Properties[(long)PropertyID.COD].Value, reread.Materials[101].Properties[(long)PropertyID.COD].Value);
            // Water keeps its source ID 11450, the ID that IsWaterNitrogenOxygen accepts.
            Assert.True(MaterialManager.IsWaterNitrogenOxygen(reread.Materials[11450].MaterialID));
        }

        [Fact]
        public void ProjectBankIsSearchedByNameAndMolecularWeight()
        {
            LocalProjectMaterialDataBank bank = OpenSourceBank(NewProject("Plant"));

            // The other criteria are given as "not set". "eth" matches the stored "ETHANOL", so
            // the name match ignores case, and it finds nothing in TOLUENE or WATER.
            Dictionary<long, MaterialBase> dicByName = bank.ExecuteSearch("eth", NoBound, NoBound, NoBound, NoBound, NotSpecified, NotSpecified);
            Assert.Equal(new[] { 101L }, dicByName.Keys);
            // In search results, property 901 carries the material's name.
            Assert.Equal("ETHANOL", dicByName[101].Properties[901L].Value);

            // A 40–100 window keeps ethanol (46.069) and toluene (92.141) and drops water
            // (18.015); the keys are put into a sorted set because the result dictionary promises
            // no order.
            Dictionary<long, MaterialBase> dicByWeight = bank.ExecuteSearch(NotSpecified, 40.0, 100.0, NoBound, NoBound, NotSpecified, NotSpecified);
            Assert.Equal(new[] { 101L, 102L }, new SortedSet<long>(dicByWeight.Keys));

            // The search dialog passes the CAS number as typed, with its dashes; the store keeps digits.
            Dictionary<long, MaterialBase> dicByBoiling = bank.ExecuteSearch(NotSpecified, NoBound, NoBound, 360.0, 400.0, "7732-18-5", NotSpecified);
            Assert.Equal(new[] { 11450L }, dicByBoiling.Keys);
        }

        [Fact]
        public void NameAlreadyInProjectIsReplacedInItsPlace()
        {
            ABPDProjectNamesLocations destination = NewProject("Plant");
            Project project = Project.GetProject(destination);
            // The local material's name clashes with the source's TOLUENE, and it has an ALI
            // property that the source material lacks.
            PureComponent local = AddPure(project.MaterialManager, 7, "Toluene", 92.0, 383.0, 178.0, "108883", 6, 7, 1, 8);
            SetProperty(local, PropertyID.ALI, "TOL", null);
            // Benzene takes ID 101, the same ID the source uses for ethanol.
            AddPure(project.MaterialManager, 101, "Benzene", 78.11, 353.2, 278.7, "71432", 6, 6, 1, 6);
            project.MaterialManager.UpdateDBData();
            LocalProjectMaterialDataBank bank = OpenSourceBank(destination);
            SortedDictionary<long, MaterialBase> sdLoaded = bank.LoadAllMaterials();

            // The local material is marked deleted before it is handed over for replacement.
            local.MaterialStatus = PersistenceStatus.Deleted;
            // Pairs the local toluene with a clone of the source's toluene from the bank.
            List<MaterialReplace> lstReplace = new List<MaterialReplace> { new MaterialReplace(local, (MaterialBase)sdLoaded[102].Clone(), bank) };
            List<MaterialImport> lstImport = new List<MaterialImport> { new MaterialImport((MaterialBase)sdLoaded[101].Clone(), bank) };
            project.MaterialManager.ImportMaterial(new List<MaterialBase>(), lstImport, lstReplace);

            Project.CloseProject(destination);
            MaterialManager reread = Project.GetProject(destination).MaterialManager;
            // The replacement keeps the local ID 7 but takes the source's name and molecular
            // weight.
            Assert.Equal("TOLUENE", reread.Materials[7].Name);
            Assert.Equal(92.141, double.Parse(reread.Materials[7].Properties[(long)PropertyID.MW].Value), 3);
            // Properties found only on the local material, such as ALI, do not survive the
            // replacement.
            Assert.False(reread.Materials[7].Properties.ContainsKey((long)PropertyID.ALI));
            Assert.Equal("Benzene", reread.Materials[101].Name);
            MaterialBase ethanol = Assert.Single(reread.Materials.Values, m => m.Name == "ETHANOL");
            // ID 101 is taken by benzene, so the imported ethanol is stored exactly once and under
            // another ID.
            Assert.NotEqual(101L, ethanol.MaterialID);
        }

        [Fact]
        public void RenamingAMemberOfAnImportedMixtureLeavesTheOtherProjectsMaterial()
        {
            LocalProjectMaterialDataBank bank = OpenSourceBank(NewProject("Plant"));
            PureComponent ethanol = (PureComponent)bank.LoadAllMaterials()[101];
            Mixture source = new Mixture { MaterialID = 200, Name = "Wet ethanol" };
            // The mixture's member is the bank's own ethanol object.
            source.Composition.Add(new Component { Material = ethanol, Amount = "95", UOM = "kg", Phase = "Liquid" });

            // SelectMaterialDlg imports a copy and renames the copy's member whose name clashes.
            Mixture copy = (Mixture)DeepCopyTool.GetCopyToolSingleton().GetObject(source);
            copy.Composition[0].Material.Name = "ETHANOL 2";
            // The deep copy duplicates the member material too, so renaming it in the copy leaves
            // the bank's ethanol named "ETHANOL".
            Assert.Equal("ETHANOL", ethanol.Name);
        }

        [Fact]
        public void RegulatoryCategoriesFollowCasOrStructureListsPhaseAndElements()
        {
            List<string> lstCategories = new List<string>();
            // The elements are given as ten atomic-number slots, padded with -1; this CAS number
            // is typed with dashes.
            MaterialManager.GRetrieveRegulatoryValues(lstCategories, "75-09-2", ImportMaterialManager.Liquid1, new[] { 6, 1, 17, -1, -1, -1, -1, -1, -1, -1 }, RegulatoryDb);
            Assert.Equal(new[] { "HAP", "Halogenated Organic" }, lstCategories);

            // The import passes the structure (SMILES) where the pure-component dialog passes the CAS number.
            lstCategories.Clear();
            MaterialManager.GRetrieveRegulatoryValues(lstCategories, "ClCCl", ImportMaterialManager.Liquid1, new[] { 6, 1, 17, -1, -1, -1, -1, -1, -1, -1 }, RegulatoryDb);
            // The structure gives the same categories, in the same order, as the CAS number above.
            Assert.Equal(new[] { "HAP", "Halogenated Organic" }, lstCategories);

            lstCategories.Clear();
            MaterialManager.GRetrieveRegulatoryValues(lstCategories, "7647-14-5", ImportMaterialManager.Solid, new[] { 11, 17, -1, -1, -1, -1, -1, -1, -1, -1 }, RegulatoryDb);
            // A solid sodium chloride gets "Particulate" as well as "Inorganic", so the phase
            // passed in affects the categories.
            Assert.Equal(new[] { "Inorganic", "Particulate" }, lstCategories);
        }
    }
}
