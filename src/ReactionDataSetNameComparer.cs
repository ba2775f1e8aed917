using BelneLia.BatchPlus.Types;
using BelneLia.BatchPlus.Utility;
using System.Collections.Generic;
using System.Reflection;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// This class is used to compare the reaction data set by the name.
    /// </summary>
    internal class ReactionDataSetNameComparer : IComparer<ReactionDataSet>
    {
        /// <summary>
        /// The code coverage counter
        /// </summary>
        private static ABPDCodeCoverage abpdcc;

        /// <summary>
        /// The singleton
        /// </summary>
        private static ReactionDataSetNameComparer singleton = null;

        /// <summary>
        /// Initializes the <see cref="ReactionDataSetNameComparer" /> class.
        /// </summary>
        static ReactionDataSetNameComparer()
        {
#if DEBUG
            // Turn on the code coverage count
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(typeof(ReactionDataSetNameComparer));
#endif
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="ReactionDataSetNameComparer"/> class from being created.
        /// </summary>
        private ReactionDataSetNameComparer()
        {
#if DEBUG
            // Turn on the code coverage count
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
        }

        /// <summary>
        /// Gets the singleton of the class.
        /// </summary>
        /// <returns>The instance of the class.</returns>
        public static ReactionDataSetNameComparer GetSingleton()
        {
#if DEBUG
            // Turn on the code coverage count
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
            if (singleton == null)
            {
                singleton = new ReactionDataSetNameComparer();
            }

            return singleton;
        }

        /// <summary>
        /// Compares the name of the two ReactionDataSet.
        /// </summary>
        /// <param name="x">First.</param>
        /// <param name="y">Second.</param>
        /// <returns>
        /// if x null and y null, return 0.
        /// if x null and y not null, return -1.
        /// if x not null and y null, return 1.
        /// </returns>
        public int Compare(ReactionDataSet x, ReactionDataSet y)
        {
#if DEBUG
            // Turn on the code coverage count
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif

            // Null to the top
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }

                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            return SortHelper.Compare(x.Name, y.Name);
        }
    }
}
