/*
 * Declares a contract to turn any object into a byte array and turn bytes back into a reference
 * type.
 */
namespace Belterio.Serialization
{
    /// <summary>
    /// シリアライザのインターフェイス
    /// </summary>
    public interface ISerializer
    {
        byte[] Serialize(object obj);
        T Deserialize<T>(byte[] data) where T : class;
    }
}
