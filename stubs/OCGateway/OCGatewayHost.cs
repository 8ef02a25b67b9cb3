// Stand-in for the order gateway's (OC's) REST API, to which MFCommonMethods.WriteRequestToQueue posts
// an MF order packet ("tag=value|tag=value...") when the OC path is an http address: an HttpListener on
// 127.0.0.1. A packet without a token (tag 4) is refused with status 603. A new order (tag 22 "1" or
// none) is kept in the OC profile database (tbl_OCMFOrder, db/oc_api.sql), whose number is the order id;
// a modification (22 "2") or a cancellation (22 "3") names the user's order in tag 28 and changes it (a
// modification its packet, a cancellation its status only). The
// answer is "64=<the request's message code>|382=<order id>", or with tag 19 the reason the order was not
// taken. Started in-process by the tests, which hand its Url over as objSITemplate.OCMsmqpath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MySqlConnector;

namespace OCGateway
{
    public sealed class OCGatewayHost : IDisposable
    {
        private readonly HttpListener objListener = new HttpListener();
        private readonly string strConnection;

        /// <summary>The address the order packets are posted to.</summary>
        public string Url { get; private set; }

        /// <summary>Listens on a free port of 127.0.0.1 and keeps the orders in the given OC profile database.</summary>
        public OCGatewayHost(string strOCProfileDBConString)
        {
            strConnection = strOCProfileDBConString;
            TcpListener objPort = new TcpListener(IPAddress.Loopback, 0);
            objPort.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)objPort.LocalEndpoint).Port + "/OCRestAPI/";
            objPort.Stop();
            objListener.Prefixes.Add(Url);
            objListener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (objListener.IsListening)
            {
                HttpListenerContext objContext;
                try { objContext = objListener.GetContext(); }
                catch (Exception) { return; }
                string strAnswer;
                try
                {
                    using (StreamReader objReader = new StreamReader(objContext.Request.InputStream, Encoding.UTF8))
                        strAnswer = Answer(objReader.ReadToEnd());
                }
                catch (Exception ex)
                {
                    strAnswer = "64=0|19=" + ex.Message.Replace("|", " ").Replace("=", " ");
                }
                byte[] arrAnswer = Encoding.UTF8.GetBytes(strAnswer);
                objContext.Response.OutputStream.Write(arrAnswer, 0, arrAnswer.Length);
                objContext.Response.Close();
            }
        }

        private string Answer(string strPacket)
        {
            Dictionary<string, string> dictTags = new Dictionary<string, string>();
            foreach (string strField in strPacket.Split('|'))
            {
                int nPos = strField.IndexOf('=');
                if (nPos > 0)
                    dictTags[strField.Substring(0, nPos).Trim()] = strField.Substring(nPos + 1);
            }
            string strCode = Tag(dictTags, "64");
            if (Tag(dictTags, "4").Trim() == string.Empty)
                return "64=603|";

            using (MySqlConnection objConnection = new MySqlConnection(strConnection))
            {
                objConnection.Open();
                string strEntryType = Tag(dictTags, "22");
                if (strEntryType == "2" || strEntryType == "3")
                {
                    MySqlCommand objChange = Command(objConnection,
                        "UPDATE tbl_OCMFOrder SET sStatus = @status, sPacket = IF(@status = 'CANCELLED', sPacket, @packet) WHERE CAST(nOrderId AS CHAR) = @order AND sUserId = @user AND sStatus <> 'CANCELLED'",
                        "@status", strEntryType == "2" ? "MODIFIED" : "CANCELLED", "@packet", strPacket, "@order", Tag(dictTags, "28"), "@user", Tag(dictTags, "59"));
                    if (objChange.ExecuteNonQuery() == 0)
                        return "64=" + strCode + "|19=Order " + Tag(dictTags, "28") + " not found";
                    return "64=" + strCode + "|382=" + Tag(dictTags, "28");
                }
                int nCode;
                int.TryParse(strCode, out nCode);
                object objOrderId = Command(objConnection,
                    "INSERT INTO tbl_OCMFOrder (nMessageCode, sUserId, sClientRefNo, sStatus, sPacket) VALUES (@code, @user, @ref, 'PLACED', @packet); SELECT LAST_INSERT_ID();",
                    "@code", nCode, "@user", Tag(dictTags, "59"), "@ref", Tag(dictTags, "10"), "@packet", strPacket).ExecuteScalar();
                return "64=" + strCode + "|382=" + objOrderId;
            }
        }

        private static string Tag(Dictionary<string, string> dictTags, string strTag)
        {
            string strValue;
            return dictTags.TryGetValue(strTag, out strValue) ? strValue : string.Empty;
        }

        private static MySqlCommand Command(MySqlConnection objConnection, string strText, params object[] arrNamesAndValues)
        {
            MySqlCommand objCommand = new MySqlCommand(strText, objConnection);
            for (int i = 0; i < arrNamesAndValues.Length; i += 2)
                objCommand.Parameters.AddWithValue((string)arrNamesAndValues[i], arrNamesAndValues[i + 1]);
            return objCommand;
        }

        public void Dispose()
        {
            objListener.Close();
        }
    }
}
