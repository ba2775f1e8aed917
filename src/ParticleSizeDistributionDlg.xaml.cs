using System;
using System.Collections.Generic;
using System.Windows;
using System.Data;
using System.Windows.Controls;

using BelneLia.BatchPlus.ApplicationABPD;

namespace BelneLia.BatchPlus.ResourceDialogs
{
	/// <summary>
	/// ParticleSizeDistribution Dialog.
	/// </summary>
	public partial class ParticleSizeDistributionDlg : System.Windows.Window
	{
		#region Data Members

		// is this PSD belong to mixture.
		private bool m_bIsMixture;

		/// <summary>
		/// For a mixture this stays empty, so the grid starts with no loaded rows.
		/// </summary>
		SortedList<double, Types.SizeDistributionData> m_slSizeDistribution = new SortedList<double, Types.SizeDistributionData>();

        Window m_parentDlg;
		Types.PureComponent m_pcEditingMaterial;
        ParticelSizeDistributionCtrl m_cstPartSizeGrid;
        Operations.Configuration.ABPDProjectNamesLocations m_abpdpnl;

        private ABPDCodeCoverage abpdcc;

		#endregion Data Members

		#region Construction
        public ParticleSizeDistributionDlg(Window wnd, Project prj, Operations.Configuration.ABPDProjectNamesLocations abpdpnl, Types.PureComponent pc, bool bMixture)
		{
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

            m_abpdpnl = abpdpnl;

			InitializeComponent();

            InitializeDataFields(wnd, prj, pc, bMixture);
			InitializeGrid();
		}
		#endregion Construction
		#region Private Methods
        private void InitializeDataFields(Window wnd, Project prj, Types.PureComponent pc, bool bMixture)
		{
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

			this.Owner = wnd;
			m_parentDlg = wnd;

			m_pcEditingMaterial = pc;

			// if not a mixture, it is a pure component.
			if (!bMixture)
			{
				// we only need to get the particle size distribution, if it is not a mixture.
				m_slSizeDistribution   = pc.ParticleSizeDistribution;
			}
			m_bIsMixture = bMixture;

            // The grid must exist before InitializeGrid runs, which fills its table rows.
            m_cstPartSizeGrid = new ParticelSizeDistributionCtrl(prj, m_abpdpnl, m_bIsMixture);
            this.grbParticleSize.Content = m_cstPartSizeGrid;

			this.Owner  = wnd;

            this.btHelp.Click += new RoutedEventHandler(btHelp_Click);
            this.KeyDown += new System.Windows.Input.KeyEventHandler(ParticleSizeDistributionDlg_KeyDown);
            // Closing always resets the exception handler set in InitializeDataFields, whichever
            // button closed the window.
            this.Closed += new EventHandler(ParticleSizeDistributionDlg_Closed);

			//
			// set the exception handler
			//
			DialogHelper.SetExceptionHandler();
		}

		private void InitializeGrid()
		{
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

			int nRow = 0;
			string customUOM = string.Empty;

			m_cstPartSizeGrid.StartInitialization();

			// Values come out in ascending lower-limit order because the SortedList is keyed on
			// the lower limit.
			foreach (Types.SizeDistributionData sizeUnit in m_slSizeDistribution.Values)
			{

				// Only the last interval's unit is kept, so all intervals are expected to share
				// one unit.
				customUOM = sizeUnit.IntervalUOM;

				// Assumes the grid already holds at least as many rows as there are stored
				// intervals; a longer list would index past the table.
				m_cstPartSizeGrid.PaticleSizeDistributionDataTable.Rows[nRow][1] = SetValueToCell(sizeUnit.LowerLimit);
				m_cstPartSizeGrid.PaticleSizeDistributionDataTable.Rows[nRow][2] = SetValueToCell(sizeUnit.UpperLimit);
				m_cstPartSizeGrid.PaticleSizeDistributionDataTable.Rows[nRow][3] = SetValueToCell(sizeUnit.MassFraction);
				m_cstPartSizeGrid.PaticleSizeDistributionDataTable.Rows[nRow][4] = SetValueToCell(sizeUnit.SieveAssay);

				nRow++;
			}

			// custom uom does has been initialized.
			if (!DialogHelper.IsBlankUOM(customUOM))
			{
				m_cstPartSizeGrid.UsingUOM = customUOM;
			}

			m_cstPartSizeGrid.EndInitialization();
		}

        private void btHelp_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

            DialogHelper.LoadHelpDoc("USERMANUAL", "20030");
        }

		private void ParticleSizeDistributionDlg_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

			if (e.Key == System.Windows.Input.Key.F1)
			{
				DialogHelper.LoadHelpDoc("USERMANUAL", "20030");
			}
		}
		#endregion Private Methods

		#region Button OnClick Event Handling

		private void btCancel_Click(object sender, RoutedEventArgs e)
		{

            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
			this.Close();
		}

		private void ParticleSizeDistributionDlg_Closed(object sender, System.EventArgs e)
		{
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
			
			// 
			// reset exception handler.
			//
			DialogHelper.ResetExceptionHandler();
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{

            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

			//
			// first, validation the user input data.
			//
			if (!m_cstPartSizeGrid.ValidationUserInput())
			{
				return;
			}

			//
			// get the data from UI.
			//
			SortedList<double, Types.SizeDistributionData> newData = CollectDataFromUI();

			PureComponentDlg  dlg = null;

			// 
			// if it is not a mixture, then we need to save size distribution to the pure component.
			// otherwise, the mixture will sotre the inforamiton.
			// we just need to set DistributionType for the mixture.
			if ( !m_bIsMixture ) 
			{
				dlg =  m_parentDlg as PureComponentDlg;
			}

			// The collected list is stored on the material for mixtures too, not only for pure
			// components.
			m_pcEditingMaterial.ParticleSizeDistribution = newData;

			/// If the size distribution has been modified, set the flag true in the GridBase object.
			/// This is to force the Save() prompt dialog to appear after closing the dialog.
			if (dlg != null && m_cstPartSizeGrid.DistributionModifiedFlag.ModifiedFlagProperty)
			{
				dlg.GridDataModified = true;
			}
			this.Close();
		}


		#endregion Button OnClick Event Handling

		#region Helper Methods
		/// <summary>
		/// Returns true when the cell holds a non-empty value, despite the name; callers use it as
		/// "has a value" before converting.
		/// </summary>
		private bool IsEmpty(object obj)
		{
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

			if (obj != null && obj.ToString() != "")
			{
				return true;
			}

			return false;
		}
		#endregion Helper Methods



		#region Data Retrieve

		private SortedList<double, Types.SizeDistributionData> CollectDataFromUI()
		{
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

			// A new list is built rather than editing m_slSizeDistribution, so Cancel leaves the
			// material's stored distribution untouched.
			SortedList<double, Types.SizeDistributionData> slSizeDistribution = new SortedList<double, Types.SizeDistributionData>();

			foreach (DataRow row in m_cstPartSizeGrid.PaticleSizeDistributionDataTable.Rows)
			{
				Types.SizeDistributionData sizeData = new Types.SizeDistributionData();
				// Every saved interval takes the grid's current unit, whatever unit it was loaded
				// with.
				sizeData.IntervalUOM = m_cstPartSizeGrid.UsingUOM;
				sizeData.Phase       = "Solid";

				// we assume the lower limitation is always greater than -1 which can be set by user.
				if (IsEmpty(row[1]))
					sizeData.LowerLimit = Convert.ToDouble(row[1]);

				if (IsEmpty(row[2]))
					sizeData.UpperLimit = Convert.ToDouble(row[2]);

				if (IsEmpty(row[3]))
					sizeData.MassFraction = Convert.ToDouble(row[3]);

				if (IsEmpty(row[4]))
					sizeData.SieveAssay = Convert.ToDouble(row[4]);

				//
				// only valid data will be recorded.
				// 
				if ( sizeData.LowerLimit > -1 &&
					sizeData.UpperLimit > -1  &&
					sizeData.MassFraction > -1)
				{
					// Rows are keyed by lower limit, so a later row with the same lower limit as
					// an earlier one is silently dropped; the first one wins.
					if (!slSizeDistribution.ContainsKey(sizeData.LowerLimit))
					{
						slSizeDistribution.Add(sizeData.LowerLimit, sizeData);
					}
				}
			}

			return slSizeDistribution;
		}


		/// <summary>
		/// Values of -1, 0 and empty are shown as blank cells, so a stored zero reads back as blank
		/// and CollectDataFromUI leaves that field at the default of SizeDistributionData.
		/// </summary>
		private object SetValueToCell(double value)
		{
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

			// here, we avoid to show "-1" in a cell.
			if (value.ToString() == "-1"
				|| value.ToString() == "")
			{
				return "";
			}

			return value.ToString();
		}



		#endregion Data Retrieve

	}
}
