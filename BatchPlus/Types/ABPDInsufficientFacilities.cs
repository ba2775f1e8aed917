using System;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// Thrown when a dialog needs a facility (plant) of the project and the project has none; the
    /// host catches it and asks the user to add a facility first.
    /// </summary>
    public class ABPDInsufficientFacilities : Exception
    {
        /// <summary>
        /// Creates the exception with its message.
        /// </summary>
        public ABPDInsufficientFacilities()
            : base("The project has no facility. Add a facility before defining its equipment.")
        {
        }
    }
}
