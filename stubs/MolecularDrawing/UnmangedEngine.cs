// Stands in for the engine object of the structure renderer's unmanaged runtime, which the
// material and equipment import dialogs create before they ask the host for the file inside a
// compound project file. The stand-in has no runtime to bring up.
namespace ABPDUnmanagedInterface
{
    /// <summary>
    /// The renderer's unmanaged engine; creating it is all its callers do.
    /// </summary>
    public class UnmangedEngine
    {
    }
}
