// Stand-in for the BSE StarMF web services, which can't be reached here: the SOAP order service
// (MFOrderEntry: getPassword, orderEntryParam, switchOrderEntryParam, xsipOrderEntryParam), the
// SOAP mandate service (IStarMFWebService: getPassword, MFAPI with the flags 03 payment URL,
// 06 mandate registration, 08/10 systematic order and its cancel, 11 payment status, 14 mandate
// status) and the REST calls (StarMFWebService.svc/GetAccessToken, /MandateDetails, /OrderStatus,
// starmfapi/api/stp/stpregistration). Tests start it in-process on 127.0.0.1 (HttpListener, one
// prefix for all of them). It keeps what it is sent, hands out a password at each login and
// checks it, numbers orders, registrations and mandates, and answers in the pipe or JSON formats
// that the callers parse; a wrong password, an unknown member or client, a new order without its
// scheme or target scheme is refused in the reply format of the call. What the exchange learns
// from banks and payment gateways (a mandate's approval, a payment's status) is set by the test's
// own call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace StarMF
{
    public class StarMFService : IDisposable
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        const string Refused = "FAILED: INVALID USER ID OR PASSWORD";

        readonly HttpListener listener = new HttpListener();
        readonly object sync = new object();
        readonly Dictionary<string, string[]> accounts = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        readonly HashSet<string> clients = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        // Password handed out at a login -> user id and the pass key it was asked with.
        readonly Dictionary<string, string[]> passwords = new Dictionary<string, string[]>();
        int lastNumber = 1000000;

        readonly List<Dictionary<string, string>> received = new List<Dictionary<string, string>>();
        /// <summary>Orders by order number: the fields sent, OrderStatus (VALID, INVALID once cancelled), OrderRemarks, PaymentStatus, Date.</summary>
        public Dictionary<string, Dictionary<string, string>> Orders { get; } = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>SIP, SWP and STP registrations by registration number, with Status ACTIVE or CANCELLED.</summary>
        public Dictionary<string, Dictionary<string, string>> Registrations { get; } = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>Mandates by mandate id, with Status and Remarks as the bank left them.</summary>
        public Dictionary<string, Dictionary<string, string>> Mandates { get; } = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>The key that the REST STP registration must carry in its APIKEY header.</summary>
        public string ApiKey { get; set; } = string.Empty;

        /// <summary>Listens on the scheme, host and port of serviceUrl (all the services share them).</summary>
        public StarMFService(string serviceUrl)
        {
            listener.Prefixes.Add(new Uri(serviceUrl).GetLeftPart(UriPartial.Authority) + "/");
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void AddAccount(string userId, string memberId, string password)
        {
            lock (sync) accounts[userId] = new[] { memberId, password };
        }

        public void AddClient(string memberId, string clientCode)
        {
            lock (sync) clients.Add(memberId + "|" + clientCode);
        }

        /// <summary>The bank's answer on a mandate (e.g. APPROVED, REJECTED).</summary>
        public void SetMandateStatus(string mandateId, string status, string remarks)
        {
            lock (sync) { Mandates[mandateId]["Status"] = status; Mandates[mandateId]["Remarks"] = remarks; }
        }

        /// <summary>The calls of an operation (a SOAP operation, "MFAPI " and the flag, or a REST method) as they came: the fields sent.</summary>
        public Dictionary<string, string>[] Calls(string operation)
        {
            lock (sync) return received.Where(call => call["Operation"] == operation).ToArray();
        }

        public void Dispose()
        {
            listener.Close();
        }

        void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                // A failed call, SOAP or REST, is answered with status 500 and the exception's
                // message as plain text, whereas SOAP 1.1 answers a failure with a soap:Fault
                // envelope.
                try { Answer(context); }
                catch (Exception ex) { Reply(context, 500, "text/plain", ex.Message); }
            }
        }

        void Answer(HttpListenerContext context)
        {
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            string path = context.Request.Url.AbsolutePath;
            string method = path.Substring(path.LastIndexOf('/') + 1);
            if (body.TrimStart().StartsWith("<"))
            {
                XElement call = XDocument.Parse(body).Root.Element(Soap + "Body").Elements().First();
                Dictionary<string, string> fields = call.Elements().ToDictionary(e => e.Name.LocalName, e => e.Value);
                string result;
                lock (sync) result = Soap11(call.Name.LocalName, fields);
                XNamespace ns = call.Name.Namespace;
                XElement envelope = new XElement(Soap + "Envelope", new XElement(Soap + "Body",
                    new XElement(ns + (call.Name.LocalName + "Response"), new XElement(ns + (call.Name.LocalName + "Result"), result))));
                Reply(context, 200, "text/xml; charset=utf-8", envelope.ToString(SaveOptions.DisableFormatting));
                return;
            }
            JObject request = JObject.Parse(body);
            Dictionary<string, string> values = request.Properties().ToDictionary(p => p.Name, p => (string)p.Value);
            JObject reply;
            lock (sync)
            {
                Keep(method, values);
                if (method == "GetAccessToken") reply = AccessToken(values);
                else if (method == "MandateDetails") reply = MandateStatus(values);
                else if (method == "OrderStatus") reply = OrderStatus(values);
                else if (method == "stpregistration") reply = StpRegistration(values, context.Request.Headers["APIKEY"]);
                else { Reply(context, 404, "text/plain", "unknown method " + method); return; }
            }
            Reply(context, 200, "application/json", reply.ToString(Newtonsoft.Json.Formatting.None));
        }

        static void Reply(HttpListenerContext context, int status, string contentType, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }

        void Keep(string operation, Dictionary<string, string> fields)
        {
            received.Add(new Dictionary<string, string>(fields) { ["Operation"] = operation });
        }

        string Soap11(string operation, Dictionary<string, string> fields)
        {
            Keep(operation == "MFAPI" ? "MFAPI " + fields["Flag"] : operation, fields);
            if (operation == "getPassword") return Login(fields);
            if (operation == "MFAPI") return MFAPI(fields["Flag"], fields["UserId"], fields["EncryptedPassword"], fields["param"].Split('|'));
            if (operation == "orderEntryParam" || operation == "switchOrderEntryParam") return Order(fields);
            if (operation == "xsipOrderEntryParam") return XSip(fields);
            throw new NotSupportedException(operation);
        }

        static string F(Dictionary<string, string> fields, params string[] names)
        {
            foreach (string name in names)
                if (fields.TryGetValue(name, out string value)) return value;
            return string.Empty;
        }

        // The member of the account, when the password is the account's own (asPlain) or one
        // handed out to it (with this pass key, when one is given); else null.
        string Member(string userId, string password, bool asPlain, string passKey = null)
        {
            if (!accounts.TryGetValue(userId, out string[] account)) return null;
            if (asPlain) return account[1] == password ? account[0] : null;
            return passwords.TryGetValue(password ?? string.Empty, out string[] issued)
                && string.Equals(issued[0], userId, StringComparison.OrdinalIgnoreCase) && (passKey == null || issued[1] == passKey) ? account[0] : null;
        }

        string Issue(string userId, string passKey)
        {
            string password = Guid.NewGuid().ToString("N");
            passwords[password] = new[] { userId, passKey };
            return password;
        }

        bool IsClient(string memberId, string clientCode)
        {
            return clients.Contains(memberId + "|" + clientCode);
        }

        string Next()
        {
            return (++lastNumber).ToString();
        }

        static string Today()
        {
            return DateTime.Today.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        }

        // Both services: "100|password" or "101|reason"; the mandate service also names the member.
        string Login(Dictionary<string, string> fields)
        {
            string userId = F(fields, "UserId");
            string member = Member(userId, F(fields, "Password"), true);
            if (member == null || (fields.ContainsKey("MemberId") && !string.Equals(member, fields["MemberId"], StringComparison.OrdinalIgnoreCase)))
                return "101|" + Refused;
            return "100|" + Issue(userId, F(fields, "PassKey"));
        }

        // orderEntryParam / switchOrderEntryParam: TransCode|TransNo|OrderNo|UserId|MemberId|ClientCode|Remarks|Flag (0 = done).
        string Order(Dictionary<string, string> fields)
        {
            string transCode = F(fields, "TransCode"), userId = F(fields, "UserID", "UserId"), memberId = F(fields, "MemberId"), client = F(fields, "ClientCode");
            string orderNo = "0", remarks;
            string member = Member(userId, F(fields, "Password"), false, F(fields, "PassKey"));
            Dictionary<string, string> order = null;
            if (member == null) remarks = Refused;
            else if (!string.Equals(member, memberId, StringComparison.OrdinalIgnoreCase)) remarks = "FAILED: INVALID MEMBER CODE";
            else if (!IsClient(memberId, client)) remarks = "FAILED: CLIENT NOT REGISTERED";
            else if (transCode == "NEW" && (F(fields, "SchemeCd", "FromSchemeCd") == string.Empty || F(fields, "ToSchemeCd", "SchemeCd") == string.Empty))
                remarks = "FAILED: INVALID SCHEME CODE";
            else if (transCode == "NEW")
            {
                orderNo = Next();
                order = new Dictionary<string, string>(fields) { ["OrderNumber"] = orderNo, ["OrderStatus"] = "VALID", ["Date"] = Today(),
                    ["PaymentStatus"] = "PAYMENT NOT INITIATED FOR GIVEN ORDER" };
                Orders[orderNo] = order;
                remarks = "ORDER CONFIRMED: ORDER NO " + orderNo;
            }
            else if ((transCode == "MOD" || transCode == "CXL") && Orders.TryGetValue(F(fields, "OrderId"), out order)
                && order["ClientCode"] == client && order["OrderStatus"] == "VALID")
            {
                orderNo = order["OrderNumber"];
                foreach (KeyValuePair<string, string> field in fields) if (transCode == "MOD") order[field.Key] = field.Value;
                if (transCode == "CXL") order["OrderStatus"] = "INVALID";
                remarks = (transCode == "MOD" ? "ORDER MODIFIED: ORDER NO " : "ORDER CANCELLED: ORDER NO ") + orderNo;
            }
            else remarks = "FAILED: ORDER NOT FOUND";
            if (order != null) order["OrderRemarks"] = remarks;
            return string.Join("|", transCode, F(fields, "TransNo"), orderNo, userId, memberId, client, remarks, order != null ? "0" : "1");
        }

        // xsipOrderEntryParam: TransCode|UniqueRefNo|MemberCode|ClientCode|UserId|RegNo|Remarks|Flag (0 = done).
        string XSip(Dictionary<string, string> fields)
        {
            string transCode = F(fields, "TransactionCode"), userId = F(fields, "UserId"), memberId = F(fields, "MemberCode"), client = F(fields, "ClientCode");
            string regNo = "0", remarks, mandateId = F(fields, "MandateID");
            string member = Member(userId, F(fields, "Password"), false, F(fields, "PassKey"));
            Dictionary<string, string> registration = null;
            if (member == null) remarks = Refused;
            else if (!string.Equals(member, memberId, StringComparison.OrdinalIgnoreCase)) remarks = "FAILED: INVALID MEMBER CODE";
            else if (!IsClient(memberId, client)) remarks = "FAILED: CLIENT NOT REGISTERED";
            else if (transCode == "NEW" && mandateId != string.Empty && !(Mandates.ContainsKey(mandateId) && Mandates[mandateId]["ClientCode"] == client))
                remarks = "FAILED: MANDATE NOT FOUND";
            else if (transCode == "NEW")
            {
                regNo = Next();
                registration = new Dictionary<string, string>(fields) { ["RegNo"] = regNo, ["Status"] = "ACTIVE" };
                Registrations[regNo] = registration;
                remarks = "X-SIP HAS BEEN REGISTERED, REG NO IS : " + regNo;
            }
            else if (transCode == "CXL" && Registrations.TryGetValue(F(fields, "XsipRegID"), out registration)
                && registration["ClientCode"] == client && registration["Status"] == "ACTIVE")
            {
                regNo = registration["RegNo"];
                registration["Status"] = "CANCELLED";
                remarks = "X-SIP HAS BEEN CANCELLED, REG NO IS : " + regNo;
            }
            else remarks = "FAILED: REGISTRATION NOT FOUND";
            return string.Join("|", transCode, F(fields, "UniqueRefNo"), memberId, client, userId, regNo, remarks, registration != null ? "0" : "1");
        }

        // MFAPI: "100|..." or "101|reason"; flag 14 answers the mandate status JSON.
        string MFAPI(string flag, string userId, string password, string[] param)
        {
            string member = Member(userId, password, false);
            if (member == null)
                return flag == "14" ? new JObject { ["Status"] = "101", ["Message"] = Refused, ["MandateDetails"] = new JArray() }.ToString(Newtonsoft.Json.Formatting.None) : "101|" + Refused;
            string client = param[0];
            switch (flag)
            {
                case "03": // MemberId|ClientCode|LogoutURL: the client's payment page
                    if (param[0] != member || !IsClient(member, param[1])) return "101|FAILED: CLIENT NOT REGISTERED";
                    return "100|" + listener.Prefixes.First() + "ClientOrderPayment?MemberCode=" + Uri.EscapeDataString(member)
                        + "&ClientCode=" + Uri.EscapeDataString(param[1]) + "&LogOutURL=" + Uri.EscapeDataString(param.Length > 2 ? param[2] : string.Empty);
                case "06": // UCC|Amount|Type|AccountNo|AccountType|IFSC|MICR|Start|End
                    if (!IsClient(member, client)) return "101|FAILED: CLIENT NOT REGISTERED";
                    string mandateId = Next();
                    Mandates[mandateId] = new Dictionary<string, string> { ["MandateId"] = mandateId, ["MemberCode"] = member, ["ClientCode"] = client,
                        ["Amount"] = param[1], ["MandateType"] = param[2], ["BankAccNo"] = param[3], ["AccountType"] = param[4], ["IFSCCode"] = param[5],
                        ["MICRCode"] = param[6], ["StartDate"] = param[7], ["EndDate"] = param[8], ["RegnDate"] = Today(),
                        ["Status"] = "REGISTERED BY MEMBER", ["Remarks"] = "MANDATE REGISTRATION DONE SUCCESSFULLY" };
                    return "100|MANDATE REGISTRATION DONE SUCCESSFULLY|" + mandateId;
                case "08": // SWP: ClientCode|SchemeCode|TransMode|FolioNo|RefNo|StartDate|Installments|Frequency|Amount|Units|...
                    if (!IsClient(member, client)) return "101|FAILED: CLIENT NOT REGISTERED";
                    string regNo = Next();
                    Registrations[regNo] = new Dictionary<string, string> { ["RegNo"] = regNo, ["Type"] = "SWP", ["MemberCode"] = member, ["ClientCode"] = client,
                        ["SchemeCode"] = param[1], ["StartDate"] = param[5], ["Installments"] = param[6], ["Frequency"] = param[7], ["Amount"] = param[8],
                        ["Units"] = param[9], ["Status"] = "ACTIVE" };
                    return "100|SWP REGISTERED SUCCESSFULLY|" + regNo;
                case "10": // RegNo|ClientCode|RefNo
                    if (!Registrations.TryGetValue(param[0], out Dictionary<string, string> registration) || registration["ClientCode"] != param[1]
                        || registration["Status"] != "ACTIVE")
                        return "101|FAILED: REGISTRATION NOT FOUND";
                    registration["Status"] = "CANCELLED";
                    return "100|SWP CANCELLED SUCCESSFULLY|" + param[0];
                case "11": // UCC|OrderNo|BSEMF
                    if (!Orders.TryGetValue(param[1], out Dictionary<string, string> order) || order["ClientCode"] != client)
                        return "101|FAILED: ORDER NOT FOUND";
                    return "100|" + order["PaymentStatus"];
                case "14": // MemberId|ClientCode|MandateId
                    return MandateReply(member, param[1], param[2]).ToString(Newtonsoft.Json.Formatting.None);
            }
            return "101|FAILED: INVALID FLAG";
        }

        JObject MandateReply(string member, string client, string mandateId)
        {
            JArray details = new JArray(Mandates.Values.Where(m => m["MemberCode"] == member && m["ClientCode"] == client
                && (mandateId == string.Empty || m["MandateId"] == mandateId)).Select(m => new JObject { ["MandateId"] = m["MandateId"],
                ["ClientCode"] = m["ClientCode"], ["MemberCode"] = m["MemberCode"], ["Amount"] = m["Amount"], ["MandateType"] = m["MandateType"],
                ["BankAccNo"] = m["BankAccNo"], ["RegnDate"] = m["RegnDate"], ["Status"] = m["Status"], ["Remarks"] = m["Remarks"] }));
            return new JObject { ["Status"] = details.Count > 0 ? "100" : "101", ["Message"] = details.Count > 0 ? string.Empty : "FAILED: MANDATE NOT FOUND",
                ["MandateDetails"] = details };
        }

        JObject AccessToken(Dictionary<string, string> values)
        {
            string userId = F(values, "UserId");
            string member = Member(userId, F(values, "Password"), true);
            if (member == null || !string.Equals(member, F(values, "MemberId"), StringComparison.OrdinalIgnoreCase))
                return new JObject { ["Filter"] = F(values, "RequestType"), ["ResponseString"] = Refused, ["Status"] = "101" };
            return new JObject { ["Filter"] = F(values, "RequestType"), ["ResponseString"] = Issue(userId, F(values, "PassKey")), ["Status"] = "100" };
        }

        JObject MandateStatus(Dictionary<string, string> values)
        {
            string memberId = F(values, "MemberCode");
            bool issued = passwords.TryGetValue(F(values, "EncryptedPassword"), out string[] login)
                && string.Equals(Member(login[0], F(values, "EncryptedPassword"), false), memberId, StringComparison.OrdinalIgnoreCase);
            if (!issued) return new JObject { ["Status"] = "101", ["Message"] = Refused, ["MandateDetails"] = new JArray() };
            return MandateReply(memberId, F(values, "ClientCode"), F(values, "MandateId"));
        }

        // The orders of the member placed between FromDate and ToDate (dd/MM/yyyy).
        JObject OrderStatus(Dictionary<string, string> values)
        {
            string member = Member(F(values, "UserId"), F(values, "Password"), true);
            if (member == null || !string.Equals(member, F(values, "MemberCode"), StringComparison.OrdinalIgnoreCase))
                return new JObject { ["Status"] = "101", ["Message"] = Refused };
            Func<string, DateTime> date = s => DateTime.ParseExact(s, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            JArray details = new JArray(Orders.Values.Where(o => string.Equals(F(o, "MemberId"), member, StringComparison.OrdinalIgnoreCase)
                && date(o["Date"]) >= date(F(values, "FromDate")) && date(o["Date"]) <= date(F(values, "ToDate")))
                .Select(o => new JObject { ["OrderNumber"] = o["OrderNumber"], ["ClientCode"] = o["ClientCode"], ["SchemeCode"] = F(o, "SchemeCd", "FromSchemeCd"),
                    ["OrderStatus"] = o["OrderStatus"], ["OrderRemarks"] = o["OrderRemarks"], ["Date"] = o["Date"] }));
            return new JObject { ["Status"] = "100", ["Message"] = string.Empty, ["OrderDetails"] = details };
        }

        JObject StpRegistration(Dictionary<string, string> values, string apiKey)
        {
            string transType = F(values, "TransType"), client = F(values, "ClientCode"), regNo = F(values, "STPRegNo"), remarks;
            string member = Member(F(values, "LoginId"), F(values, "Password"), true);
            bool done = false;
            if (apiKey != ApiKey) remarks = "FAILED: INVALID API KEY";
            else if (member == null || !string.Equals(member, F(values, "MemberCode"), StringComparison.OrdinalIgnoreCase)) remarks = Refused;
            else if (!IsClient(member, client)) remarks = "FAILED: CLIENT NOT REGISTERED";
            else if (transType == "NEW" && (F(values, "FromBSESchemeCode") == string.Empty || F(values, "ToBSESchemeCode") == string.Empty))
                remarks = "FAILED: INVALID SCHEME CODE";
            else if (transType == "NEW")
            {
                regNo = Next();
                Registrations[regNo] = new Dictionary<string, string>(values) { ["RegNo"] = regNo, ["Type"] = "STP", ["Status"] = "ACTIVE" };
                remarks = "STP REGISTERED SUCCESSFULLY";
                done = true;
            }
            else if (transType == "CXL" && Registrations.TryGetValue(regNo, out Dictionary<string, string> registration)
                && registration["ClientCode"] == client && registration["Status"] == "ACTIVE")
            {
                registration["Status"] = "CANCELLED";
                remarks = "STP CANCELLED SUCCESSFULLY";
                done = true;
            }
            else remarks = "FAILED: REGISTRATION NOT FOUND";
            return new JObject { ["TransactionCode"] = transType, ["STPRegNo"] = done ? regNo : string.Empty, ["BSERemarks"] = remarks,
                ["SuccessFlag"] = done ? "0" : "1", ["STPType"] = F(values, "STPType"), ["IntRefNo"] = F(values, "IntRefNo"),
                ["FromOrderNo"] = string.Empty, ["ToOrderNo"] = string.Empty };
        }
    }
}
