/*
 * Prepares a WPF dialog for editing a flash emission control device: the two-argument constructor
 * resolves the owning project from the given location and fills the unit-of-measure and utility
 * combo boxes. Temperature, pressure and flow-rate unit lists are loaded for the project's current
 * step, sorted, and bound, and the utility combo is bound to the project's utility materials. Two
 * radio handlers switch between a constant-flow input and a constant utility outlet temperature
 * input, enabling one pair of controls and disabling the other.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.Types;
using BelneLia.BatchPlus.Operations.Configuration;
using System.Collections.Generic;
using BelneLia.BatchPlus.Utility;
using System.Collections.ObjectModel;

namespace BelneLia.BatchPlus.ResourceDialogs {
    /// <summary>
    /// Interaction logic for FlashEmissionCtrlDeviceDlg.xaml
    /// </summary>
    public partial class FlashEmissionCtrlDeviceDlg : Window {
        #region private data members
        private Project m_prjOwner;
        private FlashEmissionDevice m_fedData;
        private List<string> m_lstTempUOMs;
        private List<string> m_lstPressUOMs;
        private List<string> m_lstFlowRateUOMs;
        private ObservableCollection<Types.Utility> m_obscUtilities = new ObservableCollection<Types.Utility>();
        private ABPDProjectNamesLocations m_abpdpnl;  
      
        #endregion private data members

        #region Constructor
        /// <summary>
        /// Only builds the controls; the data fields stay unset until the two-argument constructor,
        /// which chains through here so the controls exist before they are bound.
        /// </summary>
        public FlashEmissionCtrlDeviceDlg() {
            InitializeComponent();
        }

        ///<summary>
        ///<para>FlashEmissionCtrlDeviceDlg constructor.</para>
        ///<param name="flash">FlashEmissionDevice contains data needed to populate controls.</param>
        ///</summary>
        public FlashEmissionCtrlDeviceDlg(FlashEmissionDevice flash, ABPDProjectNamesLocations loc)
            : this() {
            m_fedData = flash;
            // Has to run before InitializeControlData, which reads StepIDCurrent and
            // MaterialManager from this project.
            m_prjOwner = Project.GetProject(loc);
            m_abpdpnl = loc;
            InitializeControlData();
        }
        #endregion

        #region private methods

        /// <summary>
        /// Initialize data and data bindings for the lists of uom's and the list of utilities.
        /// </summary>
        private void InitializeControlData() {

            //bind temperature UOMs
            m_lstTempUOMs = DialogHelper.LoadUOMList(m_abpdpnl, m_prjOwner.StepIDCurrent, "Temperature");
            // Sorted in place before binding, so every combo shows the units already in SortHelper
            // order.
            m_lstTempUOMs.Sort(new Comparison<string>(SortHelper.Compare));
            cmbOutletTemp.ItemsSource = m_lstTempUOMs;
            // The same list instance feeds all three temperature combos, so they always offer
            // identical units.
            cmbAvailTemp.ItemsSource = m_lstTempUOMs;
            cmbConstUtilOutletTemp.ItemsSource = m_lstTempUOMs;

            //bind pressure UOMs
            m_lstPressUOMs = DialogHelper.LoadUOMList(m_abpdpnl, m_prjOwner.StepIDCurrent, "Pressure");
            m_lstPressUOMs.Sort(new Comparison<string>(SortHelper.Compare));
            cmbOutletPres.ItemsSource = m_lstPressUOMs;

            //bind flow rate UOMs
            m_lstFlowRateUOMs = DialogHelper.LoadUOMList(m_abpdpnl, m_prjOwner.StepIDCurrent, "Flow Rate");
            m_lstFlowRateUOMs.Sort(new Comparison<string>(SortHelper.Compare));
            cmbConstFlow.ItemsSource = m_lstFlowRateUOMs;

            //Bind Vent Gas Utilities
            GetUtilities();
            // Because the source is an ObservableCollection, later additions to m_obscUtilities
            // also appear in the combo.
            cmbUtilityName.ItemsSource = m_obscUtilities;
        }

        private void GetUtilities() {
            foreach (MaterialBase mb in m_prjOwner.MaterialManager.GetMaterialList(MaterialTypeEnumerations.MaterialType.UTILITY)) {
                // Of the materials the manager returns for the UTILITY type, only those whose
                // MaterialTypeID equals that enum value are added.
                if (mb.MaterialTypeID == (long)MaterialTypeEnumerations.MaterialType.UTILITY) {
                    m_obscUtilities.Add(mb as Types.Utility);
                }
            }
        }

        private void rbConstFlow_Checked(object sender, RoutedEventArgs e) {
            // Constant flow and constant utility outlet temperature are exclusive modes: the
            // checked mode's text box and unit combo become editable and the other pair is
            // disabled.
            cmbConstFlow.IsEnabled    = txtConstFlow.IsEnabled            = true;
            cmbConstUtilOutletTemp.IsEnabled = txtConstUtilOutletTemp.IsEnabled  = false;
        }

        private void rbConstUtilOutletTemp_Checked(object sender, RoutedEventArgs e) {
            cmbConstUtilOutletTemp.IsEnabled     =  txtConstUtilOutletTemp.IsEnabled = true;
            cmbConstFlow.IsEnabled    = txtConstFlow.IsEnabled     = false;
        }
        #endregion
    }
}
