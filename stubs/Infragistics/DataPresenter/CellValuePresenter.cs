// Stands in for CellValuePresenter of the Infragistics NetAdvantage WPF DataPresenter: the
// element that shows a cell, holding the cell's editor.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// Shows one cell: its Value, and the editor that the field (or the cell) asks for.
    /// </summary>
    public class CellValuePresenter : ContentControl
    {
        /// <summary>The Value dependency property.</summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(CellValuePresenter));

        private Cell m_cell;
        private ValueEditor m_editor;
        private Style m_appliedStyle;
        private UIElement m_selectedMark;
        private UIElement m_activeMark;

        static CellValuePresenter()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CellValuePresenter), new FrameworkPropertyMetadata(typeof(CellValuePresenter)));
        }

        private CellValuePresenter(Cell cell)
        {
            m_cell = cell;
            ApplySettings();
        }

        /// <summary>The value of the cell.</summary>
        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>The editor showing the cell's value.</summary>
        public ValueEditor Editor
        {
            get { return m_editor; }
        }

        /// <summary>The field of the cell.</summary>
        public Field Field
        {
            get { return m_cell.Field; }
        }

        /// <summary>The record of the cell.</summary>
        public DataRecord Record
        {
            get { return m_cell.Record; }
        }

        /// <summary>
        /// The presenter of a cell (one per cell, made when first asked for).
        /// </summary>
        public static CellValuePresenter FromCell(Cell cell)
        {
            if (cell.m_presenter == null)
            {
                cell.m_presenter = new CellValuePresenter(cell);
            }
            return cell.m_presenter;
        }

        /// <summary>
        /// The presenter of the cell of a record in a field.
        /// </summary>
        public static CellValuePresenter FromRecordAndField(DataRecord record, Field field)
        {
            return FromCell(record.Cells[field]);
        }

        /// <summary>Takes the field's presenter style (when it changed) and editor settings.</summary>
        internal void ApplySettings()
        {
            Style style = m_cell.Field.Settings.CellValuePresenterStyle ?? m_cell.Record.m_grid.FieldSettings.CellValuePresenterStyle;
            if (style != m_appliedStyle)
            {
                m_appliedStyle = style;
                if (style == null)
                {
                    ClearValue(StyleProperty);
                }
                else
                {
                    Style = style;
                }
            }
            UpdateEditor();
        }

        /// <summary>
        /// Gives the cell the editor its settings ask for: the cell's EditorStyle, else the
        /// field's, else the grid's; the editor type of the settings (XamTextEditor when unset)
        /// unless that style is for another editor; read-only where editing is not allowed.
        /// </summary>
        internal void UpdateEditor()
        {
            FieldSettings own = m_cell.Field.Settings;
            FieldSettings all = m_cell.Record.m_grid.FieldSettings;
            Style style = m_cell.EditorStyle ?? own.EditorStyle ?? all.EditorStyle;
            Type type = own.EditorType ?? all.EditorType ?? typeof(XamTextEditor);
            if (style != null && !style.TargetType.IsAssignableFrom(type))
            {
                type = style.TargetType;
            }
            if (m_editor == null || !type.IsInstanceOfType(m_editor))
            {
                if (m_editor != null)
                {
                    m_editor.m_host = null;
                }
                m_editor = ValueEditor.Create(type);
                m_editor.m_host = this;
                Content = m_editor;
            }
            if (style == null)
            {
                m_editor.ClearValue(StyleProperty);
            }
            else
            {
                m_editor.Style = style;
            }
            if ((own.AllowEdit ?? all.AllowEdit) == false)
            {
                m_editor.IsReadOnly = true;
            }
            else
            {
                m_editor.ClearValue(ValueEditor.IsReadOnlyProperty);
            }
            Refresh();
        }

        /// <summary>Shows the cell's current value, in the editor too unless it is being edited.</summary>
        internal void Refresh()
        {
            Value = m_cell.Value;
            if (m_cell.Record.m_grid.m_cellInEdit != m_cell)
            {
                m_editor.ShowCellValue(Value);
            }
        }

        /// <summary>Finds the template's marks of a selected and of the active cell, and shows them.</summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            m_selectedMark = GetTemplateChild("PART_Selected") as UIElement;
            m_activeMark = GetTemplateChild("PART_Active") as UIElement;
            ShowState();
        }

        /// <summary>Shows whether the cell is selected and whether it is the active cell.</summary>
        internal void ShowState()
        {
            if (m_selectedMark != null)
            {
                m_selectedMark.Visibility = m_cell.IsSelected ? Visibility.Visible : Visibility.Collapsed;
            }
            if (m_activeMark != null)
            {
                m_activeMark.Visibility = m_cell.IsActive ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>The user changed the value in the editor.</summary>
        internal void OnEditorValueChanged()
        {
            m_cell.Record.m_grid.OnEditorValueChanged(m_cell);
        }

        /// <summary>
        /// A click on the cell makes it the active cell; when that is refused, the click goes no
        /// further, so the editor does not take the focus.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            m_cell.Record.m_grid.ActiveCell = m_cell;
            if (!m_cell.IsActive)
            {
                e.Handled = true;
            }
        }

        /// <summary>The cell becomes active when its editor takes the focus, and its edit ends when the focus leaves.</summary>
        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            if ((bool)e.NewValue)
            {
                m_cell.Record.m_grid.ActiveCell = m_cell;
            }
            else
            {
                m_cell.EndEditMode();
            }
        }
    }
}
