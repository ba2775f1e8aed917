// Stands in for the render-engine interface of the molecular structure renderer, which turns
// the lines of a MOL file into a picture.
namespace ABPDUnmanagedInterface
{
    /// <summary>
    /// Draws molecules given as the lines of a MOL file (V2000).
    /// </summary>
    public interface IMoleculeRenderEngine
    {
        /// <summary>
        /// Size of the atom labels, in device-independent pixels; the drawing scales with it.
        /// </summary>
        double FontSize
        {
            get;
            set;
        }

        /// <summary>
        /// Draws the molecule held by the given MOL lines.
        /// </summary>
        /// <param name="molLines">The lines of a MOL file (V2000).</param>
        /// <returns>A new image of the molecule.</returns>
        IMoleculeImage GetMoleculeImage(string[] molLines);
    }
}
