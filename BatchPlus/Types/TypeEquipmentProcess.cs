namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The kind of process an equipment class serves; it decides which category lists a class
    /// joins and which unit list some of its properties take (a transfer unit's capacity is a
    /// flow rate).
    /// </summary>
    public enum TypeEquipmentProcess
    {
        /// <summary>A unit that holds its contents through a batch step.</summary>
        Batch,
        /// <summary>A unit that runs with a continuous flow through it.</summary>
        Continuous,
        /// <summary>A vessel in which reactions are carried out.</summary>
        Reactor,
        /// <summary>A unit that moves material between other units.</summary>
        Transfer,
    }
}
