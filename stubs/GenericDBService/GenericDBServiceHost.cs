// Stand-in for the GenericDBService web service (GenericDBService.asmx) that 007's GenericDBWrapper
// calls: an HttpListener on 127.0.0.1 answering the SOAP 1.1 requests of the client proxy.
// ExecuteDataTable runs the query it is sent on the connection string it is sent, through
// DataFetcher, and returns the DataSet (none when the query fails); get_WEBADMINCon answers the host's
// appSettings key WEBADMINCon, read at the start. Compiled into the program that starts it (the tests).
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using GenericDBManipulation;

namespace GenericDBService
{
    public sealed class GenericDBServiceHost : IDisposable
    {
        private const string strNamespace = "http://tempuri.org/";
        private readonly HttpListener objListener = new HttpListener();
        private readonly string strWebAdminCon = ConfigurationManager.AppSettings["WEBADMINCon"];

        /// <summary>The URL the callers pass, to which GenericDBWrapper adds "GenericDBService.asmx".</summary>
        public string Url { get; private set; }

        public GenericDBServiceHost()
        {
            TcpListener objPort = new TcpListener(IPAddress.Loopback, 0);
            objPort.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)objPort.LocalEndpoint).Port + "/";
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
                try { Answer(objContext); }
                catch (Exception ex)
                {
                    // An exception is answered with status 500 and its message as plain text,
                    // unlike an ASMX service, which answers a failure with a soap:Fault envelope.
                    objContext.Response.StatusCode = 500;
                    byte[] arrError = Encoding.UTF8.GetBytes(ex.Message);
                    objContext.Response.OutputStream.Write(arrError, 0, arrError.Length);
                }
                objContext.Response.Close();
            }
        }

        private void Answer(HttpListenerContext objContext)
        {
            XmlDocument docRequest = new XmlDocument();
            docRequest.Load(objContext.Request.InputStream);
            XmlElement elMethod = (XmlElement)docRequest.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/")[0].FirstChild;
            MemoryStream stmBody = new MemoryStream();
            using (XmlWriter xw = XmlWriter.Create(stmBody, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                xw.WriteStartElement("soap", "Envelope", "http://schemas.xmlsoap.org/soap/envelope/");
                xw.WriteStartElement("soap", "Body", "http://schemas.xmlsoap.org/soap/envelope/");
                xw.WriteStartElement(elMethod.LocalName + "Response", strNamespace);
                // The operation is chosen by the Body's first element, and the SOAPAction header
                // is never read, whereas an ASMX service routes on SOAPAction by default.
                switch (elMethod.LocalName)
                {
                    case "ExecuteDataTable":
                        int intErrNo = 0;
                        string strErrMsg = "";
                        DataFetcher objFetcher = new DataFetcher(Value(elMethod, "strConnection"));
                        DataSet ds = objFetcher.ExecuteDataSet(Value(elMethod, "strQuery"), ref intErrNo, ref strErrMsg, Convert.ToInt32(Value(elMethod, "intTimeOut")));
                        objFetcher.CloseConnection();
                        if (intErrNo == 0)
                        {
                            xw.WriteStartElement("ExecuteDataTableResult", strNamespace);
                            ds.WriteXmlSchema(xw);
                            ds.WriteXml(xw, XmlWriteMode.DiffGram);
                            xw.WriteEndElement();
                        }
                        break;
                    case "get_WEBADMINCon":
                        xw.WriteElementString("get_WEBADMINConResult", strNamespace, strWebAdminCon);
                        break;
                    default:
                        throw new NotSupportedException(elMethod.LocalName + " is not served");
                }
                xw.WriteEndDocument();
            }
            objContext.Response.ContentType = "text/xml; charset=utf-8";
            stmBody.WriteTo(objContext.Response.OutputStream);
        }

        private static string Value(XmlElement elMethod, string strName)
        {
            return elMethod.GetElementsByTagName(strName, strNamespace)[0].InnerText;
        }

        public void Dispose()
        {
            objListener.Close();
        }
    }
}
