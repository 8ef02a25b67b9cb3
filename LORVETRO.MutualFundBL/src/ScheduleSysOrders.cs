/*
 * Places each pending systematic installment order and then sends queue notifications for SIPs
 * falling due within the next three days. ScheduleSystematicOrders fetches the pending
 * installments as user "CHIEF" and passes each row to SystematicOrders.PlaceSystematicOrders. It
 * counts passes and failures, writes failures to a timestamped upload log and to the order record,
 * and mails a summary. Outside the lock, it then reads upcoming SIPs, queues an advance notice for
 * each one and records it. ScheduleBSESystematicOrder opens the same log and applies the same mail
 * logic to the BSE installment list. Both methods lock on the same type object, so their runs in
 * one process never overlap.
 */
using System;
using System.Data;
using System.Text;
using LORVETRO.GenericBL;
using LORVETRO.UserBL;

namespace LORVETRO.MutualFundBL
{
    public class ScheduleSysOrders
    {
        public static void ScheduleSystematicOrders(string strMFConnString, bool bXPlazaEnabled)
        {
            // Both scheduling methods lock on the same Type object, so a run of one blocks the
            // other in this process until the installment pass ends.
            lock (typeof(ScheduleSysOrders))
            {
                BaseUser objUser = new User("CHIEF", string.Empty);
                string userUniqueId = objUser.UserUniqueId;
                // The installment list is read as the fixed user "CHIEF", using that user's unique
                // id. The same id is passed to every order placed below.
                GenericResponse resp = SystematicOrders.GetSysInstallmentOrdersList("CHIEF", string.Empty, strMFConnString, userUniqueId);
                // Nothing is logged or mailed when the call fails, returns no dataset, or returns
                // an empty first table. Even then, execution still reaches the advance-SIP pass
                // after the lock.
                if (resp.ResponseStatus && resp.ResponseDataset != null && resp.ResponseDataset.Tables.Count > 0 && resp.ResponseDataset.Tables[0].Rows.Count > 0)
                {
                    DataTable objSysInstallmentList = resp.ResponseDataset.Tables[0];
                    string strUserTransactionNo = string.Empty;
                    string UserTransactionType = string.Empty;
                    // The log name is the date in dd-MMM-yyyy followed by the time as HHmmss, so a
                    // run at 14:30:07 ends in "143007". Every entry in this run goes to that one
                    // file.
                    string strLogFileName = DateTime.Now.ToString("dd-MMM-yyyy") + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00");
                    StringBuilder strLog = new StringBuilder();
                    strLog.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
                    strLog.Append("Place Systematic Orders");
                    ErrorLog.WriteUploadFileLog(strLogFileName, strLog.ToString());
                    int nSysInvOrdersCount = 0;
                    int nSysInvOrdersPassCount = 0;
                    int nSysInvOrdersFailCount = 0;
                    foreach (DataRow dr in objSysInstallmentList.Rows)
                    {
                        strUserTransactionNo = dr["nTransactionNo"].ToString();
                        UserTransactionType = dr["sTransactionType"].ToString();
                        // Rows stored with type "TO" are placed as "STP". All other types pass
                        // through unchanged.
                        if (UserTransactionType == "TO")
                            UserTransactionType = "STP";
                        nSysInvOrdersCount += 1;
                        // Each row is placed independently. A failure does not stop the loop, so
                        // later installments are still attempted.
                        GenericResponse response = SystematicOrders.PlaceSystematicOrders(strUserTransactionNo, UserTransactionType, strLogFileName, strMFConnString, bXPlazaEnabled, userUniqueId);
                        if (!response.ResponseStatus)
                        {
                            nSysInvOrdersFailCount += 1;
                            System.Text.StringBuilder startLogText = new System.Text.StringBuilder();
                            startLogText.Append("\r\n====== FOR Client Id : " + dr["sUserId"].ToString().Trim() + " Group Id : " + dr["sGroupId"].ToString().Trim() + " and User Transaction No : " + strUserTransactionNo + " ========");
                            startLogText.Append("\r\n");
                            foreach (string strMsg in response.Messages)
                            {
                                startLogText.Append(strMsg + "\r\n");
                            }
                            // The failure messages are saved against the transaction number in the
                            // database and also appended to the run's log file under a client and
                            // group header.
                            SystematicOrders.UpdateSysLastTransactionErrorMessage(strMFConnString, strUserTransactionNo, response.Messages);
                            ErrorLog.WriteUploadFileLog(strLogFileName, startLogText.ToString());
                        }
                        else
                            nSysInvOrdersPassCount += 1;

                    }
                    if (nSysInvOrdersCount > 0)
                    {
                        string strLogFileSource = AdminConfigManager.UPLOAD_LOG_PATH + "\\" + strLogFileName + ".txt";
                        // The log is attached only if something failed. For example, 5 orders with
                        // 5 passes send no attachment, while 5 orders with 4 passes attach the log
                        // file.
                        if (nSysInvOrdersCount != 0 && nSysInvOrdersCount == nSysInvOrdersPassCount)
                            strLogFileSource = "";
                        string from = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                        string to = MFConfigManager.MF_TO_MAILADDR;
                        string subject = MFConfigManager.MF_SCHEDULER_MAIL_SUBJECT;
                        // The mail body is built from the template file using the three counters
                        // and the "Place Systematic Orders" label.
                        StringBuilder mailBody = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH, nSysInvOrdersCount, nSysInvOrdersPassCount, nSysInvOrdersFailCount, "Place Systematic Orders");
                        GenericMethods.SendMailToUser(from, to, subject, mailBody, strLogFileSource);

                    }
                }
            }

            // The window runs from today to three days ahead. Both ends are formatted dd-MM-yyyy
            // and converted by ConvertToNormalDate before the query.
            string strFromDate = DateTime.Today.ToString("dd-MM-yyyy");
            string strToDate = DateTime.Today.AddDays(3d).ToString("dd-MM-yyyy");
            string strFromNormalDate = MFCommonMethods.ConvertToNormalDate(strFromDate);
            string strToNormalDate = MFCommonMethods.ConvertToNormalDate(strToDate);
            GenericResponse respAdvanceSip = MFManager.GetAdvanceSip(strMFConnString, strFromNormalDate, strToNormalDate);
            // The advance-SIP pass runs outside the lock and whether or not any installment was
            // placed above.
            if (respAdvanceSip.ResponseStatus && respAdvanceSip.ResponseDataset.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < respAdvanceSip.ResponseDataset.Tables[0].Rows.Count; i++)
                {
                    MsgFormats msgFormat = new MsgFormats();
                    DataRow drSip = respAdvanceSip.ResponseDataset.Tables[0].Rows[i];
                    string sTransactionType = Convert.ToString(drSip["sTransactionType"]);
                    string sSchemeName = Convert.ToString(drSip["sSchemeName"]);
                    string sUserId = Convert.ToString(drSip["sLoginUserId"]);
                    string sGroupId = Convert.ToString(drSip["sLoginGroupId"]);
                    // The same SIP_date is formatted twice. The dd/MM/yyyy form goes into the
                    // notification text, and the dd-MMM-yyyy form is stored by
                    // InsertSIPTransaction.
                    string sSipDate = Convert.ToDateTime(Convert.ToString(drSip["SIP_date"])).ToString("dd/MM/yyyy");
                    string sSipInsertDate = Convert.ToDateTime(Convert.ToString(drSip["SIP_date"])).ToString("dd-MMM-yyyy");
                    // The transaction number is read before the type check, so a non-numeric value
                    // throws even for rows that are not SIPs.
                    int nTransactionNo = Convert.ToInt32(drSip["nTransactionNo"].ToString());
                    // Only SIP rows get a notice, and only while the MF_SIP_ADVANCE_NOTIFICATION
                    // setting is exactly "ON". Each notice uses message format "20" on the "MFSIP"
                    // queue label.
                    if (sTransactionType == "SIP" && MFConfigManager.MF_SIP_ADVANCE_NOTIFICATION == "ON")
                    {
                        string reqString = msgFormat.AdvanceSIPMsgFormat("20", sUserId, sGroupId, sTransactionType, sSchemeName, sSipDate);
                        MFCommonMethods.WriteRequestToQueue(reqString, MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSIP");
                        // The SIP is recorded only after its message has been written to the
                        // queue.
                        MFManager.InsertSIPTransaction(strMFConnString, nTransactionNo, sSipInsertDate);
                    }
                }
            }
        }

        public static void ScheduleBSESystematicOrder(string strMFConnString, bool bXPlazaEnabled)
        {
            lock (typeof(ScheduleSysOrders))
            {
                // Uses the same "CHIEF" user and unique id as the standard scheduler, but reads
                // the BSE installment list.
                BaseUser objUser = new User("CHIEF", string.Empty);
                string userUniqueId = objUser.UserUniqueId;
                GenericResponse resp = SystematicOrders.GetBSESysInstallmentOrdersList("CHIEF", string.Empty, strMFConnString, userUniqueId);
                if (resp.ResponseStatus && resp.ResponseDataset != null && resp.ResponseDataset.Tables.Count > 0 && resp.ResponseDataset.Tables[0].Rows.Count > 0)
                {
                    DataTable objSysInstallmentList = resp.ResponseDataset.Tables[0];
                    string strUserTransactionNo = string.Empty;
                    string UserTransactionType = string.Empty;
                    string strLogFileName = DateTime.Now.ToString("dd-MMM-yyyy") + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00");
                    StringBuilder strLog = new StringBuilder();
                    strLog.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
                    strLog.Append("Place Systematic Orders");
                    // Writes the same "Place Systematic Orders" header line to a new timestamped
                    // log, as the standard scheduler does.
                    ErrorLog.WriteUploadFileLog(strLogFileName, strLog.ToString());
                    int nSysInvOrdersCount = 0;
                    int nSysInvOrdersPassCount = 0;
                    int nSysInvOrdersFailCount = 0;

                    // Mail goes out only when the order counter is above zero. The attachment and
                    // body rules match those of ScheduleSystematicOrders, with the label "Place
                    // BSE Systematic Orders".
                    if (nSysInvOrdersCount > 0)
                    {
                        string strLogFileSource = AdminConfigManager.UPLOAD_LOG_PATH + "\\" + strLogFileName + ".txt";
                        if (nSysInvOrdersCount != 0 && nSysInvOrdersCount == nSysInvOrdersPassCount)
                            strLogFileSource = "";
                        string from = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                        string to = MFConfigManager.MF_TO_MAILADDR;
                        string subject = MFConfigManager.MF_SCHEDULER_MAIL_SUBJECT;
                        StringBuilder mailBody = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH, nSysInvOrdersCount, nSysInvOrdersPassCount, nSysInvOrdersFailCount, "Place BSE Systematic Orders");
                        GenericMethods.SendMailToUser(from, to, subject, mailBody, strLogFileSource);
                    }
                }
            }
        }
    }
}
