/*
 * Sends byte packets to an MSMQ queue, either serialized by the binary formatter or as the raw
 * message body, as chosen at construction. Messages are marked recoverable only when the
 * constructor got 1.
 */
using System.IO;
using System.Messaging;

namespace MSMQHandler
{
    /// <summary>Writes order packets to an MSMQ queue in the given format; nRecoverable 1 keeps them on disk.</summary>
    public class OrdrEQueuewriter
    {
        readonly MessageQueue objQueue;
        readonly MessageFormat enmFormat;
        readonly bool bRecoverable;

        public OrdrEQueuewriter(string strQueuePath, MessageFormat enmFormat, int nRecoverable)
        {
            objQueue = new MessageQueue(strQueuePath);
            objQueue.Formatter = new BinaryMessageFormatter();
            this.enmFormat = enmFormat;
            bRecoverable = nRecoverable == 1;
        }

        public void WriteMessage(byte[] abyData)
        {
            // OrderForward sets BodyStream directly, so the formatter is not applied and readers
            // get these exact bytes.
            Message objMessage = enmFormat == MessageFormat.Binary ? new Message(abyData, new BinaryMessageFormatter()) : new Message { BodyStream = new MemoryStream(abyData) };
            objMessage.Recoverable = bRecoverable;
            objQueue.Send(objMessage);
        }
    }
}
