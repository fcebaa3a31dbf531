namespace Calvero.Communications.Modbus
{
    /// <summary>
    /// One register value with its register-style address.
    /// </summary>
    public interface ITag
    {
        ushort Address { get; }
        ushort Value { get; set; }
    }
}
