// Stand-in for XNA's Microsoft.Xna.Framework.Net, which MonoGame does not have. There is no
// network here: packets are written to and read from memory.
using System.IO;

namespace Microsoft.Xna.Framework.Net
{
    public class NetworkSessionProperties
    {
    }

    public class PacketWriter : BinaryWriter
    {
        public PacketWriter()
            : base(new MemoryStream())
        {
        }

        public byte[] ToArray()
        {
            return ((MemoryStream)BaseStream).ToArray();
        }
    }

    public class PacketReader : BinaryReader
    {
        public PacketReader(byte[] data)
            : base(new MemoryStream(data))
        {
        }
    }
}
