/*
 * Validates a scheme-wise unit holding request by reading identifiers, an AMC code and a scheme
 * type from a dynamic parameter object, then returning a list of error messages. Shared session
 * fields feed the common basic validation first. The optional AMC code and scheme type are then
 * checked for length and looked up in the supplied master tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        public List<string> MFSchemeWiseUnitHoldingValidation(dynamic queryParameters, DataTable dtAMCMaster, DataTable dtSchemeTypeMaster)
        {
            string strAMCCode = string.Empty;
            string strSchemeType = string.Empty;
            // Stores the session and user identifiers in instance fields shared across the partial
            // class, where MFBasicDataValidation reads them; strJKey is not set here and keeps
            // whatever value the instance already holds.
            strJSessionId = queryParameters.strOCToken;
            strUserID = queryParameters.strUserId;
            strGroupID = queryParameters.strGroupId;
            strUCCClientId = queryParameters.strUCCUserId;
            strUCCGroupId = queryParameters.strUCCGroupId;
            strProductCode = queryParameters.strProductCode;
            strAMCCode = queryParameters.Request.AMCCode;
            strSchemeType = queryParameters.Request.SchemeType;

            List<string> lstErrorRespnse = new List<string>();
            try
            {

                #region '--------------------------Basic Data Validation-----------------------------'    
                // The returned list replaces the empty one, so any later AMC or scheme-type errors
                // are appended after the basic-validation errors.
                lstErrorRespnse = MFBasicDataValidation(strJSessionId, strJKey, strUserID, strGroupID, strUCCClientId, strUCCGroupId, strProductCode);
                #endregion
                // A null or empty AMC code skips every AMC check, so the field is optional.
                if (!string.IsNullOrEmpty(strAMCCode))
                {
                    // Only the first failing AMC check adds a message; for example, a 16-character
                    // code never reaches the character check or the master lookup.
                    if (strAMCCode.Length > 15)
                    {
                        isValid = false;
                        lstErrorRespnse.Add("AMC Code contains more than " + 15 + " characters.");
                    }
                    else
                        if (!MFCommonMethods.ContainSpecialCharacters(strAMCCode, "N"))
                    {
                        isValid = false;
                        lstErrorRespnse.Add("AMC Code contains invalid characters.");
                    }
                    else
                    {
                        // Doubling single quotes keeps the value a single string literal in the
                        // DataTable.Select filter; for example, A'B becomes sAMCCode='A''B'.
                        string strAMC = "sAMCCode='" + strAMCCode.Replace("'", "''") + "'";
                        var drAMC = dtAMCMaster.Select(strAMC);
                        if (drAMC == null || drAMC.Length == 0)
                        {
                            isValid = false;
                            lstErrorRespnse.Add("AMC Code is invalid");
                        }
                    }
                }

                if (!string.IsNullOrEmpty(strSchemeType))
                {
                    // Scheme type has no character check, only this length limit and an escaped
                    // lookup in dtSchemeTypeMaster.
                    if (strSchemeType.Length > 100)
                    {
                        isValid = false;
                        lstErrorRespnse.Add("Scheme Type cannot be of more than " + 100 + " characters");
                    }
                    else
                    {
                        string strSchemeTypeValid = "sSchemeType='" + strSchemeType.Replace("'", "''") + "'";
                        var drSchemeTypeValid = dtSchemeTypeMaster.Select(strSchemeTypeValid);
                        if (drSchemeTypeValid == null || drSchemeTypeValid.Length == 0)
                        {
                            isValid = false;
                            lstErrorRespnse.Add("Scheme Type is invalid");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends validation early, but the list collected so far is still
                // returned, so the caller sees only the errors found before the failure.
                LORVETRO.GenericBL.ErrorLog.WriteLog("MFRestAPIValidation.cs", "MFAMCSchemeValidation", ex.ToString());
            }
            return lstErrorRespnse;
        }
    }
}
