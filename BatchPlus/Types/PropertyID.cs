namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// Ids of the pure-component properties that the import of materials fills in, as the
    /// material property catalog numbers them.
    /// </summary>
    public enum PropertyID : long
    {
        /// <summary>The molecular weight.</summary>
        MW = 1,
        /// <summary>The formula.</summary>
        FOR = 3,
        /// <summary>The molecular structure (MOL text).</summary>
        SMI = 2,
        /// <summary>The first regulatory category; the next nine follow it.</summary>
        CS1 = 4,
        /// <summary>The phase in which the component is available.</summary>
        MPA = 30,
        /// <summary>The normal boiling point.</summary>
        NBP = 35,
        /// <summary>The melting (freezing) point.</summary>
        MPT = 36,
        /// <summary>The atomic number of the first element of the formula; the next nine follow it.</summary>
        AN1 = 38,
        /// <summary>The count of the first element of the formula; the next nine follow it.</summary>
        OC1 = 48,
        /// <summary>The heat of formation.</summary>
        HeatOfFormation = 58,
        /// <summary>The biochemical oxygen demand.</summary>
        BOD = 65,
        /// <summary>The chemical oxygen demand.</summary>
        COD = 66,
        /// <summary>The theoretical oxygen demand.</summary>
        THO = 67,
        /// <summary>The total organic carbon.</summary>
        TOC = 68,
        /// <summary>The nitrogen content.</summary>
        NIT = 69,
        /// <summary>The name, as a search result lists it.</summary>
        NAM = 901,
        /// <summary>The alias.</summary>
        ALI = 903,
        /// <summary>The company compound code.</summary>
        CCO = 915,
        /// <summary>The CAS registry number.</summary>
        CAS = 916,
    }
}
