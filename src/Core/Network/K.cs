/*
 * Exposes one static, read-only reference to an eight-byte array.
 */
namespace Core.Network
{
    public static class K
    {
        public static readonly byte[] cids = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    }
}
