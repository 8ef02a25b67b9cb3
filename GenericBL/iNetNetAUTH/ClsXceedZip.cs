/*
 * Inflates GZip data in memory: compressed bytes are wrapped in a stream, copied through a
 * decompressing GZipStream into a buffer and returned as a new array.
 */
using System.IO;
using System.IO.Compression;

namespace iNetNetAUTH
{
    /// <summary>Compression of the data that the authentication service sends (GZip).</summary>
    public class ClsXceedZip
    {
        public byte[] UnCompressData(byte[] CompressedData)
        {
            using (MemoryStream msOut = new MemoryStream())
            {
                using (GZipStream gz = new GZipStream(new MemoryStream(CompressedData), CompressionMode.Decompress))
                    gz.CopyTo(msOut);
                return msOut.ToArray();
            }
        }
    }
}
