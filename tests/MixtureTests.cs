/*
 * Checks predefined mixtures and particle-size distributions through the material model. Each test
 * opens a project in a new temporary folder holding water and sodium chloride and stores them. It
 * then saves a mixture or a size distribution, closes and reopens the project, and reads the
 * result back from the store. The checks cover composition order, amounts and phases, that members
 * and the active ingredient resolve to the project's own material objects, that an edit not
 * submitted is dropped on reload, and that deleting a mixture also removes its composition and
 * size-distribution rows.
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
    /// Predefined mixtures and particle-size distributions, through the material model as the
    /// mixture and size-distribution dialogs call it.
    /// </summary>
    public class MixtureTests
    {
        /// <summary>
        /// Opens a new project in a folder of its own, holding water and sodium chloride.
        /// </summary>
        private static ABPDProjectNamesLocations NewProject(out PureComponent water, out PureComponent salt)
        {
            string strFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strFolder);
            ABPDProjectNamesLocations locations = new ABPDProjectNamesLocations(strFolder, "Brine");
            MaterialManager manager = Project.GetProject(locations).MaterialManager;
            // The IDs come from the shared ID source, so the two pure components cannot collide
            // with each other.
            water = new PureComponent { MaterialID = UniqueID.GetUniqueMaterialID(), Name = "Water" };
            salt = new PureComponent { MaterialID = UniqueID.GetUniqueMaterialID(), Name = "Sodium chloride" };
            manager.AddMaterial(water);
            manager.AddMaterial(salt);
            // The pure components are stored before any mixture refers to them.
            manager.UpdateDBData();
            return locations;
        }

        /// <summary>
        /// Adds a saved mixture of water and salt, as PredefinedMixtureDlg's New and Update do.
        /// </summary>
        private static Mixture AddBrine(MaterialManager manager, PureComponent water, PureComponent salt)
        {
            long lID;
            // Asks the manager for a new ID from its mixture range.
            manager.GetUniqueID(IDType.Mixture, out lID);
            Mixture brine = new Mixture { MaterialID = lID, Name = "Brine 10%", MaterialStatus = PersistenceStatus.New };
            brine.Composition.Add(new Component { Material = water, Amount = "90", UOM = "kg", Phase = "Liquid" });
            brine.Composition.Add(new Component { Material = salt, Amount = "10", UOM = "kg", Phase = "Solid" });
            brine.Properties.Add((long)MixturePropertyID.MaterialDensity, new MaterialProperty { Value = "1070", UOM = "kg/m3", PropertyStatus = PersistenceStatus.New });
            // The active ingredient is stored as the text of the salt's material ID; on reading it
            // back it resolves to the material object itself.
            brine.Properties.Add((long)MixturePropertyID.ActiveIngredient, new MaterialProperty { Value = salt.MaterialID.ToString(), PropertyStatus = PersistenceStatus.New });
            // The distribution is keyed by the class's lower limit.
            brine.ParticleSizeDistribution.Add(0.1, new SizeDistributionData { LowerLimit = 0.1, UpperLimit = 0.5, MassFraction = 100, SieveAssay = 100, IntervalUOM = "mm", Phase = "Solid" });
            manager.Materials.Add(brine.MaterialID, brine);
            // A single submit writes the mixture together with its composition, properties and
            // size distribution.
            manager.UpdateDBData();
            return brine;
        }

        [Fact]
        public void MixtureCompositionIsSavedAndReadBack()
        {
            PureComponent water, salt;
            ABPDProjectNamesLocations locations = NewProject(out water, out salt);
            Mixture brine = AddBrine(Project.GetProject(locations).MaterialManager, water, salt);

            Project.CloseProject(locations);
            MaterialManager manager = Project.GetProject(locations).MaterialManager;
            // After the reopen, the mixtures are loaded on top of the pure components that are
            // already there.
            manager.LoadMixtures();
            List<MaterialBase> lstMixtures = manager.GetMaterialList(MaterialType.Mixture);
            Mixture read = Assert.IsType<Mixture>(Assert.Single(lstMixtures));
            Assert.Equal("Brine 10%", read.Name);
            Assert.Equal(new[] { "Water", "Sodium chloride" }, new[] { read.Composition[0].Material.Name, read.Composition[1].Material.Name });
            // The member is the project's salt object itself, not a separate copy.
            Assert.Same(manager.Materials[salt.MaterialID], read.Composition[1].Material);
            Assert.Equal(new[] { "90", "kg", "Liquid" }, new[] { read.Composition[0].Amount, read.Composition[0].UOM, read.Composition[0].Phase });
            // The active ingredient resolves to the same object as the second member.
            Assert.Same(read.Composition[1].Material, read.ActiveIngredient);
            Assert.Equal("kg/m3", read.GetProperty((long)MixturePropertyID.MaterialDensity).UOM);
            Assert.Equal(0.5, read.ParticleSizeDistribution[0.1].UpperLimit);

            // An edit not submitted is dropped by LoadMixtures; the mixture object stays the same.
            read.Composition.RemoveAt(0);
            manager.LoadMixtures();
            // The reload restores the stored composition in place, so references held to the
            // mixture stay valid.
            Assert.Same(read, manager.Materials[brine.MaterialID]);
            Assert.Equal(2, read.Composition.Count);
        }

        [Fact]
        public void SizeDistributionIsKeptOnTheMaterial()
        {
            PureComponent water, salt;
            ABPDProjectNamesLocations locations = NewProject(out water, out salt);
            // The classes are added out of order; SortedList keeps its keys ascending, and that
            // order is expected back.
            SortedList<double, SizeDistributionData> slClasses = new SortedList<double, SizeDistributionData>();
            slClasses.Add(50, new SizeDistributionData { LowerLimit = 50, UpperLimit = 100, MassFraction = 70, IntervalUOM = "micron", Phase = "Solid" });
            slClasses.Add(10, new SizeDistributionData { LowerLimit = 10, UpperLimit = 50, MassFraction = 30, IntervalUOM = "micron", Phase = "Solid" });
            salt.ParticleSizeDistribution = slClasses;
            // Marking the material Modified lets UpdateDBData write the new distribution for a
            // material that is already stored.
            salt.MaterialStatus = PersistenceStatus.Modified;
            Project.GetProject(locations).MaterialManager.UpdateDBData();

            Project.CloseProject(locations);
            MaterialBase read = Project.GetProject(locations).MaterialManager.Materials[salt.MaterialID];
            Assert.Equal(new double[] { 10, 50 }, read.ParticleSizeDistribution.Keys);
            Assert.Equal(70, read.ParticleSizeDistribution[50].MassFraction);
            // SieveAssay was never set and reads back as -1.
            Assert.Equal(-1, read.ParticleSizeDistribution[50].SieveAssay);
            Assert.Equal("micron", read.ParticleSizeDistribution[10].IntervalUOM);
            // A material without classes reads back with an empty distribution, not null.
            Assert.Empty(Project.GetProject(locations).MaterialManager.Materials[water.MaterialID].ParticleSizeDistribution);
        }

        [Fact]
        public void DeletedMixtureLeavesNoCompositionInTheStore()
        {
            PureComponent water, salt;
            ABPDProjectNamesLocations locations = NewProject(out water, out salt);
            MaterialManager manager = Project.GetProject(locations).MaterialManager;
            Mixture brine = AddBrine(manager, water, salt);

            // The delete is not followed by UpdateDBData; the reopen below shows that it reaches
            // the store by itself.
            manager.DeleteMaterial(brine);
            Project.CloseProject(locations);
            Assert.Empty(Project.GetProject(locations).MaterialManager.GetMaterialList(MaterialType.Mixture));
            // Both child tables are checked by row count, so no composition or size-distribution
            // row may be left behind.
            Assert.Equal(0, Project.GetProject(locations).MaterialStore.DataSet.Tables[MaterialManager.CompositionTable].Rows.Count);
            Assert.Equal(0, Project.GetProject(locations).MaterialStore.DataSet.Tables[MaterialManager.SizeDistributionTable].Rows.Count);
        }
    }
}
