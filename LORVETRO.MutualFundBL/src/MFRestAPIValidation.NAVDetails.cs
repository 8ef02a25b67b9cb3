/*
 * Validates a mutual fund NAV details request and returns a list of error messages. It first runs
 * the shared basic token and user validation, then checks each entry of the request's SchemeList
 * for a scheme code that is present, at most 10 characters long and numeric. Each failure clears
 * the shared isValid flag and removes the code from that entry.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace LORVETRO.MutualFundBL
{
    public partial class MFRestAPIValidation
    {
        public List<string> MFNAVDetailsValidation(ref dynamic queryParameters)
        {
            List<string> lstResponse = new List<string>();
            try
            {
                // The basic validation result becomes the list that scheme messages are appended
                // to.
                lstResponse = MFBasicDataValidation(Convert.ToString(queryParameters.strOCToken), Convert.ToString(queryParameters.strOCTransactionId), Convert.ToString(queryParameters.strUserId), Convert.ToString(queryParameters.strGroupId), Convert.ToString(queryParameters.strUCCUserId), Convert.ToString(queryParameters.strUCCGroupId), Convert.ToString(queryParameters.strProductCode));
                if(queryParameters.Request["SchemeList"] != null)
                {
                    dynamic dynCollection = queryParameters.Request.SchemeList;
                    int iIndex = 1;
                    // Positions in messages count from 1, so a blank code in the third entry
                    // reports "Position: 3".
                    foreach(JObject jscheme in dynCollection)
                    {
                        if(string.IsNullOrWhiteSpace(jscheme.Value<string>("SchemeCode")))
                        {
                            isValid = false;
                            lstResponse.Add("Scheme Code Cannot be Empty at Position: " + iIndex);
                            // Removing the property changes the caller's request, so later code no
                            // longer sees the invalid code; the ?. handles a property that is
                            // absent.
                            jscheme.Property("SchemeCode")?.Remove();
                        }
                        else if(jscheme.Value<string>("SchemeCode").Length > 10)
                        {
                            // Only the first rule that fails adds a message: "12345678901" has 11
                            // characters and fails here, before the numeric check runs.
                            isValid = false;
                            lstResponse.Add(jscheme.Value<string>("SchemeCode") + ": Scheme Code Cannot be greater than " + 10);
                            jscheme.Property("SchemeCode").Remove();
                        }
                        else if (!LORVETRO.GenericBL.GenericMethods.IsNumeric(jscheme.Value<string>("SchemeCode")))
                        {
                            isValid = false;
                            lstResponse.Add(jscheme.Value<string>("SchemeCode") + ": Scheme Code Should be Numeric Only");
                            jscheme.Property("SchemeCode").Remove();
                        }
                        iIndex++;
                    }
                }
            }
            catch(Exception ex)
            {
                // On any exception, including an entry that cannot be cast to JObject, the
                // messages collected so far are still returned.
                LORVETRO.GenericBL.ErrorLog.WriteLog("MFRestAPIValidation.cs", "MFNAVDetailsValidation", ex.ToString());
            }
            return lstResponse;
        }
    }
}
