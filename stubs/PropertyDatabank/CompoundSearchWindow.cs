// Stand-in for the compound search control of the pure-component property databank product:
// the user searches one databank and adds the compounds chosen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace PropertyDatabank
{
    /// <summary>
    /// Handles the compounds that the user adds from the search window.
    /// </summary>
    /// <param name="sender">The search window.</param>
    /// <param name="lstCompounds">The compounds chosen.</param>
    public delegate void CompoundsSelectedHandler(object sender, List<DatabankCompound> lstCompounds);

    /// <summary>
    /// A window to search one databank by text and molecular-weight range and add compounds.
    /// Compounds whose names are excluded (already in the project) are not offered.
    /// </summary>
    public class CompoundSearchWindow : Window
    {
        /// <summary>The catalog searched.</summary>
        private readonly Databank m_catalog;

        /// <summary>The databank searched.</summary>
        private readonly string m_strDatabank;

        /// <summary>Names not offered, upper case.</summary>
        private readonly HashSet<string> m_setExcluded = new HashSet<string>();

        /// <summary>The search text.</summary>
        private readonly TextBox m_txtFind = new TextBox();

        /// <summary>The lowest molecular weight.</summary>
        private readonly TextBox m_txtMWFrom = new TextBox();

        /// <summary>The highest molecular weight.</summary>
        private readonly TextBox m_txtMWTo = new TextBox();

        /// <summary>The compounds found.</summary>
        private readonly ListBox m_lbResult = new ListBox();

        /// <summary>
        /// Raised when the user adds the compounds chosen.
        /// </summary>
        public event CompoundsSelectedHandler CompoundsSelected;

        /// <summary>
        /// Creates the search window of a databank.
        /// </summary>
        /// <param name="catalog">The catalog that holds the databank.</param>
        /// <param name="strDatabank">The databank name.</param>
        /// <param name="excludedNames">Names of compounds not to offer.</param>
        public CompoundSearchWindow(Databank catalog, string strDatabank, IEnumerable<string> excludedNames)
        {
            m_catalog = catalog;
            m_strDatabank = strDatabank;
            foreach (string strName in excludedNames)
            {
                m_setExcluded.Add((strName ?? string.Empty).ToUpperInvariant());
            }
            Title = "Search " + strDatabank;
            Width = 420;
            Height = 420;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            m_lbResult.SelectionMode = SelectionMode.Extended;
            m_lbResult.Height = 260;

            Button btnFind = new Button { Content = "Find", Margin = new Thickness(3) };
            Button btnAdd = new Button { Content = "Add", Margin = new Thickness(3) };
            Button btnClose = new Button { Content = "Close", Margin = new Thickness(3) };
            btnFind.Click += (s, e) => Find();
            btnAdd.Click += (s, e) => AddSelected();
            btnClose.Click += (s, e) => Close();

            StackPanel spRange = new StackPanel { Orientation = Orientation.Horizontal };
            spRange.Children.Add(new TextBlock { Text = "Molecular weight from ", Margin = new Thickness(3) });
            m_txtMWFrom.Width = 60;
            m_txtMWTo.Width = 60;
            spRange.Children.Add(m_txtMWFrom);
            spRange.Children.Add(new TextBlock { Text = " to ", Margin = new Thickness(3) });
            spRange.Children.Add(m_txtMWTo);
            StackPanel spButtons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            spButtons.Children.Add(btnFind);
            spButtons.Children.Add(btnAdd);
            spButtons.Children.Add(btnClose);
            StackPanel spMain = new StackPanel { Margin = new Thickness(6) };
            spMain.Children.Add(new TextBlock { Text = "Name, alias, formula or CAS number:", Margin = new Thickness(3) });
            spMain.Children.Add(m_txtFind);
            spMain.Children.Add(spRange);
            spMain.Children.Add(m_lbResult);
            spMain.Children.Add(spButtons);
            Content = spMain;
            Find();
        }

        /// <summary>
        /// Lists the compounds of the databank that match the criteria and are not excluded.
        /// </summary>
        private void Find()
        {
            m_lbResult.Items.Clear();
            foreach (DatabankCompound compound in m_catalog.Search(m_strDatabank, m_txtFind.Text, ReadBound(m_txtMWFrom, 0.0), ReadBound(m_txtMWTo, double.MaxValue)))
            {
                if (!m_setExcluded.Contains(compound.Name.ToUpperInvariant()))
                {
                    m_lbResult.Items.Add(compound);
                }
            }
        }

        /// <summary>
        /// Hands the compounds chosen to the listeners and stops offering them.
        /// </summary>
        private void AddSelected()
        {
            List<DatabankCompound> lstChosen = new List<DatabankCompound>();
            foreach (DatabankCompound compound in m_lbResult.SelectedItems)
            {
                lstChosen.Add(compound);
                m_setExcluded.Add(compound.Name.ToUpperInvariant());
            }
            if (lstChosen.Count > 0 && CompoundsSelected != null)
            {
                CompoundsSelected(this, lstChosen);
            }
            Find();
        }

        /// <summary>
        /// Reads a number from a box; an empty or invalid entry gives the default.
        /// </summary>
        private static double ReadBound(TextBox txtBound, double dDefault)
        {
            double dValue;
            return double.TryParse(txtBound.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue) ? dValue : dDefault;
        }
    }
}
