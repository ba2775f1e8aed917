/*
 * Tests equipment import the way the select-equipment dialog does it. NewProjectWithPlant makes a
 * project with one submitted facility, and Catalog gets the catalog bank from the project's import
 * manager. Import finds a unit in a bank by name, loads it with its properties, deep-copies and
 * renames it, then imports the copy or replaces a unit of the same name. SubmitAndReopen submits
 * facilities, custom classes and every facility's units, then closes the project and returns the
 * manager of the reopened one. Because of that reopen, callers look their plants up again in the
 * returned manager.
 */
using System.Collections.Generic;
using System.IO;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Types;
using Xunit;

namespace BelneLia.BatchPlus.ResourceDialogs.Tests
{
    /// <summary>
    /// The import of equipment as the select-equipment dialog does it, through the import manager
    /// and the databank of another project: the catalog, another project's facility, units
    /// imported into a facility and submitted, and a name the facility already holds.
    /// </summary>
    public class EquipmentImportTests
    {
        /// <summary>
        /// Makes a new project with one facility, added and submitted as the dialog's Add Facility
        /// and OK do, and gives its plant.
        /// </summary>
        private static Plant NewProjectWithPlant(string strProject, string strPlant, out ABPDProjectNamesLocations locations)
        {
            // Each call gets its own temp folder, so a test that needs two projects keeps their
            // stores apart.
            string strFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strFolder);
            locations = new ABPDProjectNamesLocations(strFolder, strProject);
            EquipmentManager manager = Project.GetProject(locations).EquipmentManager;
            ProjectPlant projectPlant = new ProjectPlant();
            // The new id is one above the highest in use; in a fresh project the facility gets id
            // 1, as a later test expects of the other project's bank.
            projectPlant.PlantID = manager.GetMaxProjectPlantID() + 1;
            projectPlant.PlantName = strPlant;
            manager.AddProjectPlant(projectPlant);
            // The Plant is built from the ProjectPlant and added to Plants under the same id
            // before the facility is submitted.
            Plant plant = Plant.GetPlant(manager, projectPlant);
            manager.Plants.Add(projectPlant.PlantID, plant);
            manager.SubmitProjectPlant();
            return plant;
        }

        /// <summary>
        /// Gets the catalog's bank of the import manager of a project.
        /// </summary>
        private static EquipmentDataBank Catalog(ABPDProjectNamesLocations locations)
        {
            ImportEquipmentManager importManager = ImportEquipmentManager.GetImportEquipmentManagerSingleton(locations);
            // The import manager keeps its banks keyed by file name, and the catalog is reached
            // under its file name.
            return importManager.DataBanks["CatalogEquip.mdb"];
        }

        /// <summary>
        /// Takes a copy of a unit of a bank with its properties and imports it as the dialog does.
        /// </summary>
        private static Equipment Import(Plant plant, EquipmentDataBank bank, string strSourceName, string strNewName)
        {
            // lID stays 0 when no unit has the name; when several do, the last one found wins.
            long lID = 0;
            foreach (Equipment unit in bank.LoadAllEquipments().Values)
            {
                if (unit.EquipmentName == strSourceName)
                {
                    lID = unit.EquipmentID;
                }
            }
            // Asked with the class property set and one id, the bank gives an array whose first
            // unit carries its properties.
            Equipment source = bank.LoadAllProperties(plant.EquipmentManager.TypeEquipmentProperties, lID)[0];
            // Importing a deep copy keeps the rename and the import off the bank's own unit, which
            // a later test checks.
            Equipment copy = (Equipment)DeepCopyTool.GetCopyToolSingleton().GetObject(source);
            copy.EquipmentName = strNewName;
            Equipment old = plant.FindEquipment(strNewName);
            // A name the plant already holds is replaced rather than added; the replacing unit
            // then takes over the held unit's id.
            if (old == null)
            {
                plant.ImportEquipment(copy, bank);
            }
            else
            {
                plant.ReplaceEquipment(copy, bank, old);
            }
            return copy;
        }

        /// <summary>
        /// Submits the project as the dialog's OK does and opens it again.
        /// </summary>
        private static EquipmentManager SubmitAndReopen(ABPDProjectNamesLocations locations)
        {
            EquipmentManager manager = Project.GetProject(locations).EquipmentManager;
            manager.SubmitProjectPlant();
            manager.SubmitCustomTypeEquipment();
            foreach (Plant plant in manager.Plants.Values)
            {
                plant.SubmitEquipment();
            }
            // After the reopen, Plant objects taken before it belong to the closed project, so
            // callers fetch plants from the returned manager.
            Project.CloseProject(locations);
            return Project.GetProject(locations).EquipmentManager;
        }

        [Fact]
        public void CatalogIsCopiedBesideTheProjectAndItsUnitsLoadByClass()
        {
            ABPDProjectNamesLocations locations;
            // Only the locations are needed here; the returned plant is not used.
            NewProjectWithPlant("Pilot", "Pilot Plant", out locations);
            EquipmentDataBank catalog = Catalog(locations);
            Assert.True(File.Exists(Path.Combine(locations.Path, "CatalogEquip.mdb")));
            // Getting the catalog is expected to copy CatalogEquip.mdb beside the project, and the
            // catalog reports NeedRename, unlike a project's bank.
            Assert.True(catalog.NeedRename());

            // A SortedDictionary keeps class names in ordinal order for the key check, while each
            // list keeps the order the bank loads its units in.
            SortedDictionary<string, List<string>> byClass = new SortedDictionary<string, List<string>>();
            foreach (Equipment unit in catalog.LoadAllEquipments().Values)
            {
                string strClass = unit.EquipmentClass.EquipmentClassName;
                if (!byClass.ContainsKey(strClass))
                {
                    byClass.Add(strClass, new List<string>());
                }
                // Each entry reads "name (extra information)", e.g. "Storage Tank 10 m3 (10 m3)".
                byClass[strClass].Add(unit.EquipmentName + " (" + unit.ExtraInformation + ")");
            }
            Assert.Equal(new[] { "Centrifuge", "Dryer", "Pump", "Reactor", "Tank" }, byClass.Keys);
            Assert.Equal(new[] { "Glass-Lined Reactor 2000 l (2000 l)", "Stainless Reactor 6300 l (6300 l)" }, byClass["Reactor"]);
            Assert.Equal(new[] { "Storage Tank 10 m3 (10 m3)" }, byClass["Tank"]);
        }

        [Fact]
        public void AnotherProjectsFacilityIsLoadedFromItsStore()
        {
            ABPDProjectNamesLocations locOther;
            Plant other = NewProjectWithPlant("Other Site", "Line 2", out locOther);
            // The other project gets one reactor named R-201 and is submitted, so its store has a
            // unit to offer.
            Import(other, Catalog(locOther), "Glass-Lined Reactor 2000 l", "R-201");
            SubmitAndReopen(locOther);

            ABPDProjectNamesLocations locations;
            Plant plant = NewProjectWithPlant("Pilot", "Pilot Plant", out locations);
            ImportEquipmentManager importManager = ImportEquipmentManager.GetImportEquipmentManagerSingleton(locations);
            SortedDictionary<string, EquipmentDataBank> sdBanks;
            // AddProject takes the other project's equipment file, hands back its banks, and is
            // expected to copy "Other Site.ewc" into this project's folder.
            Assert.True(importManager.AddProject(locOther.FullPathEquipment, out sdBanks));
            Assert.True(File.Exists(Path.Combine(locations.Path, "Other Site.ewc")));

            // The other project has one facility, so exactly one bank comes back, of the
            // local-project kind.
            LocalProjectEquipmentDataBank bank = Assert.IsType<LocalProjectEquipmentDataBank>(Assert.Single(sdBanks.Values));
            Assert.Equal("Project Other Site.bpj : Line 2 <" + locOther.FullPathEquipment + ">", bank.Name);
            // The upper-cased path with plant id 1 still matches, so the test expects the path
            // comparison to ignore case.
            Assert.True(bank.IsEquivalent(locOther.FullPathEquipment.ToUpperInvariant(), 1));
            Assert.False(bank.NeedRename());
            Equipment unit = Assert.Single(bank.LoadAllEquipments().Values);
            Assert.Equal("R-201", unit.EquipmentName);
            Assert.Equal(1L, bank.PlantID);

            // Asked for the unit's id, the bank gives exactly one unit with its property 65
            // filled; asked with no id, it gives null.
            Equipment[] full = bank.LoadAllProperties(plant.EquipmentManager.TypeEquipmentProperties, unit.EquipmentID, 12345);
            Assert.Equal("Glass-Lined Steel", Assert.Single(full).Properties[65].Value);
            Assert.Null(bank.LoadAllProperties(plant.EquipmentManager.TypeEquipmentProperties));
        }

        [Fact]
        public void ImportedRelatedUnitIsThePlantsCopyAndTheBanksUnitStaysAsItWas()
        {
            ABPDProjectNamesLocations locOther;
            Plant other = NewProjectWithPlant("Other Site", "Line 2", out locOther);
            Equipment reactor = Import(other, Catalog(locOther), "Glass-Lined Reactor 2000 l", "R-201");
            // The tank is linked to the reactor before the submit, so the stored reactor keeps the
            // relation.
            reactor.AssociatedEquipment.Add(Import(other, Catalog(locOther), "Storage Tank 10 m3", "T-201"));
            SubmitAndReopen(locOther);
            ABPDProjectNamesLocations locations;
            Plant plant = NewProjectWithPlant("Pilot", "Pilot Plant", out locations);
            SortedDictionary<string, EquipmentDataBank> sdBanks;
            ImportEquipmentManager.GetImportEquipmentManagerSingleton(locations).AddProject(locOther.FullPathEquipment, out sdBanks);
            LocalProjectEquipmentDataBank bank = (LocalProjectEquipmentDataBank)Assert.Single(sdBanks.Values);

            // As SelectEquipmentDlg: the reactor's copy is imported, then its related unit, which the plant lacks.
            Equipment copy = Import(plant, bank, "R-201", "R-201");
            // The related unit is taken from the copy's own list, so the plant's reactor and the
            // plant's tank are the same object.
            plant.ImportEquipment(copy.AssociatedEquipment[0], bank);
            Equipment tank = plant.FindEquipment("T-201");
            Assert.Same(tank, plant.FindEquipment("R-201").AssociatedEquipment[0]);
            // The bank's tank is a different object and stays PersistenceFree, so importing marks
            // only the plant's copy.
            Assert.NotSame(bank.Plant.FindEquipment("T-201"), tank);
            Assert.Equal(PersistenceStatus.PersistenceFree, bank.Plant.FindEquipment("T-201").Status);
        }

        [Fact]
        public void ImportedUnitsAreSubmittedAndReadBackAndCancelDropsThem()
        {
            ABPDProjectNamesLocations locations;
            Plant plant = NewProjectWithPlant("Pilot", "Pilot Plant", out locations);
            EquipmentDataBank catalog = Catalog(locations);
            // Catalog units are imported under new names, which the read-back list is checked
            // against.
            Import(plant, catalog, "Centrifugal Pump 20 m3/hr", "P-101");
            Import(plant, catalog, "Vacuum Dryer 4 m3", "D-101");

            EquipmentManager manager = SubmitAndReopen(locations);
            Plant read = manager.Plants[plant.ProjectPlant.PlantID];
            // The names are sorted because the plant's list order is not part of the check.
            List<string> lstNames = read.GetAllEquipmentList().ConvertAll(e => e.EquipmentName);
            lstNames.Sort();
            Assert.Equal(new[] { "D-101", "P-101" }, lstNames);
            Equipment pump = read.FindEquipment("P-101");
            Assert.Equal("Pump", pump.EquipmentClass.EquipmentClassName);
            Assert.Equal("Centrifugal", pump.Properties[239].Value);
            Assert.Equal("kW", pump.Properties[240].UOM);

            // Cancel: a new facility and a unit imported into an old one are dropped.
            ProjectPlant added = new ProjectPlant();
            added.PlantID = manager.GetMaxProjectPlantID() + 1;
            added.PlantName = "Pilot Plant 2";
            manager.AddProjectPlant(added);
            manager.Plants.Add(added.PlantID, Plant.GetPlant(manager, added));
            Import(read, catalog, "Storage Tank 10 m3", "T-101");
            // RemoveAllEquipment clears both the submitted units and the unsubmitted T-101, and
            // the plant is empty before the revert.
            read.RemoveAllEquipment();
            Assert.Empty(read.GetAllEquipmentList());
            // Reverting in the same order as SubmitAndReopen submits leaves one facility and its
            // two submitted units, while T-101 was never submitted and stays gone.
            manager.RevertProjectPlant();
            manager.RevertCustomTypeEquipment();
            foreach (Plant each in manager.Plants.Values)
            {
                each.RevertChange();
            }
            Assert.Single(manager.Plants);
            Assert.Equal(2, read.GetAllEquipmentList().Count);
            Assert.Null(read.FindEquipment("T-101"));
        }

        [Fact]
        public void UnitWhoseNameThePlantHoldsIsMetOnImport()
        {
            ABPDProjectNamesLocations locations;
            Plant plant = NewProjectWithPlant("Pilot", "Pilot Plant", out locations);
            EquipmentDataBank catalog = Catalog(locations);
            Equipment first = Import(plant, catalog, "Glass-Lined Reactor 2000 l", "R-101");
            EquipmentManager manager = SubmitAndReopen(locations);
            plant = manager.Plants[plant.ProjectPlant.PlantID];

            EquipmentDataBank foundBank;
            // The lookup ignores case, and a unit that was loaded from the project rather than
            // imported has no bank.
            Equipment held = plant.FindEquipment("r-101", out foundBank);
            Assert.Equal(first.EquipmentID, held.EquipmentID);
            Assert.Null(foundBank);
            Assert.True(plant.IsNameDuplicated("R-101"));
            Assert.False(plant.IsNameDuplicated("R-102"));

            // Import finds R-101 already held and replaces it, so the new reactor keeps the held
            // id and now reports the catalog as its bank.
            Equipment replacing = Import(plant, catalog, "Stainless Reactor 6300 l", "R-101");
            Assert.Equal(held.EquipmentID, replacing.EquipmentID);
            Assert.Same(replacing, plant.FindEquipment("R-101", out foundBank));
            Assert.Same(catalog, foundBank);

            plant = SubmitAndReopen(locations).Plants[plant.ProjectPlant.PlantID];
            // After saving, the facility still holds one unit under the old id, now with the
            // replacing reactor's "6300 l" extra information.
            Equipment read = Assert.Single(plant.GetAllEquipmentList());
            Assert.Equal(held.EquipmentID, read.EquipmentID);
            Assert.Equal("6300 l", read.ExtraInformation);
        }
    }
}
