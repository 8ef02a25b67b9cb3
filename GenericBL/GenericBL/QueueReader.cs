using System;
using System.Messaging;

namespace LORVETRO.GenericBL
{
    /// <summary>Reads packets from an MSMQ queue; MSMQ4Byte takes the raw message body.</summary>
    public class QueueReader
    {
        public enum MessageFormat { MSMQ4Byte }

        readonly MessageQueue objQueue;

        public QueueReader(string strQueuePath, MessageFormat enmFormat, int nReadWriteMode)
        {
            objQueue = new MessageQueue(strQueuePath);
        }

        /// <summary>
        /// Waits up to nTimeout ms (uint.MaxValue: no limit) for a message, copies its body into
        /// abyData (at most nLength bytes) and sets nLength to the bytes copied; abyLabel, when
        /// given, gets the label's ASCII bytes. nMarkPos is counted up by one per message read.
        /// </summary>
        public void RecvData(byte[] abyData, ref uint nLength, byte[] abyLabel, ref uint nMarkPos, uint nTimeout)
        {
            Message objMessage = objQueue.Receive(nTimeout >= int.MaxValue ? MessageQueue.InfiniteTimeout : TimeSpan.FromMilliseconds(nTimeout));
            // Mono's transport reads the body on receipt, leaving the stream at its end.
            objMessage.BodyStream.Position = 0;
            nLength = (uint)objMessage.BodyStream.Read(abyData, 0, (int)Math.Min(nLength, (uint)abyData.Length));
            if (abyLabel != null)
            {
                byte[] abyText = System.Text.Encoding.ASCII.GetBytes(objMessage.Label ?? "");
                Array.Copy(abyText, abyLabel, Math.Min(abyText.Length, abyLabel.Length));
            }
            nMarkPos++;
        }
    }
}
