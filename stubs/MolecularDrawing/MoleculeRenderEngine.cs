// Part of the stand-in for the molecular structure renderer: its render engine, which draws a
// MOL file plainly (bonds as lines, element symbols other than carbon as labels).
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace ABPDUnmanagedInterface
{
    /// <summary>
    /// Draws molecules from MOL text as plain line drawings.
    /// </summary>
    internal class MoleculeRenderEngine : IMoleculeRenderEngine
    {
        private double m_dFontSize = 12.0;

        /// <summary>
        /// See <see cref="IMoleculeRenderEngine.FontSize"/>.
        /// </summary>
        public double FontSize
        {
            get
            {
                return this.m_dFontSize;
            }
            set
            {
                this.m_dFontSize = value;
            }
        }

        /// <summary>
        /// Draws the molecule so that its average bond is two label heights long, with a margin
        /// of one label height; a molecule without atoms gives a blank square of two margins.
        /// </summary>
        public IMoleculeImage GetMoleculeImage(string[] molLines)
        {
            MolFile mol = MolFile.Read(molLines);

            double dMargin = this.m_dFontSize;
            double dScale = 2.0 * this.m_dFontSize;
            if (mol.Bonds.Count > 0)
            {
                double dLength = 0.0;
                foreach (MolBond bond in mol.Bonds)
                {
                    MolAtom a1 = mol.Atoms[bond.Atom1 - 1];
                    MolAtom a2 = mol.Atoms[bond.Atom2 - 1];
                    dLength += Math.Sqrt((a1.X - a2.X) * (a1.X - a2.X) + (a1.Y - a2.Y) * (a1.Y - a2.Y));
                }
                dLength /= mol.Bonds.Count;
                if (dLength > 0.0)
                {
                    dScale = 2.0 * this.m_dFontSize / dLength;
                }
            }

            double dMinX = 0.0, dMaxX = 0.0, dMinY = 0.0, dMaxY = 0.0;
            for (int i = 0; i < mol.Atoms.Count; i++)
            {
                MolAtom atom = mol.Atoms[i];
                dMinX = (i == 0) ? atom.X : Math.Min(dMinX, atom.X);
                dMaxX = (i == 0) ? atom.X : Math.Max(dMaxX, atom.X);
                dMinY = (i == 0) ? atom.Y : Math.Min(dMinY, atom.Y);
                dMaxY = (i == 0) ? atom.Y : Math.Max(dMaxY, atom.Y);
            }
            Size size = new Size((dMaxX - dMinX) * dScale + 2.0 * dMargin, (dMaxY - dMinY) * dScale + 2.0 * dMargin);

            // File y grows upwards, screen y downwards.
            Point[] points = new Point[mol.Atoms.Count];
            for (int i = 0; i < mol.Atoms.Count; i++)
            {
                points[i] = new Point(dMargin + (mol.Atoms[i].X - dMinX) * dScale, dMargin + (dMaxY - mol.Atoms[i].Y) * dScale);
            }

            DrawingVisual visual = new DrawingVisual();
            Pen pen = new Pen(Brushes.Black, this.m_dFontSize / 10.0);
            pen.Freeze();
            using (DrawingContext dc = visual.RenderOpen())
            {
                dc.DrawRectangle(Brushes.White, null, new Rect(size));
                foreach (MolBond bond in mol.Bonds)
                {
                    this.DrawBond(dc, pen, points[bond.Atom1 - 1], points[bond.Atom2 - 1], bond.Type);
                }
                Typeface typeface = new Typeface("Arial");
                for (int i = 0; i < mol.Atoms.Count; i++)
                {
                    if (mol.Atoms[i].Symbol == "C" && HasBond(mol, i + 1))
                    {
                        continue;
                    }
                    FormattedText text = new FormattedText(mol.Atoms[i].Symbol, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, typeface, this.m_dFontSize, Brushes.Black, 1.0);
                    Point origin = new Point(points[i].X - text.Width / 2.0, points[i].Y - text.Height / 2.0);
                    dc.DrawRectangle(Brushes.White, null, new Rect(origin, new Size(text.Width, text.Height)));
                    dc.DrawText(text, origin);
                }
            }
            return new MoleculeImage(size, visual);
        }

        /// <summary>
        /// Draws a bond as one line per order (an aromatic bond as one), the lines a quarter label
        /// height apart.
        /// </summary>
        private void DrawBond(DrawingContext dc, Pen pen, Point p1, Point p2, int nType)
        {
            int nLines = (nType >= 1 && nType <= 3) ? nType : 1;
            Vector along = p2 - p1;
            Vector normal = (along.Length > 0.0) ? new Vector(-along.Y / along.Length, along.X / along.Length) : new Vector(0.0, 0.0);
            double dGap = this.m_dFontSize / 4.0;
            for (int k = 0; k < nLines; k++)
            {
                Vector offset = normal * (dGap * (k - (nLines - 1) / 2.0));
                dc.DrawLine(pen, p1 + offset, p2 + offset);
            }
        }

        private static bool HasBond(MolFile mol, int nAtom)
        {
            foreach (MolBond bond in mol.Bonds)
            {
                if (bond.Atom1 == nAtom || bond.Atom2 == nAtom)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// A drawn molecule as the render engine hands it out.
    /// </summary>
    internal class MoleculeImage : IMoleculeImage
    {
        private readonly Size m_size;
        private readonly DrawingVisual m_visual;

        /// <summary>
        /// Keeps the drawing and its size.
        /// </summary>
        public MoleculeImage(Size size, DrawingVisual visual)
        {
            this.m_size = size;
            this.m_visual = visual;
        }

        /// <summary>
        /// See <see cref="IMoleculeImage.Size"/>.
        /// </summary>
        public Size Size
        {
            get
            {
                return this.m_size;
            }
        }

        /// <summary>
        /// See <see cref="IMoleculeImage.VectorImage"/>.
        /// </summary>
        public DrawingVisual VectorImage
        {
            get
            {
                return this.m_visual;
            }
        }
    }
}
