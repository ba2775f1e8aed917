using System.Data;
using System.IO;

namespace BelneLia.BatchPlus.DataAccessLayer
{
    /// <summary>
    /// One store of a project: a DataSet kept in an XML file with its schema. The DataSet always
    /// holds what the file holds; the managers write their tables into it only when they submit,
    /// and Submit writes it back at once.
    /// </summary>
    public class ProjectStore
    {
        /// <summary>
        /// The tables of the store.
        /// </summary>
        private DataSet m_dataSet;

        /// <summary>
        /// Opens the store at a path; a file that doesn't exist yet gives an empty store.
        /// </summary>
        /// <param name="strFullPath">The full path of the store file.</param>
        public ProjectStore(string strFullPath)
        {
            FullPath = strFullPath;
            Reload();
        }

        /// <summary>
        /// Gets the full path of the store file.
        /// </summary>
        public string FullPath { get; private set; }

        /// <summary>
        /// Gets the tables of the store.
        /// </summary>
        public DataSet DataSet
        {
            get
            {
                return m_dataSet;
            }
        }

        /// <summary>
        /// Gets a table of the store, creating it, or the columns it lacks, from the given columns.
        /// </summary>
        /// <param name="strTableName">The table name.</param>
        /// <param name="columns">The columns the table must have.</param>
        /// <returns>The table.</returns>
        public DataTable GetTable(string strTableName, params DataColumn[] columns)
        {
            DataTable table = m_dataSet.Tables[strTableName];
            if (table == null)
            {
                table = m_dataSet.Tables.Add(strTableName);
            }
            foreach (DataColumn column in columns)
            {
                if (!table.Columns.Contains(column.ColumnName))
                {
                    table.Columns.Add(column);
                }
            }
            return table;
        }

        /// <summary>
        /// Writes the store to its file with its schema, creating the folder when missing.
        /// </summary>
        public void Submit()
        {
            string strFolder = Path.GetDirectoryName(FullPath);
            if (!string.IsNullOrEmpty(strFolder))
            {
                Directory.CreateDirectory(strFolder);
            }
            m_dataSet.AcceptChanges();
            m_dataSet.WriteXml(FullPath, XmlWriteMode.WriteSchema);
        }

        /// <summary>
        /// Reads the store from its file again; without a file the store is empty.
        /// </summary>
        public void Reload()
        {
            m_dataSet = new DataSet(Path.GetFileNameWithoutExtension(FullPath));
            if (File.Exists(FullPath))
            {
                m_dataSet.ReadXml(FullPath, XmlReadMode.ReadSchema);
                m_dataSet.AcceptChanges();
            }
        }
    }
}
