using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace BelneLia.BatchPlus.DataAccessLayer
{
    /// <summary>
    /// The file of internal lists: the unit-of-measure schedules with their conversion to the
    /// internal unit, and the other choice lists, each entry with its display text.
    /// </summary>
    public sealed class InternalListFile
    {
        /// <summary>
        /// The lists read, keyed by name without spaces, case-insensitive.
        /// </summary>
        private readonly Dictionary<string, InternalList> m_dicLists = new Dictionary<string, InternalList>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The lists in file order.
        /// </summary>
        private readonly List<InternalList> m_lstLists = new List<InternalList>();

        /// <summary>
        /// The files read so far, keyed by full path.
        /// </summary>
        private static readonly Dictionary<string, InternalListFile> m_dicFiles = new Dictionary<string, InternalListFile>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Reads a list file.
        /// </summary>
        /// <param name="strFullPath">The full path of the file.</param>
        private InternalListFile(string strFullPath)
        {
            FullPath = strFullPath;
            XDocument doc = XDocument.Load(strFullPath);
            foreach (XElement xList in doc.Root.Elements("List"))
            {
                InternalList list = new InternalList((string)xList.Attribute("Name"), (string)xList.Attribute("Internal"), (string)xList.Attribute("Default"));
                foreach (XElement xItem in xList.Elements("Item"))
                {
                    string strValue = (string)xItem.Attribute("Value");
                    list.Items.Add(new InternalListItem(
                        strValue,
                        (string)xItem.Attribute("Display") ?? strValue,
                        ReadDouble(xItem, "Factor", 1.0),
                        ReadDouble(xItem, "Offset", 0.0),
                        ReadDouble(xItem, "PowerMW", 0.0),
                        ReadDouble(xItem, "PowerDensity", 0.0)));
                }
                m_lstLists.Add(list);
                m_dicLists[GetListKey(list.Name)] = list;
            }
        }

        /// <summary>
        /// Gets the full path of the file.
        /// </summary>
        public string FullPath { get; private set; }

        /// <summary>
        /// Gets the lists in file order.
        /// </summary>
        public IList<InternalList> Lists
        {
            get
            {
                return m_lstLists;
            }
        }

        /// <summary>
        /// Gets the list file at a path, reading it on the first request.
        /// </summary>
        /// <param name="strFullPath">The full path of the file.</param>
        /// <returns>The lists of the file.</returns>
        public static InternalListFile GetInternalListFile(string strFullPath)
        {
            lock (m_dicFiles)
            {
                InternalListFile file;
                if (!m_dicFiles.TryGetValue(strFullPath, out file))
                {
                    file = new InternalListFile(strFullPath);
                    m_dicFiles[strFullPath] = file;
                }
                return file;
            }
        }

        /// <summary>
        /// Reads the list file at a path again, so later requests see its current content.
        /// </summary>
        /// <param name="strFullPath">The full path of the file.</param>
        /// <returns>The lists of the file as read now.</returns>
        public static InternalListFile ReloadInternalListFile(string strFullPath)
        {
            lock (m_dicFiles)
            {
                m_dicFiles.Remove(strFullPath);
            }
            return GetInternalListFile(strFullPath);
        }

        /// <summary>
        /// Gets the list file that ships beside the program.
        /// </summary>
        public static InternalListFile Default
        {
            get
            {
                return GetInternalListFile(Path.Combine(AppContext.BaseDirectory, ApplicationALTAVAN.ALTAVANProjectNamesLocations.LanguageDatabaseFileName));
            }
        }

        /// <summary>
        /// Finds a list by name; spaces and case don't matter ("Flow Rate" = "FlowRate").
        /// </summary>
        /// <param name="strName">The list name.</param>
        /// <returns>The list, or null when the file has none of that name.</returns>
        public InternalList FindList(string strName)
        {
            InternalList list;
            m_dicLists.TryGetValue(GetListKey(strName), out list);
            return list;
        }

        /// <summary>
        /// Finds a unit in any list.
        /// </summary>
        /// <param name="strUOM">The unit.</param>
        /// <param name="list">Set to the first list that holds the unit.</param>
        /// <returns>The unit entry, or null when no unit list holds it.</returns>
        public InternalListItem FindUnit(string strUOM, out InternalList list)
        {
            foreach (InternalList candidate in m_lstLists)
            {
                if (candidate.IsUnitList)
                {
                    InternalListItem item = candidate.FindItem(strUOM);
                    if (item != null)
                    {
                        list = candidate;
                        return item;
                    }
                }
            }
            list = null;
            return null;
        }

        /// <summary>
        /// Gets the key of a list name: without spaces.
        /// </summary>
        private static string GetListKey(string strName)
        {
            return (strName ?? string.Empty).Replace(" ", string.Empty);
        }

        /// <summary>
        /// Reads a number attribute, or the default when it is absent.
        /// </summary>
        private static double ReadDouble(XElement element, string strName, double dDefault)
        {
            XAttribute attribute = element.Attribute(strName);
            return attribute == null ? dDefault : double.Parse(attribute.Value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// One internal list: a unit schedule when it names an internal unit, else a choice list.
    /// </summary>
    public sealed class InternalList
    {
        /// <summary>
        /// Creates an empty list.
        /// </summary>
        /// <param name="strName">The list name.</param>
        /// <param name="strInternalUnit">The internal unit of a unit schedule; null for a choice list.</param>
        /// <param name="strDefault">The entry a new project prefers.</param>
        public InternalList(string strName, string strInternalUnit, string strDefault)
        {
            Name = strName;
            InternalUnit = strInternalUnit;
            DefaultValue = strDefault;
            Items = new List<InternalListItem>();
        }

        /// <summary>Gets the list name.</summary>
        public string Name { get; private set; }

        /// <summary>Gets the internal unit of a unit schedule; null for a choice list.</summary>
        public string InternalUnit { get; private set; }

        /// <summary>Gets the entry a new project prefers.</summary>
        public string DefaultValue { get; private set; }

        /// <summary>Gets the entries in file order.</summary>
        public List<InternalListItem> Items { get; private set; }

        /// <summary>Gets whether the list is a unit schedule.</summary>
        public bool IsUnitList
        {
            get
            {
                return !string.IsNullOrEmpty(InternalUnit);
            }
        }

        /// <summary>
        /// Finds an entry by its value.
        /// </summary>
        /// <param name="strValue">The value.</param>
        /// <returns>The entry, or null.</returns>
        public InternalListItem FindItem(string strValue)
        {
            return Items.Find(item => item.Value == strValue);
        }

        /// <summary>
        /// Finds an entry by its display text.
        /// </summary>
        /// <param name="strDisplay">The display text.</param>
        /// <returns>The entry, or null.</returns>
        public InternalListItem FindItemByDisplay(string strDisplay)
        {
            return Items.Find(item => item.Display == strDisplay);
        }
    }

    /// <summary>
    /// One entry of an internal list, with its conversion to the internal unit for a unit.
    /// </summary>
    public sealed class InternalListItem
    {
        /// <summary>
        /// Creates an entry.
        /// </summary>
        public InternalListItem(string strValue, string strDisplay, double dFactor, double dOffset, double dPowerMW, double dPowerDensity)
        {
            Value = strValue;
            Display = strDisplay;
            Factor = dFactor;
            Offset = dOffset;
            PowerMW = dPowerMW;
            PowerDensity = dPowerDensity;
        }

        /// <summary>Gets the value, e.g. the unit as the project stores it.</summary>
        public string Value { get; private set; }

        /// <summary>Gets the text shown to the user.</summary>
        public string Display { get; private set; }

        /// <summary>Gets the factor to the internal unit.</summary>
        public double Factor { get; private set; }

        /// <summary>Gets the offset to the internal unit, added after the factor.</summary>
        public double Offset { get; private set; }

        /// <summary>Gets the power of the molecular weight in the conversion.</summary>
        public double PowerMW { get; private set; }

        /// <summary>Gets the power of the density in the conversion.</summary>
        public double PowerDensity { get; private set; }

        /// <summary>
        /// Converts a value in this unit to the internal unit.
        /// </summary>
        public double ToInternal(double dValue, double dMolecularWeight, double dDensity)
        {
            return (dValue * Factor + Offset) * Math.Pow(dMolecularWeight, PowerMW) * Math.Pow(dDensity, PowerDensity);
        }

        /// <summary>
        /// Converts a value in the internal unit to this unit.
        /// </summary>
        public double FromInternal(double dValue, double dMolecularWeight, double dDensity)
        {
            return (dValue / (Math.Pow(dMolecularWeight, PowerMW) * Math.Pow(dDensity, PowerDensity)) - Offset) / Factor;
        }
    }
}
