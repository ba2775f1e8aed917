// Stands in for FieldSettings, FieldLayoutSettings and LabelClickAction of the Infragistics
// NetAdvantage WPF DataPresenter.
using System;
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// What a click on a field's label does.
    /// </summary>
    public enum LabelClickAction
    {
        /// <summary>The usual action, which selects nothing.</summary>
        Default,
        /// <summary>Nothing happens.</summary>
        Nothing
    }

    /// <summary>
    /// Settings of a field, or of every field when set on the grid. A setting left unset on a
    /// field takes the grid's value.
    /// </summary>
    public class FieldSettings
    {
        private bool? m_bAllowEdit;
        private Type m_editorType;
        private Style m_editorStyle;
        private Style m_labelPresenterStyle;
        private Style m_cellValuePresenterStyle;
        private double m_dCellMaxWidth = double.PositiveInfinity;

        /// <summary>Raised when a setting changes.</summary>
        internal event EventHandler Changed;

        /// <summary>Whether the cells can be edited (unset: yes).</summary>
        public bool? AllowEdit
        {
            get { return m_bAllowEdit; }
            set { m_bAllowEdit = value; OnChanged(); }
        }

        /// <summary>The kind of editor the cells use (XamTextEditor when unset).</summary>
        public Type EditorType
        {
            get { return m_editorType; }
            set { m_editorType = value; OnChanged(); }
        }

        /// <summary>The style given to the cells' editors.</summary>
        public Style EditorStyle
        {
            get { return m_editorStyle; }
            set { m_editorStyle = value; OnChanged(); }
        }

        /// <summary>The style given to the field's label.</summary>
        public Style LabelPresenterStyle
        {
            get { return m_labelPresenterStyle; }
            set { m_labelPresenterStyle = value; OnChanged(); }
        }

        /// <summary>The style given to the presenters of the cells.</summary>
        public Style CellValuePresenterStyle
        {
            get { return m_cellValuePresenterStyle; }
            set { m_cellValuePresenterStyle = value; OnChanged(); }
        }

        /// <summary>What a click on the label does; no action selects anything.</summary>
        public LabelClickAction LabelClickAction { get; set; }

        /// <summary>The widest the field's column may grow.</summary>
        public double CellMaxWidth
        {
            get { return m_dCellMaxWidth; }
            set { m_dCellMaxWidth = value; OnChanged(); }
        }

        private void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Settings of a field layout, or of every layout when set on the grid.
    /// </summary>
    public class FieldLayoutSettings
    {
        private bool? m_bAutoGenerateFields;
        private bool? m_bAllowDelete;
        private bool? m_bAllowAddNew;

        /// <summary>Raised when a setting changes.</summary>
        internal event EventHandler Changed;

        /// <summary>Whether a field is made for each column or property of the data that has none (unset: yes).</summary>
        public bool? AutoGenerateFields
        {
            get { return m_bAutoGenerateFields; }
            set { m_bAutoGenerateFields = value; OnChanged(); }
        }

        /// <summary>Whether selected records can be deleted (unset: yes).</summary>
        public bool? AllowDelete
        {
            get { return m_bAllowDelete; }
            set { m_bAllowDelete = value; OnChanged(); }
        }

        /// <summary>Whether the grid offers a row that adds a new record (unset: no).</summary>
        public bool? AllowAddNew
        {
            get { return m_bAllowAddNew; }
            set { m_bAllowAddNew = value; OnChanged(); }
        }

        private void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }
    }
}
