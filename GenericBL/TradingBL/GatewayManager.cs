using System;
using System.Net;
using System.Text;

namespace LORVETRO.TradingBL
{
    public static class GatewayManager
    {
        /// <summary>Posts the request to the OC REST API; false (with the error text as response) when the call fails.</summary>
        public static bool SendRequesToOCRestAPI(string strUrl, string strRequest, out string strResponse)
        {
            try
            {
                using (WebClient objClient = new WebClient { Encoding = Encoding.UTF8 })
                {
                    objClient.Headers[HttpRequestHeader.ContentType] = "text/plain";
                    strResponse = objClient.UploadString(strUrl, strRequest);
                }
                return true;
            }
            catch (Exception ex)
            {
                strResponse = ex.Message;
                return false;
            }
        }
    }
}
