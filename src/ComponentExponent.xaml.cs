using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows;
using System.Data;
using System.Reflection;
using BelneLia.BatchPlus.Types;
using BelneLia.BatchPlus.ErrorReporter;
using BelneLia.BatchPlus.Utility;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.Operations.Configuration;
using Infragistics.Windows.DataPresenter;

//*****@@**General**@@*****
namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// ComponentExponent.xaml 的交互逻辑
    /// </summary>
    public partial class ComponentExponent : UserControl
    {
        //*****@@**Properties**@@*****
        /// <summary>
        /// The datatable as the datasouce of grid
        /// </summary>
        DataTable sourceTable;


        /// <summary>
        /// Define the constant string to show the fields name of grid
        /// </summary>
        private const string FIELD_COMPONENT = "Component";
        private const string FIELD_EXPONENT = "Exponent";

        /// <summary>
        /// Define the constant int value to represent the index of field
        /// </summary>
        private const int FIELD_CONPONENT_INDEX = 0;
        private const int FIELD_EXPONENT_INDEX = 1;

        /// <summary>
        /// Define the control name for different usage
        /// </summary>
        public string Name
        {
            set;
            get;
        }

        /// <summary>
        /// Define the helper class to get the resource with specific culture
        /// </summary>
        private CultureHelper m_CultureHelper;

        /// <summary>
        /// The code coverage logger of this control
        /// </summary>
        private ABPDCodeCoverage abpdcc;

        //*****@@**Constructor**@@*****
        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentExponent"/> class
        /// </summary>
        public ComponentExponent()
        {
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            InitializeComponent();
            // implement the initilization of the member data
            IntialData();
        }

        //*****@@**Methods**@@*****
        /// <summary>
        /// Implement the logic of the valid the data of grid
        /// </summary>
        /// <param name="strOwnerName">The name of owner, it will be showed in the error message</param>
        /// <returns>return if the data vali or not</returns>
        public bool ValidateData(string strOwnerName)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            int iRowNum = 0;
            foreach (DataRow row in sourceTable.Rows)
            {
                iRowNum++;
                // Empty cells are allowed and skipped; only non-empty text must parse as a double.
                if (row[FIELD_EXPONENT_INDEX] != null && !string.IsNullOrEmpty(row[FIELD_EXPONENT_INDEX].ToString()))
                {
                    // vali the value can be cast as double value
                    try
                    {
                        Convert.ToDouble(row[FIELD_EXPONENT_INDEX]);
                    }
                    catch
                    {
                        // not a number, report it and return false
                        ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("ReactionMsgTitle"), ErrorLevel.Error,
                         m_CultureHelper.GetFormattedString("EnterNumForCompExponent", iRowNum.ToString() + m_CultureHelper.GetFormattedString("ReactionCompExponentForGrid", Name) + m_CultureHelper.GetFormattedString("ReactionCompExponentForPart", strOwnerName)), true, false, false);
                        ((dgvComponentExponent.Records[iRowNum - 1] as DataRecord).Cells[FIELD_EXPONENT_INDEX]).IsSelected = true;

                        // Stop at the first bad entry so only one error is reported and one cell
                        // is selected.
                        return false;
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// Implement the logic of the set data to grid
        /// </summary>
        /// <param name="dcExponent">dictionary of the id as the key and the DrivingForceExponent as the value </param>
        public void SetData(Dictionary<long, DrivingForceExponent> dcExponent)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            List<DrivingForceExponent> dfeTempList = new List<DrivingForceExponent>();
            dfeTempList.AddRange(dcExponent.Values);
            // Sorting gives the same row order that InitializeGrid used, e.g. three exponents fill
            // rows 0, 1 and 2 in sorted order.
            SortHelper.InsertSort(dfeTempList, DrivingForceExponent.Compare);
            int iRowNum = 0;
            foreach (DrivingForceExponent ch in dfeTempList)
            {
                string strExp = ch.Exponent.HasValue ? ch.Exponent.ToString() : "";
                // Rows are matched by position: both lists are sorted with the same kind of
                // ordering, and the record's Tag guards that row iRowNum really holds this
                // CoefficientID. An exponent with no value leaves the cell as it was, so call
                // ClearData first to reset stale entries.
                if (!string.IsNullOrEmpty(strExp) && (long)dgvComponentExponent.Records[iRowNum].Tag == ch.CoefficientID)
                {
                    sourceTable.Rows[iRowNum][FIELD_EXPONENT_INDEX] = strExp;
                }
                iRowNum++;
            }
        }

        /// <summary>
        /// Implement the logic of the clear the grid data
        /// </summary>
        public void ClearData()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            foreach (DataRow row in sourceTable.Rows)
            {
                // Only the exponent column is cleared; the component names and the record Tags
                // stay in place for reuse.
                row[FIELD_EXPONENT_INDEX] = "";
            }
        }

        /// <summary>
        /// Implement the logic of get data from the grid,
        /// </summary>
        /// <param name="dictionary">dictionary of the id as the key and the DrivingForceExponent as the value </param>
        public void GetData(Dictionary<long, DrivingForceExponent> dictionary)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            int iRowNum = 0;
            // clear the dictionary
            dictionary.Clear();
            foreach (DataRow row in sourceTable.Rows)
            {
                // Each row's DrivingForceExponent is copied from the one stored in InitializeGrid,
                // so the cell Tag is never changed by this method. The same DataTable row index is
                // used against the grid records, which assumes the grid is not sorted or filtered.
                DrivingForceExponent exponentTemp = DeepCopyTool.GetCopyToolSingleton().GetObject((dgvComponentExponent.Records[iRowNum] as DataRecord).Cells[FIELD_CONPONENT_INDEX].Tag) as DrivingForceExponent;
                long iCoeId = (long)dgvComponentExponent.Records[iRowNum].Tag;
                
                if (sourceTable.Rows[iRowNum][FIELD_EXPONENT_INDEX] != null && !string.IsNullOrEmpty(sourceTable.Rows[iRowNum][FIELD_EXPONENT_INDEX].ToString()))
                {
                    exponentTemp.Exponent = Convert.ToDouble(sourceTable.Rows[iRowNum][FIELD_EXPONENT_INDEX]);
                }
                else
                {
                    exponentTemp.Exponent = null;
                }
                // Add throws if two rows share a CoefficientID, so the reactant keys must map to
                // distinct coefficient ids.
                dictionary.Add(iCoeId, exponentTemp);
                iRowNum++;
            }
        }

        /// <summary>
        /// Implement the logic of the initialize the grid, give the name to grid,
        /// and add the data from the dictionary to datatable that the grid container
        /// </summary>
        /// <param name="dtReactants">The reactants to add the grid</param>
        /// <param name="strGridName">the name of the grid</param>
        public void InitializeGrid(Dictionary<long, ReactElement> dtReactants, string strGridName)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // Name is used in validation error messages to tell grids apart.
            Name = strGridName;
            List<ReactElement> reactTempList = new List<ReactElement>();
            reactTempList.AddRange(dtReactants.Values);
            // This order fixes the row layout that SetData and GetData depend on. Calling this
            // twice appends rows without clearing, which shifts the record indexes.
            SortHelper.InsertSort(reactTempList, ReactElement.Compare);
            int iRowNum = 0;
            foreach (ReactElement iComponent in reactTempList)
            {
                sourceTable.Rows.Add(((MaterialBase)iComponent.Component).Name, "");
                // Each grid record is created by binding to the row just added to sourceTable, so
                // this Tag must be set only after Rows.Add. Record index and table row index stay
                // in step because both start empty and grow together.
                dgvComponentExponent.Records[iRowNum].Tag = iComponent.CoefficientID;
                DrivingForceExponent temp = new DrivingForceExponent(iComponent.CoefficientID);
                temp.ReactElement = ReactionDataCopyTool.GetSingleton().CloneReactElement(iComponent);
                (dgvComponentExponent.Records[iRowNum] as DataRecord).Cells[0].Tag = temp;
                iRowNum++;
            }
        }
        /// <summary>
        /// Implement the logic to check if there is any data in the grid
        /// </summary>
        /// <returns>return if there is no data in the grid</returns>
        public bool HasData()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            foreach (DataRow row in sourceTable.Rows)
            {
                // Returns true as soon as any exponent cell holds text, even text that is not a
                // number.
                if (row[FIELD_EXPONENT_INDEX] != null && !string.IsNullOrEmpty(row[FIELD_EXPONENT_INDEX].ToString()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Implement the initilization of the member data
        /// </summary>
        private void IntialData()
        {
            // The culture helper and table are created before any public method runs, because
            // every method reads sourceTable or m_CultureHelper.
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // initialize the culture helper
            m_CultureHelper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(KineticDlg).Assembly);
            // create the datatable
            sourceTable = new DataTable("Component Exponent");
            sourceTable.Columns.Add(FIELD_COMPONENT);
            sourceTable.Columns.Add(FIELD_EXPONENT);
            // set the source of grid
            dgvComponentExponent.DataSource = sourceTable.DefaultView;
        }
    }
}
