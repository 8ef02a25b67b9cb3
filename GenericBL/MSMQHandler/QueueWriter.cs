using System.Messaging;

namespace MSMQHandler
{
    /// <summary>Writes packets, labelled, to an MSMQ queue (for read/write mode nReadWriteMode, the queue that the Kafka bridge reads).</summary>
    public class QueueWriter
    {
        public enum MessageFormat { BSEOrder }

        readonly MessageQueue objQueue;
        readonly string strLabel;
        readonly bool bRecoverable;

        public QueueWriter(string strQueuePath, MessageFormat enmFormat, string strLabel, int nRecoverable, int nReadWriteMode)
        {
            objQueue = new MessageQueue(strQueuePath);
            objQueue.Formatter = new BinaryMessageFormatter();
            this.strLabel = strLabel;
            bRecoverable = nRecoverable == 1;
        }

        public void WriteQueue(byte[] abyData)
        {
            objQueue.Send(new Message(abyData, new BinaryMessageFormatter()) { Recoverable = bRecoverable }, strLabel);
        }
    }
}
