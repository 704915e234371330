// A stand-in for the Lidgren.Network library, which no package registry here serves. It holds only
// the message members the packets call: values are written and read back in order through
// System.IO.BinaryWriter and System.IO.BinaryReader.
using System;
using System.IO;

namespace Lidgren.Network
{
    public class NetException : Exception
    {
        public NetException(string message) : base(message)
        {
        }
    }

    public class NetOutgoingMessage
    {
        private readonly MemoryStream stream = new MemoryStream();
        private readonly BinaryWriter writer;

        public NetOutgoingMessage()
        {
            writer = new BinaryWriter(stream);
        }

        /// <summary>
        /// The bytes written so far, to hand to the receiving side.
        /// </summary>
        public byte[] Data
        {
            get
            {
                writer.Flush();
                return stream.ToArray();
            }
        }

        public void Write(bool source) { writer.Write(source); }

        public void Write(int source) { writer.Write(source); }

        public void Write(ulong source) { writer.Write(source); }

        public void Write(float source) { writer.Write(source); }

        public void Write(string source) { writer.Write(source ?? string.Empty); }
    }

    public class NetIncomingMessage
    {
        private readonly BinaryReader reader;

        public NetIncomingMessage(byte[] data)
        {
            reader = new BinaryReader(new MemoryStream(data));
        }

        /// <summary>
        /// The message's length in bits.
        /// </summary>
        public long LengthBits { get { return reader.BaseStream.Length * 8; } }

        /// <summary>
        /// The read position in bits.
        /// </summary>
        public long Position { get { return reader.BaseStream.Position * 8; } }

        public bool ReadBoolean() { return reader.ReadBoolean(); }

        public int ReadInt32() { return reader.ReadInt32(); }

        public ulong ReadUInt64() { return reader.ReadUInt64(); }

        public float ReadFloat() { return reader.ReadSingle(); }

        public string ReadString() { return reader.ReadString(); }
    }
}
