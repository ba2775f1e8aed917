// Stands in for the data binding of XamDataGrid of the Infragistics NetAdvantage WPF
// DataPresenter: fields and records made from the DataSource, kept in step with it.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using Infragistics.Windows.DataPresenter.Events;

namespace Infragistics.Windows.DataPresenter
{
    public partial class XamDataGrid
    {
        private IEnumerable m_dataSource;
        private PropertyDescriptorCollection m_properties = PropertyDescriptorCollection.Empty;

        /// <summary>
        /// The data: a DataView (its rows become the records) or any list of objects. Setting it
        /// makes a new record for each item and raises InitializeRecord for each; later additions,
        /// removals and changes in a DataView or observable list show in the records at once.
        /// </summary>
        public IEnumerable DataSource
        {
            get { return m_dataSource; }
            set
            {
                if (value == m_dataSource)
                {
                    return;
                }
                Listen(m_dataSource, false);
                m_dataSource = value;
                foreach (Record record in m_lstRecords)
                {
                    Forget(record);
                }
                m_lstRecords.Clear();
                Listen(m_dataSource, true);
                ReadProperties();
                SyncRecords();
            }
        }

        /// <summary>The data member a field shows, or null for an UnboundField or when the items have none of its name.</summary>
        internal PropertyDescriptor FindProperty(Field field)
        {
            return field.Name == null || field is UnboundField ? null : m_properties.Find(field.Name, true);
        }

        private void Listen(IEnumerable source, bool bListen)
        {
            IBindingList bindingList = source as IBindingList;
            INotifyCollectionChanged observable = source as INotifyCollectionChanged;
            if (bindingList != null)
            {
                if (bListen)
                {
                    bindingList.ListChanged += Source_ListChanged;
                }
                else
                {
                    bindingList.ListChanged -= Source_ListChanged;
                }
            }
            else if (observable != null)
            {
                if (bListen)
                {
                    observable.CollectionChanged += Source_CollectionChanged;
                }
                else
                {
                    observable.CollectionChanged -= Source_CollectionChanged;
                }
            }
        }

        private void Source_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged)
            {
                if (e.NewIndex >= 0 && e.NewIndex < m_lstRecords.Count)
                {
                    ((DataRecord)m_lstRecords[e.NewIndex]).RefreshCells();
                }
            }
            else if (e.ListChangedType == ListChangedType.PropertyDescriptorAdded ||
                e.ListChangedType == ListChangedType.PropertyDescriptorDeleted ||
                e.ListChangedType == ListChangedType.PropertyDescriptorChanged)
            {
                ReadProperties();
                foreach (Record record in m_lstRecords)
                {
                    ((DataRecord)record).RefreshCells();
                }
            }
            else
            {
                SyncRecords();
            }
        }

        private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SyncRecords();
        }

        /// <summary>
        /// Reads the data members of the items and, unless AutoGenerateFields is false, adds a
        /// field to the first layout for each member that has none.
        /// </summary>
        private void ReadProperties()
        {
            m_properties = PropertyDescriptorCollection.Empty;
            ITypedList typedList = m_dataSource as ITypedList;
            if (typedList != null)
            {
                m_properties = typedList.GetItemProperties(null);
            }
            else if (m_dataSource != null)
            {
                foreach (object item in m_dataSource)
                {
                    m_properties = TypeDescriptor.GetProperties(item);
                    break;
                }
            }
            if (m_dataSource == null)
            {
                return;
            }
            FieldLayout layout = EnsureLayout();
            if (LayoutSetting(delegate(FieldLayoutSettings s) { return s.AutoGenerateFields; }) != false)
            {
                foreach (PropertyDescriptor property in m_properties)
                {
                    if (layout.Fields[property.Name] == null)
                    {
                        Field field = new Field();
                        field.Name = property.Name;
                        layout.Fields.Add(field);
                    }
                }
            }
        }

        private FieldLayout EnsureLayout()
        {
            if (m_fieldLayouts.Count == 0)
            {
                m_fieldLayouts.Add(new FieldLayout());
            }
            return m_fieldLayouts[0];
        }

        /// <summary>
        /// Brings the records in line with the items of the data source: a record is kept for an
        /// item (or DataView row) it already stands for, the others are dropped, a new record is
        /// made for each new item and InitializeRecord is raised for it.
        /// </summary>
        private void SyncRecords()
        {
            Dictionary<object, DataRecord> existing = new Dictionary<object, DataRecord>(ReferenceEqualityComparer.Instance);
            foreach (Record record in m_lstRecords)
            {
                DataRecord dataRecord = (DataRecord)record;
                existing[KeyOf(dataRecord.DataItem)] = dataRecord;
            }

            List<Record> records = new List<Record>();
            List<DataRecord> added = new List<DataRecord>();
            if (m_dataSource != null)
            {
                FieldLayout layout = EnsureLayout();
                foreach (object item in m_dataSource)
                {
                    object key = KeyOf(item);
                    DataRecord dataRecord;
                    if (existing.TryGetValue(key, out dataRecord))
                    {
                        existing.Remove(key);
                        dataRecord.SetDataItem(item);
                    }
                    else
                    {
                        dataRecord = new DataRecord(this, layout, item);
                        added.Add(dataRecord);
                    }
                    dataRecord.m_nIndex = records.Count;
                    records.Add(dataRecord);
                }
            }
            m_lstRecords.Clear();
            m_lstRecords.AddRange(records);

            foreach (DataRecord gone in existing.Values)
            {
                Forget(gone);
            }
            foreach (DataRecord dataRecord in added)
            {
                OnInitializeRecord(new InitializeRecordEventArgs(dataRecord));
            }
            InvalidateView();
        }

        /// <summary>What identifies an item across changes: the row of a DataRowView, else the item.</summary>
        private static object KeyOf(object item)
        {
            DataRowView rowView = item as DataRowView;
            return rowView != null ? rowView.Row : item;
        }

        /// <summary>Lets go of a record that left the grid.</summary>
        private void Forget(Record record)
        {
            record.m_nIndex = -1;
            if (m_activeRecord == record)
            {
                m_activeRecord = null;
            }
            if (m_activeCell != null && m_activeCell.Record == record)
            {
                m_activeCell = null;
            }
            if (m_cellInEdit != null && m_cellInEdit.Record == record)
            {
                m_cellInEdit = null;
            }
            m_selectedItems.m_lstRecords.Remove(record);
            m_selectedItems.m_lstCells.RemoveAll(delegate(Cell cell) { return cell.Record == record; });
        }

        /// <summary>Removes an item from the data source.</summary>
        private void DeleteDataItem(object item)
        {
            DataRowView rowView = item as DataRowView;
            IList list = m_dataSource as IList;
            if (rowView != null)
            {
                rowView.Delete();
            }
            else if (list != null)
            {
                list.Remove(item);
            }
        }

        /// <summary>Adds a new item to a data source that can make one.</summary>
        private void AddNewDataItem()
        {
            IBindingList bindingList = (IBindingList)m_dataSource;
            IEditableObject item = bindingList.AddNew() as IEditableObject;
            if (item != null)
            {
                item.EndEdit();
            }
        }
    }
}
