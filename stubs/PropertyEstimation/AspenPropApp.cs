// Stands in for the application object of the property-estimation program that the estimation
// dialog drives: it takes a run, reads the run's input file, estimates what that input allows
// (the molecular weight from the formula's atoms; the data given, in SI units), offers the
// results as a tree and writes the run's history file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using BelneLia.BatchPlus.ApplicationABPD;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The property-estimation program as the estimation dialog uses it: set the run and the
    /// project, start, run, read the results tree, shut down.
    /// </summary>
    public class AspenPropApp
    {
        /// <summary>
        /// Path of the run without extension; its input file is this path plus ".aprinp".
        /// </summary>
        private string m_strRunId;

        /// <summary>
        /// Name of the run (the last part of the run path).
        /// </summary>
        private string m_strRunName = string.Empty;

        /// <summary>
        /// Project whose folder takes the run history.
        /// </summary>
        private Project m_prjOwner;

        /// <summary>
        /// True between a successful StartupApp and ShutdownApp.
        /// </summary>
        private bool m_bStarted;

        /// <summary>
        /// Results tree of the last run; null before a run and after shutdown.
        /// </summary>
        private HNode m_root;

        /// <summary>
        /// Component ID of each material id added.
        /// </summary>
        private Dictionary<long, string> m_dictComponents = new Dictionary<long, string>();

        /// <summary>
        /// Sets the run: the path, without extension, of its input file.
        /// </summary>
        /// <param name="strRunId">Run path, e.g. a folder and "Bpprop".</param>
        public void SetRunId(string strRunId)
        {
            this.m_strRunId = strRunId;
            int nLast = strRunId.LastIndexOfAny(new char[] { '\\', '/' });
            this.m_strRunName = strRunId.Substring(nLast + 1);
        }

        /// <summary>
        /// Sets the project; the run history goes to its folder.
        /// </summary>
        /// <param name="prjOwner">The project.</param>
        public void SetABPDLoc(Project prjOwner)
        {
            this.m_prjOwner = prjOwner;
        }

        /// <summary>
        /// Starts the program for the run set; fails when no run or no project is set.
        /// </summary>
        /// <returns>True when started.</returns>
        public bool StartupApp()
        {
            this.m_root = null;
            this.m_bStarted = !string.IsNullOrEmpty(this.m_strRunId) && this.m_prjOwner != null;
            return this.m_bStarted;
        }

        /// <summary>
        /// Shuts the program down; the results tree goes with it.
        /// </summary>
        public void ShutdownApp()
        {
            this.m_bStarted = false;
            this.m_root = null;
        }

        /// <summary>
        /// Registers a material for the input file and gives the component ID it is known by:
        /// the letters, digits, "-" and "_" of its name, at most eight, or "C" and the material id
        /// when the name has none.
        /// </summary>
        /// <param name="lCompId">The material id.</param>
        /// <param name="strCompName">The material name.</param>
        /// <returns>The component ID.</returns>
        public string AddComponent(long lCompId, ref string strCompName)
        {
            StringBuilder sbID = new StringBuilder();
            foreach (char c in strCompName ?? string.Empty)
            {
                if (sbID.Length < 8 && (char.IsLetterOrDigit(c) || c == '-' || c == '_'))
                {
                    sbID.Append(c);
                }
            }
            string strID = (sbID.Length > 0) ? sbID.ToString() : "C" + lCompId.ToString(CultureInfo.InvariantCulture);
            this.m_dictComponents[lCompId] = strID;
            return strID;
        }

        /// <summary>
        /// The component ID that AddComponent gave a material.
        /// </summary>
        /// <param name="lCompId">The material id.</param>
        /// <returns>The component ID.</returns>
        public string GetComponent(long lCompId)
        {
            return this.m_dictComponents[lCompId];
        }

        /// <summary>
        /// The name of the run set (its history file is this name plus ".aprhis" in the project
        /// folder).
        /// </summary>
        /// <returns>The run name.</returns>
        public string GetRunID()
        {
            return this.m_strRunName;
        }

        /// <summary>
        /// Runs the estimation: reads the run's input file, builds the results tree under
        /// "Data\Properties\Estimation\Estimate\Output" (per result column PROPNAME, PARANAME,
        /// ESTVALUE, VAR_UNIT and ESTMETHOD2, then the component ID in upper case) and writes the
        /// history file. The Output node is made only when some value was estimated.
        /// </summary>
        /// <exception cref="InvalidOperationException">The program was not started.</exception>
        /// <exception cref="IOException">The input file can't be read or the history file written.</exception>
        public void RunAspenProperties()
        {
            if (!this.m_bStarted)
            {
                throw new InvalidOperationException("The property-estimation program has not been started.");
            }

            string strInputFile = this.m_strRunId + ".aprinp";
            EstimationInput input = EstimationInput.Read(File.ReadAllLines(strInputFile));

            List<string> lstHistory = new List<string>();
            lstHistory.Add(" PROPERTY ESTIMATION RUN " + this.m_strRunName.ToUpperInvariant() + "   " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            lstHistory.Add(" Input file: " + strInputFile);
            lstHistory.Add(" Please wait while APS Estimation Engine prepares the Input...");

            this.m_root = new HNode(string.Empty, null);
            HNode output = null;
            int nResults = 0;
            bool bAnyStructure = false;
            foreach (ComponentInput component in input.Components)
            {
                string strFormula = FormatFormula(component);
                lstHistory.Add(" Component " + component.ID.ToUpperInvariant() + ": " + component.Bonds.Count + " bond(s), " + component.Groups + " group(s), formula " + (strFormula.Length > 0 ? strFormula : "none"));
                if (component.Bonds.Count > 0 || component.Groups > 0 || component.AtomicNumbers.Count > 0)
                {
                    bAnyStructure = true;
                }

                foreach (EstimatedValue result in Estimate(component))
                {
                    if (output == null)
                    {
                        output = this.m_root.GetOrAddChild("Data").GetOrAddChild("Properties").GetOrAddChild("Estimation").GetOrAddChild("Estimate").GetOrAddChild("Output");
                    }
                    string strID = component.ID.ToUpperInvariant();
                    output.GetOrAddChild("PROPNAME").GetOrAddChild(strID).AddElement(result.Description);
                    output.GetOrAddChild("PARANAME").GetOrAddChild(strID).AddElement(result.Parameter);
                    output.GetOrAddChild("ESTVALUE").GetOrAddChild(strID).AddElement(result.Value);
                    output.GetOrAddChild("VAR_UNIT").GetOrAddChild(strID).AddElement(result.Unit);
                    output.GetOrAddChild("ESTMETHOD2").GetOrAddChild(strID).AddElement(result.Method);
                    lstHistory.Add("   " + result.Parameter + " = " + result.Value.ToString(CultureInfo.InvariantCulture) + (result.Unit.Length > 0 ? " " + result.Unit : string.Empty) + " (" + result.Method + ")");
                    nResults++;
                }
            }

            if (!bAnyStructure)
            {
                lstHistory.Add(" Skip to Run Class Command, since no valid final molecular structure present for any Component.");
                lstHistory.Add("   No structure, group or formula was given.");
                lstHistory.Add("   Only the data given are reported.");
            }
            lstHistory.Add(" " + nResults + " value(s) for " + input.Components.Count + " component(s).");

            File.WriteAllLines(this.m_prjOwner.Path + this.m_strRunName + ".aprhis", lstHistory);
        }

        /// <summary>
        /// The node at a path of child names (separated by backslashes) from the tree's root;
        /// null when there is no tree or no such node.
        /// </summary>
        /// <param name="strPath">The path.</param>
        /// <returns>The node or null.</returns>
        public IHNode GetNodeFromPath(string strPath)
        {
            if (this.m_root == null)
            {
                return null;
            }
            return this.m_root.FindPath(strPath);
        }

        /// <summary>
        /// The node at a path of child names (separated by backslashes) below a node; null when
        /// there is no such node.
        /// </summary>
        /// <param name="node">The node to start from.</param>
        /// <param name="strPath">The path.</param>
        /// <returns>The node or null.</returns>
        public IHNode GetNode(IHNode node, string strPath)
        {
            HNode start = node as HNode;
            if (start == null)
            {
                return null;
            }
            return start.FindPath(strPath);
        }

        /// <summary>
        /// The values the input allows for a component: the molecular weight of its formula when
        /// every atomic number is known, else the one given; the normal boiling point given, in
        /// kelvin where its unit is a temperature scale.
        /// </summary>
        private static List<EstimatedValue> Estimate(ComponentInput component)
        {
            List<EstimatedValue> lstResults = new List<EstimatedValue>();

            bool bFormulaWeight = false;
            if (component.AtomicNumbers.Count > 0 && component.AtomicNumbers.Count == component.AtomCounts.Count)
            {
                double dWeight = 0.0;
                bool bKnown = true;
                for (int i = 0; i < component.AtomicNumbers.Count; i++)
                {
                    if (!PeriodicTable.IsKnown(component.AtomicNumbers[i]))
                    {
                        bKnown = false;
                        break;
                    }
                    dWeight += component.AtomCounts[i] * PeriodicTable.Weight(component.AtomicNumbers[i]);
                }
                if (bKnown)
                {
                    lstResults.Add(new EstimatedValue("MOLECULAR WEIGHT", "MW", Math.Round(dWeight, 4), string.Empty, "FORMULA"));
                    bFormulaWeight = true;
                }
            }
            if (!bFormulaWeight && !double.IsNaN(component.MolecularWeight))
            {
                lstResults.Add(new EstimatedValue("MOLECULAR WEIGHT", "MW", component.MolecularWeight, string.Empty, "USER"));
            }

            if (!double.IsNaN(component.BoilingPoint))
            {
                string strScale = component.BoilingPointUnit.Replace("°", string.Empty).Trim().ToUpperInvariant();
                if (strScale.StartsWith("DEG"))
                {
                    strScale = strScale.Substring(3);
                }
                double dValue = component.BoilingPoint;
                string strUnit = "K";
                switch (strScale)
                {
                    case "K":
                        break;
                    case "C":
                        dValue = dValue + 273.15;
                        break;
                    case "F":
                        dValue = (dValue - 32.0) * 5.0 / 9.0 + 273.15;
                        break;
                    case "R":
                        dValue = dValue * 5.0 / 9.0;
                        break;
                    default:
                        strUnit = component.BoilingPointUnit;
                        break;
                }
                lstResults.Add(new EstimatedValue("NORMAL BOILING POINT", "TB", Math.Round(dValue, 4), strUnit, "USER"));
            }

            return lstResults;
        }

        /// <summary>
        /// The formula of a component as symbols and counts, e.g. "C2H6O1"; empty without one.
        /// </summary>
        private static string FormatFormula(ComponentInput component)
        {
            StringBuilder sbFormula = new StringBuilder();
            for (int i = 0; i < component.AtomicNumbers.Count && i < component.AtomCounts.Count; i++)
            {
                int nNumber = component.AtomicNumbers[i];
                sbFormula.Append(PeriodicTable.IsKnown(nNumber) ? PeriodicTable.Symbol(nNumber) : "#" + nNumber);
                sbFormula.Append(component.AtomCounts[i].ToString(CultureInfo.InvariantCulture));
            }
            return sbFormula.ToString();
        }

        /// <summary>
        /// One result: what the five result columns hold for it.
        /// </summary>
        private class EstimatedValue
        {
            public readonly string Description;
            public readonly string Parameter;
            public readonly double Value;
            public readonly string Unit;
            public readonly string Method;

            public EstimatedValue(string strDescription, string strParameter, double dValue, string strUnit, string strMethod)
            {
                this.Description = strDescription;
                this.Parameter = strParameter;
                this.Value = dValue;
                this.Unit = strUnit;
                this.Method = strMethod;
            }
        }
    }
}
