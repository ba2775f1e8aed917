using System;
using System.IO;
using System.Windows;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.ResourceDialogs;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ResourceDialogs.Example
{
    /// <summary>
    /// Does the host program's part: opens (or makes) a project folder and shows the pure
    /// component dialog on it. The folder is the first argument, else "ExampleProject" beside
    /// the working folder.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            string strFolder = Path.GetFullPath(args.Length > 0 ? args[0] : "ExampleProject");
            Directory.CreateDirectory(strFolder);
            ABPDProjectNamesLocations locations = new ABPDProjectNamesLocations(strFolder, "Example");
            Project project = Project.GetProject(locations);
            DataOperation dop = new DataOperation(project.StepIDCurrent);

            Application application = new Application();
            application.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            new PureComponentDlg(locations, dop, false, false).ShowDialog();
            application.Shutdown();
        }
    }
}
