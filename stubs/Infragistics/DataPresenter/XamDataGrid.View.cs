// Stands in for the presentation of XamDataGrid of the Infragistics NetAdvantage WPF
// DataPresenter: a header row of labels and a row of cell presenters per record.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Infragistics.Windows.DataPresenter
{
    public partial class XamDataGrid
    {
        private StackPanel m_panel;
        private bool m_bViewPending;

        private void InitializeView()
        {
            m_panel = new StackPanel();
            ScrollViewer viewer = new ScrollViewer();
            viewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            viewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            viewer.Content = m_panel;
            Content = viewer;
            Loaded += new RoutedEventHandler(Grid_Loaded);
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            BuildView();
        }

        /// <summary>A field's settings, name, place or visibility changed.</summary>
        internal void OnFieldChanged(Field field)
        {
            foreach (Record record in m_lstRecords)
            {
                foreach (Cell cell in ((DataRecord)record).Cells.CreatedCells)
                {
                    if (cell.m_presenter != null && (field == null || cell.Field == field))
                    {
                        cell.m_presenter.ApplySettings();
                    }
                }
            }
            InvalidateView();
        }

        /// <summary>The layouts, their fields or their settings changed.</summary>
        internal void OnLayoutChanged()
        {
            InvalidateView();
        }

        /// <summary>Rebuilds the rows once the grid is shown and the current changes are over.</summary>
        private void InvalidateView()
        {
            if (IsLoaded && !m_bViewPending)
            {
                m_bViewPending = true;
                Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(BuildView));
            }
        }

        private void BuildView()
        {
            m_bViewPending = false;
            foreach (UIElement element in m_panel.Children)
            {
                Panel row = element as Panel;
                if (row != null)
                {
                    row.Children.Clear();
                }
            }
            m_panel.Children.Clear();
            if (m_fieldLayouts.Count == 0)
            {
                return;
            }

            List<Field> fields = new List<Field>();
            foreach (Field field in m_fieldLayouts[0].Fields)
            {
                if (field.Visibility != Visibility.Collapsed)
                {
                    fields.Add(field);
                }
            }
            fields.Sort(delegate(Field x, Field y)
            {
                int nOrder = x.Column.CompareTo(y.Column);
                return nOrder != 0 ? nOrder : x.Index.CompareTo(y.Index);
            });

            m_panel.Children.Add(BuildRow(fields, null));
            foreach (Record record in m_lstRecords)
            {
                m_panel.Children.Add(BuildRow(fields, (DataRecord)record));
            }

            IBindingList bindingList = m_dataSource as IBindingList;
            if (LayoutSetting(delegate(FieldLayoutSettings s) { return s.AllowAddNew; }) == true && bindingList != null && bindingList.AllowNew)
            {
                Button addNew = new Button();
                addNew.Content = "Add new record";
                addNew.HorizontalAlignment = HorizontalAlignment.Left;
                addNew.Click += new RoutedEventHandler(AddNew_Click);
                m_panel.Children.Add(addNew);
            }
        }

        /// <summary>
        /// A row: a record selector, then the labels (record null) or the record's cell presenters,
        /// one column per field sharing the width by ColumnSpan.
        /// </summary>
        private Grid BuildRow(List<Field> fields, DataRecord record)
        {
            Grid row = new Grid();
            row.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(14) });
            Border selector = new Border();
            selector.BorderBrush = SystemColors.ControlDarkBrush;
            selector.BorderThickness = new Thickness(0, 0, 1, 1);
            selector.Background = Brushes.Transparent;
            row.Children.Add(selector);

            for (int i = 0; i < fields.Count; i++)
            {
                ColumnDefinition column = new ColumnDefinition();
                column.Width = new GridLength(Math.Max(1, fields[i].ColumnSpan), GridUnitType.Star);
                column.MaxWidth = fields[i].Settings.CellMaxWidth;
                row.ColumnDefinitions.Add(column);

                FrameworkElement element;
                if (record == null)
                {
                    element = LabelFor(fields[i]);
                }
                else
                {
                    element = CellValuePresenter.FromCell(record.Cells[fields[i]]);
                }
                element.Visibility = fields[i].Visibility;
                Grid.SetColumn(element, i + 1);
                row.Children.Add(element);
            }

            if (record != null)
            {
                record.m_row = row;
                record.m_selector = selector;
                selector.Tag = record;
                selector.MouseLeftButtonDown += new MouseButtonEventHandler(Selector_MouseLeftButtonDown);
                UpdateRecordView(record);
            }
            return row;
        }

        private LabelPresenter LabelFor(Field field)
        {
            if (field.m_labelPresenter == null)
            {
                field.m_labelPresenter = new LabelPresenter(field);
            }
            field.m_labelPresenter.ApplySettings();
            return field.m_labelPresenter;
        }

        /// <summary>Shows a record's visibility, selection and activation in its row.</summary>
        internal void UpdateRecordView(Record record)
        {
            if (record == null || record.m_row == null)
            {
                return;
            }
            record.m_row.Visibility = record.Visibility;
            if (m_selectedItems.m_lstRecords.Contains(record))
            {
                record.m_selector.Background = SystemColors.HighlightBrush;
            }
            else if (record == m_activeRecord)
            {
                record.m_selector.Background = SystemColors.ControlDarkBrush;
            }
            else
            {
                record.m_selector.Background = Brushes.Transparent;
            }
        }

        /// <summary>Shows in a cell's presenter whether the cell is selected and whether it is active.</summary>
        internal void UpdateCellView(Cell cell)
        {
            if (cell != null && cell.m_presenter != null)
            {
                cell.m_presenter.ShowState();
            }
        }

        /// <summary>
        /// A click on a record selector focuses the grid (ending an edit), activates the record
        /// and selects it (with Ctrl, adds it to the selection or takes it out).
        /// </summary>
        private void Selector_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Record record = (Record)((Border)sender).Tag;
            Focus();
            if (!ActivateRecord(record))
            {
                return;
            }
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                SelectRecord(record, !record.IsSelected);
            }
            else
            {
                ClearSelection();
                SelectRecord(record, true);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Enter in an edited cell ends the edit and goes no further (so no default button takes
        /// it). Delete deletes the selected records once the KeyDown handlers of the grid and its
        /// parents have left the key unhandled.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Enter && m_cellInEdit != null)
            {
                EndEditMode(m_cellInEdit);
                e.Handled = true;
            }
            else if (e.Key == Key.Delete)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(delegate()
                {
                    if (!e.Handled)
                    {
                        DeleteSelectedDataRecords();
                    }
                }));
            }
        }

        private void AddNew_Click(object sender, RoutedEventArgs e)
        {
            AddNewDataItem();
        }
    }
}
