using System;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// Makes ids that no other item of any project has: they grow with the time they are made
    /// (tenths of a millisecond since 2000) and never repeat within a run.
    /// </summary>
    public static class UniqueID
    {
        /// <summary>The time the ids count from.</summary>
        private static readonly DateTime m_dtEpoch = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>The last id given.</summary>
        private static long m_lLastID;

        /// <summary>The lock of the last id.</summary>
        private static readonly object m_lock = new object();

        /// <summary>
        /// Gets a new id for a material.
        /// </summary>
        /// <returns>The id.</returns>
        public static long GetUniqueMaterialID()
        {
            return NextID();
        }

        /// <summary>
        /// Gets a new id for an equipment unit, class or class property.
        /// </summary>
        /// <returns>The id.</returns>
        public static long GetUniqueEquipmentID()
        {
            return NextID();
        }

        /// <summary>
        /// Gets a new id for an area, building or factory.
        /// </summary>
        /// <returns>The id.</returns>
        public static long GetUniqueAreaID()
        {
            return NextID();
        }

        /// <summary>
        /// Gets a new id that is unique across the program, e.g. for naming a control.
        /// </summary>
        /// <returns>The id.</returns>
        public static long GetGloballyUniqueID()
        {
            return NextID();
        }

        /// <summary>
        /// Gets the next id: the current time, or one more than the last id when that is later.
        /// </summary>
        private static long NextID()
        {
            lock (m_lock)
            {
                long lNow = (DateTime.UtcNow - m_dtEpoch).Ticks / 1000;
                m_lLastID = Math.Max(lNow, m_lLastID + 1);
                return m_lLastID;
            }
        }
    }
}
