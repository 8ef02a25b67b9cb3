/*
 * Compress runs the bytes through the framework's GZip stream. Any other switch value passes them
 * to the ClsXceedZip helper to be expanded.
 */
using System.IO;
using System.IO.Compression;

namespace LORVETRO.TradingBL
{
    public static class CompressionObject
    {
        /// <summary>The bytes GZip-compressed (Compress) or expanded (UnCompress) for the queue; abyKey is unused.</summary>
        public static byte[] GetDataToSend(byte[] abyData, byte[] abyKey, MSMQHandler.Constants.CompressSwitch enmSwitch)
        {
            if (enmSwitch != MSMQHandler.Constants.CompressSwitch.Compress)
                return new iNetNetAUTH.ClsXceedZip().UnCompressData(abyData);
            using (MemoryStream msResult = new MemoryStream())
            {
                // leaveOpen keeps msResult usable after the GZip stream is disposed, and that
                // disposal writes the last compressed block before ToArray runs.
                using (GZipStream gzStream = new GZipStream(msResult, CompressionMode.Compress, true))
                    gzStream.Write(abyData, 0, abyData.Length);
                return msResult.ToArray();
            }
        }
    }
}
