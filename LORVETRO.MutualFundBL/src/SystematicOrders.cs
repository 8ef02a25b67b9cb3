/*
 * Reads, advances, cancels, stops and places systematic mutual fund orders through stored
 * procedures. Each outcome is wrapped in a GenericResponse whose ResponseStatus and Messages
 * report the result. Every method is static and the class has no fields, so the database and
 * configuration switches are the only state shared between calls. The two installment-list methods
 * read due orders, push each overdue installment forward as missed through
 * InsertUpdateFailedInstallment, then read the list again so callers see the updated rows.
 * Cancelling goes through InsertUpdateFailedInstallmentNew, which, like stopping, queues an
 * optional notification only after a successful write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;
using LORVETRO.UserBL;
using RMSComp;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Has no fields and only static members, so results depend only on the arguments, the database
    /// contents and the configuration values read at call time.
    /// </summary>
    public class SystematicOrders
    {
        /// <summary>
        /// Get Systematic Orders list
        /// </summary>
        /// <param name="strUserId">Login User Id</param>
        /// <param name="strGroupId">Login Group Id</param>
        /// <param name="strFromDate">From Date</param>
        /// <param name="strToDate">To Date</param>
        /// <param name="strToBePlaced">To be placed</param>
        /// <param name="strToBeExported">To be exported</param>
        /// <param name="strSelGroupId">Selected Group Id</param>
        /// <param name="strConnectionString">Service Database Connection string</param>
        /// <param name="bAdminUser">User is Group Admin</param>
        /// <returns>Generic response</returns>
        public static GenericResponse GetSysOrdersList(string strUserId, string strGroupId, string strFromDate, string strToDate, string strToBePlaced, string strToBeExported, string strSelGroupId, string strConnectionString, bool bAdminUser)
        {
            // An empty from-date is widened to a fixed early date so the procedure always gets a
            // bounded range. The .Length check throws on null, so callers pass an empty string,
            // not null, to mean no lower limit.
            if (strFromDate.Length == 0)
            {
                // Day and month are both 01 here, so the literal reads the same whether the
                // procedure treats it as day-first or month-first.
                strFromDate = "01/01/1900";
            }

            if (strToDate.Length == 0)
            {
                // Same widening for the upper limit; with both defaults, two empty strings select
                // orders across the whole span.
                strToDate = "01/01/2100";
            }

            GenericResponse clsGenericResponse = new GenericResponse();
            clsGenericResponse.Messages = new List<string>();

            // Enterprise Library's DatabaseFactory.CreateDatabase treats its argument as the name
            // of a configured database entry, so strConnectionString must match a name in
            // configuration rather than hold a raw connection string.
            Database dbMF = DatabaseFactory.CreateDatabase(strConnectionString);

            // Values are bound to the procedure's parameters by position, so this order must match
            // the procedure's declaration. bAdminUser goes as 1 for true and 0 for false.
            clsGenericResponse.ResponseDataset = dbMF.ExecuteDataSet("stp_MFGetSystematicOrdersList", strFromDate
                                                                                                    , strToDate
                                                                                                    , strUserId
                                                                                                    , strGroupId
                                                                                                    , strToBePlaced
                                                                                                    , strToBeExported
                                                                                                    , strSelGroupId
                                                                                                    , Convert.ToInt16(bAdminUser));


            // Only a null dataset is treated as failure. A dataset with zero rows still sets
            // ResponseStatus true, leaving the caller to handle an empty list.
            if (clsGenericResponse.ResponseDataset != null)
            {
                clsGenericResponse.ResponseStatus = true;
            }
            else
            {
                clsGenericResponse.ResponseStatus = false;
                clsGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
            }
            return clsGenericResponse;
        }



        /// <summary>
        /// Reads today's installment orders, then for each row advances every installment that the
        /// rules below treat as missed. It moves one step per loop pass and writes each step with
        /// the "M" flag through InsertUpdateFailedInstallment. When the place-order log shows a run
        /// today, installments dated today are also moved on. After the updates the list is read
        /// again, and that second read is what the caller gets, so a failed write is not reported
        /// in the returned response.
        /// </summary>
        public static GenericResponse GetSysInstallmentOrdersList(string strAdminId, string strAdminGroupId, string strConnectionString, string strAdminWAUserId)
        {
            GenericResponse clsGenericResponse = new GenericResponse();
            clsGenericResponse = GetSysInstallmentOrders(strAdminId, strAdminGroupId, strConnectionString);
            Database dbMF = DatabaseFactory.CreateDatabase(strConnectionString);

            // If the first read failed, the response carrying the MF1 message is returned as is
            // and no installment is touched.
            if (clsGenericResponse.ResponseStatus)
            {
                // An empty table skips the update loop but still leads to the second read at the
                // end.
                if (clsGenericResponse.ResponseDataset.Tables[0] != null && clsGenericResponse.ResponseDataset.Tables[0].Rows.Count > 0)
                {
                    DataTable dtSysInstlOrdersList = clsGenericResponse.ResponseDataset.Tables[0];
                    // The non-business-day list and the log flag are fetched once and shared by
                    // all rows, so they reflect the moment the method started.
                    DataTable dtNonBusinessDateList = MFCommonMethods.GetNonBusinessDayList(strConnectionString);
                    bool bPlaceSysOrder = GetPlaceSysOrderLog(strConnectionString);                

                    foreach (DataRow drSysInstlOrder in dtSysInstlOrdersList.Rows)
                    {
                        string strInstallmentType = drSysInstlOrder["sTransactionType"].ToString().Trim();
                        string strTransSeqNo = drSysInstlOrder["nTransactionNo"].ToString().Trim();
                        string strAMCCode = drSysInstlOrder["sAMCCode"].ToString().Trim();
                        string strRTACode = drSysInstlOrder["sRTACode"].ToString().Trim();
                        string strFrequency = drSysInstlOrder["sFrequency"].ToString().Trim();
                        // Dates go through ToString and back with Convert.ToDateTime, so parsing
                        // follows the current culture and any time part in the stored value is
                        // kept. A stored time after midnight makes the installment compare later
                        // than DateTime.Today on its own day.
                        DateTime dtInstallmentDate = Convert.ToDateTime(drSysInstlOrder["dtNextTransactionDate"].ToString());
                        DateTime dtStartDate = Convert.ToDateTime(drSysInstlOrder["dtStartDate"].ToString());
                        int nInstallmentId = Convert.ToInt32(drSysInstlOrder["nInstallmentId"].ToString());
                        int nConsFailedAttempts = Convert.ToInt32(drSysInstlOrder["nConsFailedAttempts"].ToString());
                        int nNoOfRemInstallments = Convert.ToInt32(drSysInstlOrder["nRemainingDues"].ToString());
                        int nExchangeCode = Convert.ToInt32(drSysInstlOrder["nExchangeCode"].ToString());

                        // TO rows are written under STP. This matters inside
                        // InsertUpdateFailedInstallment: with exchange code 3, a TO row would go
                        // to the BSE procedure, while STP is not in that list and goes to
                        // stp_MFInsertUpdateFailedInstallment.
                        if (strInstallmentType == "TO") strInstallmentType = "STP";

                        // Runs while the installment is in the past, or with no date limit when
                        // today's log flag is set. Each pass either advances the installment by
                        // one step or breaks, so a row several periods behind is advanced several
                        // times in one call.
                        while (dtInstallmentDate < DateTime.Today || bPlaceSysOrder)
                        {
                            //Check for Failed Attempt Counter
                            if (nConsFailedAttempts < Convert.ToInt32(ConfigManager.FAILED_ATTEMPTS_COUNT))
                            {
                                //get next business day from non busniess day list
                                DateTime dtNextBusinessDate = MFCommonMethods.GetNextBusinessDate(dtInstallmentDate, 0, 
                                dtNonBusinessDateList);

                                    // First case: the installment is not exactly today and today
                                    // is past the business day derived from it. For example, if an
                                    // installment falls on a Saturday and GetNextBusinessDate
                                    // returns the following Monday, it is placed as missed on
                                    // Tuesday. On Monday it is not, and the loop breaks unless the
                                    // log flag lets the second case apply.
                                    bool bPlaceOrder = false;
                                    //compare non business day with installment date and jump to next working day
                                    if (DateTime.Today != dtInstallmentDate && DateTime.Today > dtNextBusinessDate)
                                {
                                        bPlaceOrder = true;
                                }
                                else if (bPlaceSysOrder && dtInstallmentDate <= DateTime.Today)
                                {
                                        // Second case: the log shows orders were placed today, so
                                        // any installment dated today or earlier is moved on,
                                        // whether or not its business day has passed.
                                        bPlaceOrder = true;
                                }

                                if (bPlaceOrder)
                                {
                                    // Each missed step counts as a failed attempt, moves to the
                                    // next installment number and uses up one due. For example,
                                    // stored values of 2 attempts, id 4 and 1 remaining due are
                                    // written as 3, 5 and 0.
                                    nConsFailedAttempts = nConsFailedAttempts + 1;
                                    nInstallmentId = nInstallmentId + 1;
                                    nNoOfRemInstallments = nNoOfRemInstallments - 1;
                                    //Calculate new Installment Date
                                    dtInstallmentDate = MFCommonMethods.GetNextTransactionDate(dtStartDate, strFrequency, nInstallmentId, dtInstallmentDate);
                                    // The new installment date above comes from the start date,
                                    // the frequency and the already incremented id, so the id must
                                    // be bumped first. The status starts as to-be-executed and may
                                    // be overridden below.
                                    int nStatus = 7;//To Be Executed

                                    // The attempt limit is tested before completion. When both
                                    // hold at once, for example a limit of 3 reached on the last
                                    // due, the order is recorded as stopped, not completed.
                                    if (nConsFailedAttempts >= Convert.ToInt32(ConfigManager.FAILED_ATTEMPTS_COUNT))
                                    {
                                        nStatus = 6;//Stopped -exceeded failed attempts
                                    }

                                    else if (nNoOfRemInstallments == 0)
                                    {
                                        nStatus = 8;//Completed
                                    }

                                    clsGenericResponse = new GenericResponse();
                                    // The next date is sent as text in dd-MMM-yyyy hh:mm:ss tt
                                    // form: a 12-hour clock with an AM/PM marker and a month
                                    // abbreviation from the current culture. Passing the row's own
                                    // exchange code lets InsertUpdateFailedInstallment pick the
                                    // procedure.
                                    clsGenericResponse = InsertUpdateFailedInstallment
                                                        (strConnectionString,
                                                        strTransSeqNo,
                                                        nNoOfRemInstallments,
                                                        dtInstallmentDate.ToString("dd-MMM-yyyy hh:mm:ss tt"),
                                                        nStatus,
                                                        nConsFailedAttempts,
                                                        strInstallmentType,
                                                        nInstallmentId,
                                                        "M", strAdminWAUserId,
                                                        strAdminWAUserId, nExchangeCode);

                                    // This break leaves only the while loop for the current row;
                                    // the foreach still moves on to the next order. A completed
                                    // order also stops here, so no step runs past its last due.
                                    if (!clsGenericResponse.ResponseStatus || nNoOfRemInstallments == 0)
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    // Neither rule treats this installment as missed, so this row
                                    // is caught up.
                                    break;
                                }

                            }
                            else
                            {                                
                                // The attempt count had already reached the configured limit
                                // before this pass, so the row is left alone. The count is
                                // compared as read, before any increment.
                                break;
                            }
                            // Without today's log flag, the loop ends as soon as the new date is
                            // today or later. With the flag set, only the breaks above end it.
                            if (dtInstallmentDate >= DateTime.Today && bPlaceSysOrder == false)
                            {
                                break;
                            }
                        }

                    }
                }

                // The list is fetched again after all writes, so the returned dataset shows the
                // advanced dates and counts. Any failure response from a write is discarded here.
                clsGenericResponse = new GenericResponse();
                clsGenericResponse = GetSysInstallmentOrders(strAdminId, strAdminGroupId, strConnectionString);

            }

            return clsGenericResponse;
        }


        /// <summary>
        /// Reads one date value from stp_MFGetPlaceSysOrderLog and returns true only when its
        /// calendar date equals today's. Any exception returns false: a null result fails at
        /// ToString, a DBNull becomes an empty string that Convert.ToDateTime rejects, and
        /// unparsable text fails the same way.
        /// </summary>
        private static bool GetPlaceSysOrderLog(string strConnectionString)
        {
            GenericResponse clsGenericResponse = new GenericResponse();

            string strTransactionNo = string.Empty;
            string strEntryDate = string.Empty;
            Database dbMF = DatabaseFactory.CreateDatabase(strConnectionString);
            try
            {
                // Both sides are formatted with ToShortDateString in the same current culture, so
                // the comparison ignores the time of day.
                DateTime dt = Convert.ToDateTime((dbMF.ExecuteScalar("stp_MFGetPlaceSysOrderLog")).ToString());
                string date = dt.ToShortDateString();
                if (date == System.DateTime.Now.ToShortDateString())
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }



        #region SipSWPTOOrders
        /// <summary>
        /// Reads installment orders for today's date with the admin id, the group and an exchange
        /// code that defaults to 0. GetSysInstallmentOrdersList relies on that default, while the
        /// BSE list method passes Exchange.BSE. Only a null dataset counts as failure.
        /// </summary>
        private static GenericResponse GetSysInstallmentOrders(string strAdminId, string strAdminGroupId, string strConnectionString, int nExchangeCode=0)
        {

            // Today is sent as text with a culture-dependent month abbreviation, so the value the
            // procedure receives depends on the current culture.
            string istrDate = DateTime.Today.ToString("dd-MMM-yyyy");

            GenericResponse clsGenericResponse = new GenericResponse();
            clsGenericResponse.Messages = new List<string>();
            Database dbMF = DatabaseFactory.CreateDatabase(strConnectionString);
            DbCommand dbCmd = null;
            dbCmd = dbMF.GetStoredProcCommand("stp_MFGetSysInstallmentOrders", istrDate, strAdminId, strAdminGroupId, nExchangeCode);
            // In ADO.NET a CommandTimeout of 0 means the command waits without limit, so a slow
            // query blocks the caller rather than raising a timeout.
            dbCmd.CommandTimeout = 0;
            clsGenericResponse.ResponseDataset = dbMF.ExecuteDataSet(dbCmd);

            if (clsGenericResponse.ResponseDataset != null)
            {
                clsGenericResponse.ResponseStatus = true;
            }
            else
            {
                clsGenericResponse.ResponseStatus = false;
                clsGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
            }

            return clsGenericResponse;
        }
        #endregion



        /// <summary>
        /// Records one installment step and picks the procedure by exchange code and type. When
        /// nExchangeCode is 3, which is also the default if a caller omits it, SIP, SWP and TO go
        /// to the BSE procedure with three extra values. All other cases use the ten-parameter
        /// procedure. ResponseStatus comes from the affected-row count: MF125 on success, MF126
        /// when nothing changed.
        /// </summary>
        public static GenericResponse InsertUpdateFailedInstallment(string strConnectionString
                                                                    , string strBaseTransactionSeqNo
                                                                    , int intRemainingDues
                                                                    , string strNextTransactionDate
                                                                    , int intStatus
                                                                    , int intConsFailedAttempts
                                                                    , string strTransactionType
                                                                    , int intInstallmentId
                                                                    , string strMissedOrCancel
                                                                    , string strEnteredWAUserId
                                                                    , string strModifiedWAUserId
                                                                    , int nExchangeCode = 3, string strBSEUCCMode = "", string strMandateId = "", string strSubTransactionType = ""
                                                                    )
        {
            GenericResponse clsGenericResponse = new GenericResponse();

            string strTransactionNo = string.Empty;
            string strEntryDate = string.Empty;
            Database dbMF = DatabaseFactory.CreateDatabase(strConnectionString);
            int nResult = 0;
            if (nExchangeCode == 3)
            {
                // Comparisons are exact and case-sensitive, so STP and TI with code 3 fall to the
                // else branch. GetSysInstallmentOrdersList relies on this when it renames TO to
                // STP.
                if (strTransactionType == "SIP" || strTransactionType == "SWP" || strTransactionType == "TO")
                {
                    // The three trailing values default to empty strings, so callers without BSE
                    // data still send them, as empty text.
                    nResult = dbMF.ExecuteNonQuery("stp_MFBSEInsertUpdateFailedInstallment", strBaseTransactionSeqNo,
                                                                             intRemainingDues,
                                                                             strNextTransactionDate,
                                                                             intStatus,
                                                                             intConsFailedAttempts,
                                                                             strTransactionType,
                                                                             intInstallmentId,
                                                                             strMissedOrCancel,
                                                                             strEnteredWAUserId,
                                                                             strModifiedWAUserId,
                                                                             strBSEUCCMode,
                                                                             strMandateId,
                                                                             strSubTransactionType);


                }
                else
                {
                    nResult = dbMF.ExecuteNonQuery("stp_MFInsertUpdateFailedInstallment", strBaseTransactionSeqNo,
                                                                           intRemainingDues,
                                                                           strNextTransactionDate,
                                                                           intStatus,
                                                                           intConsFailedAttempts,
                                                                           strTransactionType,
                                                                           intInstallmentId,
                                                                           strMissedOrCancel,
                                                                           strEnteredWAUserId,
                                                                           strModifiedWAUserId);
                }
            }
            else
            {
                // Any exchange code other than 3 uses the ten-parameter procedure, whatever the
                // type.
                nResult = dbMF.ExecuteNonQuery("stp_MFInsertUpdateFailedInstallment", strBaseTransactionSeqNo,
                                                                            intRemainingDues,
                                                                            strNextTransactionDate,
                                                                            intStatus,
                                                                            intConsFailedAttempts,
                                                                            strTransactionType,
                                                                            intInstallmentId,
                                                                            strMissedOrCancel,
                                                                            strEnteredWAUserId,
                                                                            strModifiedWAUserId
                                                                          );
            }
            // ExecuteNonQuery returns the affected-row count, so only exactly 0 counts as failure.
            // A procedure that suppresses counts returns -1, which also lands in the success
            // branch.
            if (nResult == 0)
            {
                clsGenericResponse.ResponseStatus = false;
                clsGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF126"));
            }
            else
            {
                clsGenericResponse.ResponseStatus = true;
                clsGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF125"));
            }

            return clsGenericResponse;
        }

        /// <summary>
        /// Cancels the current installment of an order whose OrderStatus equals 3, handling it like
        /// a missed step but flagged "C". The counters are advanced and the next date and status
        /// are worked out here. The write and the optional notification happen in
        /// InsertUpdateFailedInstallmentNew.
        /// </summary>
        public static GenericResponse CancelSystematicInstallment(string strMFConnectionString, string strBaseTransactionSeqNo, string strTransactionType, string strEnteredByWAUserId, string strModifiedWAUserId)
        {
            GenericResponse clsGenericResponse = new GenericResponse();

            TransactionDetails clsTransactionDetails = new TransactionDetails(strBaseTransactionSeqNo, strTransactionType, strMFConnectionString);
            if (clsTransactionDetails.OrderStatus.Equals(3))
            {
                string strRTACode = clsTransactionDetails.RTACode;
                // MFCommonMethods.ConvertToDateTime parses the stored dates here, unlike the
                // Convert.ToDateTime calls in the list methods.
                DateTime dtStartDate = MFCommonMethods.ConvertToDateTime(clsTransactionDetails.StartingDate);
                DateTime dtInstallmentDate = MFCommonMethods.ConvertToDateTime(clsTransactionDetails.InstallmentDate);


                // A cancellation is counted like a missed installment, so it adds to the
                // failed-attempt count and can stop the order once the configured limit is
                // reached.
                int nConsFailedAttempts = clsTransactionDetails.ConsFailedAttempts + 1;
                int nInstallmentId = clsTransactionDetails.InstallmentId + 1;
                int nNoOfRemInstallments = clsTransactionDetails.RemainingDues - 1;

                // The next date uses the incremented id, the same inputs
                // GetSysInstallmentOrdersList passes for a missed step.
                dtInstallmentDate = MFCommonMethods.GetNextTransactionDate(dtStartDate, clsTransactionDetails.Frequency, nInstallmentId, dtInstallmentDate);
                int nStatus = 7;//To Be Executed
                // The limit is checked before completion here too, so cancelling the last due
                // while also reaching the limit stores the stopped status.
                if (nConsFailedAttempts >= Convert.ToInt32(ConfigManager.FAILED_ATTEMPTS_COUNT))
                {
                    nStatus = 6;//Stopped -exceeded failed attempts
                }
                else if (nNoOfRemInstallments == 0)
                {
                    nStatus = 8;//Completed
                }
                //********************added for registration message*******************//
                string Scheme = clsTransactionDetails.SchemeName.ToString();
                // These strings are not stored in the installment record. They are passed on only
                // so a notification can name the scheme, amount and owner of the order.
                string Amount = clsTransactionDetails.Amount.ToString();
                string USerID = clsTransactionDetails.UserId.ToString();
                string GroupId = clsTransactionDetails.GroupId.ToString();
             
                //********************added for registration message*******************//

                clsGenericResponse = InsertUpdateFailedInstallmentNew
                                    (strMFConnectionString,
                                        clsTransactionDetails.BaseTransactionSeqNo,
                                        nNoOfRemInstallments,
                                        dtInstallmentDate.ToString("dd-MMM-yyyy hh:mm:ss tt"),
                                        nStatus,
                                        nConsFailedAttempts,
                                        strTransactionType,
                                        nInstallmentId,
                                        "C", strEnteredByWAUserId, strModifiedWAUserId,
                                        Scheme,
                                        Amount,
                                        USerID,
                                        GroupId);
            }
            else
            {
                // Nothing is written on this path, so the counters and dates stay as stored.
                clsGenericResponse.ResponseStatus = false;
                clsGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF243"));
            }

            return clsGenericResponse;
        }




        /// <summary>
        /// Writes the step through the ten-parameter procedure regardless of type or exchange. On
        /// success it queues a cancellation notice for the order's type to
        /// MF_EBUZZ_MSMQ_INBOUND_PATH. The scheme, amount, user and group arguments feed only that
        /// notice. If no row changes, the response fails with MF126 and nothing is queued.
        /// </summary>
        public static GenericResponse InsertUpdateFailedInstallmentNew(string strConnectionString
                                                                     , string strBaseTransactionSeqNo
                                                                     , int intRemainingDues
                                                                     , string strNextTransactionDate
                                                                     , int intStatus
                                                                     , int intConsFailedAttempts
                                                                     , string strTransactionType
                                                                     , int intInstallmentId
                                                                     , string strMissedOrCancel
                                                                     , string strEnteredWAUserId
                                                                     , string strModifiedWAUserId
                                                                     , string strScheme
                                                                     , string strAmount
                                                                     , string strUserID
                                                                     , string strGroupId)
        {
            GenericResponse clsGenericResponse = new GenericResponse();
            string strTransactionNo = string.Empty;
            string strEntryDate = string.Empty;
            Database dbMF = DatabaseFactory.CreateDatabase(strConnectionString);
            int nResult = dbMF.ExecuteNonQuery("stp_MFInsertUpdateFailedInstallment",
                                                strBaseTransactionSeqNo,
                                                intRemainingDues,
                                                strNextTransactionDate,
                                                intStatus,
                                                intConsFailedAttempts,
                                                strTransactionType,
                                                intInstallmentId,
                                                strMissedOrCancel,
                                                strEnteredWAUserId,
                                                strModifiedWAUserId
                                              );
     
            if (nResult == 0)
            {
                clsGenericResponse.ResponseStatus = false;
                clsGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF126"));
            }
            else
            {
                clsGenericResponse.ResponseStatus = true;
                clsGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF125"));
                MsgFormats clsMsgFormats = new MsgFormats();
                // The entry time holds only the date, formatted day-first with slashes, and is
                // sent inside the notice.
                string strEntryTime = DateTime.Now.ToString("dd/MM/yyyy");


                // Each switch must equal "ON" exactly; any other value, including lowercase,
                // disables that notice. SIP and SWP each have their own switch, message code and
                // queue label.
                if (strTransactionType == "SIP" && MFConfigManager.MF_SIP_INSTALLMENT_CANCELLED == "ON")
                {
                    MFCommonMethods.WriteRequestToQueue(clsMsgFormats.InstallmentCancelledMsgFormat(((int)RESTMessageCodes.SIP_INSTALLMENT_CANCELLED).ToString(), strUserID, strGroupId, strTransactionType, strScheme, strAmount, strEntryTime, intInstallmentId), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSIP");
                }
                if (strTransactionType == "SWP" && MFConfigManager.MF_SWP_INSTALLMENT_CANCELLED == "ON")
                {
                    MFCommonMethods.WriteRequestToQueue(clsMsgFormats.InstallmentCancelledMsgFormat(((int)RESTMessageCodes.SWP_INSTALLMENT_CANCELLED).ToString(), strUserID, strGroupId, strTransactionType, strScheme, strAmount, strEntryTime, intInstallmentId), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSWP");
                }
                // STP, TI and TO share the STP switch, the STP_INSTALLMENT_CANCELLED code and the
                // MFSTP label. A type outside these five gets no notice.
                if (strTransactionType == "STP" || strTransactionType == "TI" || strTransactionType == "TO")
                {
                    if (MFConfigManager.MF_STP_INSTALLMENT_CANCELLED == "ON")
                    {
                        MFCommonMethods.WriteRequestToQueue(clsMsgFormats.InstallmentCancelledMsgFormat(((int)RESTMessageCodes.STP_INSTALLMENT_CANCELLED).ToString(), strUserID, strGroupId, strTransactionType, strScheme, strAmount, strEntryTime, intInstallmentId), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSTP");
                    }
                }
                //***************************************
            }
            return clsGenericResponse;
        }

        /// <summary>
        /// stops the systematic installment
        /// </summary>
        /// <param name="strMFConnectionString"></param>
        /// <param name="strBaseTransactionSeqNo"></param>
        /// <returns></returns>
        public static GenericResponse StopSystematicInstallment(string strMFConnectionString, string strBaseTransactionSeqNo)
        {
            // Sets the order to status 6 through stp_MFStopInstallmentOrder. On success it returns
            // MF124 and, when the matching switch is ON, queues a stopped notice for the order's
            // type. The notice's user, group, type and scheme come from the stored order read back
            // through FetchStoppedOrder, not from the caller.
            GenericResponse clsGenericResponse = new GenericResponse();
            Database dbMF = DatabaseFactory.CreateDatabase(strMFConnectionString);
            int nStatus = 6;//Stoped
            int nResult = dbMF.ExecuteNonQuery("stp_MFStopInstallmentOrder", strBaseTransactionSeqNo, nStatus);

            if (nResult == 0)
            {
                clsGenericResponse.ResponseStatus = false;
                clsGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF126"));
            }
            else
            {
                clsGenericResponse.ResponseStatus = true;
                clsGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF124"));

                if (clsGenericResponse.ResponseStatus)
                {
                    MsgFormats clsMsgFormats = new MsgFormats();
                    GenericResponse clsGenericResponse1 = new GenericResponse();
                    // The stopped order is read back after the write, and only the first row of
                    // the first table is used. If no row comes back, the stop still reports
                    // success with no notice.
                    clsGenericResponse1 = MFManager.FetchStoppedOrder(strMFConnectionString, strBaseTransactionSeqNo);

                    if (clsGenericResponse1.ResponseDataset.Tables[0].Rows.Count > 0)
                    {
                        string strTransactionType = Convert.ToString(clsGenericResponse1.ResponseDataset.Tables[0].Rows[0]["sTransactionType"]);
                        string schemeName = Convert.ToString(clsGenericResponse1.ResponseDataset.Tables[0].Rows[0]["sSchemeName"]);
                        string strEntryTime = DateTime.Now.ToString("dd/MM/yyyy");

                        string sOLoginUserId = clsGenericResponse1.ResponseDataset.Tables[0].Rows[0]["sLoginUserId"].ToString();
                        string sLoginGroupId = clsGenericResponse1.ResponseDataset.Tables[0].Rows[0]["sLoginGroupId"].ToString();



                        // The type routing mirrors the cancellation notices: SIP and SWP have
                        // their own switches, while STP, TI and TO share MF_STP_STOPPED.
                        if (strTransactionType == "SIP" && MFConfigManager.MF_SIP_STOPPED == "ON")
                        {
                            MFCommonMethods.WriteRequestToQueue(clsMsgFormats.StoppedMsgFormat(((int)RESTMessageCodes.SIP_STOPPED).ToString(), sOLoginUserId, sLoginGroupId, strTransactionType, schemeName, strEntryTime), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSIP");
                        }
                        if (strTransactionType == "SWP" && MFConfigManager.MF_SWP_STOPPED == "ON")
                        {
                            MFCommonMethods.WriteRequestToQueue(clsMsgFormats.StoppedMsgFormat(((int)RESTMessageCodes.SWP_STOPPED).ToString(), sOLoginUserId, sLoginGroupId, strTransactionType, schemeName, strEntryTime), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSWP");
                        }
                        if (strTransactionType == "STP" || strTransactionType == "TI" || strTransactionType == "TO")
                        {
                            if (MFConfigManager.MF_STP_STOPPED == "ON")
                            {
                                MFCommonMethods.WriteRequestToQueue(clsMsgFormats.StoppedMsgFormat(((int)RESTMessageCodes.STP_STOPPED).ToString(), sOLoginUserId, sLoginGroupId, strTransactionType, schemeName, strEntryTime), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSTP");
                            }
                        }

                    }
                }
                //***************************************

            }

            return clsGenericResponse;
        }


        /// <summary>
        /// Fetches the order book for the given filters. The values are bound by position in the
        /// procedure's order, which differs from this signature: the transaction type goes fifth,
        /// ahead of the exchange id. A change on either side must keep the two orders aligned.
        /// nColorCodeId defaults to 0, and the command has no timeout.
        /// </summary>
        public static GenericResponse GetSystematicOrderBook(string strConnectionString, 
                                                             string strClientId, 
                                                             string strGroupId, 
                                                             string strSelGroupId, 
                                                             bool bAdminUser, 
                                                             int iExchangeId, 
                                                             string strAMCCode, 
                                                             string strSchemeName, 
                                                             string strTransactionType, 
                                                             string strTransMode, 
                                                             string strType, 
                                                             int intStatus, 
                                                             string strDate,
                                                             string strfrmDate,
                                                             string strToDate
                                                             , int nColorCodeId = 0
                                                             )
        {
            GenericResponse clsGenericResponse = new GenericResponse();
            clsGenericResponse.Messages = new List<string>();

            Database dbMF = DatabaseFactory.CreateDatabase(strConnectionString);
            DbCommand dbCmd = null;
            dbCmd = dbMF.GetStoredProcCommand("stp_MFGetSystematicOrderBook", strClientId
                                                                           , strGroupId
                                                                           , strSelGroupId
                                                                           , Convert.ToInt16(bAdminUser)
                                                                           , strTransactionType
                                                                           , iExchangeId
                                                                           , strAMCCode
                                                                           , strSchemeName
                                                                           , strTransMode
                                                                           , strType
                                                                           , intStatus
                                                                           , strDate
                                                                           , strfrmDate
                                                                           , strToDate
                                                                           ,nColorCodeId);

            dbCmd.CommandTimeout = 0;

            clsGenericResponse.ResponseDataset = dbMF.ExecuteDataSet(dbCmd);

            if (clsGenericResponse.ResponseDataset != null)
            {
                clsGenericResponse.ResponseStatus = true;
            }
            else
            {
                clsGenericResponse.ResponseStatus = false;
                clsGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
            }
            return clsGenericResponse;
        }

        /// <summary>
        /// Reads one order's details by its base transaction number. Only a null dataset is treated
        /// as failure, with MF1.
        /// </summary>
        public static GenericResponse GetSystematicOrderDetails(string strBaseTransactionNo, string strConnectionString)
        {
            GenericResponse clsGenericResponse = new GenericResponse();
            clsGenericResponse.Messages = new List<string>();

            Database dbMF = DatabaseFactory.CreateDatabase(strConnectionString);

            clsGenericResponse.ResponseDataset = dbMF.ExecuteDataSet("stp_MFGetSystematicOrderDetails", strBaseTransactionNo);


            if (clsGenericResponse.ResponseDataset != null)
            {
                clsGenericResponse.ResponseStatus = true;
            }
            else
            {
                clsGenericResponse.ResponseStatus = false;
                clsGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
            }
            return clsGenericResponse;
        }

        /// <summary>
        /// Loads the order's details in SYS mode, stamps the admin user, logs the details and hands
        /// them to MFManager.SubmitTransaction. That response is returned as is, and bXPlazaEnabled
        /// is passed straight through.
        /// </summary>
        public static GenericResponse PlaceSystematicOrders(string strBaseTransactionNo, string strTransactionType, string strReportfile,
                                                                 string strMFConnectionString, bool bXPlazaEnabled, string AdminWAUserId)
        {
            GenericResponse clsGenericResponse = new GenericResponse();
            TransactionDetails clsTransactionDetails = new TransactionDetails(strBaseTransactionNo, strTransactionType, RESTTransactionMode.SYS.ToString(), strMFConnectionString);
            // The mode is set again after construction, so the submitted details carry SYS
            // whatever the constructor stored.
            clsTransactionDetails.TransactionMode = RESTTransactionMode.SYS.ToString();
            clsTransactionDetails.AdminWAUserId = AdminWAUserId;
            ErrorLog.WriteLog("SystematicOrders.cs", "PlaceSystematicOrders", "inside PlaceSystematicOrders : " + clsTransactionDetails.ToString());
            return MFManager.SubmitTransaction(clsTransactionDetails, bXPlazaEnabled);
        }


        /// <summary>
        /// Joins the error messages into one text, each followed by a carriage return and line
        /// feed, cuts it to 255 characters and stores it on the order. For example, two
        /// 200-character messages give 404 characters, so the stored text ends 53 characters into
        /// the second one. An empty list stores an empty string. Success returns MF124; no change
        /// returns MF126.
        /// </summary>
        public static GenericResponse UpdateSysLastTransactionErrorMessage(string strMFConnectionString, string strBaseTransactionSeqNo, List<string> lstErrMessages)
        {
            GenericResponse clsGenericResponse = new GenericResponse();
            Database dbMF = DatabaseFactory.CreateDatabase(strMFConnectionString);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (string strItem in lstErrMessages)
            {
                sb.Append(strItem + "\r\n");
            }
            string strErrMsg = sb.ToString();
            // Substring(0, 255) is reached only when the text is longer than 255, so shorter text
            // passes unchanged and no out-of-range error occurs.
            if (strErrMsg.Length > 255)
            {
                strErrMsg = strErrMsg.Substring(0, 255);
            }
            int nResult = dbMF.ExecuteNonQuery("stp_UpdateSysLastTransErrMessage", strBaseTransactionSeqNo, strErrMsg);

            if (nResult == 0)
            {
                clsGenericResponse.ResponseStatus = false;
                clsGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF126"));
            }
            else
            {
                clsGenericResponse.ResponseStatus = true;
                clsGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF124"));
            }

            return clsGenericResponse;
        }

        /// <summary>
        /// For each order from stp_MFGetFirstSIPOrders, checks the owner's funds, moves the amount
        /// and stores the outcome with stp_UpdateFirstSIPOrderStatus. The result is false only when
        /// an exception escapes. A row whose status update changes nothing still leaves the result
        /// true.
        /// </summary>
        public static bool ValidateAndDeductFirstSIPAmount(string strConnectionString)
        {
            bool bSuccess = true;
            try
            {
                GenericResponse clsGenericResponse = new GenericResponse();
                clsGenericResponse.Messages = new List<string>();

                Database dbMF = DatabaseFactory.CreateDatabase(strConnectionString);
                clsGenericResponse.ResponseDataset = dbMF.ExecuteDataSet("stp_MFGetFirstSIPOrders");

                if (clsGenericResponse.ResponseDataset != null)
                {
                    clsGenericResponse.ResponseStatus = true;
                }
                else
                {
                    clsGenericResponse.ResponseStatus = false;
                    clsGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
                }

                if (clsGenericResponse.ResponseStatus)
                {
                    if (clsGenericResponse.ResponseDataset.Tables[0] != null && clsGenericResponse.ResponseDataset.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow drRow in clsGenericResponse.ResponseDataset.Tables[0].Rows)
                        {
                            string strUserId = Convert.ToString(drRow["sLoginUserId"]);
                            string strGroupId = Convert.ToString(drRow["sLoginGroupId"]);
                            string strSysOrderSeqNo = Convert.ToString(drRow["nTransactionNo"]);
                            User userObj = new User(strUserId, strGroupId);
                            // The order details are loaded through the owner's own MF connection,
                            // while the status update later goes through strConnectionString.
                            TransactionDetails clsTransactionDetails = new TransactionDetails(strSysOrderSeqNo, "SIP", userObj.UserInfo.MFConString);

                            GenericResponse clsPGFundTransferResp = new GenericResponse();
                            string strUniqueRefNo = string.Empty;
                            clsFundAllocation CP = new clsFundAllocation();
                            string strAmount = string.Empty;
                            // A reference number is drawn from the user's PGWDBConString database
                            // before validation. Every processed row therefore gets one stored
                            // with its status, whether or not the transfer happens.
                            strUniqueRefNo = CP.UniqueRefrenceNo(userObj.UserInfo.PGWDBConString);
                            // When MF_AUTOALLOCATION_SIP_RTA is exactly "OFF", the funds are
                            // validated first. Any other value skips validation and treats it as
                            // passed.
                            if (MFConfigManager.MF_AUTOALLOCATION_SIP_RTA.ToString() == "OFF")
                            {
                                clsPGFundTransferResp = MFManager.ValidateFund(clsTransactionDetails, userObj);
                            }
                            else
                            {
                                clsPGFundTransferResp = new GenericResponse();
                                clsPGFundTransferResp.ResponseStatus = true;
                            }

                            if (clsPGFundTransferResp.ResponseStatus)
                            {
                                GenericResponse clsRMSResponse = new GenericResponse();
                                // OdinUser selects PGRMSFundTransfer with the whole details
                                // object; other users go through PGFundTransfer with the amount
                                // and the details. Both use the same reference number.
                                if (userObj.OdinUser)
                                {
                                    clsRMSResponse = MFManager.PGRMSFundTransfer(strUniqueRefNo, clsTransactionDetails, userObj, "CHIEF", ConfigManager.XPLAZA_STATUS);
                                }
                                else
                                {
                                    clsRMSResponse = MFManager.PGFundTransfer(strUniqueRefNo, clsTransactionDetails.Amount, userObj, "CHIEF", ConfigManager.XPLAZA_STATUS, clsTransactionDetails);
                                }

                                // A failed transfer turns the row's result to failure and adds the
                                // transfer messages, so the first stored message may come from
                                // validation or from the transfer.
                                if (!clsRMSResponse.ResponseStatus)
                                {
                                    clsPGFundTransferResp.ResponseStatus = false;
                                    clsPGFundTransferResp.AddMessages(clsRMSResponse.Messages);
                                }
                            }

                            string strLastUpdMessage = string.Empty;
                            // Only the first message is stored, cut to 255 characters. With no
                            // messages, an empty string is stored.
                            if (clsPGFundTransferResp.Messages.Count > 0)
                            {
                                strLastUpdMessage = Convert.ToString(clsPGFundTransferResp.Messages[0]);
                            }

                            if (strLastUpdMessage.Length > 255)
                            {
                                strLastUpdMessage = strLastUpdMessage.Substring(0, 255);
                            }
                            // The row's boolean result is passed as the status value along with
                            // the reference number, so failures are recorded too, not just
                            // successes.
                            int nResult = dbMF.ExecuteNonQuery("stp_UpdateFirstSIPOrderStatus", strSysOrderSeqNo, clsPGFundTransferResp.ResponseStatus, strUniqueRefNo, strLastUpdMessage);
                            if (nResult == 0)
                            {
                                clsGenericResponse.ResponseStatus = false;
                                clsGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF126"));
                            }
                        }// end of foreach
                    }
                }

            }
            catch (Exception ex)
            {
                // The try wraps the whole loop, so one failing row stops all remaining rows. The
                // exception is logged and the method returns false.
                bSuccess = false;
                ErrorLog.WriteLog("SystematicOrders.cs", "ValidateAndDeductFirstSIPAmount", ex.ToString().Trim());
            }

            return bSuccess;
        }

        /// <summary>
        /// BSE counterpart of GetSysInstallmentOrdersList. It reads orders with Exchange.BSE and
        /// moves each installment dated on or before today forward by exactly one step. It writes
        /// the step with the row's BSE UCC mode, mandate id and sub type, then returns a fresh
        /// read. It has no place-order log, no attempt-limit gate before the step and no catch-up
        /// loop, so a row several periods behind moves one period per call.
        /// </summary>
        public static GenericResponse GetBSESysInstallmentOrdersList(string strAdminId, string strAdminGroupId, string strConnectionString, string strAdminWAUserId)
        {
            GenericResponse clsGenericResponse = new GenericResponse();
            clsGenericResponse = GetSysInstallmentOrders(strAdminId, strAdminGroupId, strConnectionString,(int)Exchange.BSE);
            Database dbMF = DatabaseFactory.CreateDatabase(strConnectionString);

            if (clsGenericResponse.ResponseStatus)
            {
                if (clsGenericResponse.ResponseDataset.Tables[0] != null && clsGenericResponse.ResponseDataset.Tables[0].Rows.Count > 0)
                {
                    DataTable dtSysInstlOrdersList = clsGenericResponse.ResponseDataset.Tables[0];
                    DataTable dtNonBusinessDateList = MFCommonMethods.GetNonBusinessDayList(strConnectionString);

                    foreach (DataRow drSysInstlOrder in dtSysInstlOrdersList.Rows)
                    {
                        string strInstallmentType = drSysInstlOrder["sTransactionType"].ToString().Trim();
                        string strTransSeqNo = drSysInstlOrder["nTransactionNo"].ToString().Trim();
                        string strAMCCode = drSysInstlOrder["sAMCCode"].ToString().Trim();
                        string strRTACode = drSysInstlOrder["sRTACode"].ToString().Trim();
                        string strFrequency = drSysInstlOrder["sFrequency"].ToString().Trim();
                        DateTime dtInstallmentDate = Convert.ToDateTime(drSysInstlOrder["dtNextTransactionDate"].ToString());
                        DateTime dtStartDate = Convert.ToDateTime(drSysInstlOrder["dtStartDate"].ToString());
                        int nInstallmentId = Convert.ToInt32(drSysInstlOrder["nInstallmentId"].ToString());
                        int nConsFailedAttempts = Convert.ToInt32(drSysInstlOrder["nConsFailedAttempts"].ToString());
                        int nNoOfRemInstallments = Convert.ToInt32(drSysInstlOrder["nRemainingDues"].ToString());
                        // These three values are read only here and passed through to the BSE
                        // write.
                        string strBSEUCCMode = drSysInstlOrder["sBSEUCCMode"].ToString().Trim();
                        string strMandateId = drSysInstlOrder["sMandateId"].ToString().Trim();
                        string strSubTransactionType = drSysInstlOrder["sSubTransactionType"].ToString().Trim();

                        DateTime dtNextBusinessDate = MFCommonMethods.GetNextBusinessDate(dtInstallmentDate, 0, dtNonBusinessDateList);

                        bool bPlaceOrder = false;
                        // The comparison includes any time part. An installment dated today but
                        // stored with a time after midnight is later than DateTime.Today, so it
                        // waits for a later run.
                        if (dtInstallmentDate <= DateTime.Today)
                        {
                            bPlaceOrder = true;
                        }
                        if(bPlaceOrder)
                        {
                            // Same bookkeeping as the other list method: one more failed attempt,
                            // the next installment id and one due fewer.
                            nConsFailedAttempts = nConsFailedAttempts + 1;
                            nInstallmentId = nInstallmentId + 1;
                            nNoOfRemInstallments = nNoOfRemInstallments - 1;

                            
                            int nStatus = 7;//To Be Executed

                            // The limit wins over completion. With a limit of 3 and 2 stored
                            // attempts, the step makes 3 and stops the order even if it was the
                            // last due.
                            if (nConsFailedAttempts >= Convert.ToInt32(ConfigManager.FAILED_ATTEMPTS_COUNT))
                            {
                                nStatus = 6;//Stopped -exceeded failed attempts
                            }
                            else if (nNoOfRemInstallments == 0)
                            {
                                nStatus = 8;//Completed
                            }

                            // The next date here comes from GetNextBSETransactionDate. It is
                            // computed after the status, which does not depend on it.
                            dtInstallmentDate = MFCommonMethods.GetNextBSETransactionDate(dtStartDate, strFrequency, nInstallmentId, dtInstallmentDate);

                            clsGenericResponse = new GenericResponse();
                            // The type is passed as read, so TO rows stay TO here, unlike the STP
                            // renaming in the other list method. The routing inside depends on how
                            // Exchange.BSE compares with 3.
                            clsGenericResponse = InsertUpdateFailedInstallment
                                                (strConnectionString,
                                                strTransSeqNo,
                                                nNoOfRemInstallments,
                                                dtInstallmentDate.ToString("dd-MMM-yyyy hh:mm:ss tt"),
                                                nStatus,
                                                nConsFailedAttempts,
                                                strInstallmentType,
                                                nInstallmentId,
                                                "M", strAdminWAUserId,
                                                strAdminWAUserId, (int)Exchange.BSE, strBSEUCCMode, strMandateId, strSubTransactionType);

                            if (!clsGenericResponse.ResponseStatus)
                            {
                                // This break leaves the whole foreach, not one order. A write
                                // failure stops processing of every remaining row in this call.
                                break;
                            }

                            // Both branches lead to the next row, so a completed order needs no
                            // extra handling; the write already stored its completed status.
                            if (nNoOfRemInstallments == 0)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            // Not due yet, so nothing is written for this row.
                            continue;
                        }

                    }
                }

                clsGenericResponse = new GenericResponse();
                // The list is read again with the BSE exchange code, so it uses the BSE filter.
                clsGenericResponse = GetSysInstallmentOrders(strAdminId, strAdminGroupId, strConnectionString, (int)Exchange.BSE);

            }

            // If the first read failed, that response with MF1 is returned without any writes.
            return clsGenericResponse;
        }



    }
}
