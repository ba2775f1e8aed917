/*
 * Binds a WPF text box and combo box to one material property value and its unit of measure. The
 * constructor fills the combo box from the unit lists named in the params array, selects the
 * material's unit or a preferred default, and then hooks the selection and text events. Callers
 * set Material to reload both controls, then use IsModified, IsInputValid and
 * UpdataMaterialProperty to detect edits, validate them and write them back. Units move between
 * display and internal form through GetLocalizedUOM and GetUOMInternalValue, and the
 * bAutomatedChanged flag stops the selection handler from reacting to selections the code makes
 * itself.
 */
using BelneLia.BatchPlus.ApplicationALTAVAN;
using MaterialManager = BelneLia.BatchPlus.ApplicationABPD.MaterialManager;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Types;
using BelneLia.BatchPlus.Utility;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// This class is used to manage the situations that value is used associated with the uom along.
    /// </summary>
    internal class ValueUOMViewManager
    {
        /// <summary>
        /// Null means no material: ResetValueUOM then shows the default unit, and the update and
        /// modified checks return early.
        /// </summary>
        private MaterialBase material;
        /// <summary>
        /// When both IDs are equal, the unit is kept in the UOM part of one property; otherwise it
        /// is the Value of a separate property (see GetUOMInMaterial).
        /// </summary>
        private long valuePropertyID = -1;
        private long uomPropertyID = -1;
        private TextBox txbValue;
        private ComboBox cmbUOM;
        /// <summary>
        /// Preferred unit loaded from the first list name; it stays empty when no list names are
        /// passed.
        /// </summary>
        private string defaultUOM = string.Empty;
        /// <summary>
        /// Set while the code itself changes the combo selection, so the reentrant SelectionChanged
        /// call returns at once.
        /// </summary>
        private bool bAutomatedChanged = false;
        /// <summary>
        /// A single space counts as "no unit", as do null and empty, in IsNULLUOM.
        /// </summary>
        private const string NULL_UOM_VALUE = " ";
        /// <summary>
        /// When true, the combo box holds display strings from the language database, and these are
        /// turned back into internal keys before any comparison or store.
        /// </summary>
        private bool useLocalizedUOM = false;
        /// <summary>
        /// Searched in order for unit translations; the first name also picks the default unit.
        /// </summary>
        private List<string> uomNameList = new List<string>();
        private string defaultUOMListName;
        private ALTAVANProjectNamesLocations location;
        private ALTAVANCodeCoverage abpdcc;

        /// <summary>
        /// Field assignment must come before FillUOMComboBox and ResetValueUOM, which read the
        /// controls and location. RegisterEvent runs last so that the initial fill and selection
        /// raise no UOMChanged or ValueChanged.
        /// </summary>
        public ValueUOMViewManager(long valuePropertyIDArg, TextBox textBox, long UOMPropertyIDArg, ComboBox comboBox, DefaultValuesManager dvm, Project ownerProject, ALTAVANProjectNamesLocations abpdpnl, bool bUseLocalizedUOMArg, params string[] uomNameArray)
        {
            abpdcc = ALTAVANCodeCoverage.GetALTAVANCodeCoverage(GetType());
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // With no list names the combo box stays empty, defaultUOM stays empty and
            // defaultUOMListName stays null.
            if (uomNameArray != null && uomNameArray.Length > 0)
            {
                uomNameList.AddRange(uomNameArray);
                defaultUOMListName = uomNameArray[0];
                this.defaultUOM = DialogHelper.LoadPreferUOM(this.defaultUOMListName, dvm);
            }
            this.valuePropertyID = valuePropertyIDArg;
            this.txbValue = textBox;
            this.uomPropertyID = UOMPropertyIDArg;
            this.cmbUOM = comboBox;
            this.location = abpdpnl;
            this.useLocalizedUOM = bUseLocalizedUOMArg;
            // Units are loaded for the owner project's current step.
            this.FillUOMComboBox(this.location, ownerProject.StepIDCurrent);
            this.ResetValueUOM();
            this.RegisterEvent();
        }

        /// <summary>
        /// Constructor for sharing the same property ID for UOM
        /// </summary>
        /// <param name="propertyID"> The property ID both for value and UOM </param>
        /// <param name="textBox">TextBox part in the view.</param>
        /// <param name="comboBox">Combobox part in the view.</param>
        public ValueUOMViewManager(long propertyID, TextBox textBox, ComboBox comboBox, DefaultValuesManager dvm, Project ownerProject, ALTAVANProjectNamesLocations abpdpnl, bool bUseLocalizedUOMArg, params string[] uomNameArray)
            : this(propertyID, textBox, propertyID, comboBox, dvm, ownerProject, abpdpnl, bUseLocalizedUOMArg, uomNameArray)
        {
            // The chained constructor has already created abpdcc, so logging here works.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
        }

        #region Properties
        /// <summary>
        /// Setting a material reloads the text and unit. Because events are registered by then,
        /// this also raises ValueChanged and can raise UOMChanged.
        /// </summary>
        public MaterialBase Material
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                return this.material;
            }
            set
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                this.material = value;
                ResetValueUOM();
            }
        }

        public long ValuePropertyID
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                return valuePropertyID;
            }
        }

        public long UOMPropertyID
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                return uomPropertyID;
            }
        }
        #endregion

        #region Public

        /// <summary>
        /// Clear the error bitmap effect from views
        /// </summary>
        public void ClearErrorEffect()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            DialogHelper.ClearBitmapEffect(this.txbValue);
            DialogHelper.ClearBitmapEffect(this.cmbUOM);
        }

        /// <summary>
        /// Update the material with input data.
        /// </summary>
        /// <param name="materialManager"></param>
        public void UpdataMaterialProperty(MaterialManager materialManager)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Without a material nothing is written, not even the unit.
            if (this.material == null)
            {
                return;
            }

            // The value is written before the unit, and UpdateUOM writes the unit only if it
            // differs from the material.
            DialogHelper.UpdatePropertyValue(this.txbValue, this.valuePropertyID, this.material, materialManager);
            this.UpdateUOM(materialManager);
        }

        /// <summary>
        /// True if the input values has any change compared to the material 
        /// </summary>
        /// <returns></returns>
        public bool IsModified()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Short-circuits, so the unit is not checked once the value is seen as changed. When
            // nothing changed, stale error marks are cleared.
            bool bModified = this.IsValueModified() || this.IsUOMModified();
            if (!bModified)
            {
                this.ClearErrorEffect();
            }

            return bModified;
        }

        /// <summary>
        /// True if the input values are valid.
        /// </summary>
        /// <param name="materialManager"></param>
        /// <returns></returns>
        public bool IsInputValid(MaterialManager materialManager)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // The selection is turned into its internal key so the checks and validation use the
            // stored form.
            string selectedUOM = this.GetUOMInternalValue(this.cmbUOM.SelectedItem as string);

            // Old marks are cleared first so only the errors from this check remain.
            ClearErrorEffect();
            bool bValid = true;
            // Check NULLUOM
            if ( ( ! string.IsNullOrEmpty(this.txbValue.Text) ) && IsNULLUOM(selectedUOM) )
            {
                bValid = false;
                DialogHelper.SetErrorBitmapEffect(this.cmbUOM);
                this.cmbUOM.ToolTip = ResourceKey.GetNULLUOMMessage(this.valuePropertyID);
                this.cmbUOM.Focus();
            }

            // Check the material default value constraint.
            string errorMessage = string.Empty;
            // Runs even after the unit check failed, so both controls can be marked at once. It
            // reads this.material.MaterialTypeID, so a material must be set.
            if (!materialManager.ValidateMaterialPropertyValue(this.material.MaterialTypeID, this.valuePropertyID, this.txbValue.Text, selectedUOM, out errorMessage))
            {
                bValid = false;
                DialogHelper.SetErrorBitmapEffect(this.txbValue);
                this.txbValue.ToolTip = errorMessage;
            }
 
            return bValid;
        }

        /// <summary>
        /// Set the value text box enable value as input.
        /// </summary>
        /// <param name="isEnabled"></param>
        public void EnableValueTextBox(bool isEnabled)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            this.txbValue.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Set the UOM combo box enable value as input
        /// </summary>
        /// <param name="isEnabled"></param>
        public void EnableUOMComboBox(bool isEnabled)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            this.cmbUOM.IsEnabled = isEnabled;
        }
        #endregion

        #region Events

        /// <summary>
        /// The events carry no arguments; subscribers read the current state from the controls
        /// themselves.
        /// </summary>
        public delegate void UOMChangedHandler();
        public delegate void ValueChangedHandler();
        public event UOMChangedHandler UOMChanged;
        public event ValueChangedHandler ValueChanged;

        /// <summary>
        /// UOM manager
        /// Every time the view changed the selected UOM, it should re-format the 
        /// value text box to the selected UOM based on the conversion in the 
        /// material property.
        /// </summary>
        /// <param name="sender">The combobox</param>
        /// <param name="e">event argument</param>
        private void UOMComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Ignore selections made by this class while it snaps back to the default unit.
            if (this.bAutomatedChanged)
            {
                return;
            }

            // Defaults to true so any ordinary user change raises UOMChanged; only the blank-unit
            // branch can turn it off.
            Boolean bTextBoxReformatted = true;
            // The first selection has no removed item, so the blank-unit snap-back applies only to
            // a change from one item to another.
            if ((e.RemovedItems.Count > 0) && (e.AddedItems.Count > 0))
            {
                // oldUOM is the unit stored in the material; previousUOM is the unit the user just
                // left.
                string oldUOM = this.GetUOMInMaterial();
                string previousUOM = this.GetUOMInternalValue(e.RemovedItems[0] as string);
                string internalNewUOM = this.GetUOMInternalValue(e.AddedItems[0] as string);
                // Choosing the blank unit puts the default back. The flag makes the nested
                // SelectionChanged raised by that assignment return early.
                if (this.IsNULLUOM(internalNewUOM))
                {
                    this.bAutomatedChanged = true;
                    if (false == this.useLocalizedUOM)
                    {
                        this.cmbUOM.SelectedItem = this.defaultUOM;
                    }
                    else
                    {
                        // The localized default is looked up only in the first unit list.
                        this.cmbUOM.SelectedItem = StaticListDataManager.GetStaticListDataManager(this.location.FullPathLanguageDatabase).GetDisplayValue(this.defaultUOMListName + "ListData", this.defaultUOM);
                    }

                    // Moving from the default to blank and back leaves the visible unit unchanged.
                    // UOMChanged fires only if the material stores a non-blank unit other than the
                    // default. Example: default "kg" and material "g" gives true; a material unit
                    // of "kg" or blank gives false. If the previous unit was not the default, the
                    // flag stays true.
                    if (this.IsDefaultUOM(previousUOM, this.defaultUOM))
                    {
                        bTextBoxReformatted = (!this.IsNULLUOM(oldUOM)) && (!this.IsDefaultUOM(oldUOM, this.defaultUOM));
                    }

                    this.bAutomatedChanged = false;
                }
            }

            if (this.UOMChanged != null && bTextBoxReformatted)
            {
                UOMChanged();
            }
            // Reset again on every path so a leftover true cannot block later user changes.
            this.bAutomatedChanged = false;
        }

        /// <summary>
        /// Value control event manager 
        /// Every time the view changed the value based on the user input, it should call
        /// outside's handler if any
        /// </summary>
        /// <param name="sender">The text box</param>
        /// <param name="e">event argument</param>
        private void ValueTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Fires on every text change, including text set by ResetValueUOM after registration.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if (this.ValueChanged != null)
            {
                ValueChanged();
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Called once from the constructor; a second call would subscribe the handlers twice.
        /// </summary>
        private void RegisterEvent()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            this.cmbUOM.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(UOMComboBox_SelectionChanged);
            this.txbValue.TextChanged += new System.Windows.Controls.TextChangedEventHandler(ValueTextBox_TextChanged);
        }

        private void ResetValueUOM()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // The text is cleared first so no text from an earlier material stays when the new one
            // is written.
            this.txbValue.Text = string.Empty;
            if (this.material == null)
            {
                // With no material the default unit is shown, in display form when localization is
                // on.
                this.cmbUOM.SelectedItem = this.GetLocalizedUOM(this.defaultUOM);
                return;
            }

            DialogHelper.SetValueToTextBox(this.material, this.txbValue, this.valuePropertyID);
            string uomInMaterial = this.GetUOMInMaterial();
            if (IsNULLUOM(uomInMaterial))
            {
                this.cmbUOM.SelectedItem = this.GetLocalizedUOM(this.defaultUOM);
            }
            else
            {
                this.cmbUOM.SelectedItem = this.GetLocalizedUOM(uomInMaterial);
            }
        }

        /// <summary>
        /// A unit list name maps to its static list by adding "ListData"; a null or empty name
        /// gives null.
        /// </summary>
        private string GetUOMListDataName(string uomName)
        {
            if (!string.IsNullOrEmpty(uomName))
            {
                return uomName + "ListData";
            }

            return null;
        }

        /// <summary>
        /// Each list is tried in order and the first non-empty display value wins. When
        /// localization is off or no list matches, the input comes back unchanged. Example: with
        /// localization off, "kg" gives "kg".
        /// </summary>
        private string GetLocalizedUOM(string currentUOM)
        {
            if (this.useLocalizedUOM)
            {
                foreach (string uomName in this.uomNameList)
                {
                    string temp = StaticListDataManager.GetStaticListDataManager(this.location.FullPathLanguageDatabase).GetDisplayValue(this.GetUOMListDataName(uomName), currentUOM);
                    if (!string.IsNullOrEmpty(temp))
                    {
                        return temp;
                    }
                }
            }

            return currentUOM;
        }

        /// <summary>
        /// The reverse of GetLocalizedUOM: it looks up the key for a display string in each list in
        /// turn. An unmatched string is returned as is and then treated as an internal unit.
        /// </summary>
        private string GetUOMInternalValue(string localizedUOM)
        {
            if (this.useLocalizedUOM)
            {
                foreach (string uomName in this.uomNameList)
                {
                    string temp = StaticListDataManager.GetStaticListDataManager(location.FullPathLanguageDatabase).GetKey(this.GetUOMListDataName(uomName), localizedUOM);
                    if (!string.IsNullOrEmpty(temp))
                    {
                        return temp;
                    }
                }
            }

            return localizedUOM;
        }

        /// <summary>
        /// Returns empty when there is no material or it lacks the unit property. A shared property
        /// gives its UOM field; a separate property gives its Value.
        /// </summary>
        private string GetUOMInMaterial()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            var uomInMaterial = string.Empty;
            if (this.material != null && this.material.Properties.ContainsKey(this.uomPropertyID))
            {
                if (this.valuePropertyID != this.uomPropertyID)
                {
                    uomInMaterial = this.material.Properties[this.uomPropertyID].Value;
                }
                else
                {
                    uomInMaterial = this.material.Properties[this.uomPropertyID].UOM;
                }
            }

            return uomInMaterial;
        }

        /// <summary>
        /// Null, empty and a single space all count as no unit.
        /// </summary>
        private Boolean IsNULLUOM(string UOMTarget)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            return (null == UOMTarget) || string.IsNullOrEmpty(UOMTarget) || NULL_UOM_VALUE.Equals(UOMTarget);
        }

        /// <summary>
        /// With a null default only null matches. Otherwise string Equals applies, so the match is
        /// exact and case-sensitive.
        /// </summary>
        private Boolean IsDefaultUOM(object actualValue, object defaultValue)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if (defaultValue == null)
            {
                return (actualValue == null);
            }
            else
            {
                return defaultValue.Equals(actualValue);
            }
        }

        private bool IsValueModified()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            return DialogHelper.IsTextBoxModified(this.material, this.txbValue, this.valuePropertyID);
        }

        /// <summary>
        /// With no material it reports no change. If the material has no unit, a selection other
        /// than the default counts as a change. The default also counts when a value is typed, so
        /// that unit gets stored. Example: material blank, default "kg", selection "kg": text "5"
        /// gives true and empty text gives false. If the material has a unit, only a different
        /// selection counts.
        /// </summary>
        private bool IsUOMModified()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if (this.material == null)
            {
                return false;
            }

            bool bModified = false;
            string uomInMaterial = this.GetUOMInMaterial();
            string selectedUOM = this.GetUOMInternalValue(this.cmbUOM.SelectedItem as string);
            if (this.IsNULLUOM(uomInMaterial))
            {
                if (!this.IsDefaultUOM(selectedUOM, this.defaultUOM))
                {
                    bModified = true;
                }
                else
                {
                    bModified = !string.IsNullOrEmpty(this.txbValue.Text);
                }
            }

            if ((!this.IsNULLUOM(uomInMaterial)) && (!uomInMaterial.Equals(selectedUOM)))
            {
                bModified = true;
            }

            return bModified;
        }

        private void UpdateUOM(MaterialManager materialManager)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            string valueUOM = string.Empty;
            // With nothing selected the unit written is an empty string.
            if (this.cmbUOM.SelectedIndex != -1)
            {
                valueUOM = this.GetUOMInternalValue(this.cmbUOM.SelectedItem.ToString());
            }

            // A shared property gets its UOM part updated; a separate unit property gets its value
            // set to the unit.
            if (IsUOMModified())
            {
                if (this.valuePropertyID == this.uomPropertyID)
                {
                    DialogHelper.UpdatePropertyUOM(valueUOM, this.valuePropertyID, this.material, materialManager);
                }
                else
                {
                    DialogHelper.UpdatePropertyValue(valueUOM, this.uomPropertyID, this.material, materialManager);
                }
            }
        }

        /// <summary>
        /// Items are appended to the combo box, so it is meant to be filled once from the
        /// constructor.
        /// </summary>
        private void FillUOMComboBox(ALTAVANProjectNamesLocations location, long stepID)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            List<string> localizedUOMList = new List<string>();
            OperationsTypeManager.GetOperationsTypeManagerSingleton();
            foreach (string uomName in uomNameList)
            {
                // Units are loaded per list name for the given step, with the location passed as
                // the ABPD locations type.
                List<string> uomList = DialogHelper.LoadUOMList((ABPDProjectNamesLocations)location, stepID, uomName);
                foreach (string uom in uomList)
                {
                    if (this.useLocalizedUOM)
                    {
                        // Each unit is stored in its display form from its own list, which
                        // GetUOMInternalValue later maps back.
                        localizedUOMList.Add(StaticListDataManager.GetStaticListDataManager(location.FullPathLanguageDatabase).GetDisplayValue(GetUOMListDataName(uomName), uom));
                    }
                    else
                    {
                        localizedUOMList.Add(uom);
                    }
                }
            }
            // Units from all lists are merged and sorted together with SortHelper.Compare, and
            // duplicates across lists are not removed.
            localizedUOMList.Sort(SortHelper.Compare);
            foreach (string uom in localizedUOMList)
            {
                cmbUOM.Items.Add(uom);
            }
        }
        #endregion
    }
}
