using System;

namespace BelneLia.BatchPlus.ApplicationALTAVAN
{
    /// <summary>
    /// The part of a project that does not depend on its kind: where it is, what it is called,
    /// the operation step the host is at, and the rule for names.
    /// </summary>
    public partial class Project
    {
        /// <summary>
        /// The characters a name may not hold: those that file names and the stores can't take.
        /// </summary>
        private static readonly char[] m_acSpecialCharacters = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

        /// <summary>
        /// The locations of the project.
        /// </summary>
        private readonly ALTAVANProjectNamesLocations m_locationsALTAVAN;

        /// <summary>
        /// Creates the project of the given locations.
        /// </summary>
        /// <param name="locations">The project folder and store names.</param>
        protected Project(ALTAVANProjectNamesLocations locations)
        {
            m_locationsALTAVAN = locations;
        }

        /// <summary>
        /// Gets the project folder, ending with a directory separator.
        /// </summary>
        public string Path
        {
            get
            {
                return m_locationsALTAVAN.Path;
            }
        }

        /// <summary>
        /// Gets the project name as its store files are named.
        /// </summary>
        public string FileName
        {
            get
            {
                return m_locationsALTAVAN.FileName;
            }
        }

        /// <summary>
        /// Gets the project name shown to the user.
        /// </summary>
        public string Name
        {
            get
            {
                return m_locationsALTAVAN.FileName;
            }
        }

        /// <summary>
        /// Gets or sets the id of the operation step the host is at; the lists the dialogs show
        /// are those of this step.
        /// </summary>
        public long StepIDCurrent { get; set; }

        /// <summary>
        /// Trims a name and tells whether it holds a character that names may not hold.
        /// </summary>
        /// <param name="strName">The name; trimmed on return.</param>
        /// <param name="strMessage">Set to the message for the user when the name is refused, else null.</param>
        /// <returns>True when the name holds a special character.</returns>
        public static bool HasSpecialCharacters(ref string strName, out string strMessage)
        {
            strMessage = null;
            if (strName == null)
            {
                return false;
            }
            strName = strName.Trim();
            int nIndex = strName.IndexOfAny(m_acSpecialCharacters);
            if (nIndex < 0)
            {
                foreach (char c in strName)
                {
                    if (char.IsControl(c))
                    {
                        nIndex = strName.IndexOf(c);
                        break;
                    }
                }
            }
            if (nIndex < 0)
            {
                return false;
            }
            strMessage = "The name \"" + strName + "\" contains the character '" + strName[nIndex] + "'. A name can't contain any of these characters: "
                + new string(m_acSpecialCharacters);
            return true;
        }
    }
}
