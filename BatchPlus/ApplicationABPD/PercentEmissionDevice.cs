using System.Collections.Generic;
using BelneLia.BatchPlus.Types;
using GeneratedComponent = BelneLia.BatchPlus.Types.PercentEmissionDevice.GeneratedComponent;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// An emission control device that removes a percentage of given components and of the
    /// components of given regulatory categories, and may generate components.
    /// </summary>
    public class PercentEmissionDevice : EmissionControlDevice
    {
        /// <summary>
        /// The kind of a percent-removal device as the store keeps it.
        /// </summary>
        public const string TYPE_NAME = "Percent";

        /// <summary>
        /// The removal efficiency of the device for one component.
        /// </summary>
        public class ComponentEfficiency
        {
            /// <summary>
            /// Gets or sets the component removed.
            /// </summary>
            public PureComponent Component { get; set; }

            /// <summary>
            /// Gets or sets the percentage removed.
            /// </summary>
            public double ControlEfficiency { get; set; }
        }

        /// <summary>
        /// The removal efficiency of the device for the components of one regulatory category.
        /// </summary>
        public class CategoryEfficiency
        {
            /// <summary>
            /// Gets or sets the name of the category.
            /// </summary>
            public string CategoryName { get; set; }

            /// <summary>
            /// Gets or sets the percentage removed.
            /// </summary>
            public double ControlEfficiency { get; set; }
        }

        /// <summary>
        /// Creates a device with no efficiencies and no generated components.
        /// </summary>
        public PercentEmissionDevice()
        {
            ComponentEfficiencyList = new List<ComponentEfficiency>();
            CategoryEfficiencyLst = new List<CategoryEfficiency>();
            GeneratedComponentLst = new List<GeneratedComponent>();
        }

        /// <summary>
        /// Gets the kind of the device as the store keeps it.
        /// </summary>
        public override string DeviceType
        {
            get
            {
                return TYPE_NAME;
            }
        }

        /// <summary>
        /// Gets the removal efficiencies by component.
        /// </summary>
        public List<ComponentEfficiency> ComponentEfficiencyList { get; private set; }

        /// <summary>
        /// Gets the removal efficiencies by regulatory category.
        /// </summary>
        public List<CategoryEfficiency> CategoryEfficiencyLst { get; private set; }

        /// <summary>
        /// Gets the components the device generates.
        /// </summary>
        public List<GeneratedComponent> GeneratedComponentLst { get; private set; }
    }
}
