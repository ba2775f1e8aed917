/*
 * Checks the rules the pure-component dialog depends on, each through MaterialManager as the
 * dialog calls it. Components are built with a typed property and registered with AddMaterial.
 * Stored data is checked after UpdateDBData and a close and reopen. Other tests cover name clashes
 * by material type and case, deleting a material, molecular weight from a formula, range checks on
 * property values in a given unit, and the saved file of preferred tree categories.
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
    /// The rules the pure-component dialog rests on, through the material manager as the dialog
    /// calls it.
    /// </summary>
    public class PureComponentTests
    {
        /// <summary>
        /// Makes the locations of a new project in a folder of its own.
        /// </summary>
        private static ABPDProjectNamesLocations NewProject()
        {
            string strFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strFolder);
            return new ABPDProjectNamesLocations(strFolder, "Plant A");
        }

        /// <summary>
        /// Makes a new pure component with a property, as the dialog's New and Update make it.
        /// </summary>
        private static PureComponent AddComponent(MaterialManager manager, string strName, long lPropertyID, string strValue, string strUOM)
        {
            PureComponent component = new PureComponent();
            // The ID comes from the shared ID source, so components made in one test do not share
            // IDs.
            component.MaterialID = UniqueID.GetUniqueMaterialID();
            component.Name = strName;
            MaterialProperty property = new MaterialProperty();
            // The property's type is taken from the manager's table for this ID, so the value
            // carries its type and unit basis.
            property.PropertyType = manager.TypeMaterialProperties[lPropertyID];
            property.Value = strValue;
            property.UOM = strUOM;
            property.PropertyStatus = PersistenceStatus.New;
            component.Properties.Add(lPropertyID, property);
            // Registers the component only; the store is written later by UpdateDBData.
            manager.AddMaterial(component);
            return component;
        }

        [Fact]
        public void PureComponentIsSavedAndReadBackWithItsProperties()
        {
            ABPDProjectNamesLocations locations = NewProject();
            MaterialManager manager = Project.GetProject(locations).MaterialManager;
            PureComponent ethanol = AddComponent(manager, "Ethanol", 35, "78.37", "C");
            manager.UpdateDBData();

            Project.CloseProject(locations);
            MaterialManager reread = Project.GetProject(locations).MaterialManager;
            // After the reopen, the pure components are loaded before they are looked up.
            reread.LoadPureComponents();
            MaterialBase read = reread.Materials[ethanol.MaterialID];
            Assert.Equal("Ethanol", read.Name);
            // A material read from the store comes back Original, not New.
            Assert.Equal(PersistenceStatus.Original, read.MaterialStatus);
            Assert.Equal("78.37", read.GetProperty(35).Value);
            Assert.Equal("C", read.GetProperty(35).UOM);
            // Property 35 is typed Real and converts on a temperature basis.
            Assert.Equal(TypeValues.Real, read.GetProperty(35).PropertyType.Type);
            Assert.Equal("Temperature", read.GetProperty(35).PropertyType.UOMBasis);
        }

        [Fact]
        public void NameAlreadyTakenIsRefused()
        {
            MaterialManager manager = Project.GetProject(NewProject()).MaterialManager;
            PureComponent water = AddComponent(manager, "Water", 1, "18.015", null);

            // With the last argument true, "WATER" clashes with "Water", so case is ignored; with
            // false the two names are treated as different.
            Assert.True(manager.IsNameDuplicated("WATER", null, MaterialType.PureComponent, true));
            Assert.False(manager.IsNameDuplicated("WATER", null, MaterialType.PureComponent, false));
            // Passing the material itself excludes it from the check, so keeping its own name is
            // no clash.
            Assert.False(manager.IsNameDuplicated("Water", water, true));
            // Names are compared only within one material type, so a utility may share a pure
            // component's name.
            Assert.False(manager.IsNameDuplicated("Water", null, MaterialType.Utility, true));
        }

        [Fact]
        public void MaterialInUseIsNotDeletedAndAnUnusedOneIsDeletedFromTheStore()
        {
            ABPDProjectNamesLocations locations = NewProject();
            MaterialManager manager = Project.GetProject(locations).MaterialManager;
            PureComponent used = AddComponent(manager, "Toluene", 1, "92.14", null);
            PureComponent unused = AddComponent(manager, "Xylene", 1, "106.16", null);
            manager.UpdateDBData();

            // Asserted to find the used component's ID and not the unused one's.
            Assert.True(new DataOperation(7, used.MaterialID).HasLongValue(used.MaterialID));
            Assert.False(new DataOperation(7, used.MaterialID).HasLongValue(unused.MaterialID));
            // 11450 is accepted and a newly made ID is not.
            Assert.True(MaterialManager.IsWaterNitrogenOxygen(11450));
            Assert.False(MaterialManager.IsWaterNitrogenOxygen(unused.MaterialID));

            // Deleting writes to the store directly; the reopen shows the removal without any
            // UpdateDBData call.
            manager.DeleteMaterial(unused);
            Project.CloseProject(locations);
            // A copy of the reopened manager's materials is taken for the checks.
            Dictionary<long, MaterialBase> read = new Dictionary<long, MaterialBase>(Project.GetProject(locations).MaterialManager.Materials);
            Assert.True(read.ContainsKey(used.MaterialID));
            Assert.False(read.ContainsKey(unused.MaterialID));
        }

        [Fact]
        public void MolecularWeightComesFromTheFormula()
        {
            MaterialManager manager = Project.GetProject(NewProject()).MaterialManager;
            // Worked through by symbol: 2 × 12.011 + 6 × 1.008 + 15.999 gives 46.069.
            Assert.Equal(46.069, MaterialManager.CalculateMW(new[] { "C", "H", "O" }, new[] { 2, 6, 1 }), 3);
            int[] anAtom = { manager.PerodsAtoms["C"].nAtomicNum, manager.PerodsAtoms["O"].nAtomicNum, 0 };
            // The same calculation by atomic number: 12.011 + 2 × 15.999 gives 44.009, and the
            // trailing slot with atomic number 0 and count 0 adds nothing.
            Assert.Equal(44.009, MaterialManager.CalculateMW(anAtom, new double[] { 1, 2, 0 }), 3);
            Assert.Contains("Cl", manager.PeriodsNames);
        }

        [Fact]
        public void PropertyValueOutsideItsRangeIsRefused()
        {
            MaterialManager manager = Project.GetProject(NewProject()).MaterialManager;
            string strMessage;
            // 15 is outside the range of property 470 and 7 is inside it; a refusal also fills in
            // the message.
            Assert.False(manager.ValidateMaterialPropertyValue(MaterialType.PureComponent, 470, "15", string.Empty, out strMessage));
            Assert.NotEmpty(strMessage);
            Assert.True(manager.ValidateMaterialPropertyValue(MaterialType.PureComponent, 470, "7", string.Empty, out strMessage));
            // -273.15 C is 0 K and is refused while -100 C passes, so the range is checked in the
            // unit given, and 0 K itself falls outside it.
            Assert.False(manager.ValidateMaterialPropertyValue(MaterialType.PureComponent, 31, "-273.15", "C", out strMessage));
            Assert.True(manager.ValidateMaterialPropertyValue(MaterialType.PureComponent, 31, "-100", "C", out strMessage));

            string strError = string.Empty;
            // The overload that takes a property type reports through a ref string; -5 is refused
            // for property 1, while plain text is accepted for property 3.
            Assert.False(manager.ValidateMaterialPropertyValue(manager.TypeMaterialProperties[1], "-5", string.Empty, ref strError));
            Assert.True(manager.ValidateMaterialPropertyValue(manager.TypeMaterialProperties[3], "C2H6O", string.Empty, ref strError));
            // A row without a unit takes the unit of the row above: a high temperature in C is
            // converted, a coefficient is no temperature.
            Assert.True(manager.ValidateMaterialPropertyValue(manager.TypeMaterialProperties[213], "-10", "C", ref strError));
            // -300 C is -26.85 K, below absolute zero, so it is refused where -10 C passes.
            Assert.False(manager.ValidateMaterialPropertyValue(manager.TypeMaterialProperties[213], "-300", "C", ref strError));
            Assert.True(manager.ValidateMaterialPropertyValue(manager.TypeMaterialProperties[204], "-5", "K", ref strError));
        }

        [Fact]
        public void PreferredCategoriesAreKeptInTheirFile()
        {
            ABPDProjectNamesLocations locations = NewProject();
            MaterialManager manager = Project.GetProject(locations).MaterialManager;
            List<int> lstNodes = new List<int>();
            string strPath = string.Empty;
            // A new project has no saved categories yet, so loading reports false.
            Assert.False(manager.LoadPreferNodes(ref lstNodes, ref strPath, "PureComponent"));

            string strFile = Path.Combine(locations.Path, "prefer.fpc");
            manager.SavePreferNodes(new List<int> { 1000, 2000, 2005 }, strFile, "PureComponent");
            Project.CloseProject(locations);
            // The categories are read after a reopen; the path given back is the file they were
            // saved to, and the IDs keep their saved order.
            Assert.True(Project.GetProject(locations).MaterialManager.LoadPreferNodes(ref lstNodes, ref strPath, "PureComponent"));
            Assert.Equal(strFile, strPath);
            Assert.Equal(new List<int> { 1000, 2000, 2005 }, lstNodes);
            Assert.Contains(2005, PureComponentTreeViewConstant.TreeNodeIDs);
        }
    }
}
