// Stand-in for the zlib.net package (namespace zlib), which no package registry here serves.
// Only what the connector calls: ZInputStream over a zlib stream, read one byte at a time.
// The inflating is handed on to System.IO.Compression.DeflateStream.
using System.IO;
using System.IO.Compression;

namespace zlib
{
    /// <summary>
    /// Reads the unpacked bytes of a zlib stream (two-byte header, deflate data, Adler-32).
    /// </summary>
    public class ZInputStream : BinaryReader
    {
        public ZInputStream(Stream input)
            : base(SkipHeader(input))
        {
        }

        /// <summary>
        /// The next unpacked byte, or -1 at the end of the data.
        /// </summary>
        public override int Read()
        {
            return BaseStream.ReadByte();
        }

        private static Stream SkipHeader(Stream input)
        {
            input.ReadByte();
            input.ReadByte();
            return new DeflateStream(input, CompressionMode.Decompress);
        }
    }
}
