namespace Calvero.Communications.Modbus
{
    /// <summary>
    /// The Modbus data tables a tag can live in.
    /// </summary>
    public enum MBRegType
    {
        Holding,
        DiscreteInput,
        Coil,
        AnalogInput,
        /// <summary>
        /// The Model 906 tag table names its registers this way; they are polled and written as
        /// holding registers (4xxxx).
        /// </summary>
        InputRegisters = Holding
    }
}
