namespace MSMQHandler
{
    public class Constants
    {
        /// <summary>Whether CompressionObject compresses or expands the bytes.</summary>
        public enum CompressSwitch { UnCompress, Compress }
    }
}
