/*
 * Checks the project object and its stores. A project opened at a location is shared and starts
 * empty, and materials and properties that are submitted are read back after a close and reopen.
 * Unit lists come from the dynamic list manager, preferred units are set and read through the
 * defaults manager, and unit conversion is called directly with worked temperature, pressure and
 * molar values. Each store test makes its locations in a new temporary folder.
 */
using System.Data;
using System.IO;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Operations.DynamicListManager;
using BelneLia.BatchPlus.Types;
using Xunit;

namespace BelneLia.BatchPlus.ResourceDialogs.Tests
{
    /// <summary>
    /// The project and its stores, its unit lists and preferred units, and unit conversion.
    /// </summary>
    public class ProjectStoreTests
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

        [Fact]
        public void ProjectWithoutFilesStartsEmptyAndReadsBackWhatIsSubmitted()
        {
            ABPDProjectNamesLocations locations = NewProject();
            Project project = Project.GetProject(locations);
            // Asking with "Plant A.bpj" gives back the same instance as "Plant A", so a project is
            // shared by its location whether or not the extension is given.
            Assert.Same(project, Project.GetProject(new ABPDProjectNamesLocations(locations.Path, "Plant A.bpj")));
            Assert.Empty(project.MaterialManager.Materials);

            PureComponent water = new PureComponent();
            water.MaterialID = UniqueID.GetUniqueMaterialID();
            water.Name = "Water";
            water.MaterialStatus = PersistenceStatus.New;
            water.Properties.Add(906, new MaterialProperty { Value = "25", UOM = "C", PropertyStatus = PersistenceStatus.New });
            project.MaterialManager.Materials.Add(water.MaterialID, water);
            project.MaterialManager.UpdateDBData();
            // The material file exists once the first submit has run.
            Assert.True(File.Exists(locations.FullPathMaterial));

            Project.CloseProject(locations);
            MaterialBase read = Project.GetProject(locations).MaterialManager.Materials[water.MaterialID];
            Assert.IsType<PureComponent>(read);
            Assert.Equal("Water", read.Name);
            Assert.Equal("C", read.GetProperty(906).UOM);

            // Marking the property Deleted and submitting removes it from the store; after the
            // reopen GetProperty returns null rather than throwing.
            read.Properties[906].PropertyStatus = PersistenceStatus.Deleted;
            Project.GetProject(locations).MaterialManager.UpdateDBData();
            Project.CloseProject(locations);
            Assert.Null(Project.GetProject(locations).MaterialManager.Materials[water.MaterialID].GetProperty(906));
        }

        [Fact]
        public void UnitListComesWithTheProjectsPreferredUnit()
        {
            ABPDProjectNamesLocations locations = NewProject();
            DataSet dsList = DynamicListManager.GetDynamicListManagerSingleton(locations, 0).GetInternalList("InternalID:TemperatureListData");
            DataTable table = dsList.Tables["InternalID:TemperatureListData"];
            // Column 2 of each row holds the unit symbol, in the order K, C, F, R.
            Assert.Equal(new[] { "K", "C", "F", "R" }, new[] { table.Rows[0][2], table.Rows[1][2], table.Rows[2][2], table.Rows[3][2] });
            // An unknown list ID gives null, not an empty data set.
            Assert.Null(DynamicListManager.GetDynamicListManagerSingleton(locations, 0).GetInternalList("InternalID:NoSuchListData"));

            DefaultValuesManager defaults = DefaultValuesManager.GetDefaultValuesManager(locations);
            // A new project's preferred temperature unit is C.
            Assert.Equal("C", defaults.GetDefaultUOM(TypeUnitOfMeasure.Temperature));
            defaults.SetDefaultUOM(TypeUnitOfMeasure.FlowRate, "lb/hr");
            Project.CloseProject(locations);
            // The flag is set after the close, so the "lb/hr" read next comes from the project's
            // store and not from what this object held.
            defaults.NeedUpdateProjectDBSet = true;
            Assert.Equal("lb/hr", defaults.GetDefaultUOM(TypeUnitOfMeasure.FlowRate));
        }

        [Fact]
        public void UnitsConvertThroughTheInternalUnit()
        {
            // Worked through: 100 C plus 273.15 gives 373.15 K, and 100 × 1.8 + 32 gives 212 F.
            Assert.Equal(373.15, ABPDConversion.ConvertUOM("C", 100.0, "K").Value, 6);
            Assert.Equal(212.0, ABPDConversion.ConvertUOM("C", 100.0, "F").Value, 6);
            Assert.Equal(14.6959488, ABPDConversion.ConvertUOM("atm", 1.0, "psia").Value, 5);
            // Units of different kinds give null instead of throwing.
            Assert.Null(ABPDConversion.ConvertUOM("C", 1.0, "kg"));
            // With 18.015 as the third argument, 1 kmol converts to 18.015 in the internal unit.
            Assert.Equal(18.015, ABPDConversion.UserToInternal("kmol", 1.0, 18.015, 1.0), 6);
            // The asserted numbers put a factor of one million between the internal value and
            // kJ/mol: 2,000,000 becomes 2.
            Assert.Equal(2.0, ABPDConversion.InternalToUser("kJ/mol", 2000000.0, 1.0, 1.0), 6);
        }
    }
}
