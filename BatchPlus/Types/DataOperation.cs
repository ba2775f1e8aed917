using System.Collections.Generic;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The operation of the host program a dialog is opened from: its step and the ids of the
    /// materials, equipment and other items it holds, which the dialog must not delete.
    /// </summary>
    public partial class DataOperation
    {
        /// <summary>
        /// The ids the operation holds.
        /// </summary>
        private readonly HashSet<long> m_hsLongValues;

        /// <summary>
        /// Creates the operation of a step.
        /// </summary>
        /// <param name="lStepID">The id of the step; 0 when the dialog isn't opened from a step.</param>
        /// <param name="alValues">The ids of the items the operation holds.</param>
        public DataOperation(long lStepID, params long[] alValues)
        {
            StepID = lStepID;
            m_hsLongValues = new HashSet<long>(alValues ?? new long[0]);
        }

        /// <summary>
        /// Gets the id of the step.
        /// </summary>
        public long StepID { get; private set; }

        /// <summary>
        /// Tells whether the operation holds an id.
        /// </summary>
        /// <param name="lValue">The id of a material, equipment unit or other item.</param>
        /// <returns>True when the operation holds it.</returns>
        public bool HasLongValue(long lValue)
        {
            return m_hsLongValues.Contains(lValue);
        }
    }
}
