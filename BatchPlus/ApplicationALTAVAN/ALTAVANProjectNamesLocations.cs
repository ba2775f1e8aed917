using System;
using System.IO;

namespace BelneLia.BatchPlus.ApplicationALTAVAN
{
    /// <summary>
    /// A project's folder and the names and full paths of its stores. A project named "P" in
    /// folder "F" keeps its project store in "F/P.bpj"; the working copy of another project's
    /// stores, opened for import, carries the working-copy extensions.
    /// </summary>
    public class ALTAVANProjectNamesLocations
    {
        /// <summary>Extension of the project store.</summary>
        public const string ProjectExtension = ".bpj";

        /// <summary>File name of the internal lists and their display texts, beside the program.</summary>
        public const string LanguageDatabaseFileName = "InternalLists.xml";

        /// <summary>
        /// The project folder, ending with a directory separator.
        /// </summary>
        private string m_strPath;

        /// <summary>
        /// The project name: the file name without extension.
        /// </summary>
        private string m_strFileName;

        /// <summary>
        /// Creates the locations of a project.
        /// </summary>
        /// <param name="strPath">The project folder.</param>
        /// <param name="strFileName">The project name, or the file name of one of its stores.</param>
        public ALTAVANProjectNamesLocations(string strPath, string strFileName)
        {
            m_strPath = strPath ?? string.Empty;
            if (m_strPath.Length > 0 && !m_strPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) && !m_strPath.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString()))
            {
                m_strPath += System.IO.Path.DirectorySeparatorChar;
            }
            string strExtension = System.IO.Path.GetExtension(strFileName ?? string.Empty);
            IsWorkingCopy = IsWorkingCopyExtension(strExtension);
            m_strFileName = System.IO.Path.GetFileNameWithoutExtension(strFileName ?? string.Empty);
        }

        /// <summary>
        /// Gets the project folder, ending with a directory separator.
        /// </summary>
        public string Path
        {
            get
            {
                return m_strPath;
            }
        }

        /// <summary>
        /// Gets the project name (the store file name without extension).
        /// </summary>
        public string FileName
        {
            get
            {
                return m_strFileName;
            }
        }

        /// <summary>
        /// Gets or sets whether these locations name a working copy of another project's stores.
        /// </summary>
        public bool IsWorkingCopy { get; set; }

        /// <summary>
        /// Gets the full path of the project store.
        /// </summary>
        public string FullPathProject
        {
            get
            {
                return m_strPath + m_strFileName + ProjectExtension;
            }
        }

        /// <summary>
        /// Gets the full path of the file of internal lists and their display texts, which ships
        /// beside the program.
        /// </summary>
        public string FullPathLanguageDatabase
        {
            get
            {
                return System.IO.Path.Combine(AppContext.BaseDirectory, LanguageDatabaseFileName);
            }
        }

        /// <summary>
        /// Gets the key under which one project is known: its folder and name, case-insensitive.
        /// </summary>
        public string ProjectKey
        {
            get
            {
                return (System.IO.Path.GetFullPath(string.IsNullOrEmpty(m_strPath) ? "." : m_strPath) + m_strFileName + (IsWorkingCopy ? "|copy" : string.Empty)).ToUpperInvariant();
            }
        }

        /// <summary>
        /// Tells whether a store file extension is one of a working copy.
        /// </summary>
        /// <param name="strExtension">The extension with its dot.</param>
        /// <returns>True for a working-copy extension.</returns>
        protected virtual bool IsWorkingCopyExtension(string strExtension)
        {
            return false;
        }
    }
}
