/*
 * Shows an emission control device for a piece of equipment and lets the user list the project's
 * devices, open a detail dialog, or remove one. The constructor wires button handlers, resolves
 * the project from the given locations, and looks up the device keyed by the equipment ID. That
 * device becomes m_currentECD, the fallback whenever the combo box has no selection. HasSubmitted
 * starts false and only the Apply button sets it to true.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows;



using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Interaction logic for EmissionCtrlDeviceDlg.xaml
    /// </summary>
    public partial class EmissionCtrlDeviceDlg : Window
    {
        public bool HasSubmitted { get; set; }

        Project m_prj;
        EmissionCtrlDeviceManager m_ecdManager;
        EmissionControlDevice m_currentECD;

        /// <summary>
        /// The project is resolved before the device lookup because the lookup reads the project's
        /// device manager. With isForceID set and plantID of -1, the first plant's key is
        /// substituted; ElementAt(0) throws ArgumentOutOfRangeException when there are no plants.
        /// </summary>
        public EmissionCtrlDeviceDlg(Window owner, ABPDProjectNamesLocations locations, long equipmentID, long plantID, bool isForceID)
        {
            Topmost = true;
            this.InitializeComponent();

            InitilizeControl();

            m_prj = Project.GetProject(locations);

            m_ecdManager = m_prj.EmissionControlDeviceManager;

            if (isForceID && plantID == -1)
            {
                plantID = m_prj.EquipmentManager.Plants.ElementAt(0).Key;
            }

            m_currentECD = null;

            EmissionControlDevice ecd = null;
            // A key that maps to a null entry is treated like a missing key, so m_currentECD stays
            // null.
            if (m_ecdManager.EmissionCtrlDevices.TryGetValue(equipmentID, out ecd) && ecd != null)
            {
                m_currentECD = ecd;
            }

            InitilizeData();
        }

        private void InitilizeData()
        {
            this.HasSubmitted = false;
        }

        private void InitilizeControl()
        {
            this.m_btnApply.Click += m_btnApply_Click;
            this.m_btnBrowse.Click += m_btnBrowse_Click;
            this.m_btnClose.Click += m_btnClose_Click;
            this.m_btnDelete.Click += m_btnDelete_Click;
            this.m_btnDetail.Click += m_btnDetail_Click; ;
        }

        private void m_btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void m_btnApply_Click(object sender, RoutedEventArgs e)
        {
            this.HasSubmitted = true;
        }

        private void m_btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            // The combo box is filled only on Browse, and the current device is preselected if it
            // is in the list.
            m_cbEmission.ItemsSource = m_ecdManager.EmissionCtrlDevices.Values;
            m_cbEmission.SelectedItem = m_currentECD;
        }

        private void m_btnDetail_Click(object sender, RoutedEventArgs e)
        {
            // Only the percent and flash device types open a detail dialog; any other type, or
            // null, does nothing.
            EmissionControlDevice ecd = (m_cbEmission.SelectedItem as EmissionControlDevice) ?? m_currentECD;
            if (ecd is PercentEmissionDevice)
            {
                new PercentEmissionCtrlDeviceDlg(m_prj.Locations, (PercentEmissionDevice)ecd).ShowDialog();
            }
            else if (ecd is FlashEmissionDevice)
            {
                new FlashEmissionCtrlDeviceDlg((FlashEmissionDevice)ecd, m_prj.Locations).ShowDialog();
            }
        }

        private void m_btnDelete_Click(object sender, RoutedEventArgs e)
        {
            EmissionControlDevice ecd = (m_cbEmission.SelectedItem as EmissionControlDevice) ?? m_currentECD;
            // m_currentECD is cleared only when the manager reports the removal succeeded and the
            // removed device was the current one. The combo source is then dropped, so the user
            // must Browse again to see the updated list.
            if (m_ecdManager.RemoveEmissionCtrlDevice(ecd) && ecd == m_currentECD)
            {
                m_currentECD = null;
            }
            m_cbEmission.ItemsSource = null;
        }

    }
}
