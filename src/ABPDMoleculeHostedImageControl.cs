/*
 * Renders molecules as WPF vector drawings and reads bond and atom data from the same molecule
 * text. ABPDMoleculeHostedImageControl loads the text from a file or a compressed string, renders
 * it twice with the render engine, and shows it in an ABPDVectorImage. That image shows one
 * drawing inline with a zoom button and keeps the second drawing for an ABPDVectorImageZoom
 * dialog. ABPDVectorImageCore is the element that hosts one DrawingVisual under a scale transform.
 * The bond and atom queries decompress CompressedString and build a connection table through the
 * drawing engine on every call, so nothing parsed is cached between them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ABPDUnmanagedInterface;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Wraps one DrawingVisual as the element's only visual child so that layout panels and a
    /// Viewbox can host a raw drawing.
    /// </summary>
    public class ABPDVectorImageCore : FrameworkElement
    {
        private readonly DrawingVisual DrawingVisual;

        public ABPDVectorImageCore(DrawingVisual dv)
        {
            this.DrawingVisual = dv;
            this.DrawingVisual.Transform = this.st;
            this.AddVisualChild(this.DrawingVisual);
        }

        /// <summary>
        /// Always 1, matching the single DrawingVisual added in the constructor.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        /// <summary>
        /// The index is ignored because there is only one child.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return this.DrawingVisual;
        }

        /// <summary>
        /// Asks for all the space offered, so the element takes its size from its parent, its grid
        /// cell, or an explicit Width and Height.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            return availableSize;
        }

        /// <summary>
        /// The field initializer runs before the constructor body, so a new core draws at half size
        /// until Scale is called.
        /// </summary>
        private ScaleTransform st = new ScaleTransform(0.5, 0.5);
        /// <summary>
        /// Replaces the transform rather than combining with it, so each call sets the absolute
        /// scale.
        /// </summary>
        public void Scale(ScaleTransform scale)
        {
            this.st = scale;
            this.DrawingVisual.Transform = this.st;
        }
    }

    /// <summary>
    /// Lays out the inline molecule drawing with a zoom button and opens a larger copy of the
    /// second drawing on demand.
    /// </summary>
    public class ABPDVectorImage : Border
    {
        private DrawingVisual dv;
        private Grid gLayout = new Grid();
        private Button btnZoom = new Button();
        private ABPDVectorImageCore ic;

        /// <summary>
        /// Two images are taken because a DrawingVisual can have only one visual parent; imi1 is
        /// drawn inline and imi2 is kept for the zoom window.
        /// </summary>
        public ABPDVectorImage(IMoleculeImage imi1, IMoleculeImage imi2)
        {
            // The grid is a 240-wide drawing column plus a 40-wide button column; the rows are 140
            // and 40 high, so the button fills the 40 by 40 bottom-right cell.
            double w = 240.0;
            double b = 40.0;

            double h1 = 140.0;
            double h2 = 40.0;

            gLayout.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            gLayout.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            this.Child = gLayout;

            ColumnDefinition col1 = new ColumnDefinition();
            ColumnDefinition col2 = new ColumnDefinition();
            RowDefinition row1 = new RowDefinition();
            RowDefinition row2 = new RowDefinition();

            col1.Width = new GridLength(w);
            col2.Width = new GridLength(b);
            row1.Height = new GridLength(h1);
            row2.Height = new GridLength(h2);

            gLayout.ColumnDefinitions.Add(col1);
            gLayout.ColumnDefinitions.Add(col2);
            gLayout.RowDefinitions.Add(row1);
            gLayout.RowDefinitions.Add(row2);
            gLayout.Children.Add(this.btnZoom);

            System.Windows.Size s = imi1.Size;
            // Uniform fit into the 240 by 140 cell: a 480 by 140 drawing gives min(0.5, 1.0) =
            // 0.5, so the width limits the scale and the aspect ratio is kept.
            double off = Math.Min(w / s.Width, h1 / s.Height);
            ScaleTransform scale = new ScaleTransform(off, off);
            ABPDVectorImageCore vic = new ABPDVectorImageCore(imi1.VectorImage);
            vic.Scale(scale);
            this.gLayout.Children.Add(vic);

            Grid.SetColumn(this.btnZoom, 1);
            Grid.SetRow(this.btnZoom, 1);
            Grid.SetColumn(vic, 0);
            Grid.SetRow(vic, 0);

            BitmapImage bi = new BitmapImage();
            // The icon is read as a manifest resource whose name is built from this class's
            // namespace.
            string resName = this.GetType().Namespace + ".Properties.Resources.Zoom1.png";

            bi.BeginInit();
            bi.StreamSource = this.GetType().Assembly.GetManifestResourceStream(resName);
            bi.EndInit();

            Image im = new Image();
            im.Source = bi;
            // Shown at twice the bitmap's own width and height.
            im.Width = bi.Width * 2.0;
            im.Height = bi.Height * 2.0;
            im.ToolTip = "Zoom";
            this.btnZoom.Content = im;
            this.btnZoom.Click += new System.Windows.RoutedEventHandler(this.btnZoom_Click);
            this.dv = imi2.VectorImage;
        }

        /// <summary>
        /// Builds the zoom view of the second drawing once and reuses it for every later click.
        /// </summary>
        private void btnZoom_Click(object sender, RoutedEventArgs e)
        {
            if (this.ic == null)
            {
                double l = 300.0;
                this.ic = new ABPDVectorImageCore(this.dv);
                System.Windows.Size s = this.dv.ContentBounds.Size;
                // Fits the content bounds into a 300 by 300 square: bounds of 600 by 150 give
                // min(0.5, 2.0) = 0.5.
                double off = Math.Min(l / s.Width, l / s.Height);
                ScaleTransform scale = new ScaleTransform(off, off);
                this.ic.Scale(scale);

                // The explicit size limits what the core is offered in measure, so the Viewbox,
                // which measures with unlimited space, gets a finite desired size back from
                // MeasureOverride.
                this.ic.Width = l;
                this.ic.Height = l;
            }
            ABPDVectorImageZoom az = new ABPDVectorImageZoom(this.ic);
            az.ShowDialog();
            // Runs after the modal dialog closes and detaches the cached core so the next dialog
            // can parent it again.
            az.ClearIC();
        }
    }

    /// <summary>
    /// Modal window that stretches a supplied core to the window through a Viewbox.
    /// </summary>
    public class ABPDVectorImageZoom: Window
    {
        private Viewbox vb;

        public ABPDVectorImageZoom(ABPDVectorImageCore vic)
        {
            this.vb = new Viewbox();
            this.vb.Child = vic;
            this.Content = this.vb;
        }

        /// <summary>
        /// Swapping in an empty GroupBox removes the core from this window's tree, since an element
        /// can belong to only one parent.
        /// </summary>
        public void ClearIC()
        {
            this.vb.Child = new GroupBox();
            this.Content = null;
        }
    }

    /// <summary>
    /// Hosts the molecule view and answers bond and atom questions about the molecule in
    /// CompressedString.
    /// </summary>
    public class ABPDMoleculeHostedImageControl : Viewbox
    {
        private ABPDVectorImage vi;
        public ABPDMoleculeHostedImageControl(string sNameArgument)
        {
            this.Name = sNameArgument;
            // The host window request is made only when the unmanaged callback has been set.
            if (ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack != null)
            {
                ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.GetMoleculeHostWindow(this.Name);
            }
        }

        /// <summary>
        /// This auto-property hides the inherited FrameworkElement.Name, so setting it does not
        /// rename the WPF element.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        public string FileName
        {
            get;
            set;
        }

        /// <summary>
        /// Returns false at once for an empty file name; otherwise the callback's result is
        /// returned even when the file is missing and rendering was skipped.
        /// </summary>
        public bool LoadFile()
        {
            if (string.IsNullOrEmpty(this.FileName))
            {
                return false;
            }
            if (File.Exists(this.FileName))
            {
                try
                {
                    // Each line of the file is passed to the engine as one line of molecule text.
                    string[] ss = File.ReadAllLines(this.FileName);
                    IMoleculeRenderEngine mre = MolecularEditorNetEngine.CreateMoleculeRenderEngine();
                    if (mre != null)
                    {
                        mre.FontSize = 30.0;
                        IMoleculeImage mi1, mi2;
                        mi1 = mre.GetMoleculeImage(ss);
                        mi2 = mre.GetMoleculeImage(ss);
                        this.vi = new ABPDVectorImage(mi1, mi2);
                        this.Child = this.vi;
                    }
                }
                catch (Exception e)
                {
                    // Read and render errors are shown to the user and do not stop the callback
                    // below.
                    System.Windows.MessageBox.Show(e.Message);
                }
            }
            return ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.LoadMoleculeHostWindowFilename(this.Name, this.FileName);
        }

        public string CompressedString
        {
            get;
            set;
        }

        /// <summary>
        /// Decompresses on each read and splits on newline only, keeping empty entries; a carriage
        /// return stays at the end of its line.
        /// </summary>
        protected string[] UncompressedString
        {
            get
            {
                string uncompressed_string = ABPDUnmanagedAccessManager.DeCompress(this.CompressedString);
                string[] separators = new string[] { "\n" };
                return uncompressed_string.Split(separators, System.StringSplitOptions.None);
            }
        }

        /// <summary>
        /// Treated the same as an empty string, so no render and no callback happen for it.
        /// </summary>
        private const string OldEmptyMolString = "@UYX<AMbACQ@T0000000";
        public void LoadCompressedString()
        {
            // Skip render for empty molecules
            if (string.IsNullOrEmpty(this.CompressedString) || this.CompressedString == OldEmptyMolString)
            {
                return;
            }
            // Decompression runs outside the try block, so its exceptions reach the caller instead
            // of a message box.
            string uncompressed_string = ABPDUnmanagedAccessManager.DeCompress(this.CompressedString);
            string[] separators = new string[] { "\n" };
            string[] mol_string = uncompressed_string.Split(separators, System.StringSplitOptions.None);

            try
            {
                IMoleculeRenderEngine mre = MolecularEditorNetEngine.CreateMoleculeRenderEngine();
                if (mre != null)
                {
                    mre.FontSize = 30.0;
                    IMoleculeImage mi1, mi2;
                    mi1 = mre.GetMoleculeImage(mol_string);
                    mi2 = mre.GetMoleculeImage(mol_string);
                    this.vi = new ABPDVectorImage(mi1, mi2);
                    this.Child = this.vi;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            // Called only after a non-empty string reaches this point, whether or not rendering
            // succeeded.
            ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.LoadMoleculeHostWindowCompressedString(this.Name, this.CompressedString);
        }

        /// <summary>
        /// Bond order constants map to PPBONDLIST by order minus one; order 2 reads entry 1.
        /// </summary>
        private const string HydrogenSymbol = "H";
        private const string NitrogenSymbol = "N";
        private const string OxygenSymbol = "O";
        private const int SingleBond = 1;
        private const int DoubleBond = 2;
        private const int TripleBond = 3;
        /// <summary>
        /// Running total of bond contributions for one atom number, keyed by AtomNo.
        /// </summary>
        private class AtomBond
        {
            public AtomBond(long no, string symbol, double bondNumber)
            {
                this.AtomNo = no;
                this.Symbol = symbol;
                this.BondNumber = bondNumber;
            }

            public long AtomNo
            {
                get;
                private set;
            }

            public string Symbol
            {
                get;
                private set;
            }

            public double BondNumber
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Counts connection table entries; returns 0 for an empty CompressedString, where
        /// GetBondInfo would return null.
        /// </summary>
        public int GetNumberOfBonds()
        {
            if (!string.IsNullOrEmpty(this.CompressedString))
            {
                BondInfo bond_info = this.GetBondInfo();
                return bond_info.bond_order.Length;
            }
            return 0;
        }

        /// <summary>
        /// Returns null when CompressedString is empty; otherwise one entry per element of
        /// properties, with the connection arrays read at the same index.
        /// </summary>
        public BondInfo GetBondInfo()
        {
            BondInfo retval = null;
            if (!string.IsNullOrEmpty(this.CompressedString))
            {
                IMoleculeDrawingEngine mde = MolecularEditorNetEngine.CreateMoleculeDrawingEngine();
                int[] cnnAtom1, cnnAtom2;
                string[] cnnAtom1Symbol;
                string[] cnnAtom2Symbol;
                int[] properties;
                string[] formulaSymbols;
                int[] formulaAtomNumbers;
                mde.GenerateConnectionTable(this.UncompressedString, out cnnAtom1, out cnnAtom2, out cnnAtom1Symbol, out cnnAtom2Symbol, out properties, out formulaSymbols, out formulaAtomNumbers);

                retval = new BondInfo(properties.Length);

                for (int i = 0; i < properties.Length; ++i)
                {
                    retval.atom1_num[i] = cnnAtom1[i];
                    retval.atom1_symbol[i] = cnnAtom1Symbol[i];
                    retval.atom2_num[i] = cnnAtom2[i];
                    retval.atom2_symbol[i] = cnnAtom2Symbol[i];
                    // The order is stored as the character with that code, so order 2 becomes char
                    // code 2, not the digit '2'; Convert.ToInt32 turns it back into 2.
                    retval.bond_order[i] = Convert.ToChar(properties[i]);
                }
            }
            return retval;
        }

        /// <summary>
        /// The engine's formula outputs go straight to the out parameters; symbols are the seventh
        /// argument and numbers the eighth. True only when at least one formula symbol comes back.
        /// </summary>
        public bool GetAtomInformation(out int[] formulaAtomIndx, out string[] formulaAtomSym)
        {
            IMoleculeDrawingEngine mde = MolecularEditorNetEngine.CreateMoleculeDrawingEngine();
            int[] cnnAtom1, cnnAtom2;
            string[] cnnAtom1Symbol;
            string[] cnnAtom2Symbol;
            int[] properties;
            mde.GenerateConnectionTable(this.UncompressedString, out cnnAtom1, out cnnAtom2, out cnnAtom1Symbol, out cnnAtom2Symbol, out properties, out formulaAtomSym, out formulaAtomIndx);

            bool retval = false;

            if (formulaAtomSym.Length > 0)
            {
                retval = true;
            }

            return retval;
        }

        /// <summary>
        /// Sums per atom the valence not used by bonds. If an atom's valence in PPATOMLIST is 4 and
        /// its bonds add up to 3, it adds 1; bonds totalling 4 or more add nothing.
        /// </summary>
        private double GetHydrogenNumber()
        {
            double retval = 0;

            List<AtomBond> atom_bond_list = new List<AtomBond>();
            BondInfo bond_info = this.GetBondInfo();
            if (bond_info != null && bond_info.IsValid)
            {
                int bond_number = bond_info.atom1_num.Length;
                for (int i = 0; i < bond_number; ++i)
                {
                    int order = Convert.ToInt32(bond_info.bond_order[i]);
                    double number = 0.0;
                    // Orders outside 1 to 3 leave number at 0, but both atoms are still added to
                    // the list.
                    switch (order)
                    {
                        case SingleBond: number = EstimateConstant.PPBONDLIST[SingleBond - 1].BondNum; break;
                        case DoubleBond: number = EstimateConstant.PPBONDLIST[DoubleBond - 1].BondNum; break;
                        case TripleBond: number = EstimateConstant.PPBONDLIST[TripleBond - 1].BondNum; break;
                    }
                    // An oxygen–nitrogen bond counts as 2 whatever its stored order; oxygen is
                    // matched ignoring case, nitrogen exactly.
                    if ((string.Compare(bond_info.atom1_symbol[i], OxygenSymbol, true) == 0
                        && string.Compare(bond_info.atom2_symbol[i], NitrogenSymbol) == 0)
                        || (string.Compare(bond_info.atom2_symbol[i], OxygenSymbol, true) == 0
                        && string.Compare(bond_info.atom1_symbol[i], NitrogenSymbol) == 0))
                    {
                        number = DoubleBond;
                    }
                    // The first bond that mentions an atom creates its entry; later bonds add to
                    // its total.
                    int indx = atom_bond_list.FindIndex(item => item.AtomNo == bond_info.atom1_num[i]);
                    if (indx > -1)
                    {
                        atom_bond_list[indx].BondNumber += number;
                    }
                    else
                    {
                        AtomBond atom_bond = new AtomBond(bond_info.atom1_num[i], bond_info.atom1_symbol[i], number);
                        atom_bond_list.Add(atom_bond);
                    }

                    indx = atom_bond_list.FindIndex(item => item.AtomNo == bond_info.atom2_num[i]);
                    if (indx > -1)
                    {
                        atom_bond_list[indx].BondNumber += number;
                    }
                    else
                    {
                        AtomBond atom_bond = new AtomBond(bond_info.atom2_num[i], bond_info.atom2_symbol[i], number);
                        atom_bond_list.Add(atom_bond);
                    }
                }

                foreach (AtomBond ab in atom_bond_list)
                {
                    // Only the first PPATOMLIST entry with a matching symbol is used; atoms with
                    // no match add nothing.
                    foreach (PPAtoms ppa in EstimateConstant.PPATOMLIST)
                    {
                        if (string.Compare(ab.Symbol, ppa.Atom, true) == 0)
                        {
                            double number = ppa.Valence - ab.BondNumber;
                            if (number <= 0.0)
                            {
                                break;
                            }
                            else
                            {
                                retval += number;
                                break;
                            }
                        }
                    }
                }

            }
            return retval;
        }

        /// <summary>
        /// Adds number to the symbol's running amount, matching the symbol case-sensitively, and
        /// returns its index. Returns -1 for an empty symbol, a non-positive amount, null lists or
        /// lists of different lengths.
        /// </summary>
        private int InsertAtomSymbolAmountPair(List<string> atomSymbolList, List<double> atomNumberList, string atomSymbol, double number)
        {
            if (string.IsNullOrEmpty(atomSymbol) || number <= 0.0 || atomSymbolList == null || atomNumberList == null || atomSymbolList.Count != atomNumberList.Count)
            {
                return -1;
            }
            int index = atomSymbolList.FindIndex(item => string.Compare(item, atomSymbol) == 0);
            if (index > -1)
            {
                atomNumberList[index] += number;
            }
            else
            {
                atomSymbolList.Add(atomSymbol);
                atomNumberList.Add(number);
                index = atomNumberList.Count - 1;
            }
            return index;
        }

        /// <summary>
        /// Counts formula symbols; returns 0 when CompressedString is empty.
        /// </summary>
        public int GetNumberOfAtoms()
        {
            if (!string.IsNullOrEmpty(this.CompressedString))
            {
                int[] formulaAtomIndx;
                string[] formulaAtomSym;
                this.GetAtomInformation(out formulaAtomIndx, out formulaAtomSym);
                return formulaAtomSym.Length;
            }
            return 0;
        }

        /// <summary>
        /// Returns an empty string for an empty CompressedString or an index outside the formula
        /// symbols.
        /// </summary>
        public string GetAtomIDAt(int iLocation)
        {
            if (!string.IsNullOrEmpty(this.CompressedString))
            {
                int[] formulaAtomIndx;
                string[] formulaAtomSym;
                this.GetAtomInformation(out formulaAtomIndx, out formulaAtomSym);
                if (iLocation >= 0 && iLocation < formulaAtomSym.Length)
                {
                    return formulaAtomSym[iLocation];
                }
            }
            return "";
        }
    }
}
