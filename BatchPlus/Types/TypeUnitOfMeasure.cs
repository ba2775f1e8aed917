namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The quantities that have a unit-of-measure list. A quantity's list is named like the
    /// quantity, spaces aside ("Flow Rate" for FlowRate).
    /// </summary>
    public enum TypeUnitOfMeasure
    {
        /// <summary>Temperature.</summary>
        Temperature,
        /// <summary>Temperature, named by its internal unit kelvin.</summary>
        K = Temperature,
        /// <summary>Pressure.</summary>
        Pressure,
        /// <summary>Rate of pressure change.</summary>
        PressureRate,
        /// <summary>Mass.</summary>
        Mass,
        /// <summary>Amount of material, by mass, mole or volume.</summary>
        Amount,
        /// <summary>Amount of substance.</summary>
        Mole,
        /// <summary>Volume.</summary>
        Volume,
        /// <summary>Density.</summary>
        Density,
        /// <summary>Molar volume.</summary>
        MolarVolume,
        /// <summary>Concentration.</summary>
        Concentration,
        /// <summary>Cost of a material.</summary>
        MaterialCost,
        /// <summary>Cost of a utility.</summary>
        UtilityCost,
        /// <summary>Molar enthalpy.</summary>
        Enthalpy,
        /// <summary>Energy.</summary>
        Energy,
        /// <summary>Heat capacity.</summary>
        HeatCapacity,
        /// <summary>Entropy.</summary>
        Entropy,
        /// <summary>Viscosity.</summary>
        Viscosity,
        /// <summary>Thermal conductivity.</summary>
        ThermalConductivity,
        /// <summary>Heat-transfer coefficient.</summary>
        HeatTransferCoefficient,
        /// <summary>Surface area per mass.</summary>
        AreaPerMass,
        /// <summary>Force.</summary>
        Force,
        /// <summary>Particle size.</summary>
        ParticleSize,
        /// <summary>Length.</summary>
        Length,
        /// <summary>Area.</summary>
        Area,
        /// <summary>Time.</summary>
        Time,
        /// <summary>Power.</summary>
        Power,
        /// <summary>Flow rate, by mass, mole or volume.</summary>
        FlowRate,
        /// <summary>Mass flow rate.</summary>
        MassFlowRate,
        /// <summary>Mole flow rate.</summary>
        MoleFlowRate,
        /// <summary>Volumetric flow rate.</summary>
        VolumeFlowRate,
        /// <summary>Velocity.</summary>
        Velocity,
        /// <summary>Rate of temperature change.</summary>
        TemperatureRate,
        /// <summary>Frequency.</summary>
        Frequency,
        /// <summary>Rate of rotation.</summary>
        RateOfRotation,
        /// <summary>Angle.</summary>
        Angle,
        /// <summary>Money.</summary>
        Currency,
        /// <summary>Acceleration.</summary>
        Acceleration,
        /// <summary>Air emission flow rate.</summary>
        AirEmissionFlowRate,
        /// <summary>Amount and percent.</summary>
        AmtAndPct,
        /// <summary>Capacity.</summary>
        Capacity,
        /// <summary>Column rate.</summary>
        ColumnRate,
        /// <summary>Column volume.</summary>
        ColumnVolume,
        /// <summary>Disposal cost.</summary>
        DisposalCost,
        /// <summary>Dose size.</summary>
        DoseSize,
        /// <summary>Electricity cost.</summary>
        ElectricityCost,
        /// <summary>Energy rate.</summary>
        EnergyRate,
        /// <summary>Flow resistance.</summary>
        FlowResistance,
        /// <summary>Hardness.</summary>
        Hardness,
        /// <summary>Inverse length.</summary>
        InverseLength,
        /// <summary>Labor cost.</summary>
        LaborCost,
        /// <summary>Liquid utility flow rate.</summary>
        LiquidUtilityFlowRate,
        /// <summary>Mass enthalpy.</summary>
        MassEnthalpy,
        /// <summary>Mass flux rate.</summary>
        MassFluxRate,
        /// <summary>Mass heat capacity.</summary>
        MassHeatCapacity,
        /// <summary>Micro length.</summary>
        MicroLength,
        /// <summary>Operating cost.</summary>
        OperatingCost,
        /// <summary>Plan quantity.</summary>
        PlanQuantity,
        /// <summary>Scale quantity.</summary>
        ScaleQuantity,
        /// <summary>Specific flow resistance.</summary>
        SpecificFlowResistance,
        /// <summary>Standard volumetric flow rate.</summary>
        StandardVolumetricFlowRate,
        /// <summary>Surface tension.</summary>
        SurfaceTension,
        /// <summary>Vapor utility flow rate.</summary>
        VaporUtilityFlowRate,
        /// <summary>Volume flux rate.</summary>
        VolumeFluxRate,
        /// <summary>Volume per revolution.</summary>
        VolumePerRevolution,
    }
}
