/*
 * Icon type and ID as two bytes; the constructor takes the type first.
 */
namespace LANRIVEX.Task
{
    public class SerifIcon
    {
        public byte m_IconID;
        public byte m_IconType;

        public SerifIcon(byte type, byte id)
        {
            this.m_IconType = type;
            this.m_IconID = id;
        }
    }
}
