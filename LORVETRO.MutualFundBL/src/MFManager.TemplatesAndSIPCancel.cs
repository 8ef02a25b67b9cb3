/*
 * Holds three plain value structs for column, upload-row and scheme-frequency settings, plus one
 * static and one instance method. SendSIPCancelRequest takes the first row of a cancel-detail
 * table and converts each column to a fixed-width binary field. It packs these into a 396-byte
 * message and hands that message to MFCommonMethods.WriteRequestToQueue. GetExchangePGUrlfromOC
 * runs one stored procedure on a given connection string and returns its result with the first
 * table named PGURL. Both methods catch every exception, log it through ErrorLog, and report
 * failure through a GenericResponse instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.NetworkInformation;
using LORVETRO.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace LORVETRO.MutualFundBL
{
    public partial class MFManager
    {
        #region Structure

        /// <summary>
        /// Plain value holder with no validation. A default instance has null strings and a
        /// ColumnWidth of 0, and because it is a struct, each copy changes independently.
        /// </summary>
        public struct ColumnTemplate
        {
            private string strDisplayName;
            private string strDataCSSClass;
            private string strHeaderCSSClass;
            private string strFooterCSSClass;
            private int intColumnWidth;
            private string strToolTipText;

            public string DisplayName
            {
                get
                {
                    return strDisplayName;
                }
                set
                {
                    strDisplayName = value;
                }
            }
            public string DataCSSClass
            {
                get
                {
                    return strDataCSSClass;
                }
                set
                {
                    strDataCSSClass = value;
                }
            }
            public string HeaderCSSClass
            {
                get
                {
                    return strHeaderCSSClass;
                }
                set
                {
                    strHeaderCSSClass = value;
                }
            }
            public string FooterCSSClass
            {
                get
                {
                    return strFooterCSSClass;
                }
                set
                {
                    strFooterCSSClass = value;
                }
            }
            public int ColumnWidth
            {
                get
                {
                    return intColumnWidth;
                }
                set
                {
                    intColumnWidth = value;
                }
            }
            public string ToolTipText
            {
                get
                {
                    return strToolTipText;
                }
                set
                {
                    strToolTipText = value;
                }
            }
        }

        /// <summary>
        /// Pairs a display name with a maximum length. MaxLength reads and writes the field
        /// intLength, and nothing here checks that the value is positive.
        /// </summary>
        public struct UploadRowTemplate
        {
            private string strDisplayName;
            private int intLength;

            public string DisplayName
            {
                get
                {
                    return strDisplayName;
                }
                set
                {
                    strDisplayName = value;
                }
            }

            public int MaxLength
            {
                get
                {
                    return intLength;
                }
                set
                {
                    intLength = value;
                }
            }
        }

        /// <summary>
        /// Every member is kept as a string, including the minimum amount and the instalment count.
        /// A caller that compares or adds these values must parse them first.
        /// </summary>
        public struct SchemeFrequencyTemplate
        {
            private string strFrequency;
            private string strStartDates;
            private string strMinAmount;
            private string strMinInstallments;

            public string Frequency
            {
                get
                {
                    return strFrequency;
                }
                set
                {
                    strFrequency = value;
                }
            }

            public string StartDates
            {
                get
                {
                    return strStartDates;
                }
                set
                {
                    strStartDates = value;
                }
            }

            public string MinAmount
            {
                get
                {
                    return strMinAmount;
                }
                set
                {
                    strMinAmount = value;
                }
            }

            public string MinInstallments
            {
                get
                {
                    return strMinInstallments;
                }
                set
                {
                    strMinInstallments = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Builds and queues one systematic cancel message from row 0 of dtCancelDetail and ignores
        /// any further rows. An empty table, a missing column or a value that will not convert
        /// throws inside the try. In that case the method logs the error and returns ResponseStatus
        /// false with a fixed text. It uses no instance state.
        /// </summary>
        public static GenericResponse SendSIPCancelRequest(DataTable dtCancelDetail, string strUserID, string strGroupID, string strTransactionType)
        {
            GenericResponse objResponse = new GenericResponse();
            try
            {
                // This is the message code of a SIP cancel request, written into the leading field.
                // It is not a length.
                int nMessageCode = (int)MessageCode.ReqSIPCancel;

                // Kept as text here and only parsed with Convert.ToInt64 when it is packed. An
                // empty or non-numeric registration number therefore fails at that later step.
                string transactionId = Convert.ToString(dtCancelDetail.Rows[0]["sSIPRegNo"]);
                // This column has no empty-to-0 fallback, unlike most numeric columns below. A
                // DBNull value becomes an empty string, and Convert.ToInt16 then throws
                // FormatException.
                Int16 tranCode = Convert.ToInt16(Convert.ToString(dtCancelDetail.Rows[0]["sBSEUCCMode"]));
                // This is the pattern used for most numeric columns. Convert.ToString turns DBNull
                // into an empty string, which is swapped for "0" before conversion, so a null
                // column packs as 0.
                Int32 buyCate = Convert.ToInt32(string.IsNullOrEmpty(Convert.ToString(dtCancelDetail.Rows[0]["nSchemeCode"])) ? "0" : dtCancelDetail.Rows[0]["nSchemeCode"]);
                String amcCode = Convert.ToString(dtCancelDetail.Rows[0]["sAMCCode"]);
                // Only SWP gets a non-zero code: units above 0 give 2, otherwise an amount above 0
                // gives 3, otherwise 0. For example, SWP with nAppUnits null and nAppAmount 5000
                // gives 3. Any other transaction type gives 0 whatever the columns hold.
                Int16 buySell = ((strTransactionType == "SWP") ? (Convert.ToDouble(string.IsNullOrEmpty(Convert.ToString(dtCancelDetail.Rows[0]["nAppUnits"])) ? "0" : dtCancelDetail.Rows[0]["nAppUnits"]) > 0 ? (Int16)2 : (Convert.ToDouble(string.IsNullOrEmpty(Convert.ToString(dtCancelDetail.Rows[0]["nAppAmount"])) ? "0" : dtCancelDetail.Rows[0]["nAppAmount"]) > 0 ? (Int16)3 : (Int16)0)) : Convert.ToInt16(0));
                String buyType = strTransactionType;
                String dpAccCode = Convert.ToString(dtCancelDetail.Rows[0]["sTransactionMode"]);

                // Amount and units are parsed again here with the same null fallback. Both are
                // packed as 8-byte doubles.
                Double amount = Convert.ToDouble(string.IsNullOrEmpty(Convert.ToString(dtCancelDetail.Rows[0]["nAppAmount"])) ? "0" : dtCancelDetail.Rows[0]["nAppAmount"]);
                Double quantity = Convert.ToDouble(string.IsNullOrEmpty(Convert.ToString(dtCancelDetail.Rows[0]["nAppUnits"])) ? "0" : dtCancelDetail.Rows[0]["nAppUnits"]);

                String tAcNo = Convert.ToString(dtCancelDetail.Rows[0]["sClientAccountNo"]);
                String tAcCode = Convert.ToString(dtCancelDetail.Rows[0]["sClientAccountCode"]);

                // The date and time columns are converted to Int32, so they must hold numbers. A
                // DateTime value would make Convert.ToInt32 throw InvalidCastException.
                Int32 startDate = Convert.ToInt32(string.IsNullOrEmpty(Convert.ToString(dtCancelDetail.Rows[0]["dtStartDate"])) ? "0" : dtCancelDetail.Rows[0]["dtStartDate"]);
                String frequencyType = Convert.ToString(dtCancelDetail.Rows[0]["sFrequency"]);
                Int16 totalDue = Convert.ToInt16(string.IsNullOrEmpty(Convert.ToString(dtCancelDetail.Rows[0]["nTotalDues"])) ? "0" : dtCancelDetail.Rows[0]["nTotalDues"]);

                // When the column is a boolean, the ternary passes the value itself to
                // Convert.ToInt16, so true packs as 1 and false as 0.
                Int16 flag = Convert.ToInt16(string.IsNullOrEmpty(Convert.ToString(dtCancelDetail.Rows[0]["bSIPFirstOrder"])) ? "0" : dtCancelDetail.Rows[0]["bSIPFirstOrder"]);

                String mandateId = Convert.ToString(dtCancelDetail.Rows[0]["sMandateId"]);
                Int64 logicalRefNo = Convert.ToInt64(string.IsNullOrEmpty(Convert.ToString(dtCancelDetail.Rows[0]["nExchOrderNo"])) ? "0" : dtCancelDetail.Rows[0]["nExchOrderNo"]);
                // The sub-broker code, sub-broker ARN and staff code are not read from the table.
                // They are packed as 0 or as no bytes.
                Int32 subbrokerCode = 0;
                String isEUIN = Convert.ToString(dtCancelDetail.Rows[0]["sEUINDeclaration"]);
                String eUIN = Convert.ToString(dtCancelDetail.Rows[0]["sEUINCode"]);
                string sub_broker_ARN = string.Empty;
                String clientIp = Convert.ToString(dtCancelDetail.Rows[0]["sManagerIP"]);
                Int32 orderTime = Convert.ToInt32(string.IsNullOrEmpty(Convert.ToString(dtCancelDetail.Rows[0]["dtTransactionReqTime"])) ? "0" : dtCancelDetail.Rows[0]["dtTransactionReqTime"]);
                Int32 modifiedTime = Convert.ToInt32(string.IsNullOrEmpty(Convert.ToString(dtCancelDetail.Rows[0]["dtModifiedTime"])) ? "0" : dtCancelDetail.Rows[0]["dtModifiedTime"]);
                Int16 exchangeCode = Convert.ToInt16(string.IsNullOrEmpty(Convert.ToString(dtCancelDetail.Rows[0]["nExchangeCode"])) ? "0" : dtCancelDetail.Rows[0]["nExchangeCode"]);

                String mandateType = Convert.ToString(dtCancelDetail.Rows[0]["sMandateType"]);
                Int64 exchOrderNoPass = Convert.ToInt64(string.IsNullOrEmpty(Convert.ToString(dtCancelDetail.Rows[0]["nTransactionNo"])) ? "0" : dtCancelDetail.Rows[0]["nTransactionNo"]);
                String sIntiatedRemark = Convert.ToString(dtCancelDetail.Rows[0]["IntiatedRemark"]);
                String sModifiedFromRemark = Convert.ToString(dtCancelDetail.Rows[0]["ModifiedFromRemark"]);

                // Read from nInSchemeCode but packed into the slot at offset 292 that follows the
                // two remark bytes.
                Int32 sOrderSerialNo = Convert.ToInt32(string.IsNullOrEmpty(Convert.ToString(dtCancelDetail.Rows[0]["nInSchemeCode"])) ? "0" : dtCancelDetail.Rows[0]["nInSchemeCode"]);

                string sStaffCode = string.Empty;

                // BitConverter writes numbers in the machine's byte order, which is little-endian
                // on x86 and x64. Encoding.ASCII turns any non-ASCII character into a question
                // mark. A null user ID or group ID makes GetBytes throw, and the catch handles it.
                Byte[] bMessageCode = BitConverter.GetBytes(nMessageCode);
                Byte[] bSequenceNo = BitConverter.GetBytes(Convert.ToInt16(0));
                // The literal 0 is an Int32, so four bytes are copied, matching the four-byte slot
                // at offset 4.
                Byte[] bTransactionCode = BitConverter.GetBytes(0);
                Byte[] bMinLength = BitConverter.GetBytes(Convert.ToInt16(390));
                Byte[] bTranCode = BitConverter.GetBytes(tranCode);
                Byte[] bUserId = System.Text.Encoding.ASCII.GetBytes(strUserID);
                Byte[] bGroupId = System.Text.Encoding.ASCII.GetBytes(strGroupID);
                Byte[] bBuyCate = BitConverter.GetBytes(buyCate);
                Byte[] bAmccode = System.Text.Encoding.ASCII.GetBytes(amcCode);
                Byte[] bBuySell = BitConverter.GetBytes(buySell);
                Byte[] bBuyType = System.Text.Encoding.ASCII.GetBytes(buyType);
                Byte[] bDpAccCode = System.Text.Encoding.ASCII.GetBytes(dpAccCode);
                Byte[] bAmount = BitConverter.GetBytes(amount);
                Byte[] bQuantity = BitConverter.GetBytes(quantity);
                Byte[] bTacNo = System.Text.Encoding.ASCII.GetBytes(tAcNo);
                Byte[] bTacCode = System.Text.Encoding.ASCII.GetBytes(tAcCode);
                Byte[] bStartDate = BitConverter.GetBytes(startDate);
                Byte[] bFrequencyType = System.Text.Encoding.ASCII.GetBytes(frequencyType);
                Byte[] bTotalDue = BitConverter.GetBytes(totalDue);
                Byte[] bFlag = BitConverter.GetBytes(flag);
                Byte[] bMandateId = System.Text.Encoding.ASCII.GetBytes(mandateId);
                Byte[] bLogicalRefNo = BitConverter.GetBytes(logicalRefNo);
                Byte[] bSubbrokerCode = BitConverter.GetBytes(subbrokerCode);
                Byte[] bIsEUIN = System.Text.Encoding.ASCII.GetBytes(isEUIN);
                Byte[] bEUIN = System.Text.Encoding.ASCII.GetBytes(eUIN);
                Byte[] bSub_broker_ARN = System.Text.Encoding.ASCII.GetBytes(sub_broker_ARN);
                Byte[] bclientIp = System.Text.Encoding.ASCII.GetBytes(clientIp);
                Byte[] bOrderTime = BitConverter.GetBytes(orderTime);
                Byte[] bModifiedTime = BitConverter.GetBytes(modifiedTime);
                Byte[] bexchOrderNoPass = BitConverter.GetBytes(exchOrderNoPass);
                Byte[] bprosTranId = BitConverter.GetBytes(Convert.ToInt64(transactionId));
                Byte[] bexchangeCode = BitConverter.GetBytes(exchangeCode);
                Byte[] bmandateType = System.Text.Encoding.ASCII.GetBytes(mandateType);
                Byte[] bsIntiatedRemark = System.Text.Encoding.ASCII.GetBytes(sIntiatedRemark);
                Byte[] bsModifiedFromRemark = System.Text.Encoding.ASCII.GetBytes(sModifiedFromRemark);
                Byte[] bsOrderSerialNo = BitConverter.GetBytes(sOrderSerialNo);
                Byte[] bsStaffCode = System.Text.Encoding.ASCII.GetBytes(sStaffCode);

                // The offset advances by each field's fixed slot width, not by the bytes actually
                // copied, so every field starts at the same position whatever the string lengths.
                // The slot widths sum to 396, the array length.
                int offset = 0;

                // A new byte array is zero-filled. String fields shorter than their slot, and the
                // empty ARN and staff-code fields, are therefore padded with zero bytes.
                Byte[] message = new byte[396];

                // The message code is an Int32, so four bytes are copied, but its slot is two
                // bytes wide. The sequence-number copy that follows writes over bytes 2 and 3.
                System.Buffer.BlockCopy(bMessageCode, 0, message, offset, bMessageCode.Length);
                offset = offset + 2;

                System.Buffer.BlockCopy(bSequenceNo, 0, message, offset, bSequenceNo.Length);
                offset = offset + 2;

                System.Buffer.BlockCopy(bTransactionCode, 0, message, offset, bTransactionCode.Length);
                offset = offset + 4;

                System.Buffer.BlockCopy(bMinLength, 0, message, offset, bMinLength.Length);
                offset = offset + 2;

                System.Buffer.BlockCopy(bTranCode, 0, message, offset, bTranCode.Length);
                offset = offset + 2;

                // Strings are copied at their full length, so a user ID longer than its 11-byte
                // slot at offset 12 spills into the group ID's bytes. A copy that would run past
                // byte 395 makes BlockCopy throw ArgumentException, which the catch turns into a
                // failure response.
                System.Buffer.BlockCopy(bUserId, 0, message, offset, bUserId.Length);
                offset = offset + 11;

                System.Buffer.BlockCopy(bGroupId, 0, message, offset, bGroupId.Length);
                offset = offset + 11;

                System.Buffer.BlockCopy(bBuyCate, 0, message, offset, bBuyCate.Length);
                offset = offset + 4;

                System.Buffer.BlockCopy(bAmccode, 0, message, offset, bAmccode.Length);
                offset = offset + 11;

                System.Buffer.BlockCopy(bBuySell, 0, message, offset, bBuySell.Length);
                offset = offset + 2;

                System.Buffer.BlockCopy(bBuyType, 0, message, offset, bBuyType.Length);
                offset = offset + 11;

                // Written at offset 62 in a one-byte slot. A mode longer than one character spills
                // into the amount slot at 63, which the next copy then writes over.
                System.Buffer.BlockCopy(bDpAccCode, 0, message, offset, bDpAccCode.Length);
                offset = offset + 1;

                // The amount lands at offset 63 and the quantity at 71, each as 8 bytes.
                System.Buffer.BlockCopy(bAmount, 0, message, offset, bAmount.Length);
                offset = offset + 8;

                System.Buffer.BlockCopy(bQuantity, 0, message, offset, bQuantity.Length);
                offset = offset + 8;

                System.Buffer.BlockCopy(bTacNo, 0, message, offset, bTacNo.Length);
                offset = offset + 21;

                System.Buffer.BlockCopy(bTacCode, 0, message, offset, bTacCode.Length);
                offset = offset + 14;

                System.Buffer.BlockCopy(bStartDate, 0, message, offset, bStartDate.Length);
                offset = offset + 4;

                System.Buffer.BlockCopy(bFrequencyType, 0, message, offset, bFrequencyType.Length);
                offset = offset + 1;

                System.Buffer.BlockCopy(bTotalDue, 0, message, offset, bTotalDue.Length);
                offset = offset + 2;

                System.Buffer.BlockCopy(bFlag, 0, message, offset, bFlag.Length);
                offset = offset + 2;

                System.Buffer.BlockCopy(bMandateId, 0, message, offset, bMandateId.Length);
                offset = offset + 26;

                // The nExchOrderNo value occupies bytes 149 to 156 as an Int64.
                System.Buffer.BlockCopy(bLogicalRefNo, 0, message, offset, bLogicalRefNo.Length);
                offset = offset + 8;

                System.Buffer.BlockCopy(bSubbrokerCode, 0, message, offset, bSubbrokerCode.Length);
                offset = offset + 4;

                System.Buffer.BlockCopy(bIsEUIN, 0, message, offset, bIsEUIN.Length);
                offset = offset + 1;

                System.Buffer.BlockCopy(bEUIN, 0, message, offset, bEUIN.Length);
                offset = offset + 11;

                // The ARN string is empty, so nothing is copied and bytes 173 to 223 stay zero.
                System.Buffer.BlockCopy(bSub_broker_ARN, 0, message, offset, bSub_broker_ARN.Length);
                offset = offset + 51;

                System.Buffer.BlockCopy(bclientIp, 0, message, offset, bclientIp.Length);
                offset = offset + 33;

                System.Buffer.BlockCopy(bOrderTime, 0, message, offset, bOrderTime.Length);
                offset = offset + 4;

                System.Buffer.BlockCopy(bModifiedTime, 0, message, offset, bModifiedTime.Length);
                offset = offset + 4;

                // This Int64 copies eight bytes at offset 265, but the offset advances by only
                // four. The transaction-ID copy at 269 writes over the upper four, so only the low
                // four bytes of nTransactionNo remain.
                System.Buffer.BlockCopy(bexchOrderNoPass, 0, message, offset, bexchOrderNoPass.Length);
                offset = offset + 4;

                // The parsed sSIPRegNo occupies bytes 269 to 276.
                System.Buffer.BlockCopy(bprosTranId, 0, message, offset, bprosTranId.Length);
                offset = offset + 8;

                System.Buffer.BlockCopy(bexchangeCode, 0, message, offset, bexchangeCode.Length);
                offset = offset + 2;

                System.Buffer.BlockCopy(bmandateType, 0, message, offset, bmandateType.Length);
                offset = offset + 11;

                System.Buffer.BlockCopy(bsIntiatedRemark, 0, message, offset, bsIntiatedRemark.Length);
                offset = offset + 1;

                System.Buffer.BlockCopy(bsModifiedFromRemark, 0, message, offset, bsModifiedFromRemark.Length);
                offset = offset + 1;

                System.Buffer.BlockCopy(bsOrderSerialNo, 0, message, offset, bsOrderSerialNo.Length);
                offset = offset + 4;

                // The staff code is empty, so its 100-byte slot from 296 stays zero and the final
                // offset reaches 396.
                System.Buffer.BlockCopy(bsStaffCode, 0, message, offset, bsStaffCode.Length);
                offset = offset + 100;

                // Receives the finished buffer and the sManagerIP value from the row.
                // ResponseStatus is set true only after this call returns without throwing.
                MFCommonMethods.WriteRequestToQueue(message, clientIp);

                objResponse.ResponseStatus = true;
                objResponse.ResponseString = "Request Submitted Successfully";
            }
            catch (Exception ex)
            {
                // The caller sees only the fixed text below. The full exception goes only to this
                // log.
                ErrorLog.WriteLog("MFManager.cs", "SendSIPCancelRequest",ex.ToString());
                objResponse.ResponseStatus = false;
                objResponse.ResponseString = "Error while send Systematic Cancel order";
            }
            return objResponse;
        }

        /// <summary>
        /// Runs stp_GetMFPGUrlForMFDUser on the given connection string and returns its dataset in
        /// ResponseDataset, with the first table named PGURL. Every failure path sets
        /// ResponseStatus false and adds one message. The success path never sets ResponseStatus,
        /// so it keeps whatever value a new GenericResponse has.
        /// </summary>
        public GenericResponse GetExchangePGUrlfromOC(string UserId, string GroupId, int intClientRefNo, string strGatewayOrderNo, string strOCProfileDBConString) 
        {
            GenericResponse objResponse = new GenericResponse();
            try
            {
                // Created first so that both no-data branches and the catch block can add to it
                // without a null check.
                objResponse.Messages = new List<string>();
                Database dbOrder = DatabaseFactory.CreateDatabase(strOCProfileDBConString, true);
                // The four values are passed positionally, and Enterprise Library matches them to
                // the procedure's parameters in order. Their order here must therefore match the
                // procedure's parameter list.
                objResponse.ResponseDataset = dbOrder.ExecuteDataSet("stp_GetMFPGUrlForMFDUser", UserId, GroupId, intClientRefNo, strGatewayOrderNo);

                if (objResponse.ResponseDataset != null)
                {
                    if (objResponse.ResponseDataset.Tables.Count > 0)
                    {
                        // Callers find the result by this name. Any further result tables keep
                        // their default names.
                        objResponse.ResponseDataset.Tables[0].TableName = "PGURL";
                    }
                    else
                    {
                        // A dataset with no tables is handled the same way as a null dataset and
                        // reports the MF1 message.
                        objResponse.ResponseStatus = false;
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
                    }
                }
                else
                {
                    objResponse.ResponseStatus = false;
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
                }
            }
            catch (Exception exc)
            {
                objResponse.ResponseStatus = false;
                // Unlike the no-data branches, the catch adds a fixed text instead of looking up
                // MF1, and it logs the full exception.
                objResponse.Messages.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFManager.cs", "GetExchangePGUrlfromOC", exc.ToString());                
            }
            return objResponse;
        }
    }
}
