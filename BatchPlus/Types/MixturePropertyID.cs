namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// Ids of the properties of a predefined mixture, as the material property catalog numbers them.
    /// The unit of the temperature, pressure and cost is kept in the property whose id is one higher.
    /// </summary>
    public enum MixturePropertyID : long
    {
        /// <summary>The alias.</summary>
        MaterialAlias = 903,
        /// <summary>The pressure the mixture is available at.</summary>
        MaterialPressure = 904,
        /// <summary>The unit of MaterialPressure.</summary>
        MaterialPressureUOM = 905,
        /// <summary>The temperature the mixture is available at.</summary>
        MaterialTemperature = 906,
        /// <summary>The unit of MaterialTemperature.</summary>
        MaterialTemperatureUOM = 907,
        /// <summary>The class.</summary>
        MaterialClass = 908,
        /// <summary>The cost.</summary>
        MaterialCost = 909,
        /// <summary>The unit of MaterialCost.</summary>
        MaterialCostUOM = 910,
        /// <summary>Who entered the mixture.</summary>
        MaterialWhoEntered = 911,
        /// <summary>The source of the data.</summary>
        MaterialDataSource = 912,
        /// <summary>The description.</summary>
        MaterialDescription = 913,
        /// <summary>The safety note.</summary>
        MaterialSafetyNote = 914,
        /// <summary>The company code.</summary>
        MaterialCompanyCode = 915,
        /// <summary>The SAP code.</summary>
        MaterialSAPCode = 917,
        /// <summary>The MSDS code.</summary>
        MaterialMSDSCode = 919,
        /// <summary>The density, with its unit in the same property.</summary>
        MaterialDensity = 921,
        /// <summary>The phase of all components when they share one, else absent.</summary>
        SinglePhaseType = 922,
        /// <summary>The material id of the active ingredient, one of the components.</summary>
        ActiveIngredient = 923,
    }
}
