using Lidgren.Network;

namespace ZeepkistNetworking
{
    /// <summary>
    /// A packet writes its fields to an outgoing message and reads them back in the same order.
    /// </summary>
    public interface IPacket
    {
        void Deserialize(NetIncomingMessage im);

        void Serialize(NetOutgoingMessage om);
    }
}
