/*
 * Checks the identifiers of a mutual fund REST request for presence, length and allowed
 * characters, and collects one readable message for each field that fails. Each call to
 * MFBasicDataValidation resets the isValid property to true and clears it on every failure.
 * Callers therefore read isValid after the call, together with the returned list. Because the flag
 * lives on the instance, calls sharing one object also share it.
 */
using LORVETRO.GenericBL;
using System;
using System.Collections.Generic;

namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        /// <summary>
        /// Holds the outcome of the latest MFBasicDataValidation call; it is false whenever that
        /// call added a message.
        /// </summary>
        public bool isValid { get; set; }

        /// <summary>
        /// Fields are checked independently, so one call can report several problems: a
        /// 12-character user id and a blank group id give two messages.
        /// </summary>
        public List<string> MFBasicDataValidation(string strJSessionId,string strJKey , string strUserID, string strGroupID, string strUCCClientId, string strUCCGroupId, string strProductCode)
        {
            // Reset first so that a false result from an earlier call on the same instance does
            // not carry over.
            isValid = true;
            List<string> Errors = new List<string>();
            try
            {
                //JSession Id
                if (string.IsNullOrWhiteSpace(strJSessionId))
                {
                    isValid = false;
                    Errors.Add("Jsession Id is not provided");
                }
                else if (strJSessionId.Length > 100)
                {
                    isValid = false;
                    Errors.Add("JSession Id cannot be of more than " + 100 + " characters");
                }              

                //User Id
                if (string.IsNullOrEmpty(strUserID))
                {
                    // Unlike the session and group ids, only null or empty counts as missing here;
                    // a whitespace-only user id falls through to the length and alphanumeric
                    // tests.
                    isValid = false;
                    Errors.Add("User Id is not provided");
                }
                else if (strUserID.Length > 10)
                {
                    isValid = false;
                    Errors.Add("User Id cannot be of more than " + 10 + " characters");
                }
                else if (!GenericMethods.IsAlphaAndNumeric(strUserID))
                {
                    isValid = false;
                    Errors.Add("User Id should contain only alphanumeric characters");
                }
                //Group Id
                if (string.IsNullOrWhiteSpace(strGroupID))
                {
                    isValid = false;
                    Errors.Add("Group Id is not provided");
                }
                else if (strGroupID.Length > 10)
                {
                    isValid = false;
                    Errors.Add("Group Id cannot be of more than " + 10 + " characters");
                }
                else if (!MFCommonMethods.ContainSpecialCharacters(strGroupID, "N"))
                {
                    isValid = false;
                    Errors.Add("Group Id contains invalid characters.");
                }

                //UCC Client Id
                if (!string.IsNullOrEmpty(strUCCClientId))
                {
                    // UCC client and group ids are optional: null or empty skips their checks, and
                    // only non-empty values must meet the 10-character and character rules.
                    if (strUCCClientId.Length > 10)
                    {
                        isValid = false;
                        Errors.Add("UCC client Id cannot be of more than " + 10 + " characters");
                    }
                    else if (!GenericMethods.IsAlphaAndNumeric(strUCCClientId))
                    {
                        isValid = false;
                        Errors.Add("UCC client should contain only alphanumeric characters");
                    }
                }

                // UCC Group Id
                if (!string.IsNullOrEmpty(strUCCGroupId))
                {
                    if (strUCCGroupId.Length > 10)
                    {
                        isValid = false;
                        Errors.Add("UCC Group Id cannot be of more than " + 10 + " characters");
                    }
                    else if (!MFCommonMethods.ContainSpecialCharacters(strUCCGroupId, "N"))
                    {
                        isValid = false;
                        Errors.Add("UCCGroupId Id contains invalid characters.");
                    }
                }

                //Product Code Validation
                if (string.IsNullOrEmpty(strProductCode))
                {
                    isValid = false;
                    Errors.Add("Product Code is not provided");
                }

                // This check is not chained with else, so it also runs when the product code is
                // missing.
                if (!GenericMethods.IsNumeric(strProductCode))
                {
                    isValid = false;
                    Errors.Add("Product Code should be numeric");
                }
            }
            catch (Exception ex)
            {
                // An exception is only logged; the messages gathered before it are still returned,
                // and isValid keeps the value it had reached.
                ErrorLog.WriteLog("MFRestAPIValidation.cs", "BasicDataValidation", ex.ToString());
            }
            return Errors;
        }
    }
}
