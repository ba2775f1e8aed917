using System.Collections.Generic;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The estimated results of a component and the history of the run that gave them.
    /// </summary>
    public class EstPropertyData
    {
        /// <summary>
        /// Creates data without results.
        /// </summary>
        public EstPropertyData()
        {
            ResultRecords = new List<EstPropResultTblRecord>();
        }

        /// <summary>
        /// Gets or sets the material id of the component.
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// Gets or sets the history of the estimation run, or null.
        /// </summary>
        public string History { get; set; }

        /// <summary>
        /// Gets the results, in the order shown.
        /// </summary>
        public List<EstPropResultTblRecord> ResultRecords { get; private set; }

        /// <summary>
        /// Gets a unit of the result that goes into a property.
        /// </summary>
        /// <param name="lPropertyID">The id of the pure-component property.</param>
        /// <param name="nUnit">1 for the first unit, 2 for the second.</param>
        /// <returns>The unit; null when no result goes into that property.</returns>
        public string FindUOMByPropId(long lPropertyID, int nUnit)
        {
            foreach (EstPropResultTblRecord rec in ResultRecords)
            {
                if (rec.PurePropId == lPropertyID)
                {
                    return nUnit == 2 ? rec.UOM2 : rec.UOM;
                }
            }
            return null;
        }
    }
}
