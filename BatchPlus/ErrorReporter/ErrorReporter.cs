using System;
using System.IO;
using System.Text;

namespace BelneLia.BatchPlus.ErrorReporter
{
    /// <summary>
    /// Reports errors and messages: shows them to the user and appends them to the log file,
    /// as each call asks, and counts them.
    /// </summary>
    public static class ErrorReporter
    {
        /// <summary>
        /// The full path of the log file.
        /// </summary>
        private static string m_strPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "BatchPlus", "ErrorReport.log");

        /// <summary>
        /// Gets or sets the full path of the log file the reports are appended to.
        /// </summary>
        public static string Path
        {
            get
            {
                return m_strPath;
            }
            set
            {
                m_strPath = value;
            }
        }

        /// <summary>
        /// Number of reports written to the log since the last reset.
        /// </summary>
        public static int ErrNumberABPD { get; set; }

        /// <summary>
        /// Number of reports shown to the user in a message window since the last reset.
        /// </summary>
        public static int ErrNumberWindows { get; set; }

        /// <summary>
        /// Number of reports of an unexpected failure since the last reset.
        /// </summary>
        public static int ErrNumberOper { get; set; }

        /// <summary>
        /// Whether a severe or fatal report was made since the last reset.
        /// </summary>
        public static bool ErrNumberOver { get; set; }

        /// <summary>
        /// Reports an error or a message.
        /// </summary>
        /// <param name="strCaption">The caption: the dialog or part that reports.</param>
        /// <param name="level">The severity.</param>
        /// <param name="strMessage">The text of the report.</param>
        /// <param name="bShowMessage">Whether the user sees the report in a message window.</param>
        /// <param name="bWriteLog">Whether the report is appended to the log file.</param>
        /// <param name="bUnexpected">Whether the report tells of an unexpected failure: it is
        /// counted in ErrNumberOper and always logged, with the stack of the caller.</param>
        public static void ReportError(string strCaption, ErrorLevel level, string strMessage, bool bShowMessage = true, bool bWriteLog = false, bool bUnexpected = false)
        {
            if (level >= ErrorLevel.Severe)
            {
                ErrNumberOver = true;
            }
            if (bUnexpected)
            {
                ErrNumberOper++;
            }
            if (bWriteLog || bUnexpected)
            {
                WriteLog(strCaption, level, strMessage, bUnexpected);
            }
            if (bShowMessage)
            {
                ErrNumberWindows++;
                ShowMessage(strCaption, level, strMessage);
            }
        }

        /// <summary>
        /// Appends one report to the log file, creating the file and its folder when missing.
        /// </summary>
        private static void WriteLog(string strCaption, ErrorLevel level, string strMessage, bool bWithStack)
        {
            StringBuilder sbEntry = new StringBuilder();
            sbEntry.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")).Append(" [").Append(level.ToString()).Append("] ");
            sbEntry.Append(strCaption).Append(": ").AppendLine(strMessage);
            if (bWithStack)
            {
                sbEntry.AppendLine(Environment.StackTrace);
            }
            try
            {
                string strFolder = System.IO.Path.GetDirectoryName(m_strPath);
                if (!string.IsNullOrEmpty(strFolder))
                {
                    Directory.CreateDirectory(strFolder);
                }
                File.AppendAllText(m_strPath, sbEntry.ToString());
                ErrNumberABPD++;
            }
            catch (IOException)
            {
                // A log that can't be written must not turn a report into a second failure.
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// Shows one report in a message window with the icon of its severity.
        /// </summary>
        private static void ShowMessage(string strCaption, ErrorLevel level, string strMessage)
        {
            System.Windows.MessageBoxImage image = System.Windows.MessageBoxImage.Information;
            if (level == ErrorLevel.Warning)
            {
                image = System.Windows.MessageBoxImage.Warning;
            }
            else if (level >= ErrorLevel.Error)
            {
                image = System.Windows.MessageBoxImage.Error;
            }
            System.Windows.MessageBox.Show(strMessage, strCaption, System.Windows.MessageBoxButton.OK, image);
        }
    }
}
