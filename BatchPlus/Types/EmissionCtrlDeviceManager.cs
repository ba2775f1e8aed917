using System;
using System.Collections.Generic;
using System.Data;
using GeneratedComponent = BelneLia.BatchPlus.Types.PercentEmissionDevice.GeneratedComponent;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The emission control devices of a project by equipment unit, kept in its equipment store.
    /// </summary>
    public partial class EmissionCtrlDeviceManager
    {
        /// <summary>The table of the devices.</summary>
        public const string DeviceTable = "EmissionControlDevice";

        /// <summary>The table of the removal efficiencies by component.</summary>
        public const string ComponentEfficiencyTable = "EmissionComponentEfficiency";

        /// <summary>The table of the removal efficiencies by category.</summary>
        public const string CategoryEfficiencyTable = "EmissionCategoryEfficiency";

        /// <summary>The table of the generated components.</summary>
        public const string GeneratedComponentTable = "EmissionGeneratedComponent";

        /// <summary>
        /// The project of the devices.
        /// </summary>
        private readonly ApplicationABPD.Project m_project;

        /// <summary>
        /// The devices by equipment unit, read from the store on first use.
        /// </summary>
        private Dictionary<long, EmissionControlDevice> m_dicDevices;

        /// <summary>
        /// Creates the emission control device manager of a project.
        /// </summary>
        /// <param name="project">The project.</param>
        public EmissionCtrlDeviceManager(ApplicationABPD.Project project)
        {
            m_project = project;
        }

        /// <summary>
        /// Gets the project of the devices.
        /// </summary>
        public ApplicationABPD.Project Project
        {
            get
            {
                return m_project;
            }
        }

        /// <summary>
        /// Gets the devices by the ID of their equipment unit.
        /// </summary>
        public Dictionary<long, EmissionControlDevice> EmissionCtrlDevices
        {
            get
            {
                if (m_dicDevices == null)
                {
                    LoadEmissionCtrlDevices();
                }
                return m_dicDevices;
            }
        }

        /// <summary>
        /// Reads the devices from the equipment store again, dropping changes not submitted.
        /// Components are taken from the project's materials by ID.
        /// </summary>
        public void LoadEmissionCtrlDevices()
        {
            m_dicDevices = new Dictionary<long, EmissionControlDevice>();
            SortedDictionary<long, MaterialBase> sdMaterials = m_project.MaterialManager.Materials;
            foreach (DataRow row in GetTable(DeviceTable).Rows)
            {
                EmissionControlDevice device;
                if (row["DeviceType"].ToString() == FlashEmissionDevice.TYPE_NAME)
                {
                    device = new FlashEmissionDevice();
                }
                else
                {
                    device = new ApplicationABPD.PercentEmissionDevice();
                }
                device.EquipmentID = Convert.ToInt64(row["EquipmentID"]);
                device.Name = row["Name"] as string;
                m_dicDevices[device.EquipmentID] = device;
            }
            foreach (DataRow row in GetTable(ComponentEfficiencyTable).Rows)
            {
                ApplicationABPD.PercentEmissionDevice device = FindPercentDevice(row);
                if (device != null)
                {
                    ApplicationABPD.PercentEmissionDevice.ComponentEfficiency efficiency = new ApplicationABPD.PercentEmissionDevice.ComponentEfficiency();
                    efficiency.Component = FindComponent(sdMaterials, row);
                    efficiency.ControlEfficiency = Convert.ToDouble(row["Efficiency"]);
                    device.ComponentEfficiencyList.Add(efficiency);
                }
            }
            foreach (DataRow row in GetTable(CategoryEfficiencyTable).Rows)
            {
                ApplicationABPD.PercentEmissionDevice device = FindPercentDevice(row);
                if (device != null)
                {
                    ApplicationABPD.PercentEmissionDevice.CategoryEfficiency efficiency = new ApplicationABPD.PercentEmissionDevice.CategoryEfficiency();
                    efficiency.CategoryName = row["Category"] as string;
                    efficiency.ControlEfficiency = Convert.ToDouble(row["Efficiency"]);
                    device.CategoryEfficiencyLst.Add(efficiency);
                }
            }
            foreach (DataRow row in GetTable(GeneratedComponentTable).Rows)
            {
                ApplicationABPD.PercentEmissionDevice device = FindPercentDevice(row);
                if (device != null)
                {
                    GeneratedComponent component = new GeneratedComponent();
                    component.Component = FindComponent(sdMaterials, row);
                    component.DAmount = Convert.ToDouble(row["Amount"]);
                    component.StrAmount = row["UOM"] as string;
                    device.GeneratedComponentLst.Add(component);
                }
            }
        }

        /// <summary>
        /// Removes the device of an equipment unit; the store changes on the next submit.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>True when the device was one of the project's.</returns>
        public bool RemoveEmissionCtrlDevice(EmissionControlDevice device)
        {
            EmissionControlDevice existing;
            if (device == null || !EmissionCtrlDevices.TryGetValue(device.EquipmentID, out existing) || existing != device)
            {
                return false;
            }
            return m_dicDevices.Remove(device.EquipmentID);
        }

        /// <summary>
        /// Writes the devices, their efficiencies and generated components to the equipment store.
        /// </summary>
        public void SubmitEmissionCtrlDevices()
        {
            DataTable tblDevice = GetTable(DeviceTable);
            DataTable tblComponent = GetTable(ComponentEfficiencyTable);
            DataTable tblCategory = GetTable(CategoryEfficiencyTable);
            DataTable tblGenerated = GetTable(GeneratedComponentTable);
            tblDevice.Rows.Clear();
            tblComponent.Rows.Clear();
            tblCategory.Rows.Clear();
            tblGenerated.Rows.Clear();
            foreach (EmissionControlDevice device in EmissionCtrlDevices.Values)
            {
                tblDevice.Rows.Add(device.EquipmentID, device.Name, device.DeviceType);
                ApplicationABPD.PercentEmissionDevice percent = device as ApplicationABPD.PercentEmissionDevice;
                if (percent == null)
                {
                    continue;
                }
                foreach (ApplicationABPD.PercentEmissionDevice.ComponentEfficiency efficiency in percent.ComponentEfficiencyList)
                {
                    tblComponent.Rows.Add(device.EquipmentID, efficiency.Component == null ? -1 : efficiency.Component.MaterialID, efficiency.ControlEfficiency);
                }
                foreach (ApplicationABPD.PercentEmissionDevice.CategoryEfficiency efficiency in percent.CategoryEfficiencyLst)
                {
                    tblCategory.Rows.Add(device.EquipmentID, efficiency.CategoryName, efficiency.ControlEfficiency);
                }
                foreach (GeneratedComponent component in percent.GeneratedComponentLst)
                {
                    tblGenerated.Rows.Add(device.EquipmentID, component.Component == null ? -1 : component.Component.MaterialID, component.DAmount, component.StrAmount);
                }
            }
            m_project.EquipmentStore.Submit();
        }

        /// <summary>
        /// Gets a device table of the equipment store, with its columns.
        /// </summary>
        /// <param name="strTableName">The table.</param>
        /// <returns>The table.</returns>
        private DataTable GetTable(string strTableName)
        {
            DataColumn[] columns;
            switch (strTableName)
            {
                case DeviceTable:
                    columns = new DataColumn[] { new DataColumn("EquipmentID", typeof(long)), new DataColumn("Name", typeof(string)), new DataColumn("DeviceType", typeof(string)) };
                    break;
                case CategoryEfficiencyTable:
                    columns = new DataColumn[] { new DataColumn("EquipmentID", typeof(long)), new DataColumn("Category", typeof(string)), new DataColumn("Efficiency", typeof(double)) };
                    break;
                case GeneratedComponentTable:
                    columns = new DataColumn[] { new DataColumn("EquipmentID", typeof(long)), new DataColumn("MaterialID", typeof(long)), new DataColumn("Amount", typeof(double)), new DataColumn("UOM", typeof(string)) };
                    break;
                default:
                    columns = new DataColumn[] { new DataColumn("EquipmentID", typeof(long)), new DataColumn("MaterialID", typeof(long)), new DataColumn("Efficiency", typeof(double)) };
                    break;
            }
            return m_project.EquipmentStore.GetTable(strTableName, columns);
        }

        /// <summary>
        /// Finds the percent-removal device that a row of a detail table belongs to.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns>The device, or null.</returns>
        private ApplicationABPD.PercentEmissionDevice FindPercentDevice(DataRow row)
        {
            EmissionControlDevice device;
            m_dicDevices.TryGetValue(Convert.ToInt64(row["EquipmentID"]), out device);
            return device as ApplicationABPD.PercentEmissionDevice;
        }

        /// <summary>
        /// Finds the pure component that a row of a detail table names.
        /// </summary>
        /// <param name="sdMaterials">The project's materials.</param>
        /// <param name="row">The row.</param>
        /// <returns>The component, or null.</returns>
        private static PureComponent FindComponent(SortedDictionary<long, MaterialBase> sdMaterials, DataRow row)
        {
            MaterialBase material;
            sdMaterials.TryGetValue(Convert.ToInt64(row["MaterialID"]), out material);
            return material as PureComponent;
        }
    }
}
