using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Messaging;
using System.Text;
using System.Threading;
using LORVETRO.GenericBL;
using LORVETRO.MutualFundBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using StarMF;
using Xunit;

namespace Enterprise.Tests
{
    // 005's BSE StarMF online service (db/mf_starmf.sql) on the StarMF stand-in (stubs/StarMF) and the
    // MSMQ queues on RabbitMQ, driven as its host drives GatewayManager. The manager answered is
    // 127.0.16.1, in Kafka read/write mode, so its answers are on MF_BSE_ORDER_RESPONSE_KAFKA_QUEUE.
    // Test rows start with I16.
    public partial class Part005StarMFTests
    {
        const string ManagerIP = "127.0.16.1", KafkaRequests = @".\private$\mf_bse_order_request_kafka_i16";
        static readonly StarMFService Bse = new StarMFService(MFConfigManager.MF_BSE_MANDATE_SERVICE_URL);

        public Part005StarMFTests()
        {
            // The credentials of db/mf_starmf.sql's gateway rows.
            Bse.AddAccount("MFIUSER01", "MFIMEMBER", "StarMFI@16");
            Bse.AddAccount("MFDUSER01", "MFDMEMBER", "StarMFD@16");
            Sql(GenericConfigManager.MF_CONN_STRING, "DELETE FROM tbl_MFServiceUser WHERE sUserId LIKE 'I16%'; DELETE FROM tbl_MFSession WHERE sLoginUserId LIKE 'I16%';"
                + " DELETE FROM tbl_MFMandateDetails WHERE sBSEUCC LIKE 'I16%'");
            Sql(GenericConfigManager.WEBADMIN_CONN_STRING, "REPLACE INTO tbl_WAODINManagerDetails VALUES ('" + ManagerIP + "', 2)");
            // Receiving declares a queue on RabbitMQ; what earlier runs left is dropped.
            foreach (string path in new[] { MFConfigManager.MF_BSE_ORDER_REQUEST_QUEUE, MFConfigManager.MF_BSE_ORDER_RESPONSE_KAFKA_QUEUE, KafkaRequests })
            {
                try { while (true) new MessageQueue(path).Receive(TimeSpan.Zero); }
                catch (MessageQueueException) { }
            }
        }

        static object Sql(string conn, string text)
        {
            using (DbConnection connection = DatabaseFactory.CreateDatabase(conn, true).CreateConnection())
            {
                connection.Open();
                DbCommand command = connection.CreateCommand();
                command.CommandText = text;
                return command.ExecuteScalar();
            }
        }

        static string MF(string text) { return Convert.ToString(Sql(GenericConfigManager.MF_CONN_STRING, text)); }

        static void WaitFor(Func<bool> done, int seconds = 30)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < seconds) Thread.Sleep(200);
        }

        // A packet of the manager protocol: offset and value pairs (string ASCII, short, int, long, double).
        static byte[] Packet(int length, params object[] fields)
        {
            byte[] packet = new byte[length];
            for (int i = 0; i < fields.Length; i += 2)
            {
                object value = fields[i + 1];
                byte[] bytes = value is string ? Encoding.ASCII.GetBytes((string)value) : value is short ? BitConverter.GetBytes((short)value)
                    : value is long ? BitConverter.GetBytes((long)value) : value is double ? BitConverter.GetBytes((double)value) : BitConverter.GetBytes((int)value);
                Buffer.BlockCopy(bytes, 0, packet, (int)fields[i], bytes.Length);
            }
            return packet;
        }

        static string Text(byte[] packet, int offset, int length) { return Encoding.ASCII.GetString(packet, offset, length).TrimEnd('\0'); }

        // The next answer to the manager with this message code (others are passed over); null when none comes.
        static byte[] Answer(short code, int seconds = 30)
        {
            return Next(MFConfigManager.MF_BSE_ORDER_RESPONSE_KAFKA_QUEUE, packet => BitConverter.ToInt16(packet, 0) == code, seconds);
        }

        // The next packet on the queue that fits (others are passed over: the queues are shared); null when none comes.
        static byte[] Next(string path, Func<byte[], bool> fits, int seconds = 30)
        {
            MessageQueue queue = new MessageQueue(path) { Formatter = new BinaryMessageFormatter() };
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < seconds)
            {
                try
                {
                    byte[] answer = queue.Receive(TimeSpan.FromSeconds(1)).Body as byte[];
                    if (answer != null && answer.Length > 2 && fits(answer)) return answer;
                }
                catch (Exception) { }
            }
            return null;
        }

        static int Status(string mode) { return Convert.ToInt32(MF("SELECT nGatewayStatus FROM tbl_MFExchangeGateway WHERE nExchangeCode = 3 AND sBSEUCCMode = '" + mode + "'")); }

        // StopGateways, then a packet of no kind wakes the queue listener, which then sees the stop. (Nothing
        // waits for it: a Peek on RabbitMQ would keep the packet from the listener.)
        static void StopGateways()
        {
            GatewayManager.StopGateways();
            new MessageQueue(MFConfigManager.MF_BSE_ORDER_REQUEST_QUEUE).Send(new Message { BodyStream = new MemoryStream(new byte[2]) });
        }

        // The request with this message code that write puts on the order queue, read from a queue of
        // the test's own (MF_BSE_ORDER_REQUEST_QUEUE pointed there meanwhile), where no gateway listens.
        static byte[] Request(short code, Action write)
        {
            string queue = MFConfigManager.MF_BSE_ORDER_REQUEST_QUEUE, own = queue + "_i16";
            Part005MastersTests.SetSetting("MF_BSE_ORDER_REQUEST_QUEUE", own);
            try { write(); }
            finally { Part005MastersTests.SetSetting("MF_BSE_ORDER_REQUEST_QUEUE", queue); }
            return Next(own, packet => BitConverter.ToInt16(packet, 0) == code);
        }

        [Fact]
        public void GatewaysStartOnStarMFAndAPacketReachesTheGatewayOfItsCodeAndUCCMode()
        {
            Bse.AddAccount("MFIUSER01", "MFIMEMBER", "expired");
            int mfiLogins = Bse.Calls("getPassword").Length;
            GatewayManager.StartGateways();
            try
            {
                // StarMF refuses the MFI user, so only the MFD order gateway runs.
                Assert.Equal(0, Status("MFI"));
                Assert.Equal(1, Status("MFD"));
                Assert.Equal(mfiLogins + 4, Bse.Calls("getPassword").Length);

                // A purchase packet (396 bytes) of an MFD client (UCC mode 1), written as the manager
                // writes it: gateway 6 reads it and answers that its session is not logged on.
                byte[] purchase = Packet(396, 0, (short)6110, 10, (short)1, 12, "I16USER", 100, "I16ACC01", 173, "I16NOONE_01", 224, ManagerIP);
                new MessageQueue(MFConfigManager.MF_BSE_ORDER_REQUEST_QUEUE) { Formatter = new BinaryMessageFormatter() }.Send(purchase);
                byte[] answer = Answer(6113);
                Assert.NotNull(answer);
                Assert.Equal(101, BitConverter.ToInt16(answer, 2));
                Assert.Equal("I16ACC01", Text(answer, 10, 14));
                Assert.Equal("Invalid Session", Text(answer, 40, 251));

                // An MFI client's packet (UCC mode 0) goes to gateway 5, which is down: it logs in
                // again for that packet, is refused again, and nothing is answered.
                int logins = Bse.Calls("getPassword").Length;
                purchase[10] = 0;
                new MessageQueue(MFConfigManager.MF_BSE_ORDER_REQUEST_QUEUE) { Formatter = new BinaryMessageFormatter() }.Send(purchase);
                WaitFor(() => Bse.Calls("getPassword").Length > logins);
                Assert.Equal("MFIUSER01", Bse.Calls("getPassword")[logins]["UserId"]);
                Assert.Null(Answer(6113, 3));
            }
            finally
            {
                StopGateways();
            }
            Assert.Equal(0, Status("MFD"));
        }

        [Fact]
        public void ALogonOnTheKafkaModeRequestQueueIsAnswered()
        {
            Sql(GenericConfigManager.MF_CONN_STRING, "INSERT INTO tbl_MFServiceUser VALUES ('I16KAFKA', '" + GenericMethods.EncryptPassword("kafka16") + "', 1)");
            Part005MastersTests.SetSetting("MF_BSE_ORDER_REQUEST_KAFKA_QUEUE", KafkaRequests);
            GatewayManager.bContinue = true;
            System.Threading.Tasks.Task listener = System.Threading.Tasks.Task.Factory.StartNew(() => GatewayManager.ListenOnQueue(2));
            try
            {
                // The packet is the message body as it stands (QueueReader's MSMQ4Byte).
                new MessageQueue(KafkaRequests).Send(new Message { BodyStream = new MemoryStream(Logon("i16kafka", "kafka16")) });
                byte[] logon = Answer(6101);
                Assert.Equal(10000, BitConverter.ToInt16(logon, 2));
                Assert.Equal("I16KAFKA", Text(logon, 10, 16));
                // The exchange status follows: nothing more is written when the setting is taken back.
                Assert.NotNull(Answer(6107));
            }
            finally
            {
                // The listener sees the stop at its next packet, and ends before the next test starts the gateways.
                GatewayManager.bContinue = false;
                new MessageQueue(KafkaRequests).Send(new Message { BodyStream = new MemoryStream(new byte[2]) });
                listener.Wait(30000);
                Part005MastersTests.SetSetting("MF_BSE_ORDER_REQUEST_KAFKA_QUEUE", null);
            }
        }

        // A mandate of client ucc (UCC mode: 0 MFI, 1 MFD) saved as SubmitMandate saves it; its number.
        static string SaveMandate(string ucc, int mode)
        {
            return MF("INSERT INTO tbl_MFMandateDetails (sClientID, sLoginGroupId, sBSEUCC, nBSEUCCMode, nAmount, sMandateType, sAccountNo, sAccountType,"
                + " sIFSCCode, dtStartDate, dtEndDate) VALUES ('I16CLIENT', 'I16GROUP', '" + ucc + "', " + mode + ", 5000, 'X', '00160016', 'SB', 'HDFC0000016',"
                + " '01/04/2025', '31/12/2099'); SELECT LAST_INSERT_ID()");
        }

        static string Mandate(string id, string column) { return MF("SELECT " + column + " FROM tbl_MFMandateDetails WHERE nId = " + id); }

        [Fact]
        public void MandatesAreRegisteredOnStarMFAndTheirBankStatusRefreshed()
        {
            Bse.AddClient("MFIMEMBER", "I16UCCI");
            Bse.AddClient("MFDMEMBER", "I16UCCD");
            string mfi = SaveMandate("I16UCCI", 0), mfd = SaveMandate("I16UCCD", 1), unknown = SaveMandate("I16UCCX", 0);
            GatewayManager.StartGateways();
            try
            {
                // The 130-byte mandate packets as SubmitMandate writes them reach gateway 4, which
                // registers them on StarMF (MFAPI 06) with the account of their UCC mode.
                foreach (string[] mandate in new[] { new[] { mfi, "I16UCCI", "0" }, new[] { mfd, "I16UCCD", "1" }, new[] { unknown, "I16UCCX", "0" } })
                {
                    MandateDetails details = new MandateDetails(mandate[0], GenericConfigManager.MF_CONN_STRING);
                    Assert.Equal(mandate[1], details.ClientCode);
                    MFCommonMethods.MFWriteMandateRequest(details, details.ClientCode, int.Parse(mandate[2]), ManagerIP);
                }
                WaitFor(() => Mandate(mfi, "sStatus") == "ACCEPTED" && Mandate(mfd, "sStatus") == "ACCEPTED" && Mandate(unknown, "sStatus") == "REJECTED", 60);
                Assert.Equal("ACCEPTED", Mandate(mfi, "sStatus"));
                Assert.Equal("ACCEPTED", Mandate(mfd, "sStatus"));
                Dictionary<string, string>[] registrations = Bse.Calls("MFAPI 06");
                Assert.Equal(new[] { "MFIUSER01", "MFDUSER01", "MFIUSER01" }, registrations.Skip(registrations.Length - 3).Select(c => c["UserId"]));
                Dictionary<string, string> registered = Bse.Mandates[Mandate(mfi, "sMandateId")];
                Assert.Equal(new[] { "I16UCCI", "5000", "X", "00160016", "SB", "HDFC0000016", "01/04/2025", "31/12/2099" },
                    new[] { registered["ClientCode"], registered["Amount"], registered["MandateType"], registered["BankAccNo"], registered["AccountType"],
                        registered["IFSCCode"], registered["StartDate"], registered["EndDate"] });
                Assert.Equal("I16UCCD", Bse.Mandates[Mandate(mfd, "sMandateId")]["ClientCode"]);
                // StarMF does not know the third client: the mandate is rejected with its remark.
                Assert.Equal("REJECTED", Mandate(unknown, "sStatus"));
                Assert.Equal("FAILED: CLIENT NOT REGISTERED", Mandate(unknown, "sBSERemarks"));

                // The banks answer; the refresh asks StarMF for both (MFI: MFAPI 14, MFD: an access
                // token, then MandateDetails) and keeps what it says.
                Bse.SetMandateStatus(Mandate(mfi, "sMandateId"), "APPROVED", "APPROVED BY BANK");
                Bse.SetMandateStatus(Mandate(mfd, "sMandateId"), "REJECTED", "ACCOUNT CLOSED");
                GatewayManager.UpdateMandateStatusOnline();
                WaitFor(() => Mandate(mfi, "sBSEStatus") == "APPROVED" && Mandate(mfd, "sBSEStatus") == "REJECTED");
                Assert.Equal("APPROVED", Mandate(mfi, "sBSEStatus"));
                Assert.Equal("APPROVED BY BANK", Mandate(mfi, "sBSERemarks"));
                Assert.Equal("REJECTED", Mandate(mfd, "sBSEStatus"));
                Assert.Equal("ACCOUNT CLOSED", Mandate(mfd, "sBSERemarks"));
                Assert.Equal("I16UCCD", Bse.Calls("MandateDetails").Last()["ClientCode"]);
                Assert.Equal("I16UCCI", Bse.Calls("MFAPI 14").Last()["param"].Split('|')[1]);
            }
            finally
            {
                StopGateways();
            }
        }
    
        static byte[] Logon(string user, string password)
        {
            return Packet(119, 0, (short)6100, 4, 16, 10, user, 26, password, 35, ManagerIP);
        }

        // Start download (6104) or logoff (6102) of a session.
        static byte[] Session(short code, string user, string session)
        {
            return Packet(160, 0, code, 10, user, 26, ManagerIP, 59, session);
        }

        [Fact]
        public void ManagerLogsOnDownloadsAndLogsOffOneSession()
        {
            Sql(GenericConfigManager.MF_CONN_STRING, "INSERT INTO tbl_MFServiceUser VALUES ('I16DEALER', '" + GenericMethods.EncryptPassword("pass16")
                + "', 1), ('I16OTHER', '" + GenericMethods.EncryptPassword("other16") + "', 1)");

            // A wrong password is refused (10001) and opens no session.
            GatewayManager.ProcessOdinMessage(Logon("i16dealer", "wrong"));
            byte[] refused = Answer(6101);
            Assert.Equal(10001, BitConverter.ToInt16(refused, 2));
            Assert.Equal("Invalid Userid or Password", Text(refused, 110, 129));
            Assert.Equal("0", MF("SELECT COUNT(*) FROM tbl_MFSession WHERE sLoginUserId = 'I16DEALER'"));

            // Logon 6100 -> 6101: the session (user_time) is kept and the exchange status follows (6107).
            GatewayManager.ProcessOdinMessage(Logon("i16dealer", "pass16"));
            byte[] logon = Answer(6101);
            Assert.Equal(10000, BitConverter.ToInt16(logon, 2));
            Assert.Equal(16, BitConverter.ToInt32(logon, 4));
            Assert.Equal("I16DEALER", Text(logon, 10, 16));
            Assert.Equal(ManagerIP, Text(logon, 26, 33));
            Assert.Equal("User Login Success", Text(logon, 110, 129));
            string session = Text(logon, 59, 51);
            Assert.StartsWith("I16DEALER_", session);
            Assert.Equal(session, MF("SELECT sSessionId FROM tbl_MFSession WHERE sLoginUserId = 'I16DEALER'"));
            Assert.NotNull(Answer(6107));
            GatewayManager.ProcessOdinMessage(Logon("i16other", "other16"));
            string other = Text(Answer(6101), 59, 51);

            // Start download 6104 -> 6105 (error 0), then the end of the download (6108); a session
            // that is not the user's current one gets error 101.
            GatewayManager.ProcessOdinMessage(Session(6104, "I16DEALER", session));
            byte[] start = Answer(6105);
            Assert.Equal(0, BitConverter.ToInt16(start, 2));
            Assert.NotNull(Answer(6108));
            GatewayManager.ProcessOdinMessage(Session(6104, "I16DEALER", "I16DEALER_01011980000000"));
            start = Answer(6105);
            Assert.Equal(101, BitConverter.ToInt16(start, 2));
            Assert.Equal("Invalid Session", Text(start, 10, 129));
            GatewayManager.ProcessOdinMessage(Session(6104, "I16DEALER", ""));
            Assert.Equal(101, BitConverter.ToInt16(Answer(6105), 2));

            // Logoff 6102 ends that session only (6103 to its manager); the other user's session
            // still downloads.
            GatewayManager.ProcessOdinMessage(Session(6102, "I16DEALER", session));
            byte[] logoff = Answer(6103);
            Assert.Equal("I16DEALER", Text(logoff, 10, 16));
            Assert.Equal(session, Text(logoff, 59, 51));
            Assert.Equal("0", MF("SELECT COUNT(*) FROM tbl_MFSession WHERE sLoginUserId = 'I16DEALER'"));
            GatewayManager.ProcessOdinMessage(Session(6104, "I16OTHER", other));
            Assert.Equal(0, BitConverter.ToInt16(Answer(6105), 2));
        }
    
        [Fact]
        public void SIPCancelIsQueuedInTheLayoutTheGatewayReads()
        {
            DataTable cancel = new DataTable();
            foreach (string column in new[] { "sSIPRegNo", "sBSEUCCMode", "nSchemeCode", "sAMCCode", "nAppUnits", "nAppAmount", "sTransactionMode", "sClientAccountNo",
                "sClientAccountCode", "dtStartDate", "sFrequency", "nTotalDues", "bSIPFirstOrder", "sMandateId", "nExchOrderNo", "sEUINDeclaration", "sEUINCode",
                "sManagerIP", "dtTransactionReqTime", "dtModifiedTime", "nExchangeCode", "sMandateType", "nTransactionNo", "IntiatedRemark", "ModifiedFromRemark", "nInSchemeCode" })
                cancel.Columns.Add(column);
            cancel.Rows.Add("16000000001", "1", "1601", "I16AMC", "", "2500", "P", "I16FOLIO", "I16ACC01", "10", "M", "12", "0", "I16MANDATE", "16000002", "Y", "E016016",
                ManagerIP, "1234", "5678", "3", "X", "1616", "C", "C", "0");
            // Read back where BSEGateway.ParseTransactionRequest reads a 396-byte transaction.
            byte[] packet = Request(6150, () => Assert.True(MFManager.SendSIPCancelRequest(cancel, "I16USER", "I16GROUP", "SIP").ResponseStatus));
            Assert.Equal(396, packet.Length);
            Assert.Equal(new short[] { 6150, 0, 390, 1 }, new[] { BitConverter.ToInt16(packet, 0), BitConverter.ToInt16(packet, 2), BitConverter.ToInt16(packet, 8), BitConverter.ToInt16(packet, 10) });
            Assert.Equal(new[] { "I16USER", "I16GROUP", "I16AMC", "SIP", "I16FOLIO", "I16ACC01", "I16MANDATE", ManagerIP },
                new[] { Text(packet, 12, 11), Text(packet, 23, 11), Text(packet, 38, 11), Text(packet, 51, 11), Text(packet, 79, 21), Text(packet, 100, 14), Text(packet, 123, 26), Text(packet, 224, 33) });
            Assert.Equal(1601, BitConverter.ToInt32(packet, 34));
            Assert.Equal(2500, BitConverter.ToDouble(packet, 63));
            Assert.Equal(16000002, BitConverter.ToInt64(packet, 149));
            Assert.Equal(1616, BitConverter.ToInt32(packet, 265));
            Assert.Equal(16000000001, BitConverter.ToInt64(packet, 269));
            Assert.Equal(3, BitConverter.ToInt16(packet, 277));
        }
    }
}
