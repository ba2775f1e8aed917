/*
 * Tests the dialog helpers that need only a project folder and no window. Each test builds a new
 * project in its own temp folder with NewProject, so no test sees another's files or defaults. The
 * tests cover the sorted unit lists and the preferred unit of each quantity, a fresh material id,
 * and the file names and copies an import uses.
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
    /// The shared helpers of the dialogs that touch no window: unit lists, preferred units,
    /// new ids and the files of an import.
    /// </summary>
    public class DialogHelperTests
    {
        /// <summary>
        /// Makes the locations of a new project in a folder of its own.
        /// </summary>
        private static ABPDProjectNamesLocations NewProject()
        {
            // A random folder name under the temp path gives each test an empty project folder of
            // its own.
            string strFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strFolder);
            return new ABPDProjectNamesLocations(strFolder, "Solvents");
        }

        [Fact]
        public void UnitListIsSortedAndPreferredUnitIsTheProjects()
        {
            ABPDProjectNamesLocations locations = NewProject();
            // The expected list is in ordinal order, e.g. "kg/hr" < "kg/min" < "kg/s" < "kmol/hr",
            // and an unknown quantity gives an empty list rather than null.
            List<string> lstUnits = DialogHelper.LoadUOMList(locations, 0, "Flow Rate");
            Assert.Equal(new[] { "gal/min", "kg/hr", "kg/min", "kg/s", "kmol/hr", "l/min", "lb/hr", "m3/hr" }, lstUnits);
            Assert.Empty(DialogHelper.LoadUOMList(locations, 0, "NoSuchQuantity"));

            Assert.Equal("kg/hr", DialogHelper.LoadPreferUOM("Flow Rate", locations.Path, locations.FileName));
            // The default is changed through the project's defaults manager before LoadPreferUOM
            // is called, so the preferred unit is read from the project's own defaults.
            DefaultValuesManager.GetDefaultValuesManager(locations).SetDefaultUOM(TypeUnitOfMeasure.Temperature, "F");
            // Here the file name carries ".bpj" while the call above passes it bare; the test
            // expects both forms to find the same project.
            Assert.Equal("F", DialogHelper.LoadPreferUOM("Temperature", locations.Path, locations.FileName + ".bpj"));
        }

        [Fact]
        public void EveryUnitTypeOfAnEquipmentPropertyHasUnitsAndAPreferredOne()
        {
            ABPDProjectNamesLocations locations = NewProject();
            DefaultValuesManager defaults = DefaultValuesManager.GetDefaultValuesManager(locations);
            // For each unit type in EquipmentClassDlgEtc.UOM, the key is passed as the failure
            // message so a failing type is named.
            foreach (KeyValuePair<string, string> unitType in EquipmentClassDlgEtc.UOM)
            {
                List<string> lstUnits = DialogHelper.LoadUOMList(locations, 0, unitType.Key);
                Assert.True(lstUnits.Count >= 2, unitType.Key);
                Assert.Contains(DialogHelper.LoadPreferUOM(unitType.Key, defaults), lstUnits);
            }
        }

        [Fact]
        public void NewMaterialIdIsFreeInTheProject()
        {
            MaterialManager manager = Project.GetProject(NewProject()).MaterialManager;
            long lID;
            Assert.True(DialogHelper.GetUniqueMaterialID(manager, out lID));
            // The new id must not already be a key of the project's materials.
            Assert.False(manager.Materials.ContainsKey(lID));
        }

        [Fact]
        public void ImportedFileGetsAFreeNameAndIsCopiedBesideTheProject()
        {
            ABPDProjectNamesLocations locations = NewProject();
            // With no file of that name yet, the base name comes back as it is, without the
            // extension.
            Assert.Equal("Plant", DialogHelper.GetImportFileName(locations.Path, "Plant", ".mwc"));
            File.WriteAllText(locations.Path + "Plant.mwc", "x");
            File.WriteAllText(locations.Path + "Plant(1).mwc", "x");
            // Plant.mwc and Plant(1).mwc are taken, so the first free name is Plant(2).
            Assert.Equal("Plant(2)", DialogHelper.GetImportFileName(locations.Path, "Plant", ".mwc"));

            string strSource = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.WriteAllText(strSource, "catalog");
            string strCopy;
            Assert.True(DialogHelper.CopyFile(strSource, locations.FullPathEquipment, out strCopy));
            // The copy lands in the folder of the equipment file under the source's own file name,
            // which the test expects to be the project's Path.
            Assert.Equal(Path.Combine(locations.Path, Path.GetFileName(strSource)), strCopy);
            Assert.Equal("catalog", File.ReadAllText(strCopy));
        }
    }
}
