namespace MSMQHandler
{
    /// <summary>How a writer puts its bytes on the queue: Binary through the BinaryMessageFormatter, OrderForward as the raw message body.</summary>
    public enum MessageFormat { Binary, OrderForward }
}
