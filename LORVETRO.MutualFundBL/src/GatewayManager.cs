/*
 * Routes mutual fund packets between inbound message queues and exchange gateway objects.
 * StartGateways registers gateways in a static dictionary keyed by small integers and starts each
 * one. It records which order gateways came up in a status sum and launches queue listeners on
 * background tasks. Each received packet goes through ProcessOdinMessage, which reads a message
 * code. Transaction and mandate packets go to the matching gateway's order collection, restarting
 * that gateway if needed; anything else goes to ProcessPacketRequest for login, logoff and
 * download replies. All working state is static, so the stop, status-update and listener methods
 * share one dictionary and one loop flag.
 */
namespace LORVETRO.MutualFundBL
{
    #region Generic Imports
    using LORVETRO.GenericBL;
    using System;
    using System.Collections.Concurrent;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Messaging;
    using System.Configuration;
    using MSMQHandler;
    #endregion

    /// <summary>
    /// The methods use only static state, so the process has a single set of gateways however many
    /// instances of the class exist.
    /// </summary>
    public class GatewayManager
    {
        #region Variables

        /// <summary>
        /// Gateways keyed by slot number: 5 and 6 hold the two BSEGateway instances and 4 holds the
        /// mandate gateway singleton. ProcessOdinMessage looks gateways up by these same keys, so a
        /// key changed here must be changed there too.
        /// </summary>
        private static ConcurrentDictionary<int, IExchangeGateway> gatewayList = new ConcurrentDictionary<int, IExchangeGateway>();

        public static BlockingCollection<byte[]> bcProcessPacket = new BlockingCollection<byte[]>();

        /// <summary>
        /// Loop flag for ListenOnQueue, cleared by StopGateways. It is read only between receives,
        /// so a loop blocked inside a receive call ends only after that call returns.
        /// </summary>
        public static bool bContinue = true;

        CancellationToken cancelTokenSrc;

        /// <summary>
        /// Sum of flags for order gateways found running at start: 1 for the MFI gateway and 2 for
        /// the MFD gateway, so 3 means both. The mandate gateway adds nothing. ProcessPacketRequest
        /// passes this value to the login response, and StopGateways resets it to 0.
        /// </summary>
        private static int nGatewayStatus = 0;

        public static ConcurrentDictionary<string, object> cacheOMData = new ConcurrentDictionary<string, object>();

        #endregion

        #region Gateway Instance Method

        /// <summary>
        /// Start the Gateways
        /// </summary>
        public static void StartGateways()
        {
            try
            {
                // Gateways are registered only when online mode is exactly "ON". Any other value
                // is logged and nothing is added, so the start loop runs over whatever the
                // dictionary already holds, which is nothing on a first call.
                if (MFConfigManager.MF_BSE_STARMF_ONLINE_MODE == "ON")
                {
                    // TryAdd leaves an existing entry in place, so a repeated call keeps the
                    // gateway objects created the first time.
                    gatewayList.TryAdd(5, new BSEGateway("MFI"));
                    gatewayList.TryAdd(6, new BSEGateway("MFD"));

                    gatewayList.TryAdd(4, BSEMandateGateway.Instance);
                }
                else
                {
                    ErrorLog.WriteLog("GatewayManager", "StartGateways - MF_BSE_STARMF_ONLINE_MODE", MFConfigManager.MF_BSE_STARMF_ONLINE_MODE);
                }

                foreach (IExchangeGateway gatewayObj in gatewayList.Values)
                {
                    // Each gateway has its own try block, so one that fails to initialize or start
                    // does not keep the others from starting.
                    try
                    {
                        gatewayObj.Initialize();
                        gatewayObj.StartGateway();
                        // Running state is read back after StartGateway. The name test must match
                        // the text the gateway reports: "BSE Gateway MFI" adds 1 and "BSE Gateway
                        // MFD" adds 2.
                        if (gatewayObj.IsGatewayRunning)
                        {
                            if(gatewayObj.GatewayName == "BSE Gateway MFI") { nGatewayStatus += 1; }
                            else if (gatewayObj.GatewayName == "BSE Gateway MFD") { nGatewayStatus += 2; }

                            ErrorLog.WriteLog("GatewayManager", "StartGateway", gatewayObj.GatewayName + " started successfully");
                        }
                        else
                        {
                            ErrorLog.WriteLog("GatewayManager", "StartGateway", gatewayObj.GatewayName + " startup failed");
                        }
                    }
                    catch (Exception stex)
                    {
                        ErrorLog.WriteLog("GatewayManager", "Error in Starting Gateways", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, stex);
                    }
                }

                // Each configured queue gets its own listener task: mode 1 for the MSMQ path and
                // mode 2 for the path read through QueueReader. The tasks are not awaited, so
                // StartGateways returns while they keep receiving, and both can run at once.
                if (!String.IsNullOrWhiteSpace(MFConfigManager.MF_BSE_ORDER_REQUEST_QUEUE)) 
                {
                    var t1 = Task.Factory.StartNew(() => ListenOnQueue(1));
                }

                if (!String.IsNullOrWhiteSpace(MFConfigManager.MF_BSE_ORDER_REQUEST_KAFKA_QUEUE))
                {
                    var t2 = Task.Factory.StartNew(() => ListenOnQueue(2));
                }
            }
            catch (Exception genEx)
            {
                ErrorLog.WriteLog("GatewayManager", "StartGateways", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, genEx);
            }
        }

        /// <summary>
        /// Stop the Gateways
        /// </summary>
        public static void StopGateways()
        {
            try
            {
                // Each registered gateway is asked to stop in its own try block, but all of them
                // stay in the dictionary, so a later packet reaching ProcessOdinMessage can start
                // one again.
                foreach (IExchangeGateway gatewayObj in gatewayList.Values)
                {
                    try
                    {
                        gatewayObj.StopGateway();
                    }
                    catch (Exception stex)
                    {
                        ErrorLog.WriteLog("GatewayManager", "Error in StopGateways", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, stex);
                    }
                }
                // After the gateways stop, the logoff response is sent with no packet. Then the
                // listener flag is cleared and the status sum is reset, so a later login reports
                // no running order gateways until StartGateways runs again.
                MFCommonMethods.MFServiceLogOFFRespone(null);
                bContinue = false;

                nGatewayStatus = 0;
            }
            catch (Exception genEx)
            {
                ErrorLog.WriteLog("GatewayManager", "StopGateways", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, genEx);
            }
        }

        /// <summary>
        /// Place the parked order at start of day
        /// </summary>
        public static void PlacePostCutOffParkOrders(string strManagerIP="")
        {
            try
            {
                // Only gateways that report running get the call, with the manager IP passed
                // through unchanged (an empty string when the caller gives none). Others are
                // logged and skipped, not started.
                foreach (IExchangeGateway gatewayObj in gatewayList.Values)
                {
                    try
                    {
                        if (gatewayObj.IsGatewayRunning)
                        {
                            gatewayObj.PlacePostCutoffParkOrders(strManagerIP);
                        }
                        else
                        {
                            ErrorLog.WriteLog("GatewayManager", "PlacePostCutOffParkOrders", gatewayObj.GatewayName + " is not running.Can't Place Post Cut Off Park Orders");
                        }
                    }
                    catch (Exception stex)
                    {
                        ErrorLog.WriteLog("GatewayManager", "Error in PlacePostCutoffParkOrders", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, stex);
                    }
                }
            }
            catch (Exception genEx)
            {
                ErrorLog.WriteLog("GatewayManager", "PlacePostCutoffParkOrders", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, genEx);
            }
        }

        /// <summary>
        /// Runs one blocking receive loop on the calling thread until bContinue is cleared. Mode 1
        /// reads an MSMQ queue with the binary formatter and processes each body in order on this
        /// thread. Mode 2 reads through QueueReader and hands each packet to a new task, so its
        /// packets can be processed concurrently and out of arrival order. Any other mode does
        /// nothing beyond logging the path.
        /// </summary>
        public static void ListenOnQueue(int mode)
        {
            try
            {
                // If the setting for the chosen mode is null, Trim throws and the outer catch logs
                // it, so the listener ends at once.
                string sPath = mode == 1 ? MFConfigManager.MF_BSE_ORDER_REQUEST_QUEUE.Trim() : MFConfigManager.MF_BSE_ORDER_REQUEST_KAFKA_QUEUE.Trim();
                ErrorLog.WriteLog("GatewayManager.cs", "ListenOnQue", "Mode: " + mode + " Queue: " + sPath);

                if (mode == 1)
                {
                    // When the queue is missing, the listener returns without retrying. The
                    // missing queue is logged only when online order logging is "ON".
                    if (MFCommonMethods.IsQueueAvailable(sPath))
                    {
                        MessageQueue mq = new MessageQueue(sPath);

                        mq.Formatter = new BinaryMessageFormatter();

                        // The flag is set back to true here, so a listener started after
                        // StopGateways can run again. The mode 2 branch does not reset it.
                        bContinue = true;

                        while (bContinue)
                        {
                            try
                            {
                                Message m = mq.Receive();
                                // The buffer is sized from the body stream length, so the whole
                                // body is copied out.
                                byte[] ab = new byte[m.BodyStream.Length];
                                // Mono's formatter reads the body on receipt, leaving the stream at its end.
                                m.BodyStream.Position = 0;
                                m.BodyStream.Read(ab, 0, ab.Length);

                                ProcessOdinMessage(ab);
                            }
                            catch (MessageQueueException me)
                            {
                                // Receive timeouts are not logged; other queue errors are logged.
                                // The loop then goes on to the next message.
                                if (me.MessageQueueErrorCode != MessageQueueErrorCode.IOTimeout)
                                {
                                    ErrorLog.WriteLog("GatewayManager.cs", "ListenOnQueue - MessageQueueException", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, me);
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLog.WriteLog("GatewayManager.cs", "ListenOnQueue-Exception", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                            }
                        }
                    }
                    else if (ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                    {
                        ErrorLog.WriteLog("GatewayManager.cs", "ParseTransData", "Queue" + sPath + " does not Exist");
                    }
                }
                else if (mode == 2)
                {
                    QueueReader mq = new QueueReader(sPath, QueueReader.MessageFormat.MSMQ4Byte, 1); 
                    while (bContinue)
                    {
                        try
                        {
                            // Each pass uses a fresh 1024-byte buffer. len is passed by reference
                            // and afterwards taken as the count of bytes to keep, so a returned
                            // len of 130 copies the first 130 bytes. A len above 1024 makes
                            // Array.Copy throw, which the catch below logs.
                            uint len = 1024;
                            uint mark_pos = 0;
                            byte[] recv_data = new byte[len];
                            mq.RecvData(recv_data, ref len, null, ref mark_pos, uint.MaxValue);

                            // A new array per packet is needed because the processing task
                            // captures it and runs after the loop has moved on to the next
                            // receive.
                            byte[] data = new byte[len];
                            Array.Copy(recv_data, data, data.Length); 

                            // A len of 0 gives an empty array, which is not processed and is
                            // logged only when error logging is "ON".
                            if (data != null && data.Length != 0)
                            {
                                Task.Factory.StartNew(() =>
                                {
                                    ProcessOdinMessage(data);
                                });
                                if (ConfigurationManager.AppSettings["ErrorLogging"] == "ON")
                                {
                                    ErrorLog.WriteLog("GatewayManager", "ListenOnQueue", "Linux Response packet processed");
                                }
                                
                            }
                            else if (ConfigurationManager.AppSettings["ErrorLogging"] == "ON")
                            {
                                ErrorLog.WriteLog("GatewayManager", "ListenOnQueue", "Linux:Response Data is empty");
                            }
                        }
                        catch (MessageQueueException me)
                        {
                            if (me.MessageQueueErrorCode != MessageQueueErrorCode.IOTimeout)
                            {
                                ErrorLog.WriteLog("GatewayManager.cs", "ListenOnQueue - MessageQueueException", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, me);
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.WriteLog("GatewayManager.cs", "ListenOnQueue - MessageQueueException", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                        }
                    }
                }
            }
            catch (Exception genEx)
            {
                ErrorLog.WriteLog("GatewayManager.cs", "ListenOnQueue", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, genEx);
            }
        }

        /// <summary>
        /// Classifies one packet by the 16-bit message code at offset 0 and routes it. Transactions
        /// go to the MFI or MFD order gateway, mandates go to the mandate gateway, and all other
        /// codes go to ProcessPacketRequest. Any exception, including one from a null or too-short
        /// packet, is logged here and the packet is dropped.
        /// </summary>
        public static void ProcessOdinMessage(byte[] data)
        {
            try
            {
                MSMQRequestMessage objMSMQReqtMsg = new MSMQRequestMessage();

                // Packets of exactly 158 or 424 bytes are cut before decoding: data.Length - 28
                // bytes are copied from offset 27. A 158-byte packet becomes 130 bytes from
                // offsets 27 to 156, and a 424-byte packet becomes 396 bytes from offsets 27 to
                // 422. Every other length is decoded as received.
                if(data.Length == 158)
                {
                    byte[] newdata = new byte[data.Length - 28];
                    Buffer.BlockCopy(data, 27, newdata, 0, newdata.Length);
                    data = newdata;
                }
                else if (data.Length == 424)
                {
                    byte[] newdata = new byte[data.Length - 28];
                    Buffer.BlockCopy(data, 27, newdata, 0, newdata.Length);
                    data = newdata;
                }

                // BitConverter reads in the machine's byte order; on a little-endian host the
                // bytes 0x01 0x00 give code 1.
                objMSMQReqtMsg.Msgcode = BitConverter.ToInt16(data, 0);
                objMSMQReqtMsg.RequestType = MFCommonMethods.GetRequestType(objMSMQReqtMsg.Msgcode);

                if (ConfigurationManager.AppSettings["ErrorLogging"] == "ON")
                {
                    ErrorLogging.ErrorLogs.WriteLog("GatewayManager", "ProcessOdinMessage", "Msg Code: " + objMSMQReqtMsg.Msgcode + " ::  RequestType: " + objMSMQReqtMsg.RequestType);
                }

                if (objMSMQReqtMsg.RequestType == "TRANSACTION")
                {
                    // The 16-bit value at offset 10 of the possibly trimmed packet selects the
                    // gateway. 0 maps to key 5, the MFI gateway; any other value, such as 1 or -1,
                    // maps to key 6, the MFD gateway.
                    objMSMQReqtMsg.TransactionUCCMode = BitConverter.ToInt16(data, 10);

                    IExchangeGateway selectGateway = null;

                    objMSMQReqtMsg.TransactionUCCMode = objMSMQReqtMsg.TransactionUCCMode == 0 ? 5 : 6;

                    gatewayList.TryGetValue(objMSMQReqtMsg.TransactionUCCMode, out selectGateway);

                    // A gateway that is not running is initialized and started once more on this
                    // thread before the packet is queued. If it still is not running, the packet
                    // is logged as ASCII text and dropped.
                    if (selectGateway.IsGatewayRunning)
                    {
                        selectGateway.bcOrders.TryAdd(data);
                    }
                    else
                    {
                        selectGateway.Initialize();
                        selectGateway.StartGateway();

                        if (selectGateway.IsGatewayRunning)
                        {
                            selectGateway.bcOrders.TryAdd(data);
                        }
                        else
                        {
                            ErrorLog.WriteLog("GatewayManager", "ProcessOdinMessage", selectGateway.GatewayName + " is not running." +
                                "Can't Place OrdersPacket:" + System.Text.Encoding.ASCII.GetString(data));
                        }
                    }
                }
                else if(objMSMQReqtMsg.RequestType == "MANDATE")
                {
                    IExchangeGateway selectGateway = null;

                    // Mandate packets go to key 4, the mandate gateway singleton, with the same
                    // start-once-more fallback as transactions.
                    gatewayList.TryGetValue(4, out selectGateway);

                    if (selectGateway.IsGatewayRunning)
                    {
                        selectGateway.bcOrders.TryAdd(data);
                    }
                    else
                    {
                        selectGateway.Initialize();
                        selectGateway.StartGateway();

                        if (selectGateway.IsGatewayRunning)
                        {
                            selectGateway.bcOrders.TryAdd(data);
                        }
                        else
                        {
                            ErrorLog.WriteLog("GatewayManager", "ProcessOdinMessage", selectGateway.GatewayName + " is not running." +
                                "Can't Place Mandate OrdersPacket:" + System.Text.Encoding.ASCII.GetString(data));
                        }
                    }
                }
                else
                {
                    // Other codes carry on with the trimmed packet, so ProcessPacketRequest
                    // decodes the same bytes that were classified here.
                    ProcessPacketRequest(data);
                }
            }
            catch(Exception genEx)
            {
                ErrorLog.WriteLog("GatewayManager.cs", "ProcessOdinMessage", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, genEx);
            }
        }

        /// <summary>
        /// Calls the mandate status update only on a running gateway named "BSE Mandate Gateway".
        /// Every other entry, including running order gateways, takes the else branch and is logged
        /// as not running.
        /// </summary>
        public static void UpdateMandateStatusOnline()
        {
            try
            {
                foreach (IExchangeGateway gatewayObj in gatewayList.Values)
                {
                    try
                    {
                        if (gatewayObj.IsGatewayRunning && gatewayObj.GatewayName == "BSE Mandate Gateway")
                        {
                            gatewayObj.UpdateMandateStatusOnline();
                        }
                        else
                        {
                            ErrorLog.WriteLog("GatewayManager", "UpdateMandateStatusOnline", gatewayObj.GatewayName + " is not running.Can't Place Update Mandate Status");
                        }
                    }
                    catch (Exception stex)
                    {
                        ErrorLog.WriteLog("GatewayManager", "Error in UpdateMandateStatusOnline", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, stex);
                    }
                }
            }
            catch (Exception genEx)
            {
                ErrorLog.WriteLog("GatewayManager", "PlacePostCutoffParkOrders", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, genEx);
            }
        }

        /// <summary>
        /// Uses the same selection as UpdateMandateStatusOnline but calls UpdateMFDPGStatusOnline
        /// on the mandate gateway. Its log lines reuse the UpdateMandateStatusOnline label.
        /// </summary>
        public static void UpdateMFDPGStatusOnline()
        {
            try
            {
                foreach (IExchangeGateway gatewayObj in gatewayList.Values)
                {
                    try
                    {
                        if (gatewayObj.IsGatewayRunning && gatewayObj.GatewayName == "BSE Mandate Gateway")
                        {
                            gatewayObj.UpdateMFDPGStatusOnline();
                        }
                        else
                        {
                            ErrorLog.WriteLog("GatewayManager", "UpdateMandateStatusOnline", gatewayObj.GatewayName + " is not running.Can't Update MFD PG Online Status");
                        }
                    }
                    catch (Exception stex)
                    {
                        ErrorLog.WriteLog("GatewayManager", "Error in UpdateMandateStatusOnline", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, stex);
                    }
                }
            }
            catch (Exception genEx)
            {
                ErrorLog.WriteLog("GatewayManager", "PlacePostCutoffParkOrders", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, genEx);
            }
        }

        /// <summary>
        /// Reads the message code again from offset 0 and acts only on LOGIN, LOGOFF and
        /// MSGDOWNLOAD; any other request type falls through with no action. LOGIN also receives
        /// the current status sum, so its reply depends on which order gateways StartGateways found
        /// running.
        /// </summary>
        public static void ProcessPacketRequest(byte[] data)
        {
            try
            {
                try
                {
                    MSMQRequestMessage objMSMQReqtMsg = new MSMQRequestMessage();

                    objMSMQReqtMsg.Msgcode = BitConverter.ToInt16(data, 0);

                    objMSMQReqtMsg.RequestType = MFCommonMethods.GetRequestType(objMSMQReqtMsg.Msgcode);

                    if (ConfigurationManager.AppSettings["ErrorLogging"] == "ON")
                    {
                        ErrorLogging.ErrorLogs.WriteLog("GatewayManager", "ProcessPacketRequest", "Msg Code: " + objMSMQReqtMsg.Msgcode + 
                            " ::  RequestType: " + objMSMQReqtMsg.RequestType + " :: Packet length: " + data.Length);
                    }

                    if (objMSMQReqtMsg.RequestType == "LOGIN")
                    {
                        MFCommonMethods.MFServiceLogonRespone(data, nGatewayStatus);
                    }
                    else if (objMSMQReqtMsg.RequestType == "LOGOFF")
                    {
                        MFCommonMethods.MFServiceLogOFFRespone(data);
                    }
                    else if (objMSMQReqtMsg.RequestType == "MSGDOWNLOAD")
                    {
                        MFCommonMethods.MFServiceMessageStartDownloadRespone(data);
                    }
                }

                catch (Exception ex) 
                {
                    // A decoding or handler failure is logged with the packet length and the bytes
                    // read as ASCII, but only when online order logging is "ON"; otherwise the
                    // failure goes unrecorded.
                    int length = data.Length;
                    if (ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                    {
                        ErrorLog.WriteLog("BSEGateway.cs", "ProcessPacketRequest", "Packet Length:"+ length+" "+System.Text.Encoding.ASCII.GetString(data)+ex.ToString());
                    }
                }
            }
            catch (Exception genEx)
            {
                ErrorLog.WriteLog("BSEGateway.cs", "ProcessOrders", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, genEx);
            }
        }

        /// <summary>
        /// Unlike the two update methods above, this one filters by name first. Gateways other than
        /// the mandate gateway are skipped without a log line, and only the mandate gateway is
        /// logged when it is not running.
        /// </summary>
        public static void UpdateMFOrderStatusOnline()
        {
            try
            {
                foreach (IExchangeGateway gatewayObj in gatewayList.Values)
                {
                    try
                    {
                        if (gatewayObj.GatewayName == "BSE Mandate Gateway")
                        {
                            if (gatewayObj.IsGatewayRunning)
                            {
                                gatewayObj.UpdateMFOrderStatusOnline();
                            }
                            else
                            {
                                ErrorLog.WriteLog("GatewayManager", "UpdateMFOrderStatusOnline", gatewayObj.GatewayName + " is not running. Can't Update Order Status");
                            }
                        }
                    }
                    catch (Exception stex)
                    {
                        ErrorLog.WriteLog("GatewayManager", "Error in UpdateMFOrderStatusOnline", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, stex);
                    }
                }
            }
            catch (Exception genEx)
            {
                ErrorLog.WriteLog("GatewayManager", "UpdateMFOrderStatusOnline", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, genEx);
            }
        }

        #endregion
    }
}
