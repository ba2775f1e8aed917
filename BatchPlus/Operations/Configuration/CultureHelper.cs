using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;

namespace BelneLia.BatchPlus.Operations.Configuration
{
    /// <summary>
    /// Looks up the strings of one set of named resources in the culture of the user interface.
    /// </summary>
    public class CultureHelper
    {
        /// <summary>
        /// The manager of the named resources.
        /// </summary>
        private readonly ResourceManager m_resourceManager;

        /// <summary>
        /// The culture the strings are looked up in.
        /// </summary>
        private CultureInfo m_cultureInfo;

        /// <summary>
        /// Creates a helper over the resources of the given base name in an assembly.
        /// </summary>
        /// <param name="strBaseName">The manifest base name, e.g. "X.Properties.Resources".</param>
        /// <param name="assembly">The assembly that holds the resources.</param>
        public CultureHelper(string strBaseName, Assembly assembly)
        {
            m_resourceManager = new ResourceManager(strBaseName, assembly);
            m_cultureInfo = CultureInfo.CurrentUICulture;
        }

        /// <summary>
        /// Gets or sets the culture the strings are looked up in.
        /// </summary>
        public CultureInfo CultureInfo
        {
            get
            {
                return m_cultureInfo;
            }
            set
            {
                m_cultureInfo = value;
            }
        }

        /// <summary>
        /// Gets the string of a resource key; the key itself when the resources lack it.
        /// </summary>
        /// <param name="strKey">The resource key.</param>
        /// <returns>The localized text.</returns>
        public string GetString(string strKey)
        {
            return GetString(strKey, strKey);
        }

        /// <summary>
        /// Gets the string of a resource key, or the given default text when the resources lack it.
        /// </summary>
        /// <param name="strKey">The resource key.</param>
        /// <param name="strDefault">The text used when the key is missing.</param>
        /// <returns>The localized text.</returns>
        public string GetString(string strKey, string strDefault)
        {
            string strValue = m_resourceManager.GetString(strKey, m_cultureInfo);
            return strValue ?? strDefault;
        }

        /// <summary>
        /// Gets the string of a resource key with its placeholders filled by the arguments; a
        /// placeholder with no argument is filled with empty text.
        /// </summary>
        /// <param name="strKey">The resource key of a format string.</param>
        /// <param name="args">The values of the placeholders.</param>
        /// <returns>The formatted text.</returns>
        public string GetFormattedString(string strKey, params object[] args)
        {
            string strFormat = GetString(strKey);
            foreach (Match match in Regex.Matches(strFormat, @"\{(\d+)"))
            {
                int nIndex = int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
                if (nIndex >= args.Length)
                {
                    Array.Resize(ref args, nIndex + 1);
                }
            }
            return string.Format(m_cultureInfo, strFormat, args);
        }
    }
}
