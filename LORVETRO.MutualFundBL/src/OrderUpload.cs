/*
 * Imports a file of mutual fund orders row by row, checks each row and submits each valid one as a
 * purchase, redemption, SIP, STP, SWP or switch order, writing every failed row's messages to an
 * upload log. UploadOrders reads the file and requires the first line to split into 20 fields. For
 * each later line it calls AssignValues, ProcessData and Validate in that order, then one Upload*
 * builder, and each builder ends in SubmitOrder. The current row is held in instance fields that
 * all of these methods share, and sbUpload collects that row's messages, so one instance works
 * through one row at a time. Totals of read, failed and successful rows come back in a
 * GenericResponse.
 */
using System;
using System.Data;
using System.Text;
using System.IO;
using LORVETRO.GenericBL;
using LORVETRO.UserBL;
using System.Text.RegularExpressions;


namespace LORVETRO.MutualFundBL
{
    public class OrderUpload
    {
        /// <summary>
        /// Supplied by the caller. Tables[0] is passed to the client and product check in Validate
        /// and Tables[1] to the exchange check, so both tables must exist before any data row is
        /// validated.
        /// </summary>
        DataSet dsAdditionalDetails = null;
        /// <summary>
        /// Message buffer for the current row. UploadOrders creates it and clears it for each line,
        /// and Validate appends to it, so Validate needs UploadOrders to have set it up first.
        /// </summary>
        StringBuilder sbUpload = null;
        /// <summary>
        /// This field and the following row fields hold the values of the row being processed.
        /// AssignValues overwrites them for each row, and Validate and the Upload* methods read
        /// them later.
        /// </summary>
        string strClientId = string.Empty;
        string strGroupId = string.Empty;
        string strExchangeCode = string.Empty;
        string strAMCCode = string.Empty;
        string strAMCSchemeCode = string.Empty;
        string strTransType = string.Empty;
        string strFolioNo = string.Empty;
        string strUserFolioNo = string.Empty;
        string strBankAccNo = string.Empty;
        string strBankId = string.Empty;
        string strHoldMode = string.Empty;
        string strOptionCode = string.Empty;
        string strRedeemSwitchOpt = string.Empty;
        string strStartDate = string.Empty;
        string strFrequency = string.Empty;
        string strEnrolPeriod = string.Empty;
        string strAmount = string.Empty;
        string strOption = string.Empty;
        string strSwitchSTPInAMCScheme = string.Empty;
        string strSwitch_ORSTPInOptionCode = string.Empty;
        string strRTACode = string.Empty;
        string strTransactionMode = string.Empty;
        string strPurchaseType = string.Empty;
        /// <summary>
        /// There is no column for this; AssignValues resets it to empty for every row.
        /// </summary>
        string strRemarks = string.Empty;
        /// <summary>
        /// Path of the upload log that UploadOrders writes the header and per-row failure messages
        /// to.
        /// </summary>
        string strLogFile = string.Empty;
        string strFormatFile = string.Empty;
        string strNodeName = string.Empty;
        string strMfConn = string.Empty;
        /// <summary>
        /// This field and the following session fields are copied into every submitted order by
        /// SubmitOrder as the admin, user and IP details.
        /// </summary>
        string strEnteredBy = string.Empty;
        string strUserUniqueId = string.Empty;
        string strClientIPAddress = string.Empty;
        string strServerIPAddress = string.Empty;
        string strEUINDeclaration = string.Empty;
        string strEUINCode = string.Empty;

        /// <summary>
        /// Stores the log path, connection details, acting user, lookup tables and IP addresses
        /// used by the whole upload; no file is read until UploadOrders is called.
        /// </summary>
        public OrderUpload(string logFile, string formatFile, string nodeName, string strMFConnString, string strEnteredBy, DataSet dsAdditionalDetails, string strUserUniqueId, string ClientIPAddress, string ServerIPAddress)
        {
            strLogFile = logFile;
            strFormatFile = formatFile;
            strNodeName = nodeName;
            this.strMfConn = strMFConnString;
            this.strEnteredBy = strEnteredBy;
            this.dsAdditionalDetails = dsAdditionalDetails;
            this.strUserUniqueId = strUserUniqueId;
            this.strClientIPAddress = ClientIPAddress;
            this.strServerIPAddress = ServerIPAddress;
        }

        /// <summary>
        /// Maps the 20 split fields onto the row fields by fixed position: client, group, exchange,
        /// AMC, scheme, option, transaction type, purchase type, transaction mode, folio,
        /// redeem/switch option, amount, start date, frequency, enrolment period, STP/SWP option,
        /// switch-in scheme, switch-in option, EUIN declaration and EUIN code.
        /// </summary>
        private void AssignValues(string[] straOrders)
        {
            if (straOrders.Length != 0)
            {
                // Most code fields are trimmed and upper-cased so the exact comparisons in
                // Validate match input of any case. A row with fewer than 20 fields throws here,
                // and the per-row catch in UploadOrders counts that row as failed.
                this.strClientId = straOrders[0].Trim().ToUpper();
                this.strGroupId = straOrders[1].Trim().ToUpper();
                this.strExchangeCode = straOrders[2].Trim().ToUpper();

                this.strAMCCode = straOrders[3].Trim().ToUpper();
                this.strAMCSchemeCode = straOrders[4].Trim().ToUpper();
                this.strOptionCode = straOrders[5].Trim().ToUpper();
                this.strTransType = straOrders[6].Trim().ToUpper();
                this.strPurchaseType = straOrders[7].Trim().ToUpper();
                this.strTransactionMode = straOrders[8].Trim().ToUpper();
                // The folio is trimmed but keeps its case, and its apostrophes are handled by
                // MFCommonMethods.ReplaceApostrophe.
                this.strFolioNo = MFCommonMethods.ReplaceApostrophe(straOrders[9].Trim());
                // Redeem/switch option, amount, start date and enrolment period keep their case
                // because they are numbers or dates.
                this.strRedeemSwitchOpt = straOrders[10].Trim();
                this.strAmount = straOrders[11].Trim();
                this.strStartDate = straOrders[12].Trim();
                this.strFrequency = straOrders[13].Trim().ToUpper();

                this.strEnrolPeriod = straOrders[14].Trim();

                this.strOption = straOrders[15].Trim().ToUpper();
                this.strSwitchSTPInAMCScheme = straOrders[16].Trim().ToUpper();
                this.strSwitch_ORSTPInOptionCode = straOrders[17].Trim().ToUpper();
                this.strEUINDeclaration = straOrders[18].Trim().ToUpper();
                this.strEUINCode = straOrders[19].Trim().ToUpper();

                this.strRemarks = string.Empty;
            }
        }
        /// <summary>
        /// Normalises the row after AssignValues and before Validate, which compares against these
        /// normalised forms.
        /// </summary>
        private void ProcessData()
        {
            // AssignValues upper-cases the type, so "switch" arrives as "SWITCH". It is set back
            // to the mixed-case "Switch" that Validate and the dispatch switch in UploadOrders
            // compare against.
            if (strTransType == "Switch".ToUpper())
                this.strTransType = "Switch";

            //Validate Purchase Type
            if (strTransType != "P" && strTransType != "SIP")
                this.strPurchaseType = "";
        }
        /// <summary>
        /// Checks every field of the current row and appends one line to sbUpload for each problem.
        /// It keeps checking after a failure, so one log entry lists all faults of a row. Returns
        /// false if any check failed. As a side effect it can rewrite strFolioNo, which SubmitOrder
        /// later sends.
        /// </summary>
        private bool Validate()
        {
            // bFlag is the overall result. bProceed only tracks whether client and group ids are
            // well formed enough to look up.
            bool bFlag = true;
            bool bProceed = true;

            //Check Client Id
            if (strClientId.Length == 0)
            {
                sbUpload.Append("\r\n- Client Id is not provided.");
                bFlag = false;
                bProceed = false;
            }
            else if (strClientId.Length > 10)
            {
                sbUpload.Append("\r\n- Client Id contains more than 10 characters. ");
                bFlag = false;
                bProceed = false;
            }

            //Check Group Id
            if (strGroupId.Length == 0)
            {
                sbUpload.Append("\r\n- Group Id is not provided.");
                bFlag = false;
                bProceed = false;
            }
            else if (strGroupId.Length > 12)
            {
                sbUpload.Append("\r\n- Group Id contains more than 12 characters. ");
                bFlag = false;
                bProceed = false;
            }
            //check client group allowed for order and has approved credential
            if (bProceed)
            {
                // The three return codes checked below each reject the row with their own message;
                // any other value lets it pass.
                string strIsClientvalid = User.ValidateClientIdAndProductAllowed(strClientId, strGroupId, (int)ProductCodes.MutualFund, dsAdditionalDetails.Tables[0]);
                if (strIsClientvalid == "-1")
                {
                    sbUpload.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF407"));
                    bFlag = false;
                }
                else if (strIsClientvalid == "-2")
                {
                    sbUpload.Append("\r\n - " + MsgManager.GetMsgCodeValue("WA291"));
                    bFlag = false;
                }
                else if (strIsClientvalid == "-3")
                {
                    sbUpload.Append("\r\n - " + "Inactive Client Id cannot place bid");
                    bFlag = false;
                }
            }

            //Validate Exchange
            if (strExchangeCode.Length == 0)
            {
                sbUpload.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF158"));
                bFlag = false;
            }
            else if (MFManager.ValidateExchange(strExchangeCode, dsAdditionalDetails.Tables[1]) == false)
            {
                sbUpload.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF159"));
                bFlag = false;
            }

            // Both AMC and option code checks return an empty string when valid and a ready-made
            // message otherwise, which is appended as it is.
            string msg = AMCMaster.ValdiateAMCCode(strAMCCode);
            if (msg.Length != 0)
            {
                sbUpload.Append(msg);
                bFlag = false;
            }

            //Check AMC Scheme Code
            if (strAMCSchemeCode.Length == 0)
            {
                sbUpload.Append("\r\n- AMC Scheme Code is not Provided.");
                bFlag = false;
            }
            else if (strAMCSchemeCode.Length > 10)
            {
                sbUpload.Append("\r\n- AMC Scheme Code contains more than 10 characters.");
                bFlag = false;
            }

            string strOpMsg = OptionMaster.ValdiateOptionCode(strOptionCode);
            if (strOpMsg.Length != 0)
            {
                sbUpload.Append(strOpMsg);
                bFlag = false;
            }
            //Validate Trans Type
            if (strTransType.Length == 0)
            {
                sbUpload.Append("\r\n- Trans Type is not Provided.");
                bFlag = false;
            }
            else if (strTransType != "P" && strTransType != "R" && strTransType != "SIP" && strTransType != "SWP" && strTransType != "STP" && strTransType != "Switch")
            {
                sbUpload.Append("\r\n- Trans Type should be P (Purchase), R (Redeem), SIP , STP, SWP, Switch.");
                bFlag = false;
            }
            else if (strTransType == "SIP" || strTransType == "STP" || strTransType == "SWP")
            {
                if (strStartDate.Length == 0)
                {
                    sbUpload.Append("\r\n- Start Date not provided for SIP , STP, SWP.");
                    bFlag = false;
                }
                else if (MFCommonMethods.IsValidDateFormat(strStartDate, "dd/MM/yyyy", '/') == false)
                {
                    sbUpload.Append("\r\n - Please enter valid Start Date in DD/MM/YYYY format.");
                    bFlag = false;
                }
            }

            //Validate Purchase Type
            if (strTransType == "P" || strTransType == "SIP")
            {
                if (strPurchaseType.Length == 0)
                {
                    sbUpload.Append("\r\n- Purchase Type is not Provided.");
                    bFlag = false;
                }
                else if (strPurchaseType != "F" && strPurchaseType != "A")
                {
                    sbUpload.Append("\r\n- Purchase Type should be F (Fresh) or A (Additional).");
                    bFlag = false;
                }
                else if (strExchangeCode == "1" && MFConfigManager.IS_RTA_PAYMENT_MODE_DIRECT_TRANSFER == true)
                {
                    if (strTransType == "P" || strTransType == "SIP")
                    {
                        sbUpload.Append("\r\n- Purchase and SIP order upload is not allowed in RTA Direct Transfer payment mode ");
                        bFlag = false;
                    }
                }  
            }

            //Validate Transaction Mode
            if (strTransactionMode.Length == 0)
            {
                sbUpload.Append("\r\n- Transaction Mode is not Provided.");
                bFlag = false;
            }
            else if (strTransactionMode != "P" && strTransactionMode != "D")
            {
                sbUpload.Append("\r\n- Transaction Mode should be P (Web) or D (Depository).");
                bFlag = false;
            }
            else
            {
                // Depository mode D is refused on the exchange whose code equals
                // Enum.Exchange.BSE, and mode P is refused on the one equal to Enum.Exchange.NSE.
                if ((strExchangeCode == ((int)Enum.Exchange.BSE).ToString()) && strTransactionMode == "D")
                {
                    sbUpload.Append("\r\n - " + MsgManager.GetMsgCodeValue("MF161"));
                    bFlag = false;
                }
                if (strExchangeCode == ((int)Enum.Exchange.NSE).ToString() && strTransactionMode == "P")
                {
                    sbUpload.Append("\r\n - " + MsgManager.GetMsgCodeValue("MF206"));
                    bFlag = false;
                }
            }

            if (strTransactionMode == "P")
            {
                // Because && binds tighter than ||, this reads as: a P or SIP row with purchase
                // type A, or any R, STP, SWP or Switch row. In web mode those rows must name a
                // folio, while a fresh purchase (F) does not need one.
                if ((strTransType == "P" || strTransType == "SIP") && strPurchaseType == "A" || (strTransType == "R" || strTransType == "STP" || strTransType == "SWP" || strTransType == "Switch"))
                {
                    //Check Folio No.
                    if (strFolioNo.Length == 0)
                    {
                        sbUpload.Append("\r\n- Folio No is not Provided.");
                        bFlag = false;
                    }
                }

            }

            // Because && binds tighter than ||, this covers any NSE row, or an ASE row in mode D.
            if (strExchangeCode == ((int)Enum.Exchange.NSE).ToString() || strExchangeCode == ((int)Enum.Exchange.ASE).ToString() && strTransactionMode == "D")
            {
                if (strFolioNo.Length > 0)
                {
                    // A given value must be exactly 16 characters, for example 16 characters pass
                    // and 15 fail. When it is valid, strFolioNo is replaced by the value
                    // MFCommonMethods.DeriveNSDLBeneficiaryId returns, and that value goes into
                    // the submitted order.
                    if (strFolioNo.Length != 16)
                    {
                        sbUpload.Append("\r\n - Beneficiary id should be of 16 Characters");
                        bFlag = false;
                    }
                    else
                    {
                        strFolioNo = MFCommonMethods.DeriveNSDLBeneficiaryId(strFolioNo);
                    }
                }

            }

            // Option 0 redeems or switches all units, 1 works in units and 2 in amount. Mode D
            // allows 0 and 1 but not 2.
            if (strTransType == "R" || strTransType == "Switch")
            {
                if (strRedeemSwitchOpt.Length == 0)
                {
                    sbUpload.Append("\r\n- Redemption or Switch Option is not Provided.");
                    bFlag = false;
                }
                else if (strRedeemSwitchOpt != "0" && strRedeemSwitchOpt != "1" && strRedeemSwitchOpt != "2")
                {
                    sbUpload.Append("\r\n- Redemption or Switch Option should be 0 (Redemption/Switch All Units), 1 (Redemption/Switch in Units), 2(Redemption/Switch in Amount)).");
                    bFlag = false;
                }
                else if (strTransactionMode == "D" && strRedeemSwitchOpt == "2")
                {
                    sbUpload.Append("\r\n- For Depository transaction mode Redemption/Switch Option should be 1 (Redemption/Switch in Units) Only.");
                    bFlag = false;
                }

                // Options 1 and 2 need a quantity in the amount column; option 0 ignores that
                // column.
                if (strRedeemSwitchOpt == "1" || strRedeemSwitchOpt == "2")
                {
                    if (strAmount.Length == 0)
                    {
                        sbUpload.Append("\r\n- Redemption or Switch Amount/Units are not Provided.");
                        bFlag = false;
                    }
                }

                if (strRedeemSwitchOpt == "1" && strAmount.Length != 0)
                {
                    // Units are checked with limits 9 and 4. The 4 matches the 4-decimal rounding
                    // that UploadRedeem and UploadSwitch apply to units.
                    string msgUnits = MFCommonMethods.ValidateAmountUnits(strAmount, "Redemption or Switch Units", 9, 4, true);
                    if (msgUnits.Length > 0)
                    {
                        sbUpload.Append("\r\n" + msgUnits);
                        bFlag = false;
                    }
                }
                // Amounts are only checked in mode P, with limits 11 and 2. The 2 matches the
                // 2-decimal rounding used for amounts.
                if (strTransactionMode == "P" && strRedeemSwitchOpt == "2" && strAmount.Length != 0)
                {
                    string msgAmt = MFCommonMethods.ValidateAmountUnits(strAmount, "Redemption or Switch Amount", 11, 2, true);
                    if (msgAmt.Length > 0)
                    {
                        sbUpload.Append("\r\n" + msgAmt);
                        bFlag = false;
                    }
                }
            }

            if (strTransType == "P" || strTransType == "SIP" || strTransType == "STP" || strTransType == "SWP")
            {
                if (strAmount.Length == 0)
                {
                    sbUpload.Append("\r\n- Amount is not Provided.");
                    bFlag = false;
                }
                else
                {
                    string msgAmt = MFCommonMethods.ValidateAmountUnits(strAmount, "Amount", 11, 2, true);
                    if (msgAmt.Length > 0)
                    {
                        sbUpload.Append("\r\n" + msgAmt);
                        bFlag = false;
                    }
                }
            }

            // Periodic orders need a frequency from M, Q, W, F, D or H and an enrolment period.
            if (strTransType == "SIP" || strTransType == "SWP" || strTransType == "STP")
            {
                //Validate Frequency
                if (strFrequency.Length == 0)
                {
                    sbUpload.Append("\r\n- Frequency is not Provided.");
                    bFlag = false;
                }
                else if (strFrequency != "M" && strFrequency != "Q" && strFrequency != "W" && strFrequency != "F" && strFrequency != "D" && strFrequency != "H")
                {
                    sbUpload.Append("\r\n- Frequency should be M (Monthly), Q(Quarterly), W (Weekly), F(Fortnightly) ,H(Halfyearly),D(Daily) Provided.");
                    bFlag = false;
                }

                //Validate Enrolment Period
                if (strEnrolPeriod.Length == 0)
                {
                    sbUpload.Append("\r\n- Enrollment Period is not provided.");
                    bFlag = false;
                }
                else
                {
                    // A value such as "12a" only gets the integer message. A value such as "12345"
                    // is an integer of 5 characters and gets only the length message, so at most 4
                    // digits pass and Convert.ToInt32 in the builders gets a small number.
                    if (!MFCommonMethods.IsInteger(strEnrolPeriod))
                    {
                        sbUpload.Append("\r\n- Enrollment Period should be integer only.");
                        bFlag = false;
                    }

                    if (strEnrolPeriod.Length > 4 && MFCommonMethods.IsInteger(strEnrolPeriod))
                    {
                        sbUpload.Append("\r\n- Enrollment Period contains more than 4 characters.");
                        bFlag = false;
                    }
                }
                //Validate Option
                if (strTransType == "SWP" || strTransType == "STP")
                {
                    // STP and SWP need option F or C; ConvertOption later maps it to the submitted
                    // form.
                    if (strOption != "F" && strOption != "C")
                    {
                        sbUpload.Append("\r\n- STP/SWP Option should be F (Fixed), C(Capital Appreciation).");
                        bFlag = false;
                    }
                }
            }

            // Both STP and Switch move money into a target scheme, so the target scheme code (at
            // most 5 characters) and target option code are required.
            if (strTransType == "STP" || strTransType == "Switch")
            {
                //Check Switch In AMC Scheme Code
                if (strSwitchSTPInAMCScheme.Length == 0)
                {
                    sbUpload.Append("\r\n- Switch or STP In AMC Scheme Code is not Provided.");
                    bFlag = false;
                }
                else if (strSwitchSTPInAMCScheme.Length > 5)
                {
                    sbUpload.Append("\r\n- Switch or STP In AMC Scheme Code contains more than 5 characters.");
                    bFlag = false;
                }

                //Check Switch In Option Code
                if (strSwitch_ORSTPInOptionCode.Length == 0)
                {
                    sbUpload.Append("\r\n- Switch or STP In Scheme Option Code is not Provided.");
                    bFlag = false;
                }
                else if (strSwitch_ORSTPInOptionCode.Trim().Length > 2)
                {
                    sbUpload.Append("\r\n - Switch or STP In Scheme Option Code contains more than 2 characters.");
                    bFlag = false;
                }
                else if (strSwitch_ORSTPInOptionCode.Trim() != "DP" && strSwitch_ORSTPInOptionCode.Trim() != "DR" && strSwitch_ORSTPInOptionCode.Trim() != "GR" && strSwitch_ORSTPInOptionCode.Trim() != "BO")
                {
                    sbUpload.Append("\r\n - Switch or STP In Scheme Option Code should be DR (Dividend Reinvestment), DP (Dividend Payout), GR (Growth/Bonus).");
                    bFlag = false;
                }
            }

            if (strRemarks.Length > 255)
            {
                sbUpload.Append("\r\n- Remarks contains more than 255 characters. ");
                bFlag = false;
            }

            // The EUIN fields are optional. When given, the declaration must be Y or N and the
            // code may have at most 10 characters.
            if (strEUINDeclaration.Length > 0)
            {
                if(strEUINDeclaration != "Y" && strEUINDeclaration != "N")
                {
                    sbUpload.Append("\r\n- EUIN Declaration should be Either Y or N. ");
                    bFlag = false;
                }
                
            }

            if(strEUINCode.Length > 0)
            {
                if(strEUINCode.Length > 10)
                {
                    sbUpload.Append("\r\n- EUIN Code should be of less than or equal to" + 10 + "Characters.");
                    bFlag = false;
                }
                
            }

            return bFlag;
        }

        /// <summary>
        /// Processes the whole file and returns counts and an overall status. ResponseStatus starts
        /// as the GenericResponse default and is set to false by any bad header, failed row or
        /// exception, so it only shows success when no row failed. The bXPlazaEnabled flag is
        /// passed unchanged down to MFManager.SubmitTransaction.
        /// </summary>
        public GenericResponse UploadOrders(string strFilePath, bool bXPlazaEnabled)
        {
            GenericResponse objResponse = new GenericResponse();
            string strDelimiter = string.Empty;
            string strResult = string.Empty;
            bool bRet = true;
            try
            {
                // FileMode.Open throws if the file does not exist. The outer catch logs that and
                // returns a response with status false and zero counts.
                using (StreamReader objStreamReader = new StreamReader(new FileStream(strFilePath, FileMode.Open)))
                {
                    StringBuilder sbHeader = new StringBuilder();

                    // A timestamped header line is written to the upload log before any row is
                    // read, so it appears even when every row later succeeds.
                    sbHeader.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
                    sbHeader.Append("IMPORT FAILED FOR - ORDER UPLOAD");
                    ErrorLog.WriteUploadFileLog(strLogFile, sbHeader.ToString());

                    string strReadLine = string.Empty;
                    GenericResponse objGenericResponse = null;
                    sbUpload = new StringBuilder();
                    bool bIsHeader = false;
                    string[] straFields = null;

                    while ((strReadLine = objStreamReader.ReadLine()) != null)
                    {
                        try
                        {
                            straFields = MFCommonMethods.SplitCsv(strReadLine);
                            // The buffer is cleared for each line so a log entry only holds that
                            // row's messages.
                            sbUpload.Remove(0, sbUpload.Length);
                            // Row numbers count the header as row 1. TotalRecords is still the
                            // number of data rows before this one, so the first data row is
                            // labelled 2, the next 3, and so on.
                            sbUpload.Append("\r\n====== FOR ROW : " + (objResponse.TotalRecords + 2) + " ========");

                            // The first line is only checked for its field count of 20 and is not
                            // processed as an order. Any other count stops the whole import with
                            // the loop's break.
                            if (!bIsHeader)
                            {
                                if (straFields.Length != 20)
                                {
                                    sbUpload.Append("\r\n - Please select a valid file to import");
                                    ErrorLog.WriteUploadFileLog(strLogFile, sbUpload.ToString());
                                    objResponse.ResponseStatus = false;
                                    break;
                                }
                                else bIsHeader = true;
                            }
                            else
                            {
                                // Counted before validation, so rows that fail or throw are
                                // included in TotalRecords.
                                objResponse.TotalRecords = objResponse.TotalRecords + 1;
                                objGenericResponse = null;

                                // The order is required: AssignValues fills the fields,
                                // ProcessData normalises them, and Validate checks them and may
                                // rewrite the folio.
                                AssignValues(straFields);
                                ProcessData();
                                bRet = Validate();
                                if (bRet == false)
                                {
                                    objResponse.FailedRecords = objResponse.FailedRecords + 1;
                                    objResponse.ResponseStatus = false;
                                }
                                else
                                {
                                    // Validate admits only these six types, so objGenericResponse
                                    // is always set by one of the cases before it is read below.
                                    switch (strTransType)
                                    {
                                        case ("P"):
                                            objGenericResponse = UploadPurchase(bXPlazaEnabled);
                                            break;
                                        case ("R"):
                                            objGenericResponse = UploadRedeem(bXPlazaEnabled);
                                            break;
                                        case ("SIP"):
                                            objGenericResponse = UploadSip(bXPlazaEnabled);
                                            break;
                                        case ("STP"):
                                            objGenericResponse = UploadStp(bXPlazaEnabled);
                                            break;
                                        case ("SWP"):
                                            objGenericResponse = UploadSwp(bXPlazaEnabled);
                                            break;
                                        case ("Switch"):
                                            objGenericResponse = UploadSwitch(bXPlazaEnabled);
                                            break;
                                    }

                                    if (bRet && objGenericResponse.ResponseStatus)
                                    {
                                        objResponse.SucessRecords = objResponse.SucessRecords + 1;
                                    }
                                    else
                                    {
                                        // Messages returned by the submission are appended under
                                        // the row header so the log shows why the order was
                                        // refused.
                                        foreach (string strMessage in objGenericResponse.Messages)
                                        {
                                            sbUpload.Append("\r\n");
                                            sbUpload.Append(strMessage);
                                        }
                                        objResponse.FailedRecords = objResponse.FailedRecords + 1;
                                        objResponse.ResponseStatus = false;
                                    }
                                }
                            }

                            // Only failed rows are logged. For the header line, bRet still holds
                            // its value from the previous line and objGenericResponse is null, so
                            // nothing is written.
                            if (bRet == false || (objGenericResponse != null && objGenericResponse.ResponseStatus == false))
                                ErrorLog.WriteUploadFileLog(strLogFile, sbUpload.ToString());
                        }
                        catch (Exception e)
                        {
                            ErrorLog.WriteLog("OrderUplaod.cs", "UploadOrdersWhileLoop", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
                            objResponse.FailedRecords = objResponse.FailedRecords + 1;
                            objResponse.ResponseStatus = false;
                            sbUpload.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                            ErrorLog.WriteUploadFileLog(strLogFile, sbUpload.ToString());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("OrderUplaod.cs", "UploadOrders", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
                objResponse.ResponseStatus = false;
            }

            return objResponse;
        }

        /// <summary>
        /// Builds a purchase with the validated amount; all common row fields are added in
        /// SubmitOrder.
        /// </summary>
        GenericResponse UploadPurchase(bool bXPlazaEnabled)
        {
            TransactionDetails objTranDetails = new TransactionDetails();
            objTranDetails.Amount = Convert.ToDouble(strAmount);
            objTranDetails.TransactionType = "P";
            objTranDetails.SubTransactionType = "Purchase";
            // Every uploaded order is sent with the Online order mode. The row's own P/D mode goes
            // to AllocationMode in SubmitOrder.
            objTranDetails.TransactionMode = ((int)Enum.OrderMode.Online).ToString();

            GenericResponse objGenericResponse = SubmitOrder(objTranDetails, bXPlazaEnabled);
            return objGenericResponse;
        }

        /// <summary>
        /// Turns the redeem option into redemption fields. For 0, CloseAccount is "Y", RedeemOption
        /// is "3", and units and amount stay 0. For 1, units are rounded to 4 decimals. For 2, the
        /// amount is rounded to 2 decimals, for example "1500.456" gives 1500.46.
        /// </summary>
        GenericResponse UploadRedeem(bool bXPlazaEnabled)
        {
            TransactionDetails objTranDetails = new TransactionDetails();
            objTranDetails.TransactionType = "R";
            objTranDetails.TransactionMode = ((int)Enum.OrderMode.Online).ToString();
            double dblUnits = 0;
            double dblAmount = 0;

            if (strRedeemSwitchOpt == "0")
            {
                objTranDetails.CloseAccount = "Y";
                objTranDetails.RedeemOption = "3";
            }
            else if (strRedeemSwitchOpt == "1")
            {
                dblUnits = Math.Round(Convert.ToDouble(strAmount), 4);
                objTranDetails.RedeemOption = "1";
            }
            else if (strRedeemSwitchOpt == "2")
            {
                dblAmount = Math.Round(Convert.ToDouble(strAmount), 2);
                objTranDetails.RedeemOption = "2";
            }
            // Only one of units and amount is non-zero, according to the option chosen above.
            objTranDetails.Units = dblUnits;
            objTranDetails.Amount = dblAmount;

            GenericResponse objGenericResponse = SubmitOrder(objTranDetails, bXPlazaEnabled);
            return objGenericResponse;
        }

        /// <summary>
        /// Marks the order as the initial SIP order. RemainingDues is one less than the enrolment
        /// period, for example 12 gives 11, because this order is counted as the first instalment.
        /// </summary>
        GenericResponse UploadSip(bool bXPlazaEnabled)
        {
            TransactionDetails objTranDetails = new TransactionDetails();
            objTranDetails.SIPInitialOrder = true;
            objTranDetails.Amount = Convert.ToDouble(strAmount);
            objTranDetails.TransactionType = "SIP";
            objTranDetails.TransactionMode = ((int)Enum.OrderMode.Online).ToString();
            objTranDetails.Frequency = strFrequency;
            objTranDetails.EnrolmentPeriod = Convert.ToInt32(strEnrolPeriod);
            objTranDetails.RemainingDues = objTranDetails.EnrolmentPeriod - 1;
            objTranDetails.StartingDate = strStartDate;
            GenericResponse objGenericResponse = SubmitOrder(objTranDetails, bXPlazaEnabled);
            return objGenericResponse;
        }

        /// <summary>
        /// An STP is sent as a "TO" leg out of the source scheme with an "TI" leg into the target
        /// scheme. The target option code goes both to InReinvestFlag and, through SubmitOrder, to
        /// InOptionCode. Dues are counted as for SIP.
        /// </summary>
        GenericResponse UploadStp(bool bXPlazaEnabled)
        {
            TransactionDetails objTranDetails = new TransactionDetails();
            objTranDetails.Amount = Convert.ToDouble(strAmount);
            objTranDetails.TransactionType = "TO";
            objTranDetails.SubTransactionType = "STP";
            objTranDetails.TransactionMode = ((int)Enum.OrderMode.Online).ToString();
            objTranDetails.Frequency = strFrequency;
            objTranDetails.EnrolmentPeriod = Convert.ToInt32(strEnrolPeriod);
            objTranDetails.RemainingDues = objTranDetails.EnrolmentPeriod - 1;
            objTranDetails.StartingDate = strStartDate;
            objTranDetails.InReinvestFlag = strSwitch_ORSTPInOptionCode;
            objTranDetails.InTransactionType = "TI";
            // F becomes "Fixed" and C becomes "CapApp" through ConvertOption.
            objTranDetails.Option = ConvertOption(strOption);
            GenericResponse objGenericResponse = SubmitOrder(objTranDetails, bXPlazaEnabled);
            return objGenericResponse;
        }

        /// <summary>
        /// A SWP uses the same schedule fields as SIP and STP, with the option converted by
        /// ConvertOption.
        /// </summary>
        GenericResponse UploadSwp(bool bXPlazaEnabled)
        {
            TransactionDetails objTranDetails = new TransactionDetails();
            objTranDetails.Amount = Convert.ToDouble(strAmount);
            objTranDetails.TransactionType = "SWP";
            objTranDetails.TransactionMode = ((int)Enum.OrderMode.Online).ToString();
            objTranDetails.Frequency = strFrequency;
            objTranDetails.EnrolmentPeriod = Convert.ToInt32(strEnrolPeriod);
            objTranDetails.RemainingDues = objTranDetails.EnrolmentPeriod - 1;
            objTranDetails.StartingDate = strStartDate;
            objTranDetails.SubTransactionType = "SWP";
            objTranDetails.Option = ConvertOption(strOption);
            GenericResponse objGenericResponse = SubmitOrder(objTranDetails, bXPlazaEnabled);
            return objGenericResponse;
        }

        /// <summary>
        /// A switch is sent as an "SO" leg out of the source scheme with an "SI" leg into the
        /// target scheme. Unlike STP and SWP, the option column is passed as uploaded, without
        /// ConvertOption.
        /// </summary>
        GenericResponse UploadSwitch(bool bXPlazaEnabled)
        {
            TransactionDetails objTranDetails = new TransactionDetails();
            objTranDetails.TransactionType = "SO";
            objTranDetails.SubTransactionType = "Switch";
            objTranDetails.TransactionMode = ((int)Enum.OrderMode.Online).ToString();
            objTranDetails.InReinvestFlag = strSwitch_ORSTPInOptionCode;
            objTranDetails.InTransactionType = "SI";
            objTranDetails.Option = (strOption);
            double dblUnits = 0;
            double dblAmount = 0;

            // Options 0 (all units, with CloseAccount "Y") and 1 both send SwitchOption "1" with
            // units, where option 0 leaves the units at 0. Option 2 sends SwitchOption "2" with an
            // amount rounded to 2 decimals.
            if (strRedeemSwitchOpt == "0")
            {
                objTranDetails.CloseAccount = "Y";
                objTranDetails.SwitchOption = "1";
            }
            else if (strRedeemSwitchOpt == "1")
            {
                dblUnits = Math.Round(Convert.ToDouble(strAmount), 4);
                objTranDetails.SwitchOption = "1";
            }
            else if (strRedeemSwitchOpt == "2")
            {
                dblAmount = Math.Round(Convert.ToDouble(strAmount), 2);
                objTranDetails.SwitchOption = "2";
            }
            objTranDetails.Units = dblUnits;
            objTranDetails.Amount = dblAmount;

            GenericResponse objGenericResponse = SubmitOrder(objTranDetails, bXPlazaEnabled);
            return objGenericResponse;
        }

        /// <summary>
        /// Adds the fields every order type shares, taken from the current row and the
        /// constructor's session values, to the builder's TransactionDetails. It then hands the
        /// order to MFManager.SubmitTransaction and returns its response unchanged. The folio sent
        /// is the one Validate may have rewritten.
        /// </summary>
        GenericResponse SubmitOrder(TransactionDetails objTranDetails, bool bXPlazaEnabled)
        {
            GenericResponse objGenericresponse = new GenericResponse();

            objTranDetails.UserId = strClientId;
            objTranDetails.GroupId = strGroupId;
            objTranDetails.AdminId = strEnteredBy;
            objTranDetails.FolioNo = strFolioNo;
            objTranDetails.AdminWAUserId = strUserUniqueId;
            // Convert.ToInt16 relies on the exchange code having passed the exchange lookup in
            // Validate.
            objTranDetails.ExchangeCode = Convert.ToInt16(strExchangeCode);
            objTranDetails.AMCCode = strAMCCode;
            objTranDetails.AMCSchemeCode = strAMCSchemeCode;
            objTranDetails.OptionCode = strOptionCode;
            objTranDetails.InAMCSchemeCode = strSwitchSTPInAMCScheme;
            objTranDetails.InOptionCode = strSwitch_ORSTPInOptionCode;
            objTranDetails.AllocationMode = strTransactionMode;
            objTranDetails.PurchaseType = strPurchaseType;
            objTranDetails.Remarks = strRemarks;
            objTranDetails.ClientIPAddress = strClientIPAddress;
            objTranDetails.ServerIPAddress = strServerIPAddress;
            objTranDetails.Remarks = strRemarks;
            objTranDetails.EUINDeclaration = strEUINDeclaration;
            objTranDetails.EUINCode = strEUINCode;

            objGenericresponse = MFManager.SubmitTransaction(objTranDetails, bXPlazaEnabled);
            return objGenericresponse;
        }

        /// <summary>
        /// Maps an STP/SWP option letter to the submitted name after trimming. "F" gives "Fixed",
        /// "C" gives "CapApp", and any other value, including an empty one, also gives "Fixed".
        /// </summary>
        public static string ConvertOption(string strOption)
        {
            string strInvestmentLevel = string.Empty;
            switch (strOption.Trim())
            {
                case "F":
                    strInvestmentLevel = "Fixed";
                    break;
                case "C":
                    strInvestmentLevel = "CapApp";
                    break;

                default:
                    strInvestmentLevel = "Fixed";
                    break;
            }

            return strInvestmentLevel;
        }
    }
}
