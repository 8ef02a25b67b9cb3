/*
 * Builds a mutual-fund mandate from a dynamic request, submits it through MFManager.SubmitMandate
 * and wraps the outcome in a RestGenericResponse. User and group ids come from objUserInfo, the
 * mandate fields from Request, and strProductCode is mapped to a product name before submission.
 * Errors, including missing dynamic members or failed conversions, come back as a false status
 * with a message rather than being thrown.
 */
namespace LORVETRO.MutualFundBL
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization.Json;
    using Microsoft.Practices.EnterpriseLibrary.Data;
    using IxtaVel;
    using LORVETRO.GenericBL;
    using Newtonsoft.Json;
    using System.Web;
    using MSMQHandler;
    using System.Messaging;    
    using LORVETRO.UserBL;
    using LORVETRO.TradingBL;

    public partial class MFDataFetcher
    {
        #region Mandate
        public static RestGenericResponse MFMandateRegistration(dynamic queryParameters)
        {
            RestGenericResponse oRestGenericResponse = new RestGenericResponse();
            try
            {
                string strUserid = string.Empty;
                string strGroupId = string.Empty;
                string strToDate = string.Empty;

                strUserid = queryParameters.objUserInfo.UserId;
                strGroupId = queryParameters.objUserInfo.GroupId;

                // "Y" means until cancelled: the end date is 30 years from today less one day, so
                // 15/03/2024 gives 14/03/2054.
                if (queryParameters.Request.UntilCancel == "Y")
                {
                    DateTime oLatestDate = DateTime.Today;
                    oLatestDate = oLatestDate.AddYears(30);
                    oLatestDate = oLatestDate.AddDays(-1);
                    strToDate = oLatestDate.ToString("dd/MM/yyyy");
                }
                else
                {
                    // Otherwise the caller's EndDate is parsed and re-emitted in the same
                    // dd/MM/yyyy form used for StartDate.
                    string strEndDate = queryParameters.Request.EndDate;
                    strToDate = MFCommonMethods.ConvertToDateTime(strEndDate).ToString("dd/MM/yyyy");
                }

                MandateDetails oMandateDetails = new MandateDetails();

                // ExchangeCode 3 and MandateMode "1" are fixed for every request built here, and
                // the start date is always today.
                oMandateDetails.ExchangeCode = 3;
                oMandateDetails.MandateMode = 1.ToString();
                oMandateDetails.UserId = strUserid;
                oMandateDetails.GroupId = strGroupId;
                // Convert.ToChar on a string throws unless it has exactly one character, which
                // lands in the catch below.
                oMandateDetails.MandateType = Convert.ToChar(queryParameters.Request.MandateType);
                oMandateDetails.BankId = queryParameters.Request.BankId;
                oMandateDetails.BankAccountNo = queryParameters.Request.BankAccountNo;
                oMandateDetails.Amount = Convert.ToDouble(queryParameters.Request.Amount);
                oMandateDetails.StartDate = DateTime.Today.ToString("dd/MM/yyyy");
                oMandateDetails.EndDate = strToDate;
                oMandateDetails.IFSCCode = queryParameters.Request.IFSCcode;
                oMandateDetails.MICRCode = queryParameters.Request.MICRcode;
                oMandateDetails.BankAccountType = queryParameters.Request.BankAccountType;

                string strProductCode = MFCommonMethods.GetProductName(Convert.ToInt32(queryParameters.strProductCode));

                GenericResponse oGenericResponse = MFManager.SubmitMandate(oMandateDetails, strProductCode);

                if (oGenericResponse.ResponseStatus)
                {
                    oRestGenericResponse.ResponseStatus = true;
                    // The manager's ResponseCode is shown to the caller as the mandate reference
                    // number.
                    oRestGenericResponse.ResponseObject = "Mandate Request Submitted Successfully,your Reference Number is: " + oGenericResponse.ResponseCode.ToString();
                }
                else
                {
                    oRestGenericResponse.ResponseStatus = false;
                    // The manager's own messages are passed through so the caller sees why the
                    // submission was refused.
                    oRestGenericResponse.Messages.AddRange(oGenericResponse.Messages);
                }
            }
            catch (Exception oEx)
            {
                oRestGenericResponse.ResponseStatus = false;
                oRestGenericResponse.Messages.Add("Error occurred, kindly contact administrator");
                // Only the log gets the full exception text; the caller gets the generic message
                // above.
                ErrorLog.WriteLog("MFDataFetcher.cs", "MFMandateRegistration", oEx.ToString());
            }

            return oRestGenericResponse;
        }
        #endregion
    }
}
