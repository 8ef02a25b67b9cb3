/*
 * Calls a SOAP web service from code. Each method passes its operation name and arguments to
 * SoapHttpClientProtocol.Invoke, which posts a document-style request and returns the reply's
 * parts as an object array; the method then casts the first part. The connection-string getter
 * takes no arguments. ExecuteDataTable sends a user, a connection, the query text, a timeout and a
 * source, and gets a DataSet back. The CompletedEventArgs classes carry only how an asynchronous
 * call ended.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace WebAdminComp.GenericDBService
{
    /// <summary>Client of the web service GenericDBService.asmx, which runs SQL for a caller on the WebAdmin database.</summary>
    [WebServiceBinding(Name = "GenericDBServiceSoap", Namespace = "http://tempuri.org/")]
    public class GenericDBService : SoapHttpClientProtocol
    {
        /// <summary>The WebAdmin connection string that the service holds.</summary>
        [SoapDocumentMethod("http://tempuri.org/get_WEBADMINCon")]
        public string get_WEBADMINCon()
        {
            // The empty argument array matches the method's empty parameter list, and element 0 of
            // the reply is the return value, cast to string.
            return (string)Invoke("get_WEBADMINCon", new object[0])[0];
        }

        /// <summary>
        /// The action URI in this attribute is sent as the SOAPAction header, so it has to match
        /// the operation that the service exposes.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/ExecuteDataTable")]
        public DataSet ExecuteDataTable(string strUserId, string strConnection, string strQuery, int intTimeOut, string strSource)
        {
            // Arguments are serialized by position against this method's parameters, so their
            // order here must follow the signature. A reply whose first part isn't a DataSet makes
            // the cast throw, while a null reply passes through as null.
            return (DataSet)Invoke("ExecuteDataTable", new object[] { strUserId, strConnection, strQuery, intTimeOut, strSource })[0];
        }
    }

    // The event arguments that Reference.cs's delegates name.
    public class ExecuteDataSetCompletedEventArgs : AsyncCompletedEventArgs { internal ExecuteDataSetCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    /// <summary>
    /// Each of these classes only forwards the exception, the cancelled flag and the user state to
    /// AsyncCompletedEventArgs and adds no Result. A handler therefore learns whether the call
    /// failed or was cancelled, but not its return value.
    /// </summary>
    public class ExecuteDataTableCompletedEventArgs : AsyncCompletedEventArgs { internal ExecuteDataTableCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class ExecuteScalarCompletedEventArgs : AsyncCompletedEventArgs { internal ExecuteScalarCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class UpdateSignatureCompletedEventArgs : AsyncCompletedEventArgs { internal UpdateSignatureCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class get_AuthenticateConCompletedEventArgs : AsyncCompletedEventArgs { internal get_AuthenticateConCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class get_CHARTSConCompletedEventArgs : AsyncCompletedEventArgs { internal get_CHARTSConCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class get_DPGateWayConCompletedEventArgs : AsyncCompletedEventArgs { internal get_DPGateWayConCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class get_EIPOWEBConCompletedEventArgs : AsyncCompletedEventArgs { internal get_EIPOWEBConCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class get_IPOWEBConCompletedEventArgs : AsyncCompletedEventArgs { internal get_IPOWEBConCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class get_LicensingConCompletedEventArgs : AsyncCompletedEventArgs { internal get_LicensingConCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    /// <summary>
    /// Each class is named after the service operation it reports: get_, then the connection name,
    /// then Con, as with get_WEBADMINCon above.
    /// </summary>
    public class get_MFConCompletedEventArgs : AsyncCompletedEventArgs { internal get_MFConCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class get_OCConCompletedEventArgs : AsyncCompletedEventArgs { internal get_OCConCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class get_OCProfileDBConCompletedEventArgs : AsyncCompletedEventArgs { internal get_OCProfileDBConCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class get_OCTransactionDBConCompletedEventArgs : AsyncCompletedEventArgs { internal get_OCTransactionDBConCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class get_ODINCONFIGConCompletedEventArgs : AsyncCompletedEventArgs { internal get_ODINCONFIGConCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class get_OFConCompletedEventArgs : AsyncCompletedEventArgs { internal get_OFConCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class get_OMConCompletedEventArgs : AsyncCompletedEventArgs { internal get_OMConCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class get_PGWDBConCompletedEventArgs : AsyncCompletedEventArgs { internal get_PGWDBConCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class get_PMSConCompletedEventArgs : AsyncCompletedEventArgs { internal get_PMSConCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class get_PMSODINConCompletedEventArgs : AsyncCompletedEventArgs { internal get_PMSODINConCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class get_PMSTICKERPLANTConCompletedEventArgs : AsyncCompletedEventArgs { internal get_PMSTICKERPLANTConCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    /// <summary>
    /// The constructors are internal, so only code in this assembly can create these arguments;
    /// outside code can only read Error, Cancelled and UserState.
    /// </summary>
    public class get_WEBADMINConCompletedEventArgs : AsyncCompletedEventArgs { internal get_WEBADMINConCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
}
