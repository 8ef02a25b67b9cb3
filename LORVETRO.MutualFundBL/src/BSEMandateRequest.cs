/*
 * Sends mutual fund mandate requests to the BSE StarMF service and turns the replies into
 * BSEMandateResponse objects. BSEMandateRequest starts from the fields BSEMandates fills from the
 * mandate and order parameters, and sets its flag codes and account type. It then either submits a
 * pipe-joined registration through MFAPI or queries mandate status. For status, MFD users first
 * get an access token and post a JSON request over HTTP, while other users call MFAPI with
 * UpdateFlag. Requests and replies are logged, with passwords masked, when the
 * BSEOnlineOrderLogging setting is on, and the remaining classes are JSON shapes that Newtonsoft
 * maps by property name.
 */
using LORVETRO.GenericBL;
using LORVETRO.TradingBL;
using MutualFundBL.BSEMFMandate;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Concrete mandate handler that builds on the protected fields and abstract submit and status
    /// methods of BSEMandates.
    /// </summary>
    class BSEMandateRequest:BSEMandates
    {
        public BSEMandateRequest(StarMFWebServiceClient bseMandateService, MandateDetails transaction, BSEOrderParams objParams):base(bseMandateService, transaction, objParams)
        {
            // The base constructor has already filled AccountTpe and the other fields, so this
            // SetData sees those values and remaps them.
            SetData(transaction);
        }

        private void SetData(MandateDetails objtransaction)
        {
            IsReverseFundForFailedOrder = true;
            // Flag is passed as the first argument of MFAPI for registration, and UpdateFlag for
            // the non-MFD status query.
            Flag = "06";
            UpdateFlag = "14";

            // Remaps account type codes: CA becomes CB, NRE becomes NE and NRO becomes NO. Any
            // other value, including an empty one, passes through unchanged.
            AccountTpe = AccountTpe == "CA" ? "CB" : AccountTpe == "NRE" ? "NE" : AccountTpe == "NRO" ? "NO" : AccountTpe;
        }

        /// <summary>
        /// Builds the registration payload as nine fields joined by BSEMFConst.STR_PIPE, in a fixed
        /// order that is read by position. It also overwrites the shared StartDate and EndDate
        /// fields with their dd/MM/yyyy forms, so any later reader of those fields sees the
        /// reformatted text.
        /// </summary>
        private string MandateParams()
        {
            // Parsing uses the hi-IN date format, which reads the day before the month. Text that
            // cannot be parsed throws FormatException out of SubmitMandateToBSE.
            DateTime SDate = Convert.ToDateTime(StartDate, CultureInfo.GetCultureInfo("hi-IN").DateTimeFormat);
            StartDate = SDate.ToString("dd/MM/yyyy");

            DateTime EDate = Convert.ToDateTime(EndDate, CultureInfo.GetCultureInfo("hi-IN").DateTimeFormat);
            EndDate = EDate.ToString("dd/MM/yyyy");
            
            return string.Join(BSEMFConst.STR_PIPE,
                                    UserCode, Amount, MandateType, BankAccountNo, AccountTpe, IFSCCode, MICRCode, StartDate, EndDate);
        }

        /// <summary>
        /// Picks MFD or MFI credentials from IsMFD, sends the payload with Flag and parses the
        /// pipe-separated reply.
        /// </summary>
        public override BSEMandateResponse SubmitMandateToBSE()
        {
            string strResponse = String.Empty;
            string strMandateLogString = String.Empty;
            if (IsMFD)
            {
                // MandateParams runs again for the log line below, so the second call parses the
                // dd/MM/yyyy text that the first call wrote back into the fields.
                strResponse = bseMandateService.MFAPI(Flag, MFDUserID, MFDPassword, MandateParams());
                strMandateLogString = string.Join("|", "Flag= " + Flag, "User Id= " + MFDUserID, "Password= ******", "Request Params= " + MandateParams());
            }
            else
            {
                strResponse = bseMandateService.MFAPI(Flag, MFIUserID, MFIPassword, MandateParams());
                strMandateLogString = string.Join("|", "Flag= " + Flag, "User Id= " + MFIUserID, "Password= ******", "Request Params= " + MandateParams());
            }

            // Logging happens only when the app setting equals BSEMFConst.STR_ON. A missing key
            // reads as null and skips logging.
            if (ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == BSEMFConst.STR_ON)
            {
                ErrorLog.WriteLog("BSEMandateRequest", "SubmitMandateToBSE", "\r\nBSE Mandate Request:" + strMandateLogString + "\r\nBSE Mandate Response:" + strResponse);
            }
            return ParseRespose(strResponse);
        }

        /// <summary>
        /// Splits the reply on BSEResponseSeperator and maps the fields by position: success flag,
        /// remarks, then mandate id when present. For example, a three-field reply with flag 100
        /// fills all three properties, and the SuccessFlag setter turns IsSuccess true.
        /// </summary>
        private BSEMandateResponse ParseRespose(string strResponse)
        {
            List<string> strResult = strResponse.Split(BSEResponseSeperator).ToList();

            // With only two fields, MandateId is left null.
            if (strResult.Count > 2)
            {
                return new BSEMandateResponse() { SuccessFlag = strResult[0], BSERemarks = strResult[1].Trim(), MandateId = strResult[2] };
            }
            else
            {
                return new BSEMandateResponse() { SuccessFlag = strResult[0], BSERemarks = strResult[1].Trim() };
            }
        }

        /// <summary>
        /// Queries the current mandate status. MFD users go through a token step and a JSON HTTP
        /// post. Other users send UpdateFlag through MFAPI with the member code, client code and
        /// mandate id.
        /// </summary>
        public override BSEMandateResponse UpdateMandateStatus()
        {
            string strResponse = string.Empty;
            string strRequest = string.Empty;
            string strMandateLogString = string.Empty;
            if (IsMFD)
            {
                AccessTokenParamJSON objMandateTokenReq = new AccessTokenParamJSON();
                objMandateTokenReq.RequestType = BSEMFConst.STR_MANDATE;
                objMandateTokenReq.UserId = MFDUserID;
                objMandateTokenReq.MemberId = MFDMemberId;
                objMandateTokenReq.PassKey = BSEMFConst.STR_BSE;
                // GetAccessToken returns JSON whose ResponseString becomes the EncryptedPassword
                // of the status request, so the token call has to succeed first.
                AccessTokenParamResponseJSON objMandateTokenResp = JsonConvert.DeserializeObject<AccessTokenParamResponseJSON>(BSEMandateGateway.Instance.mandateGetAccessTokenRequest(objMandateTokenReq, "GetAccessToken"));
                // If the token status is not STR_ONE_HUNDRED, strResponse stays empty.
                // ParseStatusRespose then gets an empty body, which Newtonsoft deserializes to
                // null.
                if (objMandateTokenResp.Status.Equals(BSEMFConst.STR_ONE_HUNDRED))
                {
                    ErrorLog.WriteLog("BSEMandateRequest", "ParseStatusRespose", "inside status condition");
                    MandateStatusParamJSON objMandateStatReq = new MandateStatusParamJSON();
                    objMandateStatReq.MemberCode = MFDMemberId;
                    objMandateStatReq.ClientCode = UserCode;
                    // StartDate and EndDate go out as copied from the mandate, unless
                    // MandateParams has already reformatted them on this instance.
                    objMandateStatReq.FromDate = StartDate;
                    objMandateStatReq.ToDate = EndDate;
                    objMandateStatReq.MandateId = MandateId;
                    objMandateStatReq.EncryptedPassword = objMandateTokenResp.ResponseString;

                    // The log line lists the same values as the request, with the encrypted
                    // password masked.
                    strMandateLogString = string.Join("|", "Flag= " + UpdateFlag, "User Id= " + MFDUserID, "Request Params= " + string.Join("|", MFDMemberId, UserCode, MandateId, StartDate, EndDate, "******"));

                    strRequest = JsonConvert.SerializeObject(objMandateStatReq);

                    // Posts to the MandateDetails method of the service. Failures come back from
                    // httpRequest as an empty string rather than an exception.
                    strResponse = httpRequest(strRequest, "MandateDetails");
                }
            }
            else
            {
                strResponse = bseMandateService.MFAPI(UpdateFlag, MFIUserID, MFIPassword, string.Join("|", MFIMemberId, UserCode, MandateId));
                strMandateLogString = string.Join("|", "Flag= " + UpdateFlag, "User Id= " + MFIUserID, "Password= ******", "Request Params= " + string.Join("|", MFIMemberId, UserCode, MandateId));
            }

            if (ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == BSEMFConst.STR_ON)
            {
                ErrorLog.WriteLog("BSEMandateRequest", "UpdateMandateStatus", "\r\nBSE Mandate Request:" + strMandateLogString + "\r\nBSE Mandate Response:" + strResponse);
            }

            return ParseStatusRespose(strResponse);
        }

        /// <summary>
        /// Expects a JSON collection and reads only the first MandateDetails entry; an empty array
        /// or a null body returns a response with an empty success flag, and null Remarks/Status throws here.
        /// </summary>
        private BSEMandateResponse ParseStatusRespose(string strResponse)
        {
            MandateStatusObjCollection responseObj = JsonConvert.DeserializeObject<MandateStatusObjCollection>(strResponse);
            if (responseObj == null || responseObj.MandateDetails == null || responseObj.MandateDetails.Length == 0)
            {
                return new BSEMandateResponse() { SuccessFlag = string.Empty, BSERemarks = responseObj == null ? string.Empty : responseObj.Message };
            }
            
            // The success flag comes from the collection's top-level Status, so IsSuccess follows
            // that value. MandateId, remarks and the per-mandate status come from the first entry
            // only.
            return new BSEMandateResponse() { SuccessFlag = responseObj.Status, MandateId = responseObj.MandateDetails[0].MandateId, BSERemarks = responseObj.MandateDetails[0].Remarks.Trim(), MandateRespStatus = responseObj.MandateDetails[0].Status.Trim() };
        }

        /// <summary>
        /// Posts a JSON body to a named method of the StarMF service and returns the response text.
        /// It returns an empty string when the status is not OK or when any exception is thrown,
        /// since errors are logged and swallowed here.
        /// </summary>
        public string httpRequest(string strJson, string methodName)
        {
            string strResponse = string.Empty;

            try
            {
                Uri myUri = new Uri(MFConfigManager.MF_BSE_MANDATE_SERVICE_URL);
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(myUri.GetLeftPart(UriPartial.Authority) + "/StarMFWebService/StarMFWebService.svc/" + methodName);
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Method = "POST";
                httpWebRequest.PreAuthenticate = true;
                if (httpWebRequest.Method == "POST")
                {
                    // Disposing the writer closes the request stream, which has to happen before
                    // GetResponse sends the request.
                    using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                    {
                        streamWriter.Write(strJson);
                    }
                }

                // GetResponse throws WebException for HTTP error codes, and the catch below logs
                // it.
                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        strResponse = streamReader.ReadToEnd();
                    }
                }
                if (ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == BSEMFConst.STR_ON)
                {
                    ErrorLog.WriteLog("BSEMandateRequest.cs", "httpRequest", "\r\nBSE Order Request:" + methodName + "\r\nBSE mandate Response  : " + strResponse);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BSEMandateRequest", "httpRequest", ex.ToString());
            }

            return strResponse;
        }
    }

    #region BSE JSON Classes
    /// <summary>
    /// Token request body for GetAccessToken, whose property names become the JSON keys.
    /// </summary>
    public class AccessTokenParamJSON
    {
        public string RequestType { get; set; }
        public string UserId { get; set; }
        public string MemberId { get; set; }
        public string Password { get; set; }
        public string PassKey { get; set; }
    }

    /// <summary>
    /// Token reply: Status is compared with STR_ONE_HUNDRED, and ResponseString is reused as the
    /// encrypted password.
    /// </summary>
    public class AccessTokenParamResponseJSON
    {
        public string Filter { get; set; }
        public string ResponseString { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// Body posted to the MandateDetails method, serialized with these property names as keys.
    /// </summary>
    public class MandateStatusParamJSON
    {
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public string MemberCode { get; set; }
        public string ClientCode { get; set; }
        public string MandateId { get; set; }
        public string EncryptedPassword { get; set; }
    }

    public class MandateStatusParamResponseJSON
    {
        public string Amount { get; set; }
        public string ApprovedDate { get; set; }
        public string BankAccNo { get; set; }
        public string BankBranch { get; set; }
        public string BankName { get; set; }
        public string ClientCode { get; set; }
        public string ClientName { get; set; }
        public string CollectionType { get; set; }
        public string MandateId { get; set; }
        public string MandateType { get; set; }
        public string MemberCode { get; set; }
        public string RegnDate { get; set; }
        public string Remarks { get; set; }
        public string Status { get; set; }
        public string UMRNNo { get; set; }
        public string UploadDate { get; set; }
    }

    /// <summary>
    /// Expected root of the MandateDetails reply. Only the first MandateDetails entry is read, and
    /// Message is used only when that array is missing or empty.
    /// </summary>
    public class MandateStatusObjCollection
    {
        public MandateStatusParamResponseJSON[] MandateDetails { get; set; }
        public string Status { get; set; }
        public string Message { get; set; }
    }

    public class MFOrderStatusRequestJSON
    {
        public string MemberCode { get; set; }
        public string UserId { get; set; }
        public string Password { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public string TransType { get; set; }
        public string OrderType { get; set; }
        public string SubOrderType { get; set; }
        public string SettType { get; set; }
        public string OrderStatus { get; set; }
    }

    /// <summary>
    /// OrderDetails is kept as a raw JArray, so its items are read without a typed model.
    /// </summary>
    public class MFOrderStatusResponseJSON
    {
        public Newtonsoft.Json.Linq.JArray OrderDetails { get; set; }
        public string Status { get; set; }
        public string Message { get; set; }
    }
    #endregion
}
