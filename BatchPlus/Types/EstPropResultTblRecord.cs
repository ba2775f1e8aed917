namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// One estimated result: value, units and method, the pure-component property it goes into,
    /// and the store columns of the known result it matches.
    /// </summary>
    public class EstPropResultTblRecord
    {
        /// <summary>
        /// Creates a primary, scalar result that goes into no property yet.
        /// </summary>
        public EstPropResultTblRecord()
        {
            Header = new EstPropResultTblHeader();
            IsPrimary = true;
            PurePropId = -1;
        }

        /// <summary>
        /// Gets or sets what the result is.
        /// </summary>
        public EstPropResultTblHeader Header { get; set; }

        /// <summary>
        /// Gets or sets the value, as the estimation wrote it.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the unit of the value (the temperature unit of a correlation).
        /// </summary>
        public string UOM { get; set; }

        /// <summary>
        /// Gets or sets the second unit of a correlation (the unit of the property itself).
        /// </summary>
        public string UOM2 { get; set; }

        /// <summary>
        /// Gets or sets whether the result has two units.
        /// </summary>
        public bool IsDoubUOM { get; set; }

        /// <summary>
        /// Gets or sets the estimation method.
        /// </summary>
        public string Method { get; set; }

        /// <summary>
        /// Gets or sets whether the result stands on its own (false for the further elements of a
        /// parameter, which follow their primary).
        /// </summary>
        public bool IsPrimary { get; set; }

        /// <summary>
        /// Gets or sets whether the result is a temperature-dependent one.
        /// </summary>
        public bool IsTempDepd { get; set; }

        /// <summary>
        /// Gets or sets the id of the pure-component property the result goes into; -1 for none.
        /// </summary>
        public long PurePropId { get; set; }

        /// <summary>
        /// Gets or sets the store column of the value.
        /// </summary>
        public string ValCol { get; set; }

        /// <summary>
        /// Gets or sets the store column of the unit.
        /// </summary>
        public string UOMCol { get; set; }

        /// <summary>
        /// Gets or sets the store column of the second unit.
        /// </summary>
        public string UOM2Col { get; set; }

        /// <summary>
        /// Gets or sets the store column of the method.
        /// </summary>
        public string MethodCol { get; set; }
    }
}
