namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The copy of a composition entry made with the copy of its mixture or cell.
    /// </summary>
    public partial class Component
    {
        /// <summary>
        /// Copies the entry; the copy refers to the same material.
        /// </summary>
        /// <returns>The copy.</returns>
        public Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }
}
