// Stands in for the image interface of the molecular structure renderer: the picture of one
// molecule as the renderer hands it out.
using System.Windows;
using System.Windows.Media;

namespace ABPDUnmanagedInterface
{
    /// <summary>
    /// A drawn molecule: its drawing and the size the drawing needs.
    /// </summary>
    public interface IMoleculeImage
    {
        /// <summary>
        /// Width and height of the drawing, in device-independent pixels; never zero.
        /// </summary>
        Size Size
        {
            get;
        }

        /// <summary>
        /// The drawing itself; each image owns its own visual, so it can be given one parent.
        /// </summary>
        DrawingVisual VectorImage
        {
            get;
        }
    }
}
