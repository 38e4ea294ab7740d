// Stand-in for XNA's Microsoft.Xna.Framework.Net, which MonoGame does not have. There is no
// network here: no packet is written or read.

namespace Microsoft.Xna.Framework.Net
{
    public class NetworkSessionProperties
    {
    }

    public class PacketWriter
    {
    }

    public class PacketReader
    {
    }
}
