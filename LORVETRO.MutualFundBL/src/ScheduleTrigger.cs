/*
 * Executes trigger orders whose conditions now match, and reports each outcome.
 * GetTriggerMatchingOrders first reads the current index values from the feed connection and calls
 * TruncateTable before writing those rows into a working table on the MF connection. It then runs
 * the matching query and submits one transaction per matched row. For each row it stores the
 * result and the triggering price against the trigger id, and may queue a customer notice chosen
 * by transaction type and trigger type. The response from the matching query is returned, and the
 * outcome of each order is recorded only through the update calls.
 */
using System;
using LORVETRO.GenericBL;

namespace LORVETRO.MutualFundBL
{
    public class ScheduleTrigger
    {
        public static GenericResponse GetTriggerMatchingOrders(string strMFConnection, string strODINFeedConnection)
        {
            GenericResponse respIndexInfo = MFManager.FetchIndexInfo(strODINFeedConnection.ToString());
            // TruncateTable is called before the fill loop below, and GetTriggerMatchingOrders
            // runs only after that loop finishes. The matching query therefore sees whatever this
            // pass has written.
            MFManager.TruncateTable(strMFConnection.ToString());
            if (respIndexInfo.ResponseDataset.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < respIndexInfo.ResponseDataset.Tables[0].Rows.Count; i++)
                {
                    // These direct casts need the columns to arrive as Int32, or they throw
                    // InvalidCastException. High and low go through Convert.ToDecimal and accept
                    // other numeric types.
                    int nToken = (int)respIndexInfo.ResponseDataset.Tables[0].Rows[i]["nToken"];
                    int nMarketSegmentId = (int)respIndexInfo.ResponseDataset.Tables[0].Rows[i]["nMarketSegmentId"];
                    int nCurrentIndex = (int)respIndexInfo.ResponseDataset.Tables[0].Rows[i]["nCurrentIndexValue"];
                    int nPointsChange = (int)respIndexInfo.ResponseDataset.Tables[0].Rows[i]["nPointsChange"];
                    int nPercentageChange = (int)respIndexInfo.ResponseDataset.Tables[0].Rows[i]["nPercentageChange"];
                    decimal nIndexHigh = Convert.ToDecimal(respIndexInfo.ResponseDataset.Tables[0].Rows[i]["nHigh"]);
                    decimal nIndexLow = Convert.ToDecimal(respIndexInfo.ResponseDataset.Tables[0].Rows[i]["nLow"]);
                    MFManager.FillIndexToTemptbl(strMFConnection.ToString(), nToken, nMarketSegmentId, nCurrentIndex, nPointsChange, nPercentageChange, nIndexHigh, nIndexLow);
                }
            }
           GenericResponse response = MFManager.GetTriggerMatchingOrders(strMFConnection.ToString());
            if (response.ResponseStatus && response.ResponseDataset.Tables[0].Rows.Count > 0)
            {
                System.Data.DataTable dt = response.ResponseDataset.Tables[0];
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    GenericResponse response1 = new GenericResponse();
                    TransactionDetails objTransDetails = new TransactionDetails();
                    // Each matched row becomes a new TransactionDetails. OEUIMode is fixed to "C"
                    // and TransactionMode to "1", and the other fields are copied from the row.
                    objTransDetails.OEUIMode = "C";
                    objTransDetails.UserId = dt.Rows[j]["Clientid"].ToString();
                    objTransDetails.GroupId = dt.Rows[j]["Groupid"].ToString();
                    objTransDetails.AllocationMode = dt.Rows[j]["sTransactionMode"].ToString();
                    objTransDetails.FolioNo = dt.Rows[j]["sClientAccountNo"].ToString();
                    int _exchangeCode = Convert.ToInt32(dt.Rows[j]["nExchangeCode"]);
                    objTransDetails.ExchangeCode = _exchangeCode;
                    objTransDetails.SchemeCode = dt.Rows[j]["nSchemeCode"].ToString();
                    objTransDetails.AMCCode = dt.Rows[j]["sAMCCode"].ToString();
                    objTransDetails.TransactionType = dt.Rows[j]["sTransactionType"].ToString();
                    objTransDetails.Remarks = dt.Rows[j]["sRemarks"].ToString();
                    objTransDetails.TransactionMode = "1";
                    objTransDetails.CloseAccount = dt.Rows[j]["sCloseAccount"].ToString();
                    // Units and amount are rounded to 4 decimals, so 12.345678 becomes 12.3457.
                    // Price keeps the NAV exactly as read.
                    objTransDetails.Units = Math.Round(Convert.ToDouble(dt.Rows[j]["nRedeemUnits"].ToString()), 4);
                    objTransDetails.Amount = Math.Round(Convert.ToDouble(dt.Rows[j]["nAmount"].ToString()), 4);
                    objTransDetails.Price = Convert.ToDouble(dt.Rows[j]["NAV"].ToString());
                    objTransDetails.AutoFundAllocation = Convert.ToInt32(dt.Rows[j]["nAutoFundAllocation"]);
                    // Submission uses ConfigManager.XPLAZA_STATUS, not a caller argument. A failed
                    // submission does not stop the loop.
                    response1 = MFManager.SubmitTransaction(objTransDetails, ConfigManager.XPLAZA_STATUS);
                    string strResponseMessageNotProcess = string.Empty;
                    bool _status = response1.ResponseStatus;
                    // nTriggerID is the key for every database update on this row.
                    int _transactionID = (int)dt.Rows[j]["nTriggerID"];
                    string _messageCode = string.Empty;
                    if (response1.Messages.Count > 0)
                    {
                        _messageCode = response1.Messages[0].ToString();
                        // Only the first message is kept, capped at 255 characters, so a
                        // 300-character message keeps its first 255.
                        if (_messageCode.Length > 255)
                        {
                            _messageCode = _messageCode.Substring(0, 255);
                        }
                    }
                    else
                    {
                        // When the submission returns no messages, the text for code "MF46" is
                        // stored instead.
                        _messageCode = MsgManager.GetMsgCodeValue("MF46");
                    }
                    string bidAsk;
                    // The recorded price depends on the trigger. NAV triggers use the row's NAV.
                    // Index purchases ("P") use nLow, and every other index transaction uses
                    // nHigh. For example, an INDEX redemption with nLow 100 and nHigh 120 records
                    // "120".
                    if (dt.Rows[j]["sTriggerType"].ToString() == "NAV")
                    {
                        bidAsk = dt.Rows[j]["NAV"].ToString();
                    }
                    else
                    {
                        if (dt.Rows[j]["sTransactionType"].ToString() == "P")
                        {
                            bidAsk = dt.Rows[j]["nLow"].ToString();
                        }
                        else
                        {
                            bidAsk = dt.Rows[j]["nHigh"].ToString();
                        }
                    }

                    // Links the trigger id to the MFTransactionID that objTransDetails holds after
                    // SubmitTransaction has run.
                    MFManager.UpdateTransactionID(strMFConnection.ToString(), objTransDetails.MFTransactionID, _transactionID);
                    if (_status == true)
                    {
                        // The status is "S" when the submission succeeded and "F" otherwise,
                        // stored together with the message code and the chosen price.
                        MFManager.UpdateTriggerStatus(strMFConnection.ToString(), _transactionID, _messageCode, "S", bidAsk);
                    }
                    else
                    {
                        MFManager.UpdateTriggerStatus(strMFConnection.ToString(), _transactionID, _messageCode, "F", bidAsk);
                    }
                    // The index name is looked up per row by token and stays empty when no row
                    // comes back. Only the notice text uses it.
                    GenericResponse respIndexName = MFManager.GetTokenIndexName(strODINFeedConnection.ToString(), dt.Rows[j]["nToken"].ToString());
                    string sIndexName = "";
                    if (respIndexName.ResponseStatus && respIndexName.ResponseDataset.Tables[0].Rows.Count > 0)
                    {
                        sIndexName = respIndexName.ResponseDataset.Tables[0].Rows[0]["sIndexName"].ToString();
                    }

                    MsgFormats msgFormat = new MsgFormats();
                    string sTransactionType = dt.Rows[j]["sTransactionType"].ToString();
                    string sSchemeName = dt.Rows[j]["sSchemeName"].ToString();
                    string sPurchaseValue = Convert.ToString(dt.Rows[j]["nAmount"].ToString());
                    // The notice date is the current local date at send time, not the trigger's
                    // own date.
                    string Date = DateTime.Now.ToString("dd/MM/yyyy");
                    string sRedeemValue = Convert.ToString(dt.Rows[j]["nRedeemUnits"]);
                    string sUserId = Convert.ToString(dt.Rows[j]["Clientid"]);
                    string sGroupId = Convert.ToString(dt.Rows[j]["Groupid"]);
                    string sTriggerVal = Convert.ToString(dt.Rows[j]["nTriggerVal"]);
                    string sTriggerNav = Convert.ToString(bidAsk);
                    string sTrigerType = Convert.ToString(dt.Rows[j]["sTriggerType"]);
                    // These four checks exclude each other, so at most one notice is queued per
                    // order. The codes are "50" NAV purchase, "51" NAV redeem, "52" index purchase
                    // and "53" index redeem, each behind its own "ON" switch. sTriggerNav carries
                    // the price chosen above, which is nLow or nHigh for index triggers.
                    if (sTransactionType == "P" && sTrigerType == "NAV" && MFConfigManager.MF_TRIGGER_PURCHASE_NAV == "ON")
                    {
                        string reqString = msgFormat.TriggerMsgFormat("50", sUserId, sGroupId, sTransactionType, sSchemeName, sPurchaseValue, sRedeemValue, sTriggerVal, sTriggerNav, sIndexName, Date);
                        MFCommonMethods.WriteRequestToQueue(reqString, MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFTRIGGER");
                    }
                    if (sTransactionType == "R" && sTrigerType == "NAV" && MFConfigManager.MF_TRIGGER_REDEEM_NAV == "ON")
                    {
                        string reqString = msgFormat.TriggerMsgFormat("51", sUserId, sGroupId, sTransactionType, sSchemeName, sPurchaseValue, sRedeemValue, sTriggerVal, sTriggerNav, sIndexName, Date);
                        MFCommonMethods.WriteRequestToQueue(reqString, MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFTRIGGER");
                    }
                    if (sTransactionType == "P" && sTrigerType == "INDEX" && MFConfigManager.MF_TRIGGER_PURCHASE_INDEX == "ON")
                    {
                        string reqString = msgFormat.TriggerMsgFormat("52", sUserId, sGroupId, sTransactionType, sSchemeName, sPurchaseValue, sRedeemValue, sTriggerVal, sTriggerNav, sIndexName, Date);
                        MFCommonMethods.WriteRequestToQueue(reqString, MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFTRIGGER");
                    }
                    if (sTransactionType == "R" && sTrigerType == "INDEX" && MFConfigManager.MF_TRIGGER_REDEEM_INDEX == "ON")
                    {
                        string reqString = msgFormat.TriggerMsgFormat("53", sUserId, sGroupId, sTransactionType, sSchemeName, sPurchaseValue, sRedeemValue, sTriggerVal, sTriggerNav, sIndexName, Date);
                        MFCommonMethods.WriteRequestToQueue(reqString, MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFTRIGGER");
                    }
                }
            }
            // Callers receive the matching-orders query result. That result does not reflect
            // whether the individual submissions succeeded.
            return response;

        }
    }
}
