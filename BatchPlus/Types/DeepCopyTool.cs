using System;
using BelneLia.BatchPlus.ErrorReporter;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// Makes independent copies of model objects (equipment units, materials, driving-force
    /// terms, ...) through their own Clone, so that a dialog can edit or import a copy.
    /// </summary>
    public class DeepCopyTool
    {
        /// <summary>The one tool of the program.</summary>
        private static readonly DeepCopyTool m_singleton = new DeepCopyTool();

        /// <summary>
        /// Gets the one tool of the program.
        /// </summary>
        /// <returns>The tool.</returns>
        public static DeepCopyTool GetCopyToolSingleton()
        {
            return m_singleton;
        }

        /// <summary>
        /// Makes a copy of a model object.
        /// </summary>
        /// <param name="source">The object; it must be cloneable. Null gives null.</param>
        /// <returns>The copy, or null (with an error reported) when the object can't be copied.</returns>
        public object GetObject(object source)
        {
            if (source == null)
            {
                return null;
            }
            ICloneable cloneable = source as ICloneable;
            if (cloneable == null)
            {
                ErrorReporter.ErrorReporter.ReportError("DeepCopyTool", ErrorLevel.Major,
                    "Objects of type " + source.GetType().Name + " can't be copied.", false, true, false);
                return null;
            }
            return cloneable.Clone();
        }
    }
}
