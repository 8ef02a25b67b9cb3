/*
 * Validates a mutual fund mandate registration request and returns every problem found, rather
 * than stopping at the first one. The method copies session and identity values from the dynamic
 * request into members of the class. It then starts its message list from MFBasicDataValidation
 * and appends one message for each failing rule on exchange code, mandate type, bank details,
 * amount, IFSC, MICR, until-cancel flag and end date. Every failure also sets the class member
 * isValid to false; nothing here sets it back to true.
 */
using System;
using System.Collections.Generic;
using LORVETRO.GenericBL;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LORVETRO.Constants;
using LORVETRO.UserBL;
using LORVETRO.TradingBL;


namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        /// <returns>Returns list of validation messages</returns>
        public List<string> MFManadateValidation(dynamic queryParameters)
        {
            string strMandateType = string.Empty;
            string strBankId = string.Empty;
            string strBankAccountNo = string.Empty;
            string strBankAccountType = string.Empty;
            string strAmount = string.Empty;
            string strMICRCode = string.Empty;
            string strIFSCCode = string.Empty;
            string strUntilCancel = string.Empty;
            string strEndDate = string.Empty;

            // These session and identity values go into members of the class, not locals, so they
            // remain set after this call; strJKey is passed on below but is not assigned from the
            // request here.
            strJSessionId = queryParameters.strOCToken;
            strUserID = queryParameters.strUserId;
            strGroupID = queryParameters.strGroupId;
            strUCCClientId = queryParameters.strUCCUserId;
            strUCCGroupId = queryParameters.strUCCGroupId;
            strProductCode = queryParameters.strProductCode;
            // The request fields are read through dynamic binding, so a missing Request object
            // makes the binder throw here, outside the try block, and the exception reaches the
            // caller.
            strMandateType = queryParameters.Request.MandateType;
            strBankId = queryParameters.Request.BankId;
            strBankAccountNo = queryParameters.Request.BankAccountNo;
            strBankAccountType = queryParameters.Request.BankAccountType;
            strAmount = queryParameters.Request.Amount;
            strIFSCCode = queryParameters.Request.IFSCcode;
            strMICRCode = queryParameters.Request.MICRcode;
            strUntilCancel = queryParameters.Request.UntilCancel;
            strEndDate = queryParameters.Request.EndDate;
            string strExchangeCode = queryParameters.Request.ExchangeCode;


            List<string> lstAPIValidation = new List<string>();
            try
            {


                // The list returned by the basic data check becomes the result list, so its
                // messages come first and every later message is appended after them.
                lstAPIValidation = MFBasicDataValidation(strJSessionId, strJKey, strUserID, strGroupID, strUCCClientId, strUCCGroupId, strProductCode);

                // Only the exact string "3" is accepted; a missing code and a wrong code produce
                // different messages.
                if (string.IsNullOrEmpty(strExchangeCode))
                {
                    isValid = false;
                    lstAPIValidation.Add("Exchange Code is not provided");
                }
                else if (strExchangeCode != "3")
                {
                    isValid = false;
                    lstAPIValidation.Add("Exchange Code should be 3");
                }

                // Only I, N or X pass. A null MandateType makes Equals throw, which lands in the
                // catch block and yields the generic error message instead of this one.
                if (!strMandateType.Equals("I") && !strMandateType.Equals("N") && !strMandateType.Equals("X"))
                {
                    isValid = false;
                    lstAPIValidation.Add("Mandate type should be either I, X or N");
                }

                // For each field the checks form an else-if chain, so at most one message is added
                // per field even when several rules fail.
                if (string.IsNullOrEmpty(strBankId))
                {
                    isValid = false;
                    lstAPIValidation.Add("Bank Id is not provided");
                }
                else if (!string.IsNullOrEmpty(strBankId))
                {
                    // Length is checked before content, so a 25-character value gets only the
                    // length message, not the alphanumeric one.
                    if (strBankId.Length > 20)
                    {
                        isValid = false;
                        lstAPIValidation.Add("Bank Id should be less than or equal to " + 20 + " characters");
                    }
                    else if (!GenericMethods.IsAlphaAndNumeric(strBankId))
                    {
                        isValid = false;
                        lstAPIValidation.Add("Bank Id should contain only alphanumeric characters");
                    }
                }

                if (string.IsNullOrEmpty(strBankAccountNo))
                {
                    isValid = false;
                    lstAPIValidation.Add("Bank AccountNo is not provided");
                }
                else if (!string.IsNullOrEmpty(strBankAccountNo))
                {
                    // The account number must be at most 20 characters and then pass
                    // GenericMethods.IsValidBankAccountNo.
                    if (strBankAccountNo.Length > 20)
                    {
                        isValid = false;
                        lstAPIValidation.Add("Bank AccountNo should be less than or equal to 20 characters");
                    }
                    else if (!GenericMethods.IsValidBankAccountNo(strBankAccountNo))
                    {
                        isValid = false;
                        lstAPIValidation.Add("Bank AccountNo Provided is Incorrect");
                    }
                }

                if (string.IsNullOrEmpty(strBankAccountType))
                {
                    isValid = false;
                    lstAPIValidation.Add("Bank AccountType is not provided");
                }
                else if (!string.IsNullOrEmpty(strBankAccountType))
                {
                    // The account type must be at most 5 characters and contain only letters as
                    // judged by GenericMethods.IsAlpha.
                    if (strBankAccountType.Length > 5)
                    {
                        isValid = false;
                        lstAPIValidation.Add("Bank AccountType should be less than or equal to 5 characters");
                    }
                    else
                    {
                        if (!GenericMethods.IsAlpha(strBankAccountType))
                        {
                            isValid = false;
                            lstAPIValidation.Add("Bank AccountType should contain only characters");
                        }
                    }
                }

                if (string.IsNullOrEmpty(strAmount))
                {
                    isValid = false;
                    lstAPIValidation.Add("Amount is not provided");
                }
                else if (!string.IsNullOrEmpty(strAmount))
                {
                    if (!GenericMethods.IsPrice(strAmount, false))
                    {
                        isValid = false;
                        lstAPIValidation.Add("Amount is not valid");
                    }
                    else if (System.Convert.ToDouble(strAmount) <= 0)
                    {
                        isValid = false;
                        lstAPIValidation.Add("Amount should be greater than 0");
                    }
                    else if (!GenericMethods.IsDecimalDigits(System.Convert.ToDouble(strAmount), 2))
                    {
                        isValid = false;
                        lstAPIValidation.Add("Amount is valid upto 2 decimal");
                    }
                    else if (strMandateType == "E" && System.Math.Abs(System.Convert.ToDouble(strAmount)) > System.Math.Abs(100000d))
                    {
                        isValid = false;
                        lstAPIValidation.Add("Max Amount for " + strMandateType + " Mandate should be " + 100000d);
                    }
                    else if (strMandateType == "X" || strMandateType == "I")
                    {
                        if (System.Math.Abs(System.Convert.ToDouble(strAmount)) > System.Math.Abs(10000000d))
                        {
                            isValid = false;
                            lstAPIValidation.Add("Max Amount for " + strMandateType + " Mandate should be " + 10000000d);
                        }
                    }
                }

                if (string.IsNullOrEmpty(strIFSCCode))
                {
                    isValid = false;
                    lstAPIValidation.Add("IFSC Code is not provided");
                }
                else if (!string.IsNullOrEmpty(strIFSCCode))
                {
                    // The IFSC must be exactly 11 characters before the content checks run, which
                    // also keeps Substring(0, 4) below in range.
                    if (strIFSCCode.Length != 11)
                    {
                        isValid = false;
                        lstAPIValidation.Add("IFSC Code should be of 11 characters");
                    }
                    else if (!GenericMethods.IsValidIFSCCode(strIFSCCode))
                    {
                        isValid = false;
                        lstAPIValidation.Add("IFSC Code should be Alphanumeric");
                    }
                    else if (!GenericMethods.IsAlpha(strIFSCCode.Substring(0, 4)))
                    {
                        isValid = false;
                        lstAPIValidation.Add("IFSCs First 4 Characters should be Alphabets");
                    }
                }

                // MICR is optional: an empty or missing value skips these checks, and a supplied
                // value must be numeric and exactly 9 characters long.
                if (!string.IsNullOrEmpty(strMICRCode))
                {
                    if (!GenericMethods.IsNumeric(strMICRCode))
                    {
                        isValid = false;
                        lstAPIValidation.Add("MICR Code should be numeric");
                    }
                    else if (strMICRCode.Length != 9)
                    {
                        isValid = false;
                        lstAPIValidation.Add("MICR Code should be of 9 Digits");
                    }
                }

                // UntilCancel must be Y or N; any other value, including lowercase, fails here and
                // then matches neither branch below, so the end date is not checked at all.
                if (string.IsNullOrEmpty(strUntilCancel))
                {
                    isValid = false;
                    lstAPIValidation.Add("Until Cancel is not provided");
                }
                else if (strUntilCancel != "Y" && strUntilCancel != "N")
                {
                    isValid = false;
                    lstAPIValidation.Add("Until Cancel should either be Y or N");
                }

                // With N the mandate has a fixed end, so an end date is required; with Y the end
                // date must be blank.
                if (strUntilCancel == "N")
                {
                    if (string.IsNullOrEmpty(strEndDate))
                    {
                        isValid = false;
                        lstAPIValidation.Add("End Date is not provided");
                    }
                    else if (!string.IsNullOrEmpty(strEndDate))
                    {
                        DateTime fromDateValue;
                        // The end date must match dd-MM-yyyy exactly, parsed with a null provider,
                        // which means the current culture is used.
                        var isValidDate = DateTime.TryParseExact(strEndDate, @"dd-MM-yyyy", null, DateTimeStyles.None, out fromDateValue);

                        string currDate = System.DateTime.Now.ToString(@"dd-MM-yyyy");
                        if (!isValidDate)
                        {
                            isValid = false;
                            lstAPIValidation.Add("Invalid End Date Format");
                        }

                        // This comparison against today runs even when the format check above
                        // failed, so a badly formatted date can produce two messages, or reach the
                        // catch block if the helper cannot parse it.
                        if (!string.IsNullOrEmpty(strEndDate))
                        {
                            if (MFCommonMethods.CompareDatebyOperator(strEndDate, currDate, ">"))
                            {
                                isValid = false;
                                lstAPIValidation.Add("EndDate should not be less than Current Date");
                            }
                        }

                        if (isValidDate)
                        {
                            // The earliest allowed end date is today plus
                            // MF_MANDATE_DEFAULT_MONTH_RANGE months; with a range of 12 the end
                            // date must be at least one year away.
                            var maxModifiedCurrDateCode = System.DateTime.Now.AddMonths(System.Convert.ToInt32(MFConfigManager.MF_MANDATE_DEFAULT_MONTH_RANGE));

                            string[] maxModifiedCurrDateCodedParts = new string[3];
                            maxModifiedCurrDateCodedParts = maxModifiedCurrDateCode.ToString(@"dd-MM-yyyy").Split('-');

                            // Both dates are rebuilt as yyyyMMdd integers by joining the year,
                            // month and day parts, so comparing the integers orders them by
                            // calendar date. An eight-digit value fits in an int.
                            long maxModifiedCurrDateCodeDate = System.Convert.ToInt32(maxModifiedCurrDateCodedParts[2] + maxModifiedCurrDateCodedParts[1] + maxModifiedCurrDateCodedParts[0]);


                            string[] endDateParts = new string[3];
                            endDateParts = strEndDate.Split('-');

                            // This split relies on the format check above, which guarantees three
                            // dash-separated parts with the year last.
                            long endDateCodeDate = System.Convert.ToInt32(endDateParts[2] + endDateParts[1] + endDateParts[0]);
                            // An end date on the minimum date itself passes, because only a
                            // strictly smaller integer is rejected.
                            if (maxModifiedCurrDateCodeDate > endDateCodeDate)
                            {
                                isValid = false;
                                lstAPIValidation.Add("Mandate End Date should be greater than or equal to " + maxModifiedCurrDateCode.ToString(@"dd-MM-yyyy"));
                            }
                        }
                    }
                }
                else if (strUntilCancel == "Y")
                {
                    // A Y mandate runs until cancelled, so any supplied end date is an error.
                    if (!string.IsNullOrEmpty(strEndDate))
                    {
                        isValid = false;
                        lstAPIValidation.Add("End Date should be blank for Until Cancel Value Y");
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception adds one generic message after the messages already collected and
                // logs the full exception text, so the caller still gets a list back.
                isValid = false;
                lstAPIValidation.Add("Error occurred, kindly contact administrator");

                ErrorLog.WriteLog(@"MFRestAPIValidation.cs", "MFManadateValidation", ex.ToString());
            }

            // The caller receives all collected messages; the outcome is also shown by isValid,
            // which a failure in this call leaves false.
            return lstAPIValidation;
        }

      }
}
