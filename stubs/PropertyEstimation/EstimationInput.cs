// Part of the stand-in for the property-estimation program: reads the input file that the
// estimation dialog writes (paragraphs COMPONENTS, STRUCTURES and PROP-DATA; the others name
// databanks and options the stand-in has no use for).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The components of an estimation input file and what the file gives about each.
    /// </summary>
    internal class EstimationInput
    {
        /// <summary>
        /// The components in the order of the COMPONENTS paragraph.
        /// </summary>
        public List<ComponentInput> Components = new List<ComponentInput>();

        /// <summary>
        /// Reads the lines of an input file. A line starting in the first column opens a
        /// paragraph, indented lines are its statements, a statement ending in "/" goes on in
        /// the next line, and lines starting with ";" are comments.
        /// </summary>
        /// <param name="strLines">The lines of the file.</param>
        /// <returns>What the file gives.</returns>
        /// <exception cref="FormatException">A statement names a component the COMPONENTS paragraph does not declare, or a value is not a number.</exception>
        public static EstimationInput Read(string[] strLines)
        {
            EstimationInput input = new EstimationInput();
            string strParagraph = string.Empty;
            string strTemperatureUnit = "K";
            List<string> lstPropList = new List<string>();

            for (int i = 0; i < strLines.Length; i++)
            {
                string strLine = strLines[i].TrimEnd();
                if (strLine.Trim().Length == 0 || strLine.TrimStart().StartsWith(";"))
                {
                    continue;
                }
                while (strLine.EndsWith("/") && i + 1 < strLines.Length)
                {
                    i++;
                    strLine = strLine + " " + strLines[i].Trim();
                }

                List<string> lstTokens = Tokenize(strLine);
                if (!char.IsWhiteSpace(strLine[0]))
                {
                    // A new paragraph; units given inside PROP-DATA hold until its end (SI gives
                    // kelvin).
                    strParagraph = lstTokens[0].ToUpperInvariant();
                    strTemperatureUnit = "K";
                    lstPropList.Clear();
                    continue;
                }

                string strKeyword = lstTokens[0].ToUpperInvariant();
                if (strParagraph == "COMPONENTS")
                {
                    ComponentInput component = new ComponentInput();
                    component.ID = lstTokens[0];
                    input.Components.Add(component);
                }
                else if (strParagraph == "STRUCTURES" && lstTokens.Count > 1)
                {
                    ComponentInput component = input.Find(lstTokens[1]);
                    List<List<string>> lstEntries = SplitAtSlashes(lstTokens, 2);
                    if (strKeyword == "STRUCTURES")
                    {
                        // General structure: "C1 O2 S" is a bond from atom C1 to atom O2 of type S.
                        foreach (List<string> entry in lstEntries)
                        {
                            if (entry.Count >= 3)
                            {
                                component.Bonds.Add(string.Join(" ", entry));
                            }
                        }
                    }
                    else
                    {
                        // A group-contribution method: "group occurrences" pairs.
                        foreach (List<string> entry in lstEntries)
                        {
                            if (entry.Count >= 2)
                            {
                                component.Groups++;
                            }
                        }
                    }
                }
                else if (strParagraph == "PROP-DATA")
                {
                    if (strKeyword == "IN-UNITS")
                    {
                        foreach (string strToken in lstTokens)
                        {
                            if (strToken.StartsWith("TEMPERATURE=", StringComparison.OrdinalIgnoreCase))
                            {
                                strTemperatureUnit = strToken.Substring("TEMPERATURE=".Length);
                            }
                        }
                    }
                    else if (strKeyword == "PROP-LIST")
                    {
                        lstPropList.Clear();
                        foreach (List<string> entry in SplitAtSlashes(lstTokens, 1))
                        {
                            lstPropList.Add(entry.Count > 0 ? entry[0].ToUpperInvariant() : string.Empty);
                        }
                    }
                    else if (strKeyword == "PVAL" && lstTokens.Count > 1)
                    {
                        ComponentInput component = input.Find(lstTokens[1]);
                        List<List<string>> lstValues = SplitAtSlashes(lstTokens, 2);
                        for (int k = 0; k < lstValues.Count && k < lstPropList.Count; k++)
                        {
                            component.SetValues(lstPropList[k], lstValues[k], strTemperatureUnit);
                        }
                    }
                }
            }
            return input;
        }

        /// <summary>
        /// The declared component of that ID (ignoring case).
        /// </summary>
        private ComponentInput Find(string strID)
        {
            foreach (ComponentInput component in this.Components)
            {
                if (string.Compare(component.ID, strID, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return component;
                }
            }
            throw new FormatException("The input names the component \"" + strID + "\", which its COMPONENTS paragraph does not declare.");
        }

        /// <summary>
        /// Splits a line at blanks; a text in double quotes is one token, without its quotes.
        /// </summary>
        private static List<string> Tokenize(string strLine)
        {
            List<string> lstTokens = new List<string>();
            StringBuilder sbToken = new StringBuilder();
            bool bQuoted = false;
            bool bHasToken = false;
            foreach (char c in strLine)
            {
                if (c == '"')
                {
                    bQuoted = !bQuoted;
                    bHasToken = true;
                }
                else if (char.IsWhiteSpace(c) && !bQuoted)
                {
                    if (bHasToken)
                    {
                        lstTokens.Add(sbToken.ToString());
                        sbToken.Clear();
                        bHasToken = false;
                    }
                }
                else
                {
                    sbToken.Append(c);
                    bHasToken = true;
                }
            }
            if (bHasToken)
            {
                lstTokens.Add(sbToken.ToString());
            }
            return lstTokens;
        }

        /// <summary>
        /// The tokens from nStart on, in groups separated by "/" tokens.
        /// </summary>
        private static List<List<string>> SplitAtSlashes(List<string> lstTokens, int nStart)
        {
            List<List<string>> lstGroups = new List<List<string>>();
            List<string> lstCurrent = new List<string>();
            lstGroups.Add(lstCurrent);
            for (int i = nStart; i < lstTokens.Count; i++)
            {
                if (lstTokens[i] == "/")
                {
                    lstCurrent = new List<string>();
                    lstGroups.Add(lstCurrent);
                }
                else
                {
                    lstCurrent.Add(lstTokens[i]);
                }
            }
            return lstGroups;
        }
    }

    /// <summary>
    /// What an input file gives about one component.
    /// </summary>
    internal class ComponentInput
    {
        /// <summary>
        /// The component's ID in the file.
        /// </summary>
        public string ID;

        /// <summary>
        /// The bonds of its general structure, each as "atom1 atom2 type".
        /// </summary>
        public List<string> Bonds = new List<string>();

        /// <summary>
        /// Number of functional-group entries over all group-contribution methods.
        /// </summary>
        public int Groups;

        /// <summary>
        /// Atomic numbers of its formula (ATOMNO).
        /// </summary>
        public List<int> AtomicNumbers = new List<int>();

        /// <summary>
        /// Number of atoms of each formula element (NOATOM).
        /// </summary>
        public List<double> AtomCounts = new List<double>();

        /// <summary>
        /// The molecular weight given as data, or NaN.
        /// </summary>
        public double MolecularWeight = double.NaN;

        /// <summary>
        /// The normal boiling point given as data, or NaN.
        /// </summary>
        public double BoilingPoint = double.NaN;

        /// <summary>
        /// The temperature unit the boiling point is given in.
        /// </summary>
        public string BoilingPointUnit = string.Empty;

        /// <summary>
        /// Keeps the values of one property of a PVAL statement.
        /// </summary>
        public void SetValues(string strProperty, List<string> lstValues, string strTemperatureUnit)
        {
            switch (strProperty)
            {
                case "ATOMNO":
                    foreach (string strValue in lstValues)
                    {
                        this.AtomicNumbers.Add((int)ParseNumber(strValue));
                    }
                    break;
                case "NOATOM":
                    foreach (string strValue in lstValues)
                    {
                        this.AtomCounts.Add(ParseNumber(strValue));
                    }
                    break;
                case "MW":
                    if (lstValues.Count > 0)
                    {
                        this.MolecularWeight = ParseNumber(lstValues[0]);
                    }
                    break;
                case "TB":
                    if (lstValues.Count > 0)
                    {
                        this.BoilingPoint = ParseNumber(lstValues[0]);
                        this.BoilingPointUnit = strTemperatureUnit;
                    }
                    break;
            }
        }

        private static double ParseNumber(string strValue)
        {
            double dValue;
            if (!double.TryParse(strValue, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
            {
                throw new FormatException("\"" + strValue + "\" in the input is not a number.");
            }
            return dValue;
        }
    }
}
