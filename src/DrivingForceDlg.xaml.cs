/*
 * Lets the user edit a reaction's two driving-force terms through one shared detail panel, with a
 * combo box to switch between them. SetData deep-copies Term1 and Term2 into working copies keyed
 * by their combo items, so edits do not touch the reaction until GetData runs. On each switch, the
 * handler validates the panel, saves it into the copy of the term being left, and loads the copy
 * of the new term. GetData saves the visible term, then copies both working copies back into the
 * reaction's terms.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelneLia.BatchPlus.Types;
using BelneLia.BatchPlus.Operations.Configuration;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Interaction logic for DrivingForceDlg.xaml
    /// </summary>
    public partial class DrivingForceDlg : UserControl
    {
        private CultureHelper m_CultureHelper;
        /// <summary>
        /// Set just before the handler reverts a rejected switch, so the SelectionChanged raised by
        /// that revert returns at once instead of validating and loading again.
        /// </summary>
        private bool m_bTermNotChange;
        private Reaction m_reactData;
        /// <summary>
        /// Working copies of the two terms, keyed by cbiTerm1 and cbiTerm2. SetData fills them, so
        /// the handler and GetData both need SetData to have run first.
        /// </summary>
        private Dictionary<ComboBoxItem, DrivingForceTerm> m_dtTempDriveTemps;
        private static ABPDCodeCoverage abpdcc;

        static DrivingForceDlg()
        {
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(typeof(DrivingForceDlg));
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
        }

        public DrivingForceDlg(Dictionary<long, ReactElement> dtReactants, Dictionary<long, ReactElement> dtProducts)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            InitializeComponent();
            InitializeDataFields(dtReactants, dtProducts);
        }

        private void InitializeDataFields(Dictionary<long, ReactElement> dtReactants, Dictionary<long, ReactElement> dtProducts)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            m_CultureHelper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(KineticDlg).Assembly);
            m_dtTempDriveTemps = new Dictionary<ComboBoxItem, DrivingForceTerm>();
            detailControl.InitializeGrid(dtReactants, dtProducts, m_CultureHelper.GetString("ReactionDrvForce"));
            cmbTerm.SelectionChanged += new SelectionChangedEventHandler(cmbTerm_SelectionChanged);
        }

        void cmbTerm_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (m_bTermNotChange)
            {
                m_bTermNotChange = false;
                return;
            }
            // Invalid entries block the switch. Example: Term 1 is shown with "abc" in A and the
            // user picks Term 2; validation warns, the flag is set and Term 1 is reselected, whose
            // event then only clears the flag, so Term 1 stays with its text. With nothing removed
            // (the first selection) the load goes ahead.
            if (!detailControl.ValidateData() && e.RemovedItems.Count > 0)
            {
                m_bTermNotChange = true;
                cmbTerm.SelectedItem = e.RemovedItems[0] as ComboBoxItem;
                return;
            }
            if (cmbTerm.SelectedIndex >= 0 && cmbTerm.SelectedItem != null)
            {
                ComboBoxItem removedItem = e.RemovedItems.Count == 0 ? null :  e.RemovedItems[0] as ComboBoxItem ;
                // The panel is written into a copy only when leaving a term, so this keeps the
                // edits of the term being left.
                if (removedItem != null && removedItem.Content != null && m_dtTempDriveTemps.ContainsKey(removedItem))
                    detailControl.GetData(m_dtTempDriveTemps[removedItem]);
                // The panel's SetData leaves a coefficient box unchanged when its value is null,
                // so clearing first keeps the old term's text from showing under the new term.
                detailControl.ClearData();
                detailControl.SetData(m_dtTempDriveTemps[cmbTerm.SelectedItem as ComboBoxItem]);
            }
        }

        public void SetData(Reaction reactData)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (reactData != null)
            {
                m_reactData = reactData;
                // The tags hold the reaction's own term objects; edits go only to the deep copies
                // below.
                cbiTerm1.Tag = reactData.Term1;
                cbiTerm2.Tag = reactData.Term2;
                m_dtTempDriveTemps[cbiTerm1] = DeepCopyTool.GetCopyToolSingleton().GetObject(reactData.Term1) as DrivingForceTerm;
                m_dtTempDriveTemps[cbiTerm2] = DeepCopyTool.GetCopyToolSingleton().GetObject(reactData.Term2) as DrivingForceTerm;
                // When this changes the selection, SelectionChanged fires and the handler loads
                // Term 1's copy into the panel.
                cmbTerm.SelectedItem = cbiTerm1;
            }
        }
        public void GetData()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (m_reactData != null)
            {
                // The visible term's edits reach its copy only on a switch, so they are saved here
                // first; without this the last edits on screen would be lost.
                if (m_dtTempDriveTemps.ContainsKey(cmbTerm.SelectedItem as ComboBoxItem))
                    detailControl.GetData(m_dtTempDriveTemps[cmbTerm.SelectedItem as ComboBoxItem]);

                ReadTermData(m_reactData.Term1, cbiTerm1, m_dtTempDriveTemps);
                ReadTermData(m_reactData.Term2, cbiTerm2, m_dtTempDriveTemps);
            }
        }

        /// <summary>
        /// Writes one working copy back: the coefficient object is taken over as is, and both
        /// exponent dictionaries are refilled from the copy's.
        /// </summary>
        public static void ReadTermData(DrivingForceTerm dfTerm, ComboBoxItem cmbItem, Dictionary<ComboBoxItem, DrivingForceTerm> dtTempDriveTerms)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            dfTerm.DrivingForceCoefficient = dtTempDriveTerms[cmbItem].DrivingForceCoefficient;
            ReadTermGrid(dfTerm.ReactantExponentDictionary, dtTempDriveTerms[cmbItem].ReactantExponentDictionary);
            ReadTermGrid(dfTerm.ProductExponentDictionary, dtTempDriveTerms[cmbItem].ProductExponentDictionary);
        }

        public static void ReadTermGrid(Dictionary<long, DrivingForceExponent> destDict, Dictionary<long, DrivingForceExponent> srcDict)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // Clearing first leaves the destination with exactly the source's entries, so rows
            // removed from the copy also vanish from the reaction's dictionary.
            destDict.Clear();
            foreach (KeyValuePair<long, DrivingForceExponent> keyValue in srcDict)
            {
                destDict.Add(keyValue.Key, keyValue.Value);
            }
        }
        public Boolean ValidateData()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // Checks only the term now shown; the other term was last edited only before a switch
            // that passed this same check.
            return detailControl.ValidateData();
        }
    }

}
