using System;

namespace ABPDUnmanagedInterface
{
    /// <summary>
    /// A group-contribution estimation method: its description, the label the estimation input
    /// names it by, and its table of functional groups.
    /// </summary>
    public class PPEstimateMethod
    {
        /// <summary>
        /// Creates a method that is none of the known ones (empty description and label, no groups).
        /// </summary>
        public PPEstimateMethod()
            : this(string.Empty, string.Empty, new PPMethodGroup[0])
        {
        }

        /// <summary>
        /// Creates a method.
        /// </summary>
        /// <param name="strMethodDesc">The description, e.g. "Joback".</param>
        /// <param name="strMethodLabel">The label of the estimation input, e.g. "JOBACK".</param>
        /// <param name="groups">The method's functional groups.</param>
        public PPEstimateMethod(string strMethodDesc, string strMethodLabel, PPMethodGroup[] groups)
        {
            MethodDesc = strMethodDesc;
            MethodLabel = strMethodLabel;
            Groups = groups;
            GroupLimit = groups.Length;
        }

        /// <summary>
        /// Gets the description of the method.
        /// </summary>
        public string MethodDesc { get; private set; }

        /// <summary>
        /// Gets the label the estimation input names the method by.
        /// </summary>
        public string MethodLabel { get; private set; }

        /// <summary>
        /// Gets the functional groups of the method.
        /// </summary>
        public PPMethodGroup[] Groups { get; private set; }

        /// <summary>
        /// Gets the number of entries of Groups the method takes.
        /// </summary>
        public int GroupLimit { get; private set; }

        /// <summary>
        /// Finds a known method by its description (ignoring case).
        /// </summary>
        /// <param name="strDesc">The description.</param>
        /// <returns>The method; a method with empty description and label when none is known.</returns>
        public static PPEstimateMethod GetMethodObjByDesc(string strDesc)
        {
            foreach (PPEstimateMethod method in EstimateConstant.PPEstMethods)
            {
                if (string.Compare(method.MethodDesc, strDesc, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return method;
                }
            }
            return new PPEstimateMethod();
        }

        /// <summary>
        /// Finds a known method by its label, or by the text the group grid shows for it (the
        /// description followed by " Method"), ignoring case.
        /// </summary>
        /// <param name="strLabel">The label or the grid text.</param>
        /// <returns>The method, or null when none is known.</returns>
        public static PPEstimateMethod GetMethodObjectbyLable(string strLabel)
        {
            foreach (PPEstimateMethod method in EstimateConstant.PPEstMethods)
            {
                if (string.Compare(method.MethodLabel, strLabel, StringComparison.OrdinalIgnoreCase) == 0
                    || string.Compare(method.MethodDesc + " Method", strLabel, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return method;
                }
            }
            return null;
        }
    }
}
