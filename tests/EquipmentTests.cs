/*
 * Tests the equipment model the equipment, class and area dialogs rely on, kept in the project's
 * equipment store. NewProjectWithPlant checks that a fresh project has no facilities, then writes
 * facility 1 as a raw row of the store and closes the project. Each test opens that project,
 * changes units, custom classes or areas through the equipment manager, submits, and closes and
 * reopens it to check what was stored. NewUnit and SetValue build a unit and its property values
 * the way the dialogs do.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Types;
using Xunit;

namespace BelneLia.BatchPlus.ResourceDialogs.Tests
{
    /// <summary>
    /// The equipment model as the equipment, equipment class and area dialogs use it: units of a
    /// facility, user-defined classes, and areas, each kept in the project's equipment store.
    /// </summary>
    public class EquipmentTests
    {
        /// <summary>
        /// Makes a new project with one facility (plant 1) in its equipment store.
        /// </summary>
        private static ABPDProjectNamesLocations NewProjectWithPlant()
        {
            string strFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strFolder);
            ABPDProjectNamesLocations locations = new ABPDProjectNamesLocations(strFolder, "Batch Site");
            Project project = Project.GetProject(locations);
            // A fresh project starts with no facilities.
            Assert.Empty(project.EquipmentManager.Plants);
            Project.CloseProject(locations);

            project = Project.GetProject(locations);
            // The facility is written straight into the ProjectPlant table as a long id and a
            // name, bypassing the manager.
            DataTable table = project.EquipmentStore.GetTable("ProjectPlant",
                new DataColumn("PlantID", typeof(long)), new DataColumn("PlantName", typeof(string)));
            table.Rows.Add(1L, "Main Plant");
            project.EquipmentStore.Submit();
            // The project is closed after the submit, so each test opens it and reads facility 1
            // from the store.
            Project.CloseProject(locations);
            return locations;
        }

        /// <summary>
        /// Makes a new unit of a class as the equipment dialog does on New.
        /// </summary>
        private static Equipment NewUnit(EquipmentManager manager, long lClassID, string strName)
        {
            Equipment equipment = new Equipment(UniqueID.GetUniqueEquipmentID(), lClassID, 1);
            // A New unit is written on submit and is expected to come back PersistenceFree
            // afterwards.
            equipment.Status = PersistenceStatus.New;
            equipment.EquipmentName = strName;
            // The class object comes from the manager under the same id, so lClassID must be a key
            // of TypeEquipments.
            equipment.EquipmentClass = manager.TypeEquipments[lClassID];
            return equipment;
        }

        /// <summary>
        /// Sets a class property of a unit as the dialog's UpdateDetail does.
        /// </summary>
        private static void SetValue(Equipment equipment, TypeEquipmentProperty tep, string strValue, string strUOM)
        {
            EquipmentProperty ep = new EquipmentProperty();
            ep.Property = tep;
            ep.Value = strValue;
            ep.UOM = strUOM;
            // The entry is keyed by the class property's id and replaces any value the unit held;
            // a property without a unit gets a null UOM.
            equipment.Properties[tep.PropertyID] = ep;
        }

        [Fact]
        public void UnitAddedToPlantIsSubmittedAndReadBackWithItsClassProperties()
        {
            ABPDProjectNamesLocations locations = NewProjectWithPlant();
            EquipmentManager manager = Project.GetProject(locations).EquipmentManager;
            // The plants are reloaded before a Plant is built for facility 1.
            manager.ReloadAllPlantIfChanged(false);
            Plant plant = Plant.GetPlant(manager, manager.ProjectPlants[1]);
            // Class 14 is expected to be a reactor whose property 65 offers "Stainless Steel 316L"
            // among its choices.
            TypeEquipment reactor = manager.TypeEquipments[14];
            Assert.Equal(TypeEquipmentProcess.Reactor, reactor.ProcessType);
            Assert.Contains("Stainless Steel 316L", reactor.Properties[65].Choices);

            Equipment unit = NewUnit(manager, 14, "R-101");
            SetValue(unit, reactor.Properties[1], "2000", "l");
            SetValue(unit, reactor.Properties[65], "Stainless Steel 316L", null);
            // These entries are changed in place rather than set with SetValue, so a new unit is
            // expected to hold them already.
            unit.Properties[438].Value = "-20";
            unit.Properties[441].Value = "C";
            Assert.True(plant.AddEquipment(unit));
            plant.SubmitEquipment();
            Assert.Equal(PersistenceStatus.PersistenceFree, unit.Status);

            Project.CloseProject(locations);
            manager = Project.GetProject(locations).EquipmentManager;
            Equipment read = manager.Plants[1].Equipments[unit.EquipmentID];
            // A unit's property values are filled by a separate LoadEquipmentData call after the
            // plant is read.
            manager.Plants[1].LoadEquipmentData(read);
            Assert.Equal("R-101", read.EquipmentName);
            Assert.Same(manager.TypeEquipments[14], read.EquipmentClass);
            Assert.Equal("2000", read.Properties[1].Value);
            Assert.Equal("l", read.Properties[1].UOM);
            Assert.Equal("Stainless Steel 316L", read.Properties[65].Value);
            Assert.Equal(0, read.Properties[65].Property.ValidationID);
            Assert.Equal("-20", read.Properties[438].Value);
            // Property 424 was never set, so it comes back null.
            Assert.Null(read.Properties[424].Value);
            Assert.True(manager.IsActualCommonProperty(438));
            Assert.True(manager.IsEquipmentIDExisted(unit.EquipmentID));

            // CopyNew gives a New unit with its own values: setting the copy's capacity to 4000
            // leaves the original at 2000.
            Equipment copy = read.CopyNew();
            Assert.Equal(PersistenceStatus.New, copy.Status);
            copy.Properties[1].Value = "4000";
            Assert.Equal("2000", read.Properties[1].Value);
        }

        [Fact]
        public void NameAlreadyInThePlantIsRefused()
        {
            ABPDProjectNamesLocations locations = NewProjectWithPlant();
            EquipmentManager manager = Project.GetProject(locations).EquipmentManager;
            Plant plant = manager.Plants[1];
            Assert.True(plant.AddEquipment(NewUnit(manager, 33, "P-101")));
            plant.SubmitEquipment();

            // "p-101" differs from "P-101" only in case and is in another class, yet it is refused
            // and the plant keeps one unit.
            Assert.False(plant.AddEquipment(NewUnit(manager, 19, "p-101")));
            Assert.Single(plant.Equipments);
        }

        [Fact]
        public void RelatedUnitIsNotDeletedAndAnUnrelatedOneIs()
        {
            ABPDProjectNamesLocations locations = NewProjectWithPlant();
            EquipmentManager manager = Project.GetProject(locations).EquipmentManager;
            Plant plant = manager.Plants[1];
            Equipment reactor = NewUnit(manager, 14, "R-201");
            Equipment condenser = NewUnit(manager, 3, "C-201");
            Equipment tank = NewUnit(manager, 19, "T-201");
            // The relation is set before the units are added, so it is stored with the reactor on
            // submit.
            reactor.AssociatedEquipment.Add(condenser);
            plant.AddEquipment(condenser);
            plant.AddEquipment(reactor);
            plant.AddEquipment(tank);
            plant.SubmitEquipment();

            Project.CloseProject(locations);
            manager = Project.GetProject(locations).EquipmentManager;
            plant = manager.Plants[1];
            List<Equipment> lstRelated;
            // The condenser is referred to by exactly one unit, the reactor, while nothing refers
            // to the tank.
            Assert.True(plant.IsEquipmentRelated(plant.Equipments[condenser.EquipmentID], out lstRelated));
            Assert.Equal("R-201", Assert.Single(lstRelated).EquipmentName);
            Assert.False(plant.IsEquipmentRelated(plant.Equipments[tank.EquipmentID], out lstRelated));

            // Only the unrelated tank is removed, so two units remain after the reopen.
            plant.RemoveEquipment(plant.Equipments[tank.EquipmentID]);
            plant.SubmitEquipment();
            Project.CloseProject(locations);
            Assert.Equal(2, Project.GetProject(locations).EquipmentManager.Plants[1].Equipments.Count);
        }

        [Fact]
        public void CustomClassWithPropertiesIsReadBackAndAPropertyInUseIsKept()
        {
            ABPDProjectNamesLocations locations = NewProjectWithPlant();
            EquipmentManager manager = Project.GetProject(locations).EquipmentManager;
            TypeCustomEquipment skid = new TypeCustomEquipment();
            // Class and property ids come from the same equipment id source as units.
            skid.EquipmentClassID = UniqueID.GetUniqueEquipmentID();
            skid.EquipmentClassName = "Media Prep Skid";
            skid.ProcessType = TypeEquipmentProcess.Batch;
            skid.EquipmentCategories.Add("CellCultureList");
            TypeCustomEquipmentProperty volume = new TypeCustomEquipmentProperty();
            volume.PropertyID = UniqueID.GetUniqueEquipmentID();
            volume.PropertyName = "Working Volume";
            volume.InternalListName = "Volume";
            volume.ValidationID = 2;
            TypeCustomEquipmentProperty mixing = new TypeCustomEquipmentProperty();
            mixing.PropertyID = UniqueID.GetUniqueEquipmentID();
            mixing.PropertyName = "Mixing";
            mixing.Choices.AddRange(new[] { "Magnetic", "Top Entry" });
            skid.Properties.Add(volume.PropertyID, volume);
            skid.Properties.Add(mixing.PropertyID, mixing);
            // Besides its two own properties, the class reuses the shared property 1, which comes
            // back still named "Capacity".
            skid.Properties.Add(1, manager.TypeEquipmentProperties[1]);
            manager.AddCustomTypeEquipment(skid);
            manager.SubmitCustomTypeEquipment();

            Project.CloseProject(locations);
            manager = Project.GetProject(locations).EquipmentManager;
            TypeCustomEquipment read = Assert.IsType<TypeCustomEquipment>(manager.TypeEquipments[skid.EquipmentClassID]);
            Assert.Equal("Media Prep Skid", read.EquipmentClassName);
            Assert.Equal(new[] { "CellCultureList" }, read.EquipmentCategories);
            Assert.Equal("Volume", read.Properties[volume.PropertyID].InternalListName);
            Assert.Equal(new[] { "Magnetic", "Top Entry" }, read.Properties[mixing.PropertyID].Choices);
            Assert.Equal("Capacity", read.Properties[1].PropertyName);
            // A custom class's properties are also expected in the manager's shared property set
            // after the reopen.
            Assert.IsType<TypeCustomEquipmentProperty>(manager.TypeEquipmentProperties[mixing.PropertyID]);

            Equipment unit = NewUnit(manager, skid.EquipmentClassID, "MP-1");
            SetValue(unit, read.Properties[volume.PropertyID], "500", "l");
            manager.Plants[1].AddEquipment(unit);
            manager.Plants[1].SubmitEquipment();
            Equipment user;
            // Only MP-1 sets the volume, so the volume counts as in use with MP-1 as its user, and
            // the mixing property does not.
            Assert.True(manager.IsEquipmentPropertyInClassInUse(read, read.Properties[volume.PropertyID], out user));
            Assert.Equal("MP-1", user.EquipmentName);
            Assert.False(manager.IsEquipmentPropertyInClassInUse(read, read.Properties[mixing.PropertyID], out user));
            Assert.True(manager.IsEquipmentPropertyInUsed(volume.PropertyID));
            Assert.True(manager.IsEquipmentDefindInEquipClass(read));
        }

        [Fact]
        public void AreaInUseIsNotDeletedAndAnUnusedOneIs()
        {
            ABPDProjectNamesLocations locations = NewProjectWithPlant();
            EquipmentManager manager = Project.GetProject(locations).EquipmentManager;
            Area used = new Area();
            used.ID = UniqueID.GetUniqueAreaID();
            used.Name = "Suite 1";
            used.Status = PersistenceStatus.NEW;
            Area unused = new Area();
            unused.ID = UniqueID.GetUniqueAreaID();
            unused.Name = "Suite 2";
            unused.Status = PersistenceStatus.NEW;
            manager.AddArea(used);
            manager.AddArea(unused);
            manager.SubmitArea();
            Equipment unit = NewUnit(manager, 19, "T-301");
            // The unit refers to the area by storing the area's id as text in property 424, which
            // is what makes the area count as in use.
            unit.Properties[424].Value = used.ID.ToString();
            manager.Plants[1].AddEquipment(unit);
            manager.Plants[1].SubmitEquipment();

            Project.CloseProject(locations);
            manager = Project.GetProject(locations).EquipmentManager;
            // The areas are reloaded after the reopen before the in-use checks.
            manager.ReloadAreaIfChanged();
            Assert.True(manager.IsAreaInUsed(used.ID));
            Assert.False(manager.IsAreaInUsed(unused.ID));
            // Only the unused area is removed, so after another reopen "Suite 1" is the only name
            // left.
            manager.RemoveArea(unused.ID);
            manager.SubmitArea();

            Project.CloseProject(locations);
            Assert.Equal(new[] { "Suite 1" }, new List<string>(ToNames(Project.GetProject(locations).EquipmentManager.Areas.Values)));
        }

        /// <summary>
        /// Gives the names of areas.
        /// </summary>
        private static IEnumerable<string> ToNames(IEnumerable<Area> areas)
        {
            // The names are yielded lazily, one for each area in the order the areas are given.
            foreach (Area area in areas)
            {
                yield return area.Name;
            }
        }
    }
}
