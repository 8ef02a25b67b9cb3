/*
 * Places a mutual fund order. MFOrderEntry reads the order fields from a dynamic parameter object
 * and asks the stp_WAGetUserUCCDetail procedure whether the user may go ahead. It then builds a
 * tag=value style message from the request plus three values the procedure returns, and hands the
 * message to MFCommonMethods.WriteRequestToQueue at the queue path taken from objSITemplate.
 * RemoveSeparators strips the two separator constants out of request text so no field can break
 * the message layout. Results and errors come back in one RestGenericResponse, and exceptions are
 * logged with only a generic message returned.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Messaging;
using System.Text;
using LORVETRO.GenericBL;
using IxtaVel;

namespace LORVETRO.MutualFundBL
{
    public partial class MFDataFetcher
    {
      
       

        #region "Place Order Entry"
        /// <summary>
        /// queryParameters is read dynamically. A member it lacks throws at runtime and is caught
        /// below, not found at compile time. The caller's UserId is sent as tag 59, and GroupId is
        /// passed to the procedure as the group id.
        /// </summary>
        public static RestGenericResponse MFOrderEntry(dynamic queryParameters)
        {
            // A single response object collects the status and messages from every branch below,
            // including the catch block, and is returned at the end.
            RestGenericResponse objRespone = new RestGenericResponse();
            try
            {
                string strOCToken = string.Empty;
                string strUserId = string.Empty;
                string strGroupId = string.Empty;
                string strTransactionType = string.Empty;
                string strOrderType = string.Empty;
                string strExchangeCode = string.Empty;
                string strAMCCode = string.Empty;
                string strSchemeCode = string.Empty;
                string strGatewayOrderNumber = string.Empty;
                string strAmount = string.Empty;
                string strUnit = string.Empty;
                string strAllUnitRedeemFlag = string.Empty;
                string strFolioNumber = string.Empty;
                string strRemarks = string.Empty;

                string strTransactionMode = string.Empty;
                string strClientRefNo = string.Empty;
                string strEUINNo = string.Empty;
                string strEUINDecl = string.Empty;




                // Tag 368 always carries this fixed "2".
                string msgSeqNo = "2";
                string nBSEUCCMode = String.Empty;
                string strOptionCode = String.Empty;
                string strSchemecategory = String.Empty;
                // Every read goes through Convert.ToString, so the later logic works only with
                // strings and compares them by exact, case-sensitive text.
                strOCToken = Convert.ToString(queryParameters.strOCToken);
                strUserId = Convert.ToString(queryParameters.objUserInfo.UserId);

                strGroupId = Convert.ToString(queryParameters.objUserInfo.GroupId);
                strTransactionType = Convert.ToString(queryParameters.Request.TransactionType);
                strOrderType = Convert.ToString(queryParameters.Request.OrderType);
                strExchangeCode = Convert.ToString(queryParameters.Request.ExchangeCode);
                strAMCCode = Convert.ToString(queryParameters.Request.AMCCode);
                strSchemeCode = Convert.ToString(queryParameters.Request.SchemeCode);
                strAmount = Convert.ToString(queryParameters.Request.Amount);
                strFolioNumber = Convert.ToString(queryParameters.Request.FolioNumber);
                strUnit = Convert.ToString(queryParameters.Request.Unit);
                strAllUnitRedeemFlag = Convert.ToString(queryParameters.Request.AllUnitRedeemFlag);
                strTransactionMode = Convert.ToString(queryParameters.Request.TransactionMode);
                strClientRefNo = Convert.ToString(queryParameters.Request.ClientRefNo);
                strEUINNo = Convert.ToString(queryParameters.Request.EUINNo);
                strEUINDecl = Convert.ToString(queryParameters.Request.EUINDecl);
                strGatewayOrderNumber = Convert.ToString(queryParameters.Request.GatewayOrderNumber);
                strRemarks = Convert.ToString(queryParameters.Request.Remarks);
                // The queue path comes from the caller's template object, not from configuration,
                // so each call can target the queue it was given.
                string sOCMsmqpath = Convert.ToString(queryParameters.objSITemplate.OCMsmqpath);
                // Convert.ToInt32(strSchemeCode) throws for a scheme code that is not numeric,
                // such as "AB12". That lands in the catch block before any message is built.
                // Result sets are read by position: table 0 holds the status, table 1 nBSEUCCMode,
                // and table 2 the option code and scheme type.
                DataSet ds = DatabaseFactory.CreateDatabase(LORVETRO.GenericBL.GenericConfigManager.WEBADMIN_CONN_STRING, true)
                            .ExecuteDataSet("stp_WAGetUserUCCDetail", strUserId,
                                strGroupId, Convert.ToInt32(strSchemeCode));
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // The order goes ahead only when ErrorFlag is exactly "N" and ErrorMessage
                        // is empty. Convert.ToString turns a DBNull column into an empty string,
                        // so a null message counts as empty.
                        if (Convert.ToString(ds.Tables[0].Rows[0]["ErrorFlag"]) == "N" &&
                            Convert.ToString(ds.Tables[0].Rows[0]["ErrorMessage"]) == "")
                        {
                            // If table 1 or table 2 is missing or has no rows, the matching values
                            // stay empty, and tags 590, 586 and 587 are still sent with empty
                            // values.
                            if (ds.Tables.Count > 1)
                            {
                                if (ds.Tables[1].Rows.Count > 0)
                                {
                                    nBSEUCCMode = Convert.ToString(ds.Tables[1].Rows[0]["nBSEUCCMode"]);
                                }
                            }
                            if (ds.Tables.Count > 2)
                            {
                                if (ds.Tables[2].Rows.Count > 0)
                                {
                                    strOptionCode=Convert.ToString(ds.Tables[2].Rows[0]["sOptionCode"]);
                                    strSchemecategory=Convert.ToString(ds.Tables[2].Rows[0]["sSchemeType"]);
                                }
                            }

                            StringBuilder strEntryOrder = new StringBuilder();

                            // Example: OrderType "P" gives "1" for tag 11, and any other value,
                            // including "p" or empty, gives "2". TransactionType "NEW" gives "1"
                            // for tag 22, while "MOD" or anything else gives "2".
                            string transactionMode = strOrderType == "P" ? "1" : "2";
                            string orderEntryType = strTransactionType == "NEW" ? "1" : "2";
                            // Tag 65 gets this literal placeholder. The message is then passed
                            // whole to MFCommonMethods.CalculateMessageLength, and its output is
                            // what gets logged and queued.
                            string strPACKET_LENGTH = "#PACKET_LENGTH#";

                            // Fields are written in append order, so moving a line changes the
                            // field order in the message. Each field ends with FieldSeperator,
                            // which includes the last one.
                            strEntryOrder.Append(63).Append(DataElementSeparator).Append("FT3.0").Append(FieldSeperator);
                            strEntryOrder.Append(64).Append(DataElementSeparator).Append(621).Append(FieldSeperator);
                            strEntryOrder.Append(65).Append(DataElementSeparator).Append(strPACKET_LENGTH).Append(FieldSeperator);
                            // Request values go through RemoveSeparators so text from the caller
                            // cannot add a separator and shift the fields after it.
                            // strUserId and the three values read from the database
                            // are appended as they are.
                            strEntryOrder.Append(4).Append(DataElementSeparator).Append(RemoveSeparators(strOCToken)).Append(FieldSeperator);
                            // Tags 1, 63 and 64 carry fixed values that no input can change.
                            strEntryOrder.Append(1).Append(DataElementSeparator).Append("41").Append(FieldSeperator);
                            strEntryOrder.Append(10).Append(DataElementSeparator).Append(RemoveSeparators(strClientRefNo)).Append(FieldSeperator);
                            strEntryOrder.Append(59).Append(DataElementSeparator).Append(strUserId).Append(FieldSeperator);
                            strEntryOrder.Append(368).Append(DataElementSeparator).Append(msgSeqNo).Append(FieldSeperator);
                            strEntryOrder.Append(11).Append(DataElementSeparator).Append(transactionMode).Append(FieldSeperator);
                            strEntryOrder.Append(22).Append(DataElementSeparator).Append(orderEntryType).Append(FieldSeperator);
                            strEntryOrder.Append(584).Append(DataElementSeparator).Append(RemoveSeparators(strExchangeCode)).Append(FieldSeperator);
                            strEntryOrder.Append(588).Append(DataElementSeparator).Append(RemoveSeparators(strAMCCode)).Append(FieldSeperator);
                            strEntryOrder.Append(563).Append(DataElementSeparator).Append(RemoveSeparators(strSchemeCode)).Append(FieldSeperator);
                            strEntryOrder.Append(564).Append(DataElementSeparator).Append(RemoveSeparators(strTransactionMode)).Append(FieldSeperator);
                            strEntryOrder.Append(565).Append(DataElementSeparator).Append(RemoveSeparators(strAmount)).Append(FieldSeperator);
                            strEntryOrder.Append(566).Append(DataElementSeparator).Append(RemoveSeparators(strUnit)).Append(FieldSeperator);
                            strEntryOrder.Append(591).Append(DataElementSeparator).Append(RemoveSeparators(strAllUnitRedeemFlag)).Append(FieldSeperator);
                            strEntryOrder.Append(567).Append(DataElementSeparator).Append(RemoveSeparators(strFolioNumber)).Append(FieldSeperator);
                            // ClientRefNo is sent twice, under tag 10 and under tag 589.
                            strEntryOrder.Append(589).Append(DataElementSeparator).Append(RemoveSeparators(strClientRefNo)).Append(FieldSeperator);
                            // Tag 28 is written only for "MOD". Its value comes from the request's
                            // GatewayOrderNumber.
                            if (strTransactionType == "MOD")
                            {
                                strEntryOrder.Append(28).Append(DataElementSeparator).Append(RemoveSeparators(strGatewayOrderNumber)).Append(FieldSeperator);
                            }

                            strEntryOrder.Append(574).Append(DataElementSeparator).Append(RemoveSeparators(strEUINDecl)).Append(FieldSeperator);
                            strEntryOrder.Append(575).Append(DataElementSeparator).Append(RemoveSeparators(strEUINNo)).Append(FieldSeperator);
                            strEntryOrder.Append(55).Append(DataElementSeparator).Append(RemoveSeparators(strRemarks)).Append(FieldSeperator);
                            strEntryOrder.Append(586).Append(DataElementSeparator).Append(strOptionCode).Append(FieldSeperator);
                            strEntryOrder.Append(587).Append(DataElementSeparator).Append(strSchemecategory).Append(FieldSeperator);
                            strEntryOrder.Append(590).Append(DataElementSeparator).Append(nBSEUCCMode).Append(FieldSeperator);

                            // TrimEnd('|') removes every trailing '|' character. When
                            // FieldSeperator is a pipe, this drops the separator after tag 590.
                            // The trim uses a literal '|' and does not follow the FieldSeperator
                            // constant.
                            string strRequestJSON = MFCommonMethods.CalculateMessageLength((strEntryOrder).ToString().TrimEnd('|'));

                            // Logging runs only when the setting is exactly "Y", and it writes the
                            // whole message text.
                            if (MFConfigManager.MFAPI_LOG_ENABLED == "Y")
                            {
                                ErrorLog.WriteLog("MFDataFetcher.cs", "MFOrderEntry", "OrderEntry Json:" + strRequestJSON + "\n");
                            }

                            string strOrderId = string.Empty;
                            string strResponseMessage = string.Empty;
                            Dictionary<string, string> resultdic = new Dictionary<string, string>();
                            // A return of 0 is treated as success. The out parameters carry the
                            // order id on success and a message on failure.
                            if (MFCommonMethods.WriteRequestToQueue(strRequestJSON, sOCMsmqpath, out strOrderId, out strResponseMessage) == 0)
                            {
                                // A successful write with no order id still reports success, but
                                // ResponseObject is left unset, so callers must allow for it being
                                // absent.
                                if(!string.IsNullOrEmpty(strOrderId))
                                {
                                    resultdic.Add("OrderId", strOrderId);
                                    objRespone.ResponseObject = resultdic;
                                }
                                
                                objRespone.ResponseStatus = true;
                                objRespone.Messages.Add("Request Submitted Successfully");
                            }
                            else
                            {
                                // The queue's own message is shown when there is one. Otherwise a
                                // fixed retry prompt is used.
                                objRespone.ResponseStatus = false;
                                if (!string.IsNullOrEmpty(strResponseMessage))
                                {objRespone.Messages.Add(strResponseMessage);}
                                else
                                {objRespone.Messages.Add("Error occured, Kindly Place Order Again");}
                                
                            }
                        }
                        else if(!string.IsNullOrEmpty(Convert.ToString(ds.Tables[0].Rows[0]["ErrorMessage"])))
                        {
                            // The procedure's ErrorMessage text is passed to the caller unchanged.
                            objRespone.ResponseStatus = false;
                            objRespone.Messages.Add(Convert.ToString(ds.Tables[0].Rows[0]["ErrorMessage"]));
                        }
                    }
                    else
                    {
                        // When the procedure returns a status table with no rows, the user is
                        // reported as not existing.
                        objRespone.ResponseStatus = false;
                        objRespone.Messages.Add("User Id not exists");
                    }
                }
            }
            catch (System.Exception ex)
            {
                // This catches any failure above: a missing member on the dynamic object, a scheme
                // code that is not numeric, or a database or queue error. The caller gets only a
                // generic message, and the full exception goes to the log.
                objRespone.ResponseStatus = false;
                objRespone.Messages.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFDataFetcher.cs", "MFOrderEntry", ex.ToString());
            }


            return objRespone;

        }

        /// <summary>
        /// Returns null or empty input unchanged. Otherwise it removes every occurrence of
        /// DataElementSeparator and then of FieldSeperator. For example, "AB" + FieldSeperator +
        /// "CD" becomes "ABCD", so a value cannot start a new field.
        /// </summary>
        private static string RemoveSeparators(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            string dataSeparator = Convert.ToString(DataElementSeparator);
            string fieldSeparator = Convert.ToString(FieldSeperator);
            // Each Replace is guarded because string.Replace throws ArgumentException when the
            // text to replace is empty.
            if (!string.IsNullOrEmpty(dataSeparator))
                value = value.Replace(dataSeparator, string.Empty);
            if (!string.IsNullOrEmpty(fieldSeparator))
                value = value.Replace(fieldSeparator, string.Empty);
            return value;
        }
        #endregion

        #region Member Variables
        /// <summary>
        /// These constants both build the message in MFOrderEntry and define what RemoveSeparators
        /// strips. Changing one affects both uses, but not the literal '|' in the TrimEnd call.
        /// </summary>
        private const string DataElementSeparator = GenericConstants.EQUAL;
        private const string FieldSeperator = GenericConstants.PIPE;


        #endregion
    }
}
