/*
 * Tests that a percent emission device and its entries are stored with the project and read back.
 * A material is added and written first, then a device with one component efficiency, one category
 * efficiency and one generated component points to it. The project is closed and opened again, the
 * fields are compared, and then the device is removed and the removal is submitted and checked
 * after another reopen.
 */
using System.IO;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Types;
using BelneLia.BatchPlus.Types.PercentEmissionDevice;
using Xunit;

namespace BelneLia.BatchPlus.ResourceDialogs.Tests
{
    /// <summary>
    /// Emission control devices as the device dialogs read and write them.
    /// </summary>
    public class EmissionDeviceTests
    {
        [Fact]
        public void PercentDeviceIsKeptWithTheProjectAndReadBack()
        {
            // A random temp folder keeps this project apart from any other test's.
            string strFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strFolder);
            ABPDProjectNamesLocations locations = new ABPDProjectNamesLocations(strFolder, "Vent");
            Project project = Project.GetProject(locations);
            PureComponent toluene = new PureComponent();
            toluene.MaterialID = UniqueID.GetUniqueMaterialID();
            toluene.Name = "Toluene";
            // The material is marked New and written with UpdateDBData, so the project holds the
            // material that the device's entries point to.
            toluene.MaterialStatus = PersistenceStatus.New;
            project.MaterialManager.Materials.Add(toluene.MaterialID, toluene);
            project.MaterialManager.UpdateDBData();

            PercentEmissionDevice device = new PercentEmissionDevice();
            // The equipment id 42 is also the device's key in EmissionCtrlDevices and is how the
            // device is fetched back.
            device.EquipmentID = 42;
            device.Name = "Condenser";
            device.ComponentEfficiencyList.Add(new PercentEmissionDevice.ComponentEfficiency { Component = toluene, ControlEfficiency = 95 });
            device.CategoryEfficiencyLst.Add(new PercentEmissionDevice.CategoryEfficiency { CategoryName = "VOC", ControlEfficiency = 80 });
            device.GeneratedComponentLst.Add(new GeneratedComponent { Component = toluene, DAmount = 1.5, StrAmount = "kg" });
            project.EmissionControlDeviceManager.EmissionCtrlDevices.Add(device.EquipmentID, device);
            project.EmissionControlDeviceManager.SubmitEmissionCtrlDevices();

            // Closing before getting the project again means the checks below run on what was read
            // back, not on the objects built above.
            Project.CloseProject(locations);
            // IsType checks that the stored device comes back as a PercentEmissionDevice and not
            // only as its base type.
            PercentEmissionDevice read = Assert.IsType<PercentEmissionDevice>(Project.GetProject(locations).EmissionControlDeviceManager.EmissionCtrlDevices[42]);
            Assert.Equal("Condenser", read.Name);
            Assert.Equal("Toluene", read.ComponentEfficiencyList[0].Component.Name);
            Assert.Equal(95, read.ComponentEfficiencyList[0].ControlEfficiency);
            Assert.Equal("VOC", read.CategoryEfficiencyLst[0].CategoryName);
            Assert.Equal(1.5, read.GeneratedComponentLst[0].DAmount);
            Assert.Equal("kg", read.GeneratedComponentLst[0].StrAmount);

            // The removal is expected to last only once it is submitted; the closed and reopened
            // project must then hold no devices.
            Assert.True(Project.GetProject(locations).EmissionControlDeviceManager.RemoveEmissionCtrlDevice(read));
            Project.GetProject(locations).EmissionControlDeviceManager.SubmitEmissionCtrlDevices();
            Project.CloseProject(locations);
            Assert.Empty(Project.GetProject(locations).EmissionControlDeviceManager.EmissionCtrlDevices);
        }
    }
}
