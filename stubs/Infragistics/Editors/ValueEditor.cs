// Stands in for ValueEditor, the base of the editors of the Infragistics NetAdvantage WPF
// Editors (XamTextEditor, XamComboEditor, XamCheckEditor).
using System;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;

namespace Infragistics.Windows.Editors
{
    /// <summary>
    /// An editor of one value, shown through a WPF control it holds.
    /// </summary>
    public abstract class ValueEditor : ContentControl
    {
        /// <summary>The Value dependency property.</summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(ValueEditor), new FrameworkPropertyMetadata(null, OnValuePropertyChanged));

        /// <summary>The IsReadOnly dependency property.</summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ValueEditor), new FrameworkPropertyMetadata(false, OnIsReadOnlyPropertyChanged));

        private bool m_bFromUser;
        private bool m_bShowing;
        private bool m_bFromCell;
        internal CellValuePresenter m_host;

        /// <summary>The value being shown or entered.</summary>
        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>Whether the user is kept from changing the value.</summary>
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        /// <summary>Makes the editor of a type: XamComboEditor, XamCheckEditor, else XamTextEditor.</summary>
        internal static ValueEditor Create(Type type)
        {
            if (type == typeof(XamComboEditor))
            {
                return new XamComboEditor();
            }
            if (type == typeof(XamCheckEditor))
            {
                return new XamCheckEditor();
            }
            return new XamTextEditor();
        }

        /// <summary>Shows a value that is no edit: the cell's, or one chosen from code.</summary>
        internal void ShowCellValue(object value)
        {
            m_bFromCell = true;
            Value = value;
            m_bFromCell = false;
        }

        /// <summary>Called by an editor when the user changed its control.</summary>
        protected void SetValueFromUser(object value)
        {
            if (m_bShowing)
            {
                return;
            }
            m_bFromUser = true;
            Value = value;
            m_bFromUser = false;
        }

        /// <summary>Shows the value again, as when the control's choices changed.</summary>
        protected void ShowCurrentValue()
        {
            m_bShowing = true;
            ShowValue(Value);
            m_bShowing = false;
        }

        /// <summary>Shows a value in the editor's control.</summary>
        protected abstract void ShowValue(object value);

        /// <summary>Lets the user change the control or keeps him from it.</summary>
        protected abstract void ShowReadOnly(bool bReadOnly);

        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ValueEditor editor = (ValueEditor)d;
            if (!editor.m_bFromUser)
            {
                editor.m_bShowing = true;
                editor.ShowValue(e.NewValue);
                editor.m_bShowing = false;
            }
            if (!editor.m_bFromCell && editor.m_host != null)
            {
                editor.m_host.OnEditorValueChanged();
            }
        }

        private static void OnIsReadOnlyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ValueEditor)d).ShowReadOnly((bool)e.NewValue);
        }
    }
}
