using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Reflection;
using System.IO;
using System.Windows.Media.Effects;
using System.Data;

using BelneLia.BatchPlus.Utility;
using BelneLia.BatchPlus.ErrorReporter;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.Operations.DynamicListManager;
using BelneLia.BatchPlus.Types;



namespace BelneLia.BatchPlus.ResourceDialogs
{
    public class DialogHelper
    {
        static BelneLia.ABPDCodeCoverage abpdcc;
        static DialogHelper()
        {
            abpdcc = BelneLia.ABPDCodeCoverage.GetABPDCodeCoverage(typeof(DialogHelper));
        }
        /// <summary>
        /// Operator's help
        /// </summary>
        /// <param name="strFileSeg">The file name, without path and extension</param>
        /// <param name="strTopicID">Topic IDs are numbers.  As well as standard topic IDs, user-defined topic IDs are the CHKWords values specified in map files.</param>
        public static void LoadHelpDoc(string strFileSeg, string strTopicID)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            string strAssemblyLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // int.Parse throws if strTopicID is not a whole number in the current culture's
            // format.
            Utility.HTMLHelp.displayHelp(strFileSeg + ".chm", int.Parse(strTopicID));
        } 
        /// <summary>
        /// Factory method creating the requested Bitmap from within an embedded .resx file
        /// </summary>
        /// <remarks>
        /// We need to provide a public API to parameterize which
        /// assembly the image is loaded from.  Similarly, we need
        /// a public way of specify what path the icon or bitmap
        /// can be found inside the specified assembly.
        /// </remarks>
        /// <param name="path"> A path including the namespace for the assembly, but not
        /// including the assembly name or the "Properties.Resources." part of the resx namepsace. </param>
        /// <param name="name">The name of the icon of bitmap file</param>
        /// <param name="ass">The assembly having the icon or bitmap as an embedded resource</param>
        /// <returns>Icon</returns>
        /// <example>
        /// <code>
        /// icn = LoadImageFromEmbeddedResx("BelneLia.BatchPlus.ResourceDialogs.ICNHelp.ico", this.GetType().Assembly, Settings.Default.imageResourcePath);</code>
        /// </example>
        public static BitmapImage LoadImageFromEmbeddedResx(string path, string name, Assembly ass)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            if (ass == null) { throw new ArgumentNullException(); }
            // We could use ResourceManager here, but it does not provide legible oversight since
            // the seemingly arbitrary name objects... are in fact important data
            System.Windows.Media.Imaging.BitmapImage iconImage;
            iconImage = new BitmapImage();
            Stream imageStreamSource;
            // The resource name is built as path + ".Properties.Resources." + name; a wrong name
            // gives a null stream.
            imageStreamSource = ass.GetManifestResourceStream(path + ".Properties.Resources." + name);

            // The extension test ignores case. Names ending in anything other than .bmp or .ico
            // return an empty, uninitialised BitmapImage.
            if (name.EndsWith(".bmp", true, null))
            {
                iconImage.BeginInit();
                iconImage.StreamSource = imageStreamSource;
                iconImage.EndInit();
            }
            else if (name.EndsWith(".ico", true, null))
            {
                // Icons are drawn through System.Drawing and re-encoded to PNG in memory, then the
                // stream is rewound so the BitmapImage reads from its start.
                System.Drawing.Bitmap qbmp = new System.Drawing.Bitmap(imageStreamSource);
                MemoryStream ms = new MemoryStream();
                qbmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                qbmp.Dispose();
                iconImage.BeginInit();
                ms.Seek(0, SeekOrigin.Begin);
                iconImage.StreamSource = ms;
                iconImage.EndInit();
            }
            return iconImage;
        }
        /// <summary>
        /// Get the pathname to the HKEY_LOCAL_MACHINE branch of the Windows registry for BatchPlus
        /// </summary>
        /// <returns>Registry Path without "HKEY_LOCAL_MACHINE\"</returns>
        public static string GetRegistryPath()
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            return @"Software\BelneLia\Batch Plus\" + ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.GetVersionNumber() + ".0\\Aspen Batch Process Developer";
        }

        /// <summary>
        /// Load the list of units of measures (UOMs) from the BatchPlus project file
        /// </summary>
        /// <param name="abpdpnl"></param>
        /// <param name="lStepIDArg"></param>
        /// <param name="UOMName"></param>
        /// <returns></returns>
        public static List<string> LoadUOMList(ABPDProjectNamesLocations abpdpnl, long lStepIDArg, string UOMName)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            DynamicListManager listMgr;
            listMgr = DynamicListManager.GetDynamicListManagerSingleton(abpdpnl, lStepIDArg);
            List<string> strings = new List<string>();
            StringBuilder tableNameBuilder = new StringBuilder(UOMName);
            // The internal list table is named "InternalID:" + UOMName + "ListData"; the same name
            // selects the table in the returned DataSet.
            tableNameBuilder.Insert(0, "InternalID:");
            tableNameBuilder.Append("ListData");
            DataSet UomSchedulesDataSet = listMgr.GetInternalList(tableNameBuilder.ToString());
            if (UomSchedulesDataSet == null)
            {
                return strings;
            }
            DataRowCollection drc = UomSchedulesDataSet.Tables[tableNameBuilder.ToString()].Rows;
            foreach (DataRow dr in drc)
            {
                // Column 2 of each row holds the unit name shown in the list.
                strings.Add(dr[2].ToString());
            }
            strings.Sort(SortHelper.Compare);
            return strings;
        }

        /// <summary>
        /// Load UOM ID
        /// </summary>
        /// <param name="UOMName"></param>
        /// <returns></returns>
        public static string LoadPreferUOM(string UOMName, string Path, string FileName)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            return DefaultValuesManager.GetDefaultValuesManager(new ABPDProjectNamesLocations(Path, FileName)).GetDefaultUOM(
                ParseUOM(UOMName));
        }

        /// <summary>
        /// Load UOM ID
        /// </summary>
        /// <param name="UOMName"></param>
        /// <returns></returns>
        public static string LoadPreferUOM(string UOMName, DefaultValuesManager dvm)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            return dvm.GetDefaultUOM(ParseUOM(UOMName));
        }

        /// <summary>
        /// Load UOM ID
        /// </summary>
        /// <param name="tuom"></param>
        /// <returns></returns>
        public static string LoadPreferUOM(TypeUnitOfMeasure tuom, DefaultValuesManager dvm)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            return dvm.GetDefaultUOM(tuom);
        }

        /// <summary>
        /// Parse UOM string to UOM enum
        /// </summary>
        /// <param name="strUOM"></param>
        /// <returns></returns>
        static TypeUnitOfMeasure ParseUOM(string strUOM)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            // The display name "Flow Rate" contains a space that the enum member does not; all
            // other names must match a TypeUnitOfMeasure member, ignoring case, or Enum.Parse
            // throws.
            if (strUOM.CompareTo("Flow Rate") == 0)
            {
                strUOM = "FlowRate";
            }
            return (TypeUnitOfMeasure)Enum.Parse(typeof(TypeUnitOfMeasure), strUOM, true);
        }

        /// <summary>
        /// Build the style object for the combox
        /// </summary>
        /// <param name="items">String list which will show in the list</param>
        /// <returns>Style object of the combox</returns>
        public static Style BuildComboBoxStyleObject(List<string> items)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            Style comboBoxStyle = new Style(typeof(Infragistics.Windows.Editors.XamComboEditor));
            Infragistics.Windows.Editors.ComboBoxItemsProvider comBoxProvider = new Infragistics.Windows.Editors.ComboBoxItemsProvider();
            if (items != null)
            {
                foreach (string pref in items)
                {
                    comBoxProvider.Items.Add(pref);
                }
            }

            Setter styleStp = new Setter(Infragistics.Windows.Editors.XamComboEditor.ItemsProviderProperty, comBoxProvider);
            comboBoxStyle.Setters.Add(styleStp);
            return comboBoxStyle;
        }

        /// <summary>
        /// Build the style object for the combox
        /// </summary>
        public static Style BuildComboBoxStyleObject(IEnumerable itemsSource)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            Style comboBoxStyle = new Style(typeof(Infragistics.Windows.Editors.XamComboEditor));
            Infragistics.Windows.Editors.ComboBoxItemsProvider comBoxProvider = new Infragistics.Windows.Editors.ComboBoxItemsProvider();
            comBoxProvider.ItemsSource = itemsSource;
            Setter styleStp = new Setter(Infragistics.Windows.Editors.XamComboEditor.ItemsProviderProperty, comBoxProvider);
            comboBoxStyle.Setters.Add(styleStp);
            return comboBoxStyle;
        }

        public static void SetSelectedItem(System.Windows.Controls.ComboBox cb, long tagID)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            for (int i = 0; i < cb.Items.Count; i++)
            {
                ComboBoxItem item = cb.Items[i] as ComboBoxItem;
                // The cast to long unboxes Tag and throws if an item's Tag is null or holds a
                // boxed int or other type rather than a boxed long.
                if (item != null && (long)item.Tag == tagID)
                {
                    // Unofficial way to select an item in case you don't have a handy reference to the item:
                    cb.SelectedIndex = i;
                    break;
                }
            }
        }

        public static void SetSelectedItem(System.Windows.Controls.ComboBox cb, object content)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            for (int i = 0; i < cb.Items.Count; i++)
            {
                ComboBoxItem item = cb.Items[i] as ComboBoxItem;
                if (item != null && ((item.Content == content) || (content != null && content.Equals(item.Content))))
                {
                    cb.SelectedIndex = i;
                    break;
                }
            }
        }

        public static void RemoveItem(System.Windows.Controls.ComboBox cb, long tagID)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            List<int> deleted = new List<int>();
            for (int i = 0; i < cb.Items.Count; i++)
            {
                ComboBoxItem item = cb.Items[i] as ComboBoxItem;
                // The cast to long throws if an item's Tag is null or not a boxed long, so every
                // ComboBoxItem in this box must carry a long Tag.
                if (item != null && (long)item.Tag == tagID)
                {
                    deleted.Add(i);
                }
            }
            // The order of deletion must be from high to low index
            // So that deleting the highest indexed items first, then
            // delete lower ones, will not disrupt earlier deletions
            deleted.Sort();
            deleted.Reverse();
            foreach (int i in deleted)
            {
                cb.Items.RemoveAt(i);
            }
        }

        public static void RemoveItem(System.Windows.Controls.ComboBox cb, object content)
        {
            List<int> deleted = new List<int>();
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            for (int i = 0; i < cb.Items.Count; i++)
            {
                ComboBoxItem item = cb.Items[i] as ComboBoxItem;
                // Content is compared by reference here, not with Equals, so an equal string held
                // in a different instance is not removed; SetSelectedItem by content also accepts
                // Equals.
                if (item != null && item.Content == content)
                {
                    deleted.Add(i);
                }
            }
            // Same high-to-low order as the tag overload, so earlier removals do not shift the
            // indexes still to be removed.
            deleted.Sort();
            deleted.Reverse();
            foreach (int i in deleted)
            {
                cb.Items.RemoveAt(i);
            }
        }

        /// <summary>
        /// Add item into ComboBox at selected position
        /// </summary>
        /// <param name="comboBox"></param>
        /// <param name="item"></param>
        public static void InsertToSelectedIndex(ComboBox comboBox, object item)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            int selectedIndex = comboBox.SelectedIndex;
            // A selection outside the items, including -1 for no selection, appends the item at
            // the end and selects it instead of inserting.
            if (selectedIndex < 0 || selectedIndex > comboBox.Items.Count - 1)
            {
                comboBox.SelectedIndex = comboBox.Items.Add(item);
                return;
            }

            // Insert places the new item before the selected one, and the new item takes the old
            // selected index.
            comboBox.Items.Insert(selectedIndex, item);
            comboBox.SelectedIndex = selectedIndex;
        }

        /// <summary>
        /// Remove selected item
        /// </summary>
        /// <param name="comboBox"></param>
        public static void RemoveSelectedItem(ComboBox comboBox)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            int selectedIndex = comboBox.SelectedIndex;
            object selectedItem = comboBox.SelectedItem;
            comboBox.Items.Remove(selectedItem);
            // When the last item was removed, select the new last item; on an empty list this
            // gives -1, which clears the selection.
            if (selectedIndex > comboBox.Items.Count - 1)
            {
                selectedIndex = comboBox.Items.Count - 1;
            }
            comboBox.SelectedIndex = selectedIndex;
        }

        /// <summary>
        /// Sets the bitmap effect.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="bitmapEffect">The bitmap effect.</param>
        public static void SetBitmapEffect(UIElement element, BitmapEffect bitmapEffect)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            element.BitmapEffect = bitmapEffect;
        }

        /// <summary>
        /// Set the indicated control's indicator/ stated concern about the indicated control's value to "no indication" / "No concern"
        /// </summary>
        /// <param name="control">The control.</param>
        public static void ClearBitmapEffect(Control control)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            SetBitmapEffect(control, null);
            control.ToolTip = null;
        }

        /// <summary>
        /// Set the indicated control's indicator/ stated concern about the indicated control's value to error condition
        /// </summary>
        /// <param name="element">The element.</param>
        public static void SetErrorBitmapEffect(UIElement element)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            SetBitmapEffect(element, ABPDMediaResources.ogbeError);
        }

        /// <summary>
        /// Returns true if UOM is blank, otherwise false
        /// </summary>
        /// <param name="UOM"></param>
        /// <returns></returns>
        public static bool IsBlankUOM(string UOM)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            // A single space counts as blank, as well as null and empty.
            return (string.IsNullOrEmpty(UOM) || 0 == string.Compare(UOM, " "));
        }

        /// <summary>
        /// Guaranteed unique filename, given parameters
        /// </summary>
        /// <param name="locPath">Path to directory containing file</param>
        /// <param name="oldName">Name of database file, not including path or name extension</param>
        /// <param name="extName">Filename extension, including the dot</param>
        /// <returns>first file name versioned which does not already exist, not including name extension</returns>
        public static string GetImportFileName(string locPath, string oldName, string extName)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            string strNewName = oldName;
            int iVersion = 0;
            // locPath is concatenated directly, so it must end with a directory separator; extName
            // must include the dot. The loop ends only when a free name is found.
            while (File.Exists(locPath + strNewName + extName))
            {
                // Strip the previous "(n)" suffix before appending the next one, so names grow as
                // "a", "a(1)", "a(2)" rather than "a(1)(2)". Replace removes every occurrence of
                // "(n)", including one already present in the original name.
                strNewName = strNewName.Replace("(" + iVersion.ToString() + ")", "");
                iVersion++;
                strNewName = strNewName + "(" + iVersion.ToString() + ")";
            }
            // The returned name excludes the extension; the file can still be created by another
            // process before the caller uses the name.
            return strNewName;//returns first guaranteed unique file name under locPath.
        }
        /// <summary>
        /// Extract the row index of the active record or of the record within the last selected, if any, of a XamDataGrid
        /// </summary>
        /// <param name="dataGrid">The data grid.</param>
        /// <returns>System.Int32.</returns>
        public static int GetActiveRecordIndex(Infragistics.Windows.DataPresenter.XamDataGrid dataGrid)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            int recordIndex = -1;
            if (dataGrid.SelectedItems.Records.Count != 0)
            {
                recordIndex = dataGrid.SelectedItems.Records[0].Index;
            }
            // Each later check overwrites the earlier one, so the priority is active cell, then
            // active record, then first selected cell, then first selected record; -1 is returned
            // only when none of these exist.
            if (dataGrid.SelectedItems.Cells.Count != 0)
            {
                recordIndex = dataGrid.SelectedItems.Cells[0].Record.Index;
            }
            if (dataGrid.ActiveRecord != null)
            {
                recordIndex = dataGrid.ActiveRecord.Index;
            }
            if (dataGrid.ActiveCell != null)
            {
                recordIndex = dataGrid.ActiveCell.Record.Index;
            }
            return recordIndex;
        }

        /// <summary>
        /// Ends the edit mode.
        /// </summary>
        /// <param name="dataGrid">The data grid.</param>
        public static void EndEditMode(Infragistics.Windows.DataPresenter.XamDataGrid dataGrid)
        {
            if ((dataGrid != null) && (dataGrid.ActiveCell != null))
            {
                dataGrid.ActiveCell.EndEditMode();
            }
        }

        /// <summary>
        /// Set this active record.
        /// </summary>
        /// <param name="dataGrid">The data grid.</param>
        /// <param name="activeRecordIndex">Index of the active record.</param>
        public static void SetActiveRecord(Infragistics.Windows.DataPresenter.XamDataGrid dataGrid, int activeRecordIndex)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            if (dataGrid == null)
            {
                return;
            }

            // Clear the active cell first, since an active cell in another record would keep that
            // record active.
            dataGrid.ActiveCell = null;
            if (activeRecordIndex >= 0 && activeRecordIndex < dataGrid.Records.Count)
            {
                dataGrid.ActiveRecord = dataGrid.Records[activeRecordIndex];
                return;
            }
            // An index outside the records falls back to the first record; an empty grid keeps no
            // active record.
            if (dataGrid.Records.Count > 0)
            {
                dataGrid.ActiveRecord = dataGrid.Records[0];
            }
        }


        public static bool IsDouble(object objValue)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            bool isDouble = false;
            try
            {
                Double valueD = Convert.ToDouble(objValue);
                isDouble = true;
            }
            catch
            {
                isDouble = false;
            }

            return isDouble;
        }

        /// <summary>
        //Set exception handler
        /// </summary>
        public static void SetExceptionHandler()
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            // Each call adds another subscription; calling twice without ResetExceptionHandler
            // reports every error twice.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.UnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(Current_DispatcherUnhandledException);
        }

        /// <summary>
        //Reset exception handler
        /// </summary>
        public static void ResetExceptionHandler()
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            System.Windows.Threading.Dispatcher.CurrentDispatcher.UnhandledException -= Current_DispatcherUnhandledException;
        }

        /// <summary>
        /// Registered on the dispatcher of the thread that calls SetExceptionHandler. It reports
        /// the error and marks it handled so the application keeps running.
        /// </summary>
        static void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            try
            {
                Exception ex = e.Exception;
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"),
                                ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
                e.Handled = true;
            }
            catch (Exception)
            {
                // For here just to prevent a popup window from appearing
                // when expcetion is thrown from the exception handler event callback.
            }
            finally
            {
                // Runs whether or not reporting succeeded, so a wait cursor set before the failure
                // is always cleared.
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Get the property value of the indicated Property ID
        /// </summary>
        /// <param name="material">The indicated given material's properties.</param>
        /// <param name="propertyID">The indicated Property ID.</param>
        /// <returns>System.String.</returns>
        public static string GetPropertyValue(MaterialBase material, long propertyID)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            string value = string.Empty;
            // Missing, null or empty values all give an empty string, never null.
            if (material != null && material.Properties.ContainsKey(propertyID) && material.Properties[propertyID] != null && !string.IsNullOrEmpty(material.Properties[propertyID].Value))
            {
                value = material.Properties[propertyID].Value;
            }
            return value;
        }

        /// <summary>
        /// Get the UOM of the indicated Property ID
        /// </summary>
        /// <param name="material">The indicated given material's properties.</param>
        /// <param name="propertyID">The indicated Property ID.</param>
        /// <returns>System.String.</returns>
        public static string GetPropertyUOM(MaterialBase material, long propertyID)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            string value = string.Empty;
            if (material != null && material.Properties.ContainsKey(propertyID) && material.Properties[propertyID] != null && !string.IsNullOrEmpty(material.Properties[propertyID].UOM))
            {
                value = material.Properties[propertyID].UOM;
            }
            return value;
        }

        /// <summary>
        /// Initialize the textbox's text from the given material's properties of the indicated Property ID
        /// </summary>
        /// <param name="material">The indicated given material's properties.</param>
        /// <param name="textbox">The indicated Textbox control.</param>
        /// <param name="propertyID">The indicated Property ID.</param>
        public static void SetValueToTextBox(MaterialBase material, TextBox textbox, long propertyID)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            // Cleared first, so a missing property leaves the box empty rather than showing the
            // previous material's text.
            textbox.Text = string.Empty;
            if (material != null && material.Properties.ContainsKey(propertyID) &&
                material.Properties[propertyID] != null)
            {
                textbox.Text = material.Properties[propertyID].Value;
            }
        }

        /// <summary>
        /// Updates the indicated given material's properties from the indicated textbox's text.
        /// </summary>
        /// <param name="textbox">The indicated Textbox which contains the new data by user's input.</param>
        /// <param name="propertyID">The indicated Property ID.</param>
        /// <param name="material">The indicated given material.</param>
        /// <param name="materialManager">The MaterialManager.</param>
        public static void UpdatePropertyValue(TextBox textbox, long propertyID, MaterialBase material, MaterialManager materialManager)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            MaterialProperty oldProperty = null;
            if (material.Properties.ContainsKey(propertyID))
            {
                oldProperty = material.Properties[propertyID];
            }

            // An empty text box on an existing property marks it Delete but leaves it in the
            // dictionary, so the persistence layer can see and remove it.
            if (string.IsNullOrEmpty(textbox.Text) && oldProperty != null)
            {
                // Property has been deleted
                oldProperty.Value = textbox.Text;
                oldProperty.PropertyStatus = PersistenceStatus.Delete;
            }

            if (!string.IsNullOrEmpty(textbox.Text) && oldProperty == null)
            {
                //Property has been added
                oldProperty = new MaterialProperty();
                oldProperty.Value = textbox.Text;
                // The indexer throws if propertyID is not a known property type in
                // materialManager.
                oldProperty.PropertyType = materialManager.TypeMaterialProperties[propertyID];
                oldProperty.PropertyStatus = PersistenceStatus.New;
                material.Properties.Add(propertyID, oldProperty);
            }

            // After the add branch above, oldProperty already holds the text, so this branch does
            // not run for a new property; it only marks an existing property whose value differs.
            if (!string.IsNullOrEmpty(textbox.Text) && oldProperty != null && !textbox.Text.Equals(oldProperty.Value))
            {
                //Property has been changed
                oldProperty.Value = textbox.Text;
                oldProperty.PropertyStatus = PersistenceStatus.Modify;
            }
        }

        /// <summary>
        /// Updates the property value.
        /// </summary>
        /// <param name="propertyValue">The indicated Property value.</param>
        /// <param name="propertyID">The indicated Property ID.</param>
        /// <param name="material">The indicated given material.</param>
        /// <param name="materialManager">The MaterialManager.</param>
        public static void UpdatePropertyValue(string propertyValue, long propertyID, MaterialBase material, MaterialManager materialManager)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            MaterialProperty oldProperty = null;
            if (material.Properties.ContainsKey(propertyID))
            {
                oldProperty = material.Properties[propertyID];
            }

            if (string.IsNullOrEmpty(propertyValue) && oldProperty != null)
            {
                // Property has been deleted
                oldProperty.Value = propertyValue;
                oldProperty.PropertyStatus = PersistenceStatus.Delete;
            }

            if (!string.IsNullOrEmpty(propertyValue) && oldProperty == null)
            {
                //Property has been added
                oldProperty = new MaterialProperty();
                oldProperty.Value = propertyValue;
                oldProperty.PropertyType = materialManager.TypeMaterialProperties[propertyID];
                oldProperty.PropertyStatus = PersistenceStatus.New;
                material.Properties.Add(propertyID, oldProperty);
            }

            // After the add branch above, oldProperty already holds propertyValue, so a newly
            // added property keeps New status.
            if (!string.IsNullOrEmpty(propertyValue) && oldProperty != null && !propertyValue.Equals(oldProperty.Value))
            {
                //Property has been changed
                oldProperty.Value = propertyValue;
                oldProperty.PropertyStatus = PersistenceStatus.Modify;
            }
        }

        /// <summary>
        /// Updates the property UOM.
        /// </summary>
        /// <param name="uomValue">The indicated UOM value.</param>
        /// <param name="propertyID">The indicated Property ID.</param>
        /// <param name="material">The indicated given material.</param>
        /// <param name="materialManager">The MaterialManager.</param>
        public static void UpdatePropertyUOM(string uomValue, long propertyID, MaterialBase material, MaterialManager materialManager)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            MaterialProperty oldProperty = null;
            if (material.Properties.ContainsKey(propertyID))
            {
                oldProperty = material.Properties[propertyID];
            }

            if (string.IsNullOrEmpty(uomValue) && oldProperty != null)
            {
                // Property has been deleted
                oldProperty.UOM = uomValue;
                oldProperty.PropertyStatus = PersistenceStatus.Delete;
            }

            if (!string.IsNullOrEmpty(uomValue) && oldProperty == null)
            {
                //Property has been added
                oldProperty = new MaterialProperty();
                oldProperty.UOM = uomValue;
                oldProperty.PropertyType = materialManager.TypeMaterialProperties[propertyID];
                oldProperty.PropertyStatus = PersistenceStatus.New;
                material.Properties.Add(propertyID, oldProperty);
            }

            // After the add branch above, the UOM already matches, so this branch only runs for an
            // existing property with a different UOM.
            if (!string.IsNullOrEmpty(uomValue) && oldProperty != null && !uomValue.Equals(oldProperty.UOM))
            {
                //Property has been changed
                oldProperty.UOM = uomValue;
                // A property created in this same edit session keeps New status, so it is still
                // inserted rather than updated. The Value overloads below set Modify without this
                // check.
                if (oldProperty.PropertyStatus != PersistenceStatus.New)
                {
                    oldProperty.PropertyStatus = PersistenceStatus.Modify;
                }
            }
        }

        /// <summary>
        /// Update the combox's selected item with the given string value
        /// </summary>
        /// <param name="comboBox">The indicated ComboBox control.</param>
        /// <param name="value">The string value.</param>
        public static void SetValueToComboBox(ComboBox comboBox, string value)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            // Clear the selection first so that a null or empty value leaves the box with nothing
            // selected.
            comboBox.SelectedIndex = -1;
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            bool bIsExisted = false;

            // The foreach casts every item to string, so this throws if the combo box holds
            // anything other than strings, such as ComboBoxItem objects.
            foreach (string strItem in comboBox.Items)
            {
                if (strItem.Equals(value))
                {
                    comboBox.SelectedItem = strItem;
                    bIsExisted = true;
                    break;
                }
            }

            // A value not already in the list is appended and selected, so the stored value is
            // always shown even if it is not one of the standard choices.
            if (!bIsExisted)
            {
                comboBox.SelectedIndex=comboBox.Items.Add(value);
            }
        }

        /// <summary>
        /// Judges whether a textbox is modified or not associated with the given material's properties of the indicated Property ID
        /// </summary>
        /// <param name="material">The indicated material.</param>
        /// <param name="textbox">The indicated textbox.</param>
        /// <param name="propertyID">The indicated Property ID.</param>
        /// <returns>System.Boolean, true if it's modified, otherwise false.</returns>
        public static bool IsTextBoxModified(MaterialBase material, TextBox textbox, long propertyID)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            if (material == null)
            {
                return false;
            }

            bool bIsTextModified = false;
            MaterialProperty oldProperty = null;

            if (material.Properties.ContainsKey(propertyID))
            {
                oldProperty = material.Properties[propertyID];
            }

            // Clearing a property that was already empty does not count as a change, unlike
            // UpdatePropertyValue, which marks any existing property Delete when the text is
            // empty.
            if (string.IsNullOrEmpty(textbox.Text) && oldProperty != null && !string.IsNullOrEmpty(oldProperty.Value))
            {
                // Property has been deleted
                bIsTextModified = true;
            }

            if (!string.IsNullOrEmpty(textbox.Text) && oldProperty == null)
            {
                // Property has been added
                bIsTextModified = true;
            }

            if (!string.IsNullOrEmpty(textbox.Text) && oldProperty != null && !textbox.Text.Equals(oldProperty.Value))
            {
                //Property has been changed
                bIsTextModified = true;
            }

            return bIsTextModified;
        }

        /// <summary>
        /// Gets the unique MaterialID.
        /// </summary>
        /// <param name="manager">The given manager.</param>
        /// <param name="ID">The unique ID.</param>
        /// <returns>True if get a unique ID, otherwise false.</returns>
        public static bool GetUniqueMaterialID(MaterialManager manager, out long ID)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            const int MAXIMUMCYCLES = 1000;
            ID = UniqueID.GetUniqueMaterialID();
            int iCount = 1;
            // At most MAXIMUMCYCLES IDs are drawn. Reaching the limit returns false even if the
            // last ID drawn happened to be free, and ID then holds that last value.
            while (manager.Materials.ContainsKey(ID) && iCount < MAXIMUMCYCLES)
            {
                ++iCount;
                ID = UniqueID.GetUniqueMaterialID();
            }

            if (iCount < MAXIMUMCYCLES)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///copy a file from sourcePath to destinationLocations
        ///</summary>
        ///<param name="sourcePath">the file source path</param>
        ///<param name="destinationLocations">the file destination path</param>
        ///<return>true: copy success; false: copy fail.</return>
        public static bool CopyFile(string sourcePath, string destinationLocations, out string destFileFullPath)
        {
            destFileFullPath = null;
            try
            {
                FileInfo srcFile = new FileInfo(sourcePath);
                // Only the directory part of destinationLocations is used; the file keeps its
                // source name.
                destFileFullPath = System.IO.Path.GetDirectoryName(destinationLocations) + Path.DirectorySeparatorChar + srcFile.Name;
                if (File.Exists(destFileFullPath))
                {
                    // An existing copy is deleted first because File.Copy without overwrite throws
                    // when the target exists.
                    File.Delete(destFileFullPath);
                }

                File.Copy(sourcePath, destFileFullPath);
                // Resets attributes such as read-only from the source so the copy can be written
                // and later deleted.
                File.SetAttributes(destFileFullPath, FileAttributes.Normal);
            }
            catch (Exception ex)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"),
                                ErrorLevel.Error, ex.ToString(), true, false, true);
                destFileFullPath = null;
                return false;
            }

            return true;
        }

        public static bool DeleteTempDbFile(string tempDbFilePath)
        {
            try
            {
                if (File.Exists(tempDbFilePath))
                {
                    File.Delete(tempDbFilePath);
                    // Returns true only when a file existed and was deleted; a missing file gives
                    // false without a report.
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"),
                                ErrorLevel.Error, ex.ToString(), true, false, true);
                return false;
            }
        }

        /// <summary>
        /// Copy the "RegulatoryCategories.mdb" file to "tempPath" directory from the BatchPlus installed directory.
        /// </summary>
        /// <param name="prjNameLoc">The BatchPlus ABPD project names locations</param>
        /// <returns>The temporary "RegulatoryCategories.mdb" file; null for failure.</returns>
        public static string MoveRegulaCateDbFile(ABPDProjectNamesLocations prjNameLoc)
        {
            string destPath;

            // The copy's success is not checked here; on failure CopyFile reports the error and
            // destPath is null.
            CopyFile(MaterialManager.FindDatabaseDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) + "\\" + "RegulatoryCategories.mdb", prjNameLoc.Path, out destPath);
            return destPath;
        }

        //Check whether the equipment is used in a given project
        public static bool IsEquipmentUsedInProject(DataOperation dop, Equipment equipment, string caption, bool bPopMessage)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            if (equipment == null)
            {
                return false;
            }

            string message = "";
            // Condition 2:
            // Whether the equipment is used by schedules or other entities in project
            if (ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.IsUnmanagedRuntimeEnvironment)
            {
                // In the unmanaged host, the callback may supply its own message; the generic
                // "CannotDeleteItem" text is used only when it returns none.
                if (ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.EquipmentInProject(
                    equipment.EquipmentID, equipment.EquipmentName, ref message) || (dop != null && (dop.HasLongValue(equipment.EquipmentID))))
                {
                    if (string.IsNullOrEmpty(message))
                    {
                        message = ResourceKey.GetFormattedString("CannotDeleteItem", equipment.EquipmentName);
                    }
                    ErrorReporter.ErrorReporter.ReportError(caption, ErrorLevel.Warning, message, bPopMessage, false, false);
                    return true;
                }
            }

            // Also runs outside the unmanaged host, so references in dop block deletion in both
            // environments.
            if ((dop != null) && (dop.HasLongValue(equipment.EquipmentID)))
            {
                message = ResourceKey.GetFormattedString("CannotDeleteItem", equipment.EquipmentName);
                ErrorReporter.ErrorReporter.ReportError(caption, ErrorLevel.Warning, message, bPopMessage, false, false);
                return true;
            }

            return false;
        }

        //Check whether the equipment can be deleted
        public static bool IsCanBeDeleted(DataOperation dop, BelneLia.BatchPlus.ApplicationABPD.Plant plant, Equipment equipment, string msgCaption)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            // A null equipment counts as deletable, while IsEquipmentUsedInProject treats null as
            // not used.
            if (equipment == null)
            {
                return true;
            }

            // Usage in the project is checked before plant relations, and its warning is always
            // shown.
            if (IsEquipmentUsedInProject(dop, equipment, msgCaption, true))
            {
                return false;
            }

            string strMessage = "";

            // Condition 3:
            // Whether the equipment is reated some other equipments (e.g. Train or Stage)
            List<Equipment> relatedEquptList;
            if (plant.IsEquipmentRelated(equipment, out relatedEquptList))
            {
                string strRelatedEquption = "";
                // Each related name goes on its own line, and a trailing line break ends the list.
                if (relatedEquptList.Count > 0)
                {
                    foreach (Equipment lEquipment in relatedEquptList)
                    {
                        strRelatedEquption += "\n\r" + lEquipment.EquipmentName;
                    }
                    strRelatedEquption += "\n\r";
                }

                strMessage = ResourceKey.GetFormattedString("CantDeleteRelatedEquipment", strRelatedEquption);
                ErrorReporter.ErrorReporter.ReportError(msgCaption, ErrorLevel.Warning, strMessage, true, false, false);
                return false;
            }

            // Condition 4:
            // Whether the equipment is the member of a pool
            if (plant.IsEquipmentPoolRelated(equipment))
            {
                strMessage = ResourceKey.GetString("NotDeleteMemberOfPool");
                ErrorReporter.ErrorReporter.ReportError(msgCaption, ErrorLevel.Warning, strMessage, true, false, false);
                return false;
            }

            return true;
        }
    }
}
