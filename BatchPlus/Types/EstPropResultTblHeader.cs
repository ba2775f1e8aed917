namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// What an estimated result is: the property's description and the parameter name.
    /// </summary>
    public class EstPropResultTblHeader
    {
        /// <summary>
        /// Gets or sets the description of the property, e.g. "NORMAL BOILING POINT".
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the parameter name, e.g. "TB"; an element of a parameter has its position
        /// in brackets, e.g. "CPIG(2)".
        /// </summary>
        public string PropName { get; set; }
    }
}
