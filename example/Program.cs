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
            if (project.MaterialManager.GetMaterialList(MaterialType.PureComponent).Count == 0)
            {
                // A new project starts with the components every project keeps, as the host's
                // project template gives them; the dialog expects at least one component.
                AddComponent(project.MaterialManager, 11450, "Water", "18.015", "H2O", "Liquid1", new[] { 1, 8 }, new[] { 2, 1 });
                AddComponent(project.MaterialManager, 11488, "Nitrogen", "28.014", "N2", "Gas", new[] { 7 }, new[] { 2 });
                AddComponent(project.MaterialManager, 11507, "Oxygen", "31.998", "O2", "Gas", new[] { 8 }, new[] { 2 });
                project.MaterialManager.UpdateDBData();
            }

            Application application = new Application();
            application.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            new PureComponentDlg(locations, dop, false, false).ShowDialog();
            application.Shutdown();
        }

        /// <summary>
        /// Adds a pure component with its molecular weight, formula, phase and atoms.
        /// </summary>
        private static void AddComponent(MaterialManager manager, long lID, string strName, string strMW, string strFormula, string strPhase, int[] anAtom, int[] anCount)
        {
            MaterialBase material = MaterialBase.CreateMaterial(MaterialType.PureComponent);
            material.MaterialID = lID;
            material.Name = strName;
            manager.AddMaterial(material);
            AddProperty(manager, material, 1, strMW);
            AddProperty(manager, material, 3, strFormula);
            AddProperty(manager, material, 30, strPhase);
            for (int i = 0; i < anAtom.Length; i++)
            {
                AddProperty(manager, material, 38 + i, anAtom[i].ToString());
                AddProperty(manager, material, 48 + i, anCount[i].ToString());
            }
        }

        /// <summary>
        /// Adds a new property to a material.
        /// </summary>
        private static void AddProperty(MaterialManager manager, MaterialBase material, long lPropertyID, string strValue)
        {
            MaterialProperty property = new MaterialProperty();
            property.PropertyType = manager.TypeMaterialProperties[lPropertyID];
            property.Value = strValue;
            property.PropertyStatus = PersistenceStatus.New;
            material.Properties[lPropertyID] = property;
        }
    }
}
