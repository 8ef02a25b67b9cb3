/*
 * Validates a mutual fund order entry request and returns every error message found, so an empty
 * list means the request passed. The method copies session and user values into instance fields of
 * the partial class and starts from the list MFBasicDataValidation returns. It then checks each
 * request field in a fixed order, adding one message per failure. The AMC master confirms the AMC
 * code, and the first matching scheme master row decides which orders and transaction modes are
 * allowed and supplies the minimum amounts and units. Every failure also sets isValid to false,
 * and an exception ends the checks with a generic message.
 */
using LORVETRO.GenericBL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// This class is used for MF Validations.
    /// </summary>
    public partial class MFRestAPIValidation
    {
        /// <summary>
        /// This method is called for validate MF Order Entry.
        /// This method returns List<string>
        /// </summary>
        /// <param name="queryParameters">Give the queryParameters param value.queryParameters param is dynamic</param>
        /// <param name="dtCompleteSchemeMaster">Give the dtCompleteSchemeMaster param value.dtCompleteSchemeMaster param is DataTable</param>
        /// <param name="dtAMCMaster">Give the dtAMCMaster param value.dtAMCMaster param is DataTable</param>
        /// <returns> List<string></returns>
        public List<string> MFOrderEntryValidation(dynamic queryParameters, DataTable dtCompleteSchemeMaster, DataTable dtAMCMaster)
        {
            // Each request value is held as a string, so every check below compares text. Numbers
            // are converted only after a format check has passed, and string.IsNullOrEmpty treats
            // a null value and an empty value as the same missing input.
            string strOrderType = string.Empty, strTransactionType = string.Empty, strExchangeCode = string.Empty
                   , strAMCCode = string.Empty, strSchemeCode = string.Empty, strTransactionMode = string.Empty
                   , strAmount = string.Empty, strUnit = string.Empty, strFolioNumber = string.Empty
                   , strClientReferenceNumber = string.Empty, strGatewayOrderNumber = string.Empty
                   , strAllUnitRedeemFlag = string.Empty, strEUINDeclaration = string.Empty
                   , strEUINNumber = string.Empty, strRemarks = string.Empty;
            // The list collects every failure rather than stopping at the first one, so a caller
            // can report all problems in one response.
            List<string> lstError = new List<string>();
            // Starts as an empty table so that later checks, guarded by a Rows.Count test, are
            // skipped when the scheme lookup below finds nothing.
            DataTable dtSchemeMaster = new DataTable();
            try
            {
                // These are instance fields, not locals, so their values stay on the object after
                // the call and are what MFBasicDataValidation receives.
                strJSessionId = Convert.ToString(queryParameters.strOCToken);
                strUserID = Convert.ToString(queryParameters.strUserId);
                strGroupID = Convert.ToString(queryParameters.strGroupId);
                strUCCClientId = Convert.ToString(queryParameters.strUCCUserId);
                strUCCGroupId = Convert.ToString(queryParameters.strUCCGroupId);
                strProductCode = Convert.ToString(queryParameters.strProductCode);
                // The order-specific values come from the nested Request object, while the session
                // and user values above come from the top level of queryParameters.
                strOrderType = Convert.ToString(queryParameters.Request.OrderType);
                strTransactionType = Convert.ToString(queryParameters.Request.TransactionType);
                strExchangeCode = Convert.ToString(queryParameters.Request.ExchangeCode);
                strAMCCode = Convert.ToString(queryParameters.Request.AMCCode);
                strSchemeCode = Convert.ToString(queryParameters.Request.SchemeCode);
                strTransactionMode = Convert.ToString(queryParameters.Request.TransactionMode);
                strAmount = Convert.ToString(queryParameters.Request.Amount);
                strUnit = Convert.ToString(queryParameters.Request.Unit);
                strAllUnitRedeemFlag = Convert.ToString(queryParameters.Request.AllUnitRedeemFlag);
                strFolioNumber = Convert.ToString(queryParameters.Request.FolioNumber);
                strClientReferenceNumber = Convert.ToString(queryParameters.Request.ClientRefNo);
                strGatewayOrderNumber = Convert.ToString(queryParameters.Request.GatewayOrderNumber);
                strEUINDeclaration = Convert.ToString(queryParameters.Request.EUINDecl);
                strEUINNumber = Convert.ToString(queryParameters.Request.EUINNo);
                strRemarks = Convert.ToString(queryParameters.Request.Remarks);

                // The list returned here replaces the empty one created above, so its messages
                // come first and every later check appends to it.
                lstError = MFBasicDataValidation(strJSessionId, strJKey, strUserID, strGroupID, strUCCClientId, strUCCGroupId, strProductCode);

                #region Order Type

                // The comparisons are exact and case-sensitive, so "p" is rejected with the
                // "should be P or R" message. P and R also pick the purchase or redemption
                // branches later in the method.
                if (string.IsNullOrEmpty(strOrderType))
                {
                    isValid = false;
                    lstError.Add("Order type is not provided");
                }
                else
                {
                    if (strOrderType != "P" && strOrderType != "R")
                    {
                        isValid = false;
                        lstError.Add("Order type should be P or R");
                    }
                }

                #endregion Order Type

                #region Transaction Type

                // NEW and MOD later decide whether a client reference number or a gateway order
                // number is required, and whether the minimum purchase amount applies.
                if (string.IsNullOrEmpty(strTransactionType))
                {
                    isValid = false;
                    lstError.Add("Transaction type is not provided");
                }
                else
                {
                    if (strTransactionType != "NEW" && strTransactionType != "MOD")
                    {
                        isValid = false;
                        lstError.Add("Transaction type should be NEW or MOD");
                    }
                }
                #endregion Transaction Type

                #region ExchangeCode

                if (string.IsNullOrEmpty(strExchangeCode))
                {
                    isValid = false;
                    lstError.Add("Exchange Code is not provided");
                }
                else
                {
                    // Returning here, with the errors gathered so far, stops the scheme lookup
                    // below from converting an exchange code that is not 1, 2 or 3 to an integer.
                    if (strExchangeCode != "1" && strExchangeCode != "2" && strExchangeCode != "3")
                    {
                        isValid = false;
                        lstError.Add("Exchange Code should be 1 or 2 or 3");
                        return lstError;
                    }
                }

                #endregion ExchangeCode

                #region AMC Code

                if (string.IsNullOrEmpty(strAMCCode))
                {
                    isValid = false;
                    lstError.Add("AMC Code is not provided");
                }
                else
                {
                    // A code longer than 15 characters is reported without the character or master
                    // checks, because each stage runs only if the one before it passed.
                    if (!string.IsNullOrEmpty(strAMCCode) && strAMCCode.Length > 15)
                    {
                        isValid = false;
                        lstError.Add("AMC Code contains more than " + "15" + " characters.");
                    }
                    else
                    {
                        // A false result from MFCommonMethods.ContainSpecialCharacters with the
                        // option "N" is reported as invalid characters, and the master lookup is
                        // then skipped.
                        if (!string.IsNullOrEmpty(strAMCCode) && !MFCommonMethods.ContainSpecialCharacters(strAMCCode, "N"))
                        {
                            isValid = false;
                            lstError.Add("AMC Code contains invalid characters.");
                        }
                        else
                        {
                            // Builds a DataTable.Select filter that compares the sAMCCode column
                            // to the code, which is placed between single quotes.
                            string query = "sAMCCode='" + strAMCCode + "'";
                            DataRow[] filter1 = dtAMCMaster.Select(query);
                            // Select returns an empty array when no row matches, so a code that
                            // passed the format checks but is not in dtAMCMaster ends here.
                            if (filter1 == null || filter1.Length == 0)
                            {
                                isValid = false;
                                lstError.Add("AMC Code is Invalid");
                            }
                        }
                    }
                }

                #endregion AMC Code

                #region Scheme Code

                if (string.IsNullOrEmpty(strSchemeCode))
                {
                    isValid = false;
                    lstError.Add("Scheme Code is not provided");
                }
                else
                {
                    // Only a value that GenericMethods.IsNumeric accepts reaches the
                    // Convert.ToInt64 call in the filter below.
                    if (!string.IsNullOrEmpty(strSchemeCode) && !LORVETRO.GenericBL.GenericMethods.IsNumeric(strSchemeCode))
                    {
                        isValid = false;
                        lstError.Add("Scheme Code should be numeric");
                    }
                    else
                    {
                        // The lookup needs all three keys to match. For example, AMC "ABC", scheme
                        // "1234" and exchange "1" give the filter sAMCCode='ABC' and
                        // nSchemeCode=1234 and nExchangeCode = 1. An AMC code that failed its own
                        // checks is still used here, and usually yields no row.
                        string stemp = "sAMCCode='" + strAMCCode + "' and nSchemeCode=" + Convert.ToInt64(strSchemeCode) + " and nExchangeCode = " + Convert.ToInt32(strExchangeCode);
                        DataRow[] tempSchemeMaster = dtCompleteSchemeMaster.Select(stemp);
                        if (tempSchemeMaster.Length == 0)
                        {
                            isValid = false;
                            lstError.Add("Scheme Code is invalid");
                        }
                        else
                        {
                            // CopyToDataTable keeps every matching row, but only the first row is
                            // read by the checks below.
                            dtSchemeMaster = tempSchemeMaster.CopyToDataTable();
                            if (dtSchemeMaster != null && dtSchemeMaster.Rows.Count > 0)
                            {
                                if (strOrderType == "P")
                                {
                                    // An empty or DBNull flag becomes "0", which fails the test
                                    // against 1. A purchase is therefore allowed only when the
                                    // nPurchaseAllowed column holds exactly 1.
                                    if (Convert.ToInt32(string.IsNullOrEmpty(Convert.ToString(dtSchemeMaster.Rows[0]["nPurchaseAllowed"])) ? "0" : Convert.ToString(dtSchemeMaster.Rows[0]["nPurchaseAllowed"])) != 1)
                                    {
                                        isValid = false;
                                        lstError.Add("Purchase not allowed to Given Scheme code");
                                    }
                                }
                                else if (strOrderType == "R")
                                {
                                    // The redemption flag follows the same rule as the purchase
                                    // flag: only a value of 1 in nRedemptionAllowed allows the
                                    // order.
                                    if (Convert.ToInt32(string.IsNullOrEmpty(Convert.ToString(dtSchemeMaster.Rows[0]["nRedemptionAllowed"])) ? "0" : Convert.ToString(dtSchemeMaster.Rows[0]["nRedemptionAllowed"])) != 1)
                                    {
                                        isValid = false;
                                        lstError.Add("Redeem not allowed to Given Scheme code");
                                    }
                                }
                            }
                        }
                    }
                }

                #endregion Scheme Code

                #region Transaction Mode

                if (string.IsNullOrEmpty(strTransactionMode))
                {
                    isValid = false;
                    lstError.Add("Transaction mode is not provided");
                }
                else
                {
                    // The transaction mode is checked for its value even when the scheme lookup
                    // failed. The scheme-specific test below runs only when a scheme row was
                    // found.
                    if (strTransactionMode != "P" && strTransactionMode != "D")
                    {
                        isValid = false;
                        lstError.Add("Transaction mode should be D or P");
                    }
                    else
                    {
                        if (dtSchemeMaster != null && dtSchemeMaster.Rows.Count > 0)
                        {
                            if (strOrderType == "P")
                            {
                                // This is a substring test on the scheme column. For example, a
                                // column value "DP" allows both D and P, while "P" rejects mode D.
                                if (!Convert.ToString(dtSchemeMaster.Rows[0]["sPurchase_Transaction_mode"]).Contains(strTransactionMode))
                                {
                                    isValid = false;
                                    lstError.Add("Purchase not allowed to Given Transaction mode");
                                }
                            }
                            else if (strOrderType == "R")
                            {
                                // Redemptions read the separate sRedemption_Transaction_Mode
                                // column with the same substring rule.
                                if (!Convert.ToString(dtSchemeMaster.Rows[0]["sRedemption_Transaction_Mode"]).Contains(strTransactionMode))
                                {
                                    isValid = false;
                                    lstError.Add("Redeem not allowed to Given Transaction mode");
                                }
                            }
                        }
                    }
                }

                #endregion Transaction Mode

                #region Amount and Unit

                // For a purchase the amount is required and units must be empty. The amount checks
                // run in order, and only the first failing check is reported.
                if (strOrderType == "P")
                {
                    if (string.IsNullOrEmpty(strAmount))
                    {
                        isValid = false;
                        lstError.Add("Amount is not provided");
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(strAmount))
                        {
                            // The checks run in this order: numeric format, no more than 18
                            // digits, a value above zero, then at most two decimal places. The
                            // conversions below run only after IsPrice has accepted the text.
                            if (!LORVETRO.GenericBL.GenericMethods.IsPrice(strAmount, false))
                            {
                                isValid = false;
                                lstError.Add("Amount should be Numeric");
                            }
                            else if (!LORVETRO.GenericBL.GenericMethods.IsMaxDecimalNoWithOutDot(strAmount, 18))
                            {
                                isValid = false;
                                lstError.Add("Amount contains more than " + "18" + " Digit.");
                            }
                            else if (Convert.ToDouble(strAmount) <= 0)
                            {
                                isValid = false;
                                lstError.Add("Amount should be greater than 0");
                            }
                            else if (!LORVETRO.GenericBL.GenericMethods.IsDecimalDigits(Convert.ToDecimal(strAmount), 2))
                            {
                                isValid = false;
                                lstError.Add("Amount is valid upto 2 decimal");
                            }
                            else if (dtSchemeMaster != null && dtSchemeMaster.Rows.Count > 0 && string.IsNullOrEmpty(strFolioNumber) && strTransactionMode == "P" && strTransactionType == "NEW")
                            {
                                // The minimum applies only to a new purchase in mode P with no
                                // folio number. The comparison is strictly less than, so with a
                                // minimum of 5000 an amount of "1000" fails and exactly "5000"
                                // passes. An empty minimum counts as 0.
                                if (Convert.ToDecimal(strAmount) < Convert.ToDecimal(string.IsNullOrEmpty(Convert.ToString(dtSchemeMaster.Rows[0]["nMinimum_Purchase_Amount"])) ? "0" : Convert.ToString(dtSchemeMaster.Rows[0]["nMinimum_Purchase_Amount"])))
                                {
                                    isValid = false;
                                    lstError.Add("Amount should be Greater than " + Convert.ToString(dtSchemeMaster.Rows[0]["nMinimum_Purchase_Amount"]));
                                }
                            }
                        }
                    }

                    // Units are checked separately from the amount, so a purchase with a bad
                    // amount and a unit value gets both messages.
                    if (!string.IsNullOrEmpty(strUnit))
                    {
                        isValid = false;
                        lstError.Add("Unit should be blank if order type P");
                    }
                }

                // These value checks run only for redemptions with the flag N. A flag of Y, or any
                // other value, is handled in the AllUnitRedeemFlag region below.
                if (strOrderType == "R" && strAllUnitRedeemFlag == "N")
                {
                    if (string.IsNullOrEmpty(strUnit) && string.IsNullOrEmpty(strAmount))
                    {
                        isValid = false;
                        lstError.Add("Amount or Unit is Required if order type R");
                    }
                    else
                    {
                        // Amount and units are each validated when present. This block does not
                        // reject having both; that rule is enforced in the AllUnitRedeemFlag
                        // region.
                        if (!string.IsNullOrEmpty(strAmount))
                        {
                            if (!LORVETRO.GenericBL.GenericMethods.IsPrice(strAmount, false))
                            {
                                isValid = false;
                                lstError.Add("Amount should be Numeric");
                            }
                            else if (!LORVETRO.GenericBL.GenericMethods.IsMaxDecimalNoWithOutDot(strAmount, 18))
                            {
                                isValid = false;
                                lstError.Add("Amount contains more than " + "18" + " Digit.");
                            }
                            else if (Convert.ToDouble(strAmount) <= 0)
                            {
                                isValid = false;
                                lstError.Add("Amount should be greater than 0");
                            }
                            else if (!LORVETRO.GenericBL.GenericMethods.IsDecimalDigits(Convert.ToDecimal(strAmount), 2))
                            {
                                isValid = false;
                                lstError.Add("Amount is valid upto 2 decimal");
                            }
                            else if (dtSchemeMaster != null && dtSchemeMaster.Rows.Count > 0)
                            {
                                // An empty or DBNull minimum counts as 0, which any positive
                                // amount passes. The message quotes the column text as it is.
                                string strMinRedeemAmount = Convert.ToString(dtSchemeMaster.Rows[0]["nMinRedeemAmount"]);
                                if (Convert.ToDecimal(strAmount) < Convert.ToDecimal(string.IsNullOrEmpty(strMinRedeemAmount) ? "0" : strMinRedeemAmount))
                                {
                                    isValid = false;
                                    lstError.Add("Amount should be Greater than " + strMinRedeemAmount);
                                }
                            }
                        }

                        if (!string.IsNullOrEmpty(strUnit))
                        {
                            if (!LORVETRO.GenericBL.GenericMethods.IsPrice(strUnit, false))
                            {
                                isValid = false;
                                lstError.Add("Unit should be Numeric");
                            }
                            else if (!LORVETRO.GenericBL.GenericMethods.IsMaxDecimalNoWithOutDot(strUnit, 18))
                            {
                                isValid = false;
                                lstError.Add("Unit contains more than " + "18" + " Digit.");
                            }
                            else if (Convert.ToDouble(strUnit) <= 0)
                            {
                                isValid = false;
                                lstError.Add("Unit should be greater than 0");
                            }
                            else if (!LORVETRO.GenericBL.GenericMethods.IsDecimalDigits(Convert.ToDecimal(strUnit), 4))
                            {
                                isValid = false;
                                lstError.Add("Unit valid upto 4 decimal");
                            }
                            else if (dtSchemeMaster != null && dtSchemeMaster.Rows.Count > 0)
                            {
                                string strMinRedeemUnits = Convert.ToString(dtSchemeMaster.Rows[0]["nMinRedeemUnits"]);
                                // Like the amount, the unit value only has to be at least the
                                // scheme minimum; a value equal to it passes.
                                if (Convert.ToDecimal(strUnit) < Convert.ToDecimal(string.IsNullOrEmpty(strMinRedeemUnits) ? "0" : strMinRedeemUnits))
                                {
                                    isValid = false;
                                    lstError.Add("Unit should be Greater than " + strMinRedeemUnits);
                                }
                            }
                        }
                    }
                }
                #endregion Amount and Unit

                #region AllUnitRedeemFlag
                // A redemption must state whether all units are redeemed. Y requires both amount
                // and units to be empty, and N requires exactly one of them.
                if (strOrderType == "R")
                {
                    if (string.IsNullOrEmpty(strAllUnitRedeemFlag))
                    {
                        isValid = false;
                        lstError.Add("All Unit Redeem Flag is not provided");
                    }
                    else
                    {
                        if (strAllUnitRedeemFlag != "Y" && strAllUnitRedeemFlag != "N")
                        {
                            isValid = false;
                            lstError.Add("All Unit Redeem Flag should be Y or N");
                        }
                        else
                        {
                            if (strAllUnitRedeemFlag == "Y")
                            {
                                // Because of the else-if, a request that gives both amount and
                                // units with the flag Y gets only the amount message.
                                if (!string.IsNullOrEmpty(strAmount))
                                {
                                    isValid = false;
                                    lstError.Add("Amount should be blank if All Unit Redeem Flag Y");
                                }
                                else if (!string.IsNullOrEmpty(strUnit))
                                {
                                    isValid = false;
                                    lstError.Add("Unit should be blank if All Unit Redeem Flag Y");
                                }
                            }
                            else if (strAllUnitRedeemFlag == "N")
                            {
                                // Both values missing and both values given are each rejected, so
                                // exactly one of amount or units must be supplied.
                                if (string.IsNullOrEmpty(strAmount) && string.IsNullOrEmpty(strUnit))
                                {
                                    isValid = false;
                                    lstError.Add("Either Amount or Unit is Required if All Unit Redeem Flag N");
                                }
                                else if (!string.IsNullOrEmpty(strAmount) && !string.IsNullOrEmpty(strUnit))
                                {
                                    isValid = false;
                                    lstError.Add("Only Amount or Unit either of anyone is Required if All Unit Redeem Flag N");
                                }
                            }
                        }
                    }
                }
                #endregion AllUnitRedeemFlag

                #region Folio Number

                // In mode P a redemption must carry a folio number. Any folio given in mode P must
                // be at most 16 characters and pass IsNumericWithFwdSlash.
                if (strTransactionMode == "P")
                {
                    if (strOrderType == "R" && string.IsNullOrEmpty(strFolioNumber))
                    {
                        isValid = false;
                        lstError.Add("Folio Number is not provided");
                    }

                    if (!string.IsNullOrEmpty(strFolioNumber))
                    {
                        if (strFolioNumber.Length > 16)
                        {
                            isValid = false;
                            lstError.Add("Folio Number contains more than " + "16" + " characters.");
                        }
                        else if (!LORVETRO.GenericBL.GenericMethods.IsNumericWithFwdSlash(strFolioNumber))
                        {
                            isValid = false;
                            lstError.Add("Folio Number should be Numeric");
                        }
                    }
                }

                // Mode D rejects any folio number, whatever the order type.
                if (strTransactionMode == "D" && !string.IsNullOrEmpty(strFolioNumber))
                {
                    isValid = false;
                    lstError.Add("Folio Number should be blank if Transaction mode is D");
                }

                #endregion Folio Number

                #region Client Reference Number

                // MOD and NEW use opposite rules: a MOD order must leave the client reference
                // blank, and a NEW order must supply one.
                if (strTransactionType == "MOD")
                {
                    if (!string.IsNullOrEmpty(strClientReferenceNumber))
                    {
                        isValid = false;
                        lstError.Add("Client Reference Number should be blank if Transaction type is MOD");
                    }
                }
                else if (strTransactionType == "NEW")
                {
                    if (string.IsNullOrEmpty(strClientReferenceNumber))
                    {
                        isValid = false;
                        lstError.Add("Client Reference Number is not provided");
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(strClientReferenceNumber))
                        {
                            if (!LORVETRO.GenericBL.GenericMethods.IsNumeric(strClientReferenceNumber))
                            {
                                isValid = false;
                                lstError.Add("Client Reference Number should be Numeric");
                            }
                            else if (Convert.ToInt64(strClientReferenceNumber) > int.MaxValue || Convert.ToInt64(strClientReferenceNumber) < int.MinValue)
                            {
                                isValid = false;
                                lstError.Add("Client Reference Number out of Value");
                            }
                        }
                    }
                }
                #endregion Client Reference Number

                #region Gateway Order Number

                // The gateway order number mirrors the client reference rule: a NEW order must
                // leave it blank, and a MOD order must supply it.
                if (strTransactionType == "NEW")
                {
                    if (!string.IsNullOrEmpty(strGatewayOrderNumber))
                    {
                        isValid = false;
                        lstError.Add("Gateway Order Number should be blank if Transaction type is NEW");
                    }
                }
                else if (strTransactionType == "MOD")
                {
                    if (string.IsNullOrEmpty(strGatewayOrderNumber))
                    {
                        isValid = false;
                        lstError.Add("Gateway Order Number is not provided");
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(strGatewayOrderNumber))
                        {
                            // A MOD gateway number must be at most 28 characters and pass
                            // IsAlphaAndNumeric. The length is tested first, so an over-long value
                            // gets only the length message.
                            if (strGatewayOrderNumber.Length > 28)
                            {
                                isValid = false;
                                lstError.Add("Gateway Order Number contains more than " + "28" + " characters.");
                            }
                            else if (!LORVETRO.GenericBL.GenericMethods.IsAlphaAndNumeric(strGatewayOrderNumber))
                            {
                                isValid = false;
                                lstError.Add("Gateway Order should be Alphanumeric");
                            }
                        }
                    }
                }
                #endregion Gateway Order Number

                #region EUIN Declaration,EUIN Number

                // The EUIN checks are skipped entirely when MFConfigManager.MF_EUIN_OPTIONS is
                // "NOFE". Otherwise the declaration is optional, but it must be Y or N when given.
                if (LORVETRO.GenericBL.MFConfigManager.MF_EUIN_OPTIONS != "NOFE")
                {
                    if (!string.IsNullOrEmpty(strEUINDeclaration))
                    {
                        if (strEUINDeclaration != "Y" && strEUINDeclaration != "N")
                        {
                            isValid = false;
                            lstError.Add("EUIN Declaration should be Y or N");
                        }
                    }
                    // Y requires an EUIN number of at most 10 alphanumeric characters, and N
                    // requires the number to be blank. Any other declaration value gets only the
                    // Y-or-N message above.
                    if (strEUINDeclaration == "Y")
                    {
                        if (string.IsNullOrEmpty(strEUINNumber))
                        {
                            isValid = false;
                            lstError.Add("EUIN Number is not provided");
                        }
                        else if (strEUINNumber.Length > 10)
                        {
                            isValid = false;
                            lstError.Add("EUIN Number contains more than " + "10" + " characters.");
                        }
                        else if (!LORVETRO.GenericBL.GenericMethods.IsAlphaAndNumeric(strEUINNumber))
                        {
                            isValid = false;
                            lstError.Add("EUIN Number should be Alphanumeric");
                        }
                    }
                    else if (strEUINDeclaration == "N")
                    {
                        if (!string.IsNullOrEmpty(strEUINNumber))
                        {
                            isValid = false;
                            lstError.Add("EUIN Number should be blank if EUIN Declaration is N");
                        }
                    }
                    // An EUIN number sent without a declaration is rejected, so the number can
                    // never stand on its own.
                    if (!string.IsNullOrEmpty(strEUINNumber) && string.IsNullOrEmpty(strEUINDeclaration))
                    {
                        isValid = false;
                        lstError.Add("EUIN Declaration is not provided");
                    }
                }
                #endregion EUIN Declaration,EUIN Number

                #region Remarks
                // Remarks are optional; only their length is limited, to 100 characters.
                if (!string.IsNullOrEmpty(strRemarks))
                {
                    if (strRemarks.Length > 100)
                    {
                        isValid = false;
                        lstError.Add("Remarks contains more than " + "100" + " characters.");
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception, such as a conversion that fails after a format check passed,
                // stops the remaining checks. Messages already in the list are kept, the generic
                // message is added, and the full exception text is logged under the file and
                // method names.
                isValid = false;
                lstError.Add("Error occurred, kindly contact administrator");
                LORVETRO.GenericBL.ErrorLog.WriteLog("MFRestAPIValidation.cs", "MFOrderEntryValidation", ex.ToString());
            }
            // The same list is returned whether the checks finished or an exception cut them
            // short. An empty list is the only signal that the request passed.
            return lstError;
        }
    }
}
