using System.Collections.Generic;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// How an estimated parameter goes into the pure-component properties: the id of the
    /// property of its first element and the number of its elements (consecutive ids).
    /// </summary>
    public class APEDTransformData
    {
        /// <summary>
        /// The parameter name, e.g. "TB"; empty for no parameter.
        /// </summary>
        public string strPropertyName = string.Empty;

        /// <summary>
        /// The id of the property of the parameter's first element; -1 for none.
        /// </summary>
        public long lPropertyId = -1;

        /// <summary>
        /// The number of elements of the parameter.
        /// </summary>
        public int nElementNumber;

        /// <summary>
        /// Finds the transform of a parameter.
        /// </summary>
        /// <param name="strName">The parameter name.</param>
        /// <param name="sdTransforms">The transforms, by parameter name.</param>
        /// <returns>The transform; one with an empty name and id -1 when the parameter has none.</returns>
        public static APEDTransformData GetTransformObjByName(string strName, SortedDictionary<string, APEDTransformData> sdTransforms)
        {
            APEDTransformData transform;
            if (strName != null && sdTransforms != null && sdTransforms.TryGetValue(strName.Trim(), out transform))
            {
                return transform;
            }
            return new APEDTransformData();
        }
    }
}
