/*
 * Tests that ErrorReporter appends a report to its log only when the report's flags ask for it,
 * and that a written report sets ErrNumberOver. The test points the static log path at a temp file
 * and restores it afterwards; the "Host" collection keeps it from running alongside tests in the
 * same collection that share that state.
 */
using System.IO;
using BelneLia.BatchPlus.ErrorReporter;
using Xunit;

namespace BelneLia.BatchPlus.ResourceDialogs.Tests
{
    /// <summary>
    /// The log of reports: written where the report asks for it, counted.
    /// </summary>
    [Collection("Host")]
    public class ErrorReporterTests
    {
        [Fact]
        public void ReportIsAppendedToTheLogWhenAsked()
        {
            // The file sits in a new random folder, so it cannot exist before a report writes it.
            string strLog = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Errors.log");
            // The old path is kept so the finally block can restore it even when an assertion
            // fails.
            string strOldPath = ErrorReporter.ErrorReporter.Path;
            ErrorReporter.ErrorReporter.Path = strLog;
            try
            {
                // The flag is cleared first, so the check at the end shows it was set by the fatal
                // report.
                ErrorReporter.ErrorReporter.ErrNumberOver = false;
                // With these flags the report is not written, so no log file may appear.
                ErrorReporter.ErrorReporter.ReportError("Import", ErrorLevel.Warning, "not written", false, false, false);
                Assert.False(File.Exists(strLog));

                ErrorReporter.ErrorReporter.ReportError("Import", ErrorLevel.FatalError, "plant 7 missing", false, true, true);
                string strText = File.ReadAllText(strLog);
                // The log line is expected to read "source: message".
                Assert.Contains("Import: plant 7 missing", strText);
                Assert.DoesNotContain("not written", strText);
                Assert.True(ErrorReporter.ErrorReporter.ErrNumberOver);
            }
            finally
            {
                ErrorReporter.ErrorReporter.Path = strOldPath;
            }
        }
    }
}
