/*
 * Covers the cell and utility workflow of the material model: each test opens a fresh project
 * holding water, builds materials the way the dialogs do, stores them with UpdateDBData and, where
 * it matters, closes and reopens the project so the assertions read stored data rather than
 * objects in memory. Creation and deletion follow a fixed order: mark the material's status, call
 * UpdateDBData, then send the manager's change notice. Further tests check name clashes and
 * property-value validation without reopening.
 */
using System.IO;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Types;
using Xunit;

namespace BelneLia.BatchPlus.ResourceDialogs.Tests
{
    using Utility = BelneLia.BatchPlus.Types.Utility;

    /// <summary>
    /// Predefined cells and utilities, through the material model and DialogHelper as
    /// PredefinedCellDlg and UtilityDlg call them on New, Apply and Delete.
    /// </summary>
    public class CellUtilityTests
    {
        /// <summary>
        /// Opens a new project in a folder of its own, holding water.
        /// </summary>
        private static ABPDProjectNamesLocations NewProject(out PureComponent water)
        {
            // A random folder under the temp path gives each test a project of its own, so no test
            // sees another's materials.
            string strFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strFolder);
            ABPDProjectNamesLocations locations = new ABPDProjectNamesLocations(strFolder, "Culture");
            MaterialManager manager = Project.GetProject(locations).MaterialManager;
            water = new PureComponent { MaterialID = UniqueID.GetUniqueMaterialID(), Name = "Water" };
            manager.AddMaterial(water);
            // Water is stored here, before any test adds a cell or utility that refers to it.
            manager.UpdateDBData();
            return locations;
        }

        /// <summary>
        /// Makes a new material as the dialogs' CreateCell and CreateUtility do.
        /// </summary>
        private static T NewMaterial<T>(MaterialManager manager, string strName) where T : MaterialBase, new()
        {
            long lID;
            // Failing here stops the test before a material is built with an unset ID.
            Assert.True(DialogHelper.GetUniqueMaterialID(manager, out lID));
            // NEW is the status of a material that has not been stored yet.
            return new T { MaterialID = lID, Name = strName, MaterialStatus = PersistenceStatus.NEW };
        }

        /// <summary>
        /// Sets a property value of a material as the dialogs' text boxes do on Apply.
        /// </summary>
        private static void SetValue(MaterialBase material, long lPropertyID, string strValue)
        {
            // This replaces the whole property object and gives it no unit, so any unit set
            // earlier for that ID is lost.
            material.Properties[lPropertyID] = new MaterialProperty { Value = strValue, PropertyStatus = PersistenceStatus.NEW };
        }

        [Fact]
        public void CellIsSavedAndReadBackWithItsValuesAndComposition()
        {
            PureComponent water;
            ABPDProjectNamesLocations locations = NewProject(out water);
            MaterialManager manager = Project.GetProject(locations).MaterialManager;
            Cell cell = NewMaterial<Cell>(manager, "E. coli");
            manager.Materials.Add(cell.MaterialID, cell);
            SetValue(cell, 467, "1e-15");
            // The unit is set after SetValue for ID 467, because calling SetValue later would
            // replace the property and drop the unit.
            DialogHelper.UpdatePropertyUOM("kg", 467, cell, manager);
            SetValue(cell, 906, "310");
            SetValue(cell, 907, "K");
            SetValue(cell, 908, "Bacterium");
            cell.Composition.Add(new Component { Material = water, Amount = "70", UOM = "%", Phase = "Liquid" });
            // Storing comes before the change notice, the same order the dialogs use on Apply.
            manager.UpdateDBData();
            manager.CellModifiedInProject(cell.MaterialID);

            // Closing and reopening makes the checks below read what was stored.
            Project.CloseProject(locations);
            manager = Project.GetProject(locations).MaterialManager;
            Cell read = Assert.IsType<Cell>(Assert.Single(manager.GetMaterialList(MaterialType.TYPE_CELL)));
            // Properties are checked only after LoadAllProperties has filled them for the material
            // read back.
            manager.LoadAllProperties(read);
            Assert.Equal("E. coli", read.Name);
            Assert.Equal("1e-15", read.Properties[467].Value);
            Assert.Equal("kg", read.Properties[467].UOM);
            Assert.Equal("310", read.Properties[906].Value);
            Assert.Equal("K", read.Properties[907].Value);
            Assert.Equal("Bacterium", read.Properties[908].Value);
            Component component = Assert.Single(read.Composition);
            Assert.Equal(water.MaterialID, component.Material.MaterialID);
            Assert.Equal("70", component.Amount);
        }

        [Fact]
        public void UtilityIsSavedAndReadBackWithItsComponentAndValues()
        {
            PureComponent water;
            ABPDProjectNamesLocations locations = NewProject(out water);
            MaterialManager manager = Project.GetProject(locations).MaterialManager;
            Utility steam = NewMaterial<Utility>(manager, "Steam 6 bar");
            manager.Materials.Add(steam.MaterialID, steam);
            // The utility refers to its component by the component's material ID, written as text.
            SetValue(steam, MaterialManager.UtilityComponentPropertyID, water.MaterialID.ToString());
            SetValue(steam, 906, "432");
            SetValue(steam, 907, "K");
            SetValue(steam, 909, "0.03");
            SetValue(steam, 910, "$/kg");
            manager.UpdateDBData();
            manager.UtilityAdded(steam.MaterialID);
            // The notice resolves that ID to the very water object already held by the manager.
            Assert.Same(water, steam.Pseudocomponent);

            Project.CloseProject(locations);
            manager = Project.GetProject(locations).MaterialManager;
            Utility read = Assert.IsType<Utility>(Assert.Single(manager.GetMaterialList(MaterialTypeEnumerations.MaterialType.UTILITY)));
            manager.LoadAllProperties(read);
            Assert.Equal("Steam 6 bar", read.Name);
            // After reopening, the component is the reopened manager's own instance, compared by
            // identity.
            Assert.Same(manager.Materials[water.MaterialID], read.Pseudocomponent);
            Assert.Equal("432", read.Properties[906].Value);
            Assert.Equal("0.03", read.Properties[909].Value);
            Assert.Equal("$/kg", read.Properties[910].Value);

            // Deletion runs in the same order as creation: status DELETED, store, notice, then
            // reopen to confirm.
            read.MaterialStatus = PersistenceStatus.DELETED;
            manager.UpdateDBData();
            manager.UtilityDeleted(read.MaterialID);
            Project.CloseProject(locations);
            Assert.Empty(Project.GetProject(locations).MaterialManager.GetMaterialList(MaterialType.Utility));
        }

        [Fact]
        public void DuplicateNameIsRefusedForANewCellOrUtility()
        {
            PureComponent water;
            ABPDProjectNamesLocations locations = NewProject(out water);
            MaterialManager manager = Project.GetProject(locations).MaterialManager;
            Cell cell = NewMaterial<Cell>(manager, "CHO");
            manager.Materials.Add(cell.MaterialID, cell);
            Utility utility = NewMaterial<Utility>(manager, "Cooling water");
            manager.Materials.Add(utility.MaterialID, utility);
            manager.UpdateDBData();

            // Names are compared ignoring case, so "cho" clashes with "CHO".
            Assert.True(manager.IsNameDuplicated("cho", (long?)null, MaterialType.TYPE_CELL, true));
            // A new cell named like the pure component clashes too, so names are checked across
            // material types.
            Assert.True(manager.IsNameDuplicated("Water", (long?)null, MaterialType.TYPE_CELL, true));
            Assert.True(manager.IsNameDuplicated("Cooling Water", null, 4, true));
            // Passing the cell itself excludes it from the check, so it does not clash with its
            // own name.
            Assert.False(manager.IsNameDuplicated("CHO", cell, true));
            Assert.False(manager.IsNameDuplicated("Glycol", null, 4, true));
        }

        [Fact]
        public void TextPropertiesTakeAnyValueAndNumbersMustBeInRange()
        {
            PureComponent water;
            MaterialManager manager = Project.GetProject(NewProject(out water)).MaterialManager;
            string strMessage;
            // A text property passes with any value, including an empty one.
            Assert.True(manager.ValidateNoUOMProperty(MaterialType.TYPE_CELL, 913, "Chinese hamster ovary", out strMessage));
            Assert.True(manager.ValidateNoUOMProperty(4, 911, string.Empty, out strMessage));
            // A number out of range fails and leaves a message to show.
            Assert.False(manager.ValidateNoUOMProperty(MaterialType.TYPE_CELL, 467, "-1", out strMessage));
            Assert.NotEmpty(strMessage);
        }
    }
}
