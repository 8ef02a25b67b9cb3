// Stand-in for the CDS web service that MFCommonMethods.GetCDSToken and CallCDSData post JSON to
// (MFConfigManager.MF_CDS_URL + the function's name): an HttpListener on that URL's host and port.
// Authenticate takes the jTenantID header and the tenantAuthKey of the body, checks them against the
// tenant it was started for and hands out a token; the other functions need that tenant and a token it
// handed out. They answer from the vendors' scheme mappings it holds, which the test adds: a vendor's
// scheme code, category code and category for a BSE scheme code of a fund (AMC). GetAllVendorMappingWithBSE
// (a vendor, or ALL) gives the vendors' scheme counts and one row per BSE scheme with each vendor's
// <vendor>_SchemeCode, _ClassSubCode and _Category; GetVendorCategoryMapping the vendors' categories;
// GetSchemeCategoryMapping (a fund, or ALL) the schemes' categories. Every answer is
// {"ResponseObject": {"type", "errorcode", "errormessage", "resultset"}}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace CDS
{
    public sealed class CDSServiceHost : IDisposable
    {
        private readonly HttpListener objListener = new HttpListener();
        private readonly object objLock = new object();
        private readonly string strTenantId, strTenantKey;
        private readonly HashSet<string> setTokens = new HashSet<string>();
        // Vendor, fund, BSE scheme code, vendor scheme code, category code, category.
        private readonly List<string[]> lstVendorSchemes = new List<string[]>();

        /// <summary>Listens on the host and port of strUrl (the MF_CDS_URL setting) for the one tenant given.</summary>
        public CDSServiceHost(string strUrl, string strTenantId, string strTenantKey)
        {
            this.strTenantId = strTenantId;
            this.strTenantKey = strTenantKey;
            objListener.Prefixes.Add(new Uri(strUrl).GetLeftPart(UriPartial.Authority) + "/");
            objListener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void AddVendorScheme(string strVendorCode, string strFundCode, string strBSESchemeCode, string strVendorSchemeCode, string strCategoryCode, string strCategory)
        {
            lock (objLock) lstVendorSchemes.Add(new[] { strVendorCode, strFundCode, strBSESchemeCode, strVendorSchemeCode, strCategoryCode, strCategory });
        }

        private void Serve()
        {
            while (objListener.IsListening)
            {
                HttpListenerContext objContext;
                try { objContext = objListener.GetContext(); }
                catch (Exception) { return; }
                JObject objAnswer;
                try
                {
                    using (StreamReader objReader = new StreamReader(objContext.Request.InputStream, Encoding.UTF8))
                    {
                        string strBody = objReader.ReadToEnd();
                        lock (objLock) objAnswer = Answer(objContext.Request, string.IsNullOrWhiteSpace(strBody) ? new JObject() : JObject.Parse(strBody));
                    }
                }
                catch (Exception ex)
                {
                    objAnswer = Response("500", ex.Message, null);
                }
                byte[] arrAnswer = Encoding.UTF8.GetBytes(objAnswer.ToString());
                objContext.Response.ContentType = "application/json";
                objContext.Response.OutputStream.Write(arrAnswer, 0, arrAnswer.Length);
                objContext.Response.Close();
            }
        }

        private JObject Answer(HttpListenerRequest objRequest, JObject objBody)
        {
            string strFunction = objRequest.Url.Segments.Last().Trim('/');
            if (objRequest.Headers["jTenantID"] != strTenantId)
                return Response("401", "Unknown tenant", null);
            if (strFunction == "Authenticate")
            {
                if ((string)objBody.SelectToken("payload.request.tenantAuthKey") != strTenantKey)
                    return Response("401", "Invalid tenant key", null);
                string strToken = Guid.NewGuid().ToString("N");
                setTokens.Add(strToken);
                return Response("", "", new JObject { { "jTenantToken", strToken } });
            }
            if (!setTokens.Contains(objRequest.Headers["jTenantToken"] ?? string.Empty))
                return Response("401", "Invalid tenant token", null);

            switch (strFunction)
            {
                case "GetAllVendorMappingWithBSE":
                    {
                        List<string[]> lstSchemes = OfVendor((string)objBody.SelectToken("oResponse.oRequest.strVendorCode"));
                        JArray arrCounts = new JArray(lstSchemes.GroupBy(s => s[0]).Select(g => new JObject { { "VendorCode", g.Key }, { "SchemeCount", g.Count() } }));
                        JArray arrRows = new JArray();
                        foreach (IGrouping<string, string[]> grpScheme in lstSchemes.GroupBy(s => s[2]))
                        {
                            JObject objRow = new JObject { { "BSESchemeCode", grpScheme.Key } };
                            foreach (string[] arrScheme in grpScheme)
                            {
                                objRow[arrScheme[0] + "_SchemeCode"] = arrScheme[3];
                                objRow[arrScheme[0] + "_ClassSubCode"] = arrScheme[4];
                                objRow[arrScheme[0] + "_Category"] = arrScheme[5];
                            }
                            arrRows.Add(objRow);
                        }
                        return Response("", "", new JArray(arrCounts, arrRows));
                    }
                case "GetVendorCategoryMapping":
                    return Response("", "", new JArray(OfVendor((string)objBody.SelectToken("oResponse.oRequest.strVendorCode"))
                        .Select(s => s[0] + "\n" + s[4] + "\n" + s[5]).Distinct().Select(s => s.Split('\n'))
                        .Select(s => new JObject { { "CategoryCode", s[1] }, { "Category", s[2] }, { "VendorCode", s[0] } })));
                case "GetSchemeCategoryMapping":
                    {
                        string strFund = (string)objBody.SelectToken("payload.request.fundCode") ?? "ALL";
                        return Response("", "", new JArray(lstVendorSchemes.Where(s => strFund == "ALL" || s[1] == strFund)
                            .Select(s => new JObject { { "FundCode", s[1] }, { "BSESchemeCode", s[2] }, { "VendorCode", s[0] }, { "CategoryCode", s[4] }, { "Category", s[5] } })));
                    }
                default:
                    return Response("404", "Unknown function " + strFunction, null);
            }
        }

        private List<string[]> OfVendor(string strVendorCode)
        {
            return lstVendorSchemes.Where(s => string.IsNullOrEmpty(strVendorCode) || strVendorCode == "ALL" || s[0] == strVendorCode).ToList();
        }

        private static JObject Response(string strErrorCode, string strErrorMessage, JToken objResultSet)
        {
            return new JObject { { "ResponseObject", new JObject {
                { "type", strErrorCode == string.Empty ? "success" : "error" }, { "errorcode", strErrorCode },
                { "errormessage", strErrorMessage }, { "resultset", objResultSet } } } };
        }

        public void Dispose()
        {
            objListener.Close();
        }
    }
}
