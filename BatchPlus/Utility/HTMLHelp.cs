using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using BelneLia.BatchPlus.ErrorReporter;

namespace BelneLia.BatchPlus.Utility
{
    /// <summary>
    /// Opens a topic of a compiled help file that ships beside the program.
    /// </summary>
    public static class HTMLHelp
    {
        /// <summary>
        /// The Windows help viewer.
        /// </summary>
        private const string HelpViewer = "hh.exe";

        /// <summary>
        /// Shows a help topic in the Windows help viewer.
        /// </summary>
        /// <param name="strHelpFile">The file name of the help file, e.g. "USERMANUAL.chm".</param>
        /// <param name="nTopicID">The numeric id of the topic.</param>
        public static void displayHelp(string strHelpFile, int nTopicID)
        {
            string strFullPath = Path.Combine(AppContext.BaseDirectory, "Help", strHelpFile);
            if (!File.Exists(strFullPath))
            {
                strFullPath = Path.Combine(AppContext.BaseDirectory, strHelpFile);
            }
            if (!File.Exists(strFullPath))
            {
                ErrorReporter.ErrorReporter.ReportError("Help", ErrorLevel.Warning, "The help file " + strHelpFile + " was not found beside the program.", true, true, false);
                return;
            }
            try
            {
                Process.Start(HelpViewer, "-mapid " + nTopicID.ToString(CultureInfo.InvariantCulture) + " \"" + strFullPath + "\"");
            }
            catch (Win32Exception ex)
            {
                ErrorReporter.ErrorReporter.ReportError("Help", ErrorLevel.Warning, ex.Message, true, true, false);
            }
        }
    }
}
