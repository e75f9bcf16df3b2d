/// <summary>
/// Callback that takes a ushort protocol ID together with the received byte array.
/// </summary>
public delegate void DelivaryProtocol ( ushort protocolid, byte[] recvdata );
