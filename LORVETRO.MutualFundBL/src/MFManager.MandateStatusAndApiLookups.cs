/*
 * Builds mutual fund mandate forms as flattened PDFs from a fillable template, and looks up user,
 * profile, EUIN and mandate status data through stored procedures on the web-admin database.
 * GenerateMandateReportPDF fetches the mandate row itself through GetMFAPIMandateReport, while
 * MandateStatus takes a row the caller has already loaded. Both fill the same template fields and
 * return a link made from the base URL and the written file's relative path. GetMFAPIMandateStatus
 * reads the mandate row for a reference number and turns its type into a remarks text, which it
 * returns through an out dictionary. Every method wraps its result in a GenericResponse whose
 * status and messages report failures, and each catches exceptions and logs them through ErrorLog
 * instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Data;
using iTextSharp;
using iTextSharp.text.pdf;
using LORVETRO.GenericBL;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Description : MFManager Class.
    /// </summary>
    public partial class MFManager
    {
        /// <summary>
        /// To Method to generate Mutual Fund Mandate report PDF.
        /// </summary>
        /// <param name="strUserId"></param>
        /// <param name="strGroupId"></param>
        /// <param name="strMandateId"></param>
        /// <param name="strRootPath"></param>
        /// <param name="strBaseURL"></param>
        /// <returns></returns>
        public static GenericResponse GenerateMandateReportPDF(string strUserId, string strGroupId, string strMandateId, string strRootPath, string strBaseURL)
        {


            // Result returned to the caller. When the lookup reports failure, this object is
            // replaced by the lookup's own response, so the caller sees that response's status and
            // messages.
            GenericResponse objGenRes = new GenericResponse();
            // Values copied from the first mandate row and later written into the template's form
            // fields.
            string strUMRN = string.Empty;
            string strIFSC = string.Empty;
            string strMICR = string.Empty;
            string strSignName = string.Empty;
            string strMAXAmt = string.Empty;
            string strMobileno = string.Empty;
            string strCustomerid = string.Empty;
            string strAccountno = string.Empty;
            string strBankCode = string.Empty;
            string strBankname = string.Empty;
            string strBSEUCC = string.Empty;
            string strMandateID = string.Empty;
             
            // The mandate, start and end dates are kept as text and split by character position
            // into day, month and year parts for separate form boxes.
            string strdate = string.Empty;
            string strstartdate = string.Empty;
            string strenddate = string.Empty;

            string strday = string.Empty;
            string strmonth = string.Empty;
            string stryear = string.Empty;

            string strstartday = string.Empty;
            string strstartmonth = string.Empty;
            string strstartyear = string.Empty;

            string strendday = string.Empty;
            string strendmonth = string.Empty;
            string strendyear = string.Empty;

            // Relative path of the generated file under the root path; it is prefixed with
            // strBaseURL to form the returned link.
            string strReportURL = string.Empty;
            // Mobile number and e-mail after decompression from their byte columns; they stay
            // empty when the column is null or empty.
            string strMobile = string.Empty;
            string strEmail = string.Empty;

            try
            {

                // Loads the mandate through GetMFAPIMandateReport with the web-admin connection;
                // only the first row of its first table is used below.
                GenericResponse objGenResp = GetMFAPIMandateReport(GenericConfigManager.WEBADMIN_CONN_STRING, strUserId, strGroupId, strMandateId);
                if (objGenResp.ResponseStatus)
                {

                    // Without a first row there is nothing to print, so the else branch reports
                    // the id as not found.
                    if (objGenResp.ResponseDataset != null && objGenResp.ResponseDataset.Tables.Count > 0 && objGenResp.ResponseDataset.Tables[0].Rows.Count > 0)
                    {
                        DataTable dtMandateDetails = objGenResp.ResponseDataset.Tables[0];

                        // An empty sMandateId, including DBNull (whose ToString is empty), ends
                        // the call with a false status before any file is touched.
                        if (string.IsNullOrEmpty(dtMandateDetails.Rows[0]["sMandateId"].ToString()))
                        {
                            objGenRes.ResponseString = "Mandate Registered Offline,So Unable to Generate PDF";
                            objGenRes.ResponseStatus = false;
                            return objGenRes;
                        }

                        // Only rows whose sMandateType is exactly X continue; any other type,
                        // including empty, returns false with a message and no PDF.
                        if (dtMandateDetails.Rows[0]["sMandateType"].ToString() != "X")
                        {
                            objGenRes.ResponseString = "PDF generation allowed for physical mandate [XSIP]";
                            objGenRes.ResponseStatus = false;
                            return objGenRes;
                        }

                        string strPath = strRootPath + "/MF/Mandate/Input_Mandate.pdf";
                        strReportURL = "";
                        // Opens a reader over the template; a missing template file makes the
                        // constructor throw, and the catch turns that into the generic PDF error.
                        iTextSharp.text.pdf.PdfReader pdfReader = new iTextSharp.text.pdf.PdfReader(strPath);
                        StringBuilder strFieldName = new StringBuilder();

                        // Collects each AcroForm field name of the template into strFieldName, one
                        // name per line.
                        foreach (KeyValuePair<string, AcroFields.Item> fldItem in pdfReader.AcroFields.Fields)
                        {
                            strFieldName.Append(fldItem.Key.ToString() + System.Environment.NewLine);
                        }


                        strFieldName.ToString();

                        // Copies the identifying and bank values from row 0. ToString turns DBNull
                        // into an empty string, so missing values become blank fields rather than
                        // errors.
                        strUMRN = dtMandateDetails.Rows[0]["UMRN"].ToString();
                        strAccountno = dtMandateDetails.Rows[0]["sAccountNo"].ToString();
                        strBankCode = dtMandateDetails.Rows[0]["BANKCODE"].ToString();
                        strCustomerid = dtMandateDetails.Rows[0]["sClientID"].ToString();
                        strSignName = dtMandateDetails.Rows[0]["Authorize"].ToString();
                        strBankname = dtMandateDetails.Rows[0]["sBankName"].ToString();
                        strIFSC = dtMandateDetails.Rows[0]["sIFSCCode"].ToString();
                        strMICR = dtMandateDetails.Rows[0]["sMICRCode"].ToString();
                        strMandateID = dtMandateDetails.Rows[0]["sMandateId"].ToString();
                        strBSEUCC = dtMandateDetails.Rows[0]["sBSEUCC"].ToString();

                        // Convert.ToString yields an empty string for DBNull, so decompression
                        // runs only when the column holds a value. The cast to a byte array means
                        // a non-binary value would throw and land in the catch.
                        if (!string.IsNullOrEmpty(Convert.ToString(dtMandateDetails.Rows[0]["sMobileNo"])))
                        {
                            strMobile = GenericMethods.UnCompress((Byte[])dtMandateDetails.Rows[0]["sMobileNo"]);
                        }

                        if (!string.IsNullOrEmpty(Convert.ToString(dtMandateDetails.Rows[0]["sEmail"])))
                        {
                            strEmail = GenericMethods.UnCompress((Byte[])dtMandateDetails.Rows[0]["sEmail"]);
                        }

                        // nAmount fills the numeric amount box. sAmountInWords is held in
                        // strMobileno and later written to txtAmtOfRupees.
                        strMAXAmt = dtMandateDetails.Rows[0]["nAmount"].ToString();
                        strMobileno = dtMandateDetails.Rows[0]["sAmountInWords"].ToString();
                        strdate = dtMandateDetails.Rows[0]["Date"].ToString();
                        // The date text is read by fixed positions: characters 0-3 are the year,
                        // 4-5 the month and 6-7 the day. A value such as 12345678 gives year 1234,
                        // month 56 and day 78. Text shorter than eight characters throws
                        // IndexOutOfRangeException, which is caught and reported as a PDF error.
                        char[] date = dtMandateDetails.Rows[0]["Date"].ToString().ToCharArray();
                        strday = date[6].ToString() + date[7].ToString();
                        strmonth = date[4].ToString() + date[5].ToString();
                        stryear = date[0].ToString() + date[1].ToString() + date[2].ToString() + date[3].ToString();


                        // The start date is split by the same fixed positions as the mandate date.
                        strstartdate = dtMandateDetails.Rows[0]["StartDate"].ToString();
                        char[] startdate = dtMandateDetails.Rows[0]["StartDate"].ToString().ToCharArray();
                        strstartday = startdate[6].ToString() + startdate[7].ToString();
                        strstartmonth = startdate[4].ToString() + startdate[5].ToString();
                        strstartyear = startdate[0].ToString() + startdate[1].ToString() + startdate[2].ToString() + startdate[3].ToString();


                        // The end date is split the same way, so all three dates must hold at
                        // least eight characters each.
                        strenddate = dtMandateDetails.Rows[0]["EndDate"].ToString();
                        char[] enddate = dtMandateDetails.Rows[0]["EndDate"].ToString().ToCharArray();
                        strendday = enddate[6].ToString() + enddate[7].ToString();
                        strendmonth = enddate[4].ToString() + enddate[5].ToString();
                        strendyear = enddate[0].ToString() + enddate[1].ToString() + enddate[2].ToString() + enddate[3].ToString();

                        // The output name joins the client id and the mandate id. For client C1
                        // and mandate 42 the relative path is /MF/MFGenerateNACHPDF/C1_42.pdf, so
                        // the same pair always maps to the same file.
                        strReportURL = "/MF/MFGenerateNACHPDF/" + strCustomerid + "_" + strMandateID + ".pdf";

                        // The destination is the root path plus that relative path. The target
                        // folder must already exist, because FileStream does not create
                        // directories.
                        string strDestPath = strRootPath + strReportURL;
                        strPath = strRootPath + "/MF/Mandate/Input_Mandate.pdf";
                        
                        // The template is reopened for stamping; PdfStamper writes a copy of its
                        // contents, with the filled fields, to the destination stream.
                        pdfReader = new iTextSharp.text.pdf.PdfReader(strPath);
                        // FileMode.Create overwrites an existing file of the same name, so
                        // regenerating a mandate replaces its earlier PDF.
                        iTextSharp.text.pdf.PdfStamper Pdfstamper = new PdfStamper(pdfReader, new FileStream(strDestPath, FileMode.Create));
                        iTextSharp.text.pdf.AcroFields pdfFormFields = Pdfstamper.AcroFields;

                        var DocInfo = pdfReader.Info;

                        // Each SetField targets a template field by its exact name, so renaming a
                        // field in the template requires the same change here.
                        pdfFormFields.SetField("txtUMRN", strUMRN);
                        pdfFormFields.SetField("txtBankCode", strBankCode);
                        pdfFormFields.SetField("txtUtilityCode", "");
                        pdfFormFields.SetField("txtPhone", strMobile);
                        pdfFormFields.SetField("txtBankcAcNo", strAccountno);
                        pdfFormFields.SetField("txtMICR", strMICR);
                        pdfFormFields.SetField("txtIFSC", strIFSC);
                        pdfFormFields.SetField("txtBankName", strBankname);
                        pdfFormFields.SetField("txtReference1", strMandateID);
                        pdfFormFields.SetField("txtReference2", strBSEUCC);
                        // txtAmtOfRupees receives the amount in words, and txtRupees receives the
                        // numeric nAmount value.
                        pdfFormFields.SetField("txtAmtOfRupees", strMobileno);
                        pdfFormFields.SetField("txtRupees", strMAXAmt);
                        pdfFormFields.SetField("txtEmail", strEmail);
                        pdfFormFields.SetField("txtDay", strday);
                        pdfFormFields.SetField("txtMonth", strmonth);
                        pdfFormFields.SetField("txtYear", stryear);
                        pdfFormFields.SetField("txtFromDay", strstartday);
                        pdfFormFields.SetField("txtFromMonth", strstartmonth);
                        pdfFormFields.SetField("txtFromYear", strstartyear);
                        pdfFormFields.SetField("txtToDay", strendday);
                        pdfFormFields.SetField("txtToMonth", strendmonth);
                        pdfFormFields.SetField("txtToYear", strendyear);
                        // The three check boxes are set to the export value Yes, which must match
                        // the checked state defined in the template for them to appear ticked.
                        pdfFormFields.SetField("chkCreate", "Yes");
                        pdfFormFields.SetField("chkPresented", "Yes");
                        pdfFormFields.SetField("chkMaxAmt", "Yes");
                        pdfFormFields.SetField("Tab1", "");
                        pdfFormFields.SetField("Tab2", "");
                        pdfFormFields.SetField("Tab3", "");
                        // Field 1 carries the Authorize value from the row; fields 2 and 3 and the
                        // Tab fields are written blank.
                        pdfFormFields.SetField("1", strSignName);
                        pdfFormFields.SetField("2", "");
                        pdfFormFields.SetField("3", "");

                        // Flattening turns the filled fields into static page content, so the
                        // output can no longer be edited as a form. Close then writes the file and
                        // must run for the output to be complete.
                        Pdfstamper.FormFlattening = true;
                        Pdfstamper.Close();


                        // The status mirrors the lookup's status, which is true on this path, and
                        // ResponseString holds the public link to the new file.
                        objGenRes.ResponseStatus = objGenResp.ResponseStatus;
                        objGenRes.ResponseString = strBaseURL + strReportURL;
                    }

                    else
                    {
                        objGenRes.ResponseStatus = false;
                        // The not-found case adds to Messages and leaves ResponseString unset.
                        objGenRes.Messages.Add("Provided Mandate Id not found.");
                    }
                }

                else
                {
                    // Lookup failures are passed back unchanged, messages included.
                    objGenRes = objGenResp;
                }
            }
            catch (Exception ex)
            {
                // Any failure in reading, parsing or stamping is logged with only the exception
                // message and reported through a fixed ResponseString.
                ErrorLog.WriteLog("MFManager.cs", "GenerateMandateReportPDF", ex.Message);

                objGenRes.ResponseStatus = false;
                objGenRes.ResponseString = "Error while PDF generation.";
            }

            return objGenRes;
        }

        /// <summary>
        /// To Method to Get User Active Mutual Fund Profile Details.
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="GroupId"></param>
        /// <returns></returns>
        public   GenericResponse GetUserMaster( string UserId, string GroupId)
        {
            // The response is built up across two stored procedure calls: the first checks that
            // the user and group exist, and the second returns the profile tables.
            GenericResponse objGenResp = new GenericResponse();

            try
            {
                // DatabaseFactory resolves the named web-admin connection from configuration.
                Database dbWebAdmin = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);

                // Validation call; the only thing used is whether its first table has rows.
                DataSet dsUserValid = dbWebAdmin.ExecuteDataSet("stp_WAGetUserGroupIdUsingAPI", UserId, GroupId);
               
                string strMobilenoDec = string.Empty;
                string strEmailDec = string.Empty;


                if (dsUserValid.Tables.Count > 0)
                {
                    if (dsUserValid.Tables[0].Rows.Count > 0)
                    {
                        objGenResp.Messages = new List<string>();
                        // The second procedure returns up to five tables, named below by position
                        // as UserDetail, PersonalDetail, BankDetail, DPDetail and MFUCCDetail.
                        // Tables missing from the end are simply not named.
                        objGenResp.ResponseDataset = dbWebAdmin.ExecuteDataSet("stp_WAGetUserListForMFservice", UserId, GroupId);

                        if (objGenResp.ResponseDataset != null)
                        {
                            if (objGenResp.ResponseDataset.Tables.Count > 0)
                            {
                                objGenResp.ResponseDataset.Tables[0].TableName = "UserDetail";

                                if (objGenResp.ResponseDataset.Tables.Count > 1)
                                {
                                    objGenResp.ResponseDataset.Tables[1].TableName = "PersonalDetail";
                                    if (objGenResp.ResponseDataset.Tables[1].Rows.Count > 0)
                                    {

                                        // MobileNo and Email in PersonalDetail hold compressed
                                        // bytes. Only row 0 is decompressed, and a DBNull or empty
                                        // value leaves the decoded string empty.
                                        if (!string.IsNullOrEmpty(Convert.ToString(objGenResp.ResponseDataset.Tables[1].Rows[0]["MobileNo"])))
                                        {
                                            strMobilenoDec = GenericMethods.UnCompress((Byte[])objGenResp.ResponseDataset.Tables[1].Rows[0]["MobileNo"]);
                                        }

                                        if (!string.IsNullOrEmpty(Convert.ToString(objGenResp.ResponseDataset.Tables[1].Rows[0]["Email"])))
                                        {
                                            strEmailDec = GenericMethods.UnCompress((Byte[])objGenResp.ResponseDataset.Tables[1].Rows[0]["Email"]);
                                        }
                                        
                                        // The decoded strings go into new string columns sMobileNo
                                        // and sEmail, and the byte columns are then removed, so
                                        // callers see readable text under the new names. Rows
                                        // after the first get no values in the new columns.
                                        objGenResp.ResponseDataset.Tables[1].Columns.Add("sMobileNo", typeof(string));
                                        objGenResp.ResponseDataset.Tables[1].Columns.Add("sEmail", typeof(string));
                                        objGenResp.ResponseDataset.Tables[1].Rows[0]["sMobileNo"] = strMobilenoDec;
                                        objGenResp.ResponseDataset.Tables[1].Rows[0]["sEmail"] = strEmailDec;

                                        if (objGenResp.ResponseDataset.Tables[1].Columns.Contains("MobileNo"))
                                        {
                                            objGenResp.ResponseDataset.Tables[1].Columns.Remove("MobileNo");
                                        }

                                        if (objGenResp.ResponseDataset.Tables[1].Columns.Contains("Email"))
                                        {
                                            objGenResp.ResponseDataset.Tables[1].Columns.Remove("Email");
                                        }
                                    }
                                }

                                if (objGenResp.ResponseDataset.Tables.Count > 2)
                                    objGenResp.ResponseDataset.Tables[2].TableName = "BankDetail";

                                if (objGenResp.ResponseDataset.Tables.Count > 3)
                                    objGenResp.ResponseDataset.Tables[3].TableName = "DPDetail";

                                if (objGenResp.ResponseDataset.Tables.Count > 4)
                                    objGenResp.ResponseDataset.Tables[4].TableName = "MFUCCDetail";

                                // Row 0 of UserDetail carries an ErrorFlag. Y turns the response
                                // false and adds ErrorMessage as the message; any other value
                                // marks success.
                                if (objGenResp.ResponseDataset.Tables[0].Rows.Count > 0)
                                {
                                    if (Convert.ToString(objGenResp.ResponseDataset.Tables[0].Rows[0]["ErrorFlag"]) == "Y")
                                    {
                                        objGenResp.ResponseStatus = false;
                                        objGenResp.Messages.Add(Convert.ToString(objGenResp.ResponseDataset.Tables[0].Rows[0]["ErrorMessage"]));
                                    }
                                    else
                                    {
                                        objGenResp.ResponseStatus = true;
                                    }

                                    // Both flag columns are dropped after reading, so they are not
                                    // returned with the user data.
                                    if (objGenResp.ResponseDataset.Tables[0].Columns.Contains("ErrorFlag"))
                                    {
                                        objGenResp.ResponseDataset.Tables[0].Columns.Remove("ErrorFlag");
                                    }

                                    if (objGenResp.ResponseDataset.Tables[0].Columns.Contains("ErrorMessage"))
                                    {
                                        objGenResp.ResponseDataset.Tables[0].Columns.Remove("ErrorMessage");
                                    }
                                }
                            }

                            else
                            {
                                // A profile call that returns no tables, or a null dataset, is
                                // reported through the MF1 message code.
                                objGenResp.ResponseStatus = false;
                                objGenResp.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
                            }
                        }

                        else
                        {
                            objGenResp.ResponseStatus = false;
                            objGenResp.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
                        }
                    }

                    else
                    {
                        // The validation call returned no rows, or no tables at all, so the user
                        // is reported as missing and the profile call never runs.
                        objGenResp.ResponseStatus = false;
                        objGenResp.Messages.Add("User Id not exists");
                    }
                }
                else
                {
                    objGenResp.ResponseStatus = false;
                    objGenResp.Messages.Add("User Id not exists");
                }
            }
            catch (Exception ex)
            {
                objGenResp.ResponseStatus = false;
                objGenResp.Messages.Add("Error occurred, kindly contact administrator");
                // The full exception text, including the stack trace, is logged, while the caller
                // gets a generic message.
                ErrorLog.WriteLog("MFManager.cs",  "GetUserMaster", ex.ToString());
            }

            return objGenResp;
        }


        /// <summary>
        /// To Method to Get Profile Details.
        /// </summary>
        /// <param name="strUserId"></param>
        /// <param name="strGroupId"></param>
        /// <param name="ProfileId"></param>
        /// <param name="intProductCode"></param>
        /// <returns></returns>
        public GenericResponse GetUserProfileDetails(string strUserId, string strGroupId, string ProfileId, int intProductCode)
        {

            // Returns the procedure's dataset as it comes back; tables are not renamed, and the
            // status is set only in the catch.
            GenericResponse objGenResp = new GenericResponse();
            objGenResp.Messages = new List<string>();

            try
            {
                Database dbWebAdmin = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                // Parameters are passed by position in the order user, group, profile id and
                // product code, and that order must match the procedure's parameter order.
                objGenResp.ResponseDataset = dbWebAdmin.ExecuteDataSet("stp_MFAPIGetUserProfileDetails", strUserId, strGroupId, ProfileId, intProductCode);
            }
            catch (Exception ex)
            {
                objGenResp.ResponseStatus = false;
                objGenResp.Messages.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFManager.cs", "GetUserProfileDetails", ex.ToString());
            }
            return objGenResp;
        }


        /// <summary>
        /// To Method to Get EUIN Number Detail.
        /// </summary>
        /// <returns></returns>
        public GenericResponse GetEUINCode( string UserId, string GroupId)
        {
            // Messages is created up front so the failure branches can add to it.
            GenericResponse objGenResp = new GenericResponse();
            objGenResp.Messages = new List<string>();

            try
            {
                //Get the EUIN code.
                Database dbWebAdmin = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                // The first table is named EUINBrokerDetail and an optional second one
                // EUINClientDetail; no status is set on success.
                objGenResp.ResponseDataset = dbWebAdmin.ExecuteDataSet("stp_WAGetEUINBrokerDetail", UserId, GroupId);

                if (objGenResp.ResponseDataset != null)
                {
                    if (objGenResp.ResponseDataset.Tables.Count > 0)
                    {
                        objGenResp.ResponseDataset.Tables[0].TableName = "EUINBrokerDetail";

                        if (objGenResp.ResponseDataset.Tables.Count > 1)
                        {
                            objGenResp.ResponseDataset.Tables[1].TableName = "EUINClientDetail";
                        }
                    }
                    else
                    {
                        // A dataset without tables, like a null dataset below, reports the MF1
                        // message code.
                        objGenResp.ResponseStatus = false;
                        objGenResp.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
                    }
                }
                else
                {
                    objGenResp.ResponseStatus = false;
                    objGenResp.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
                }
            }
            catch (Exception ex)
            {
                objGenResp.ResponseStatus = false;
                objGenResp.Messages.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFManager.cs", "GetEUINCode", ex.ToString());
            }
            return objGenResp;
        }

        /// <summary>
        /// To Method to Get Mandate Status.
        /// </summary>
        /// <param name="strConnectionString"></param>
        /// <param name="strUserId"></param>
        /// <param name="strGroupId"></param>
        /// <param name="strIntRefNo"></param>
        /// <param name="dicResponse"></param>
        /// <returns></returns>
        public static GenericResponse GetMFAPIMandateStatus(string strConnectionString, string strUserId, string strGroupId, string strIntRefNo, out Dictionary<string, string> dicResponse)
        {
            // The mandate id, status and type gathered from row 0 of the detail table feed the
            // three entries of dicResponse.
            GenericResponse objGenResp = new GenericResponse();
            string strMandate_Id = string.Empty;
            string strStatus = string.Empty;
            string strRemarks = string.Empty;
            string strMandateType = string.Empty;
            string strBSERemarks = string.Empty;
            // The dictionary is created before the try, so the out value is never null, even when
            // an exception occurs. On the paths that return data it gets the keys sMandateId,
            // sStatus and sRemarks.
            dicResponse = new Dictionary<string, string>();

            try
            {
                Database dbWebAdmin = DatabaseFactory.CreateDatabase(strConnectionString, true);
                DbCommand objcmd = null;
                // The reference number goes through Convert.ToInt32, so non-numeric text throws
                // FormatException, which the catch only logs.
                objcmd = dbWebAdmin.GetStoredProcCommand("stp_MFAPIGetMandateDetails", "", strUserId, strGroupId, Convert.ToInt32(strIntRefNo));
                // A CommandTimeout of zero lets the query run without a time limit.
                objcmd.CommandTimeout = 0;

                // Blocks the calling thread for 7000 milliseconds before the procedure runs, so
                // each call that reaches this line takes at least that long.
                System.Threading.Thread.Sleep(7000);

                objGenResp.ResponseDataset = dbWebAdmin.ExecuteDataSet(objcmd);
                if (objGenResp.ResponseDataset != null)
                {
                    // A non-null dataset is first treated as success; the checks below can turn
                    // the status back to false.
                    objGenResp.ResponseStatus = true;


                    DataTable dtStatusDetail = new DataTable();
                    if (objGenResp.ResponseStatus)
                    {
                        if (objGenResp.ResponseDataset != null && objGenResp.ResponseDataset.Tables.Count > 0 && objGenResp.ResponseDataset.Tables[0].Rows.Count > 0)
                        {
                             dtStatusDetail = objGenResp.ResponseDataset.Tables[0];


                            // When the table carries an ErrorMsg column, every row's message is
                            // collected, the status becomes false and ResponseString takes the
                            // MF155 message text.
                            if (dtStatusDetail.Columns.Contains("ErrorMsg") && dtStatusDetail.Rows.Count > 0)
                            {
                                for (int intErrorDictIndex = 0; intErrorDictIndex < dtStatusDetail.Rows.Count; intErrorDictIndex++)
                                {
                                    objGenResp.Messages.Add(dtStatusDetail.Rows[intErrorDictIndex]["ErrorMsg"].ToString());
                                }
                                objGenResp.ResponseStatus = false;
                                objGenResp.ResponseString = MsgManager.GetMsgCodeValue("MF155");
                            }

                            dtStatusDetail = objGenResp.ResponseDataset.Tables[0];
                            // Reading continues from row 0 after the error check, so sMandateId
                            // and sBSERemarks must be columns of the same table.
                            strMandate_Id = dtStatusDetail.Rows[0]["sMandateId"].ToString();
                            strBSERemarks = Convert.ToString(dtStatusDetail.Rows[0]["sBSERemarks"]);

                            // When both values are empty, the request counts as still pending and
                            // only a check-later message is added. When the mandate id is empty
                            // but remarks are present, those remarks are appended to the message
                            // instead.
                            if (string.IsNullOrWhiteSpace(strMandate_Id) && (string.IsNullOrWhiteSpace(strBSERemarks)))
                            {
                                dtStatusDetail = objGenResp.ResponseDataset.Tables[0];
                                objGenResp.ResponseStatus = false;
                                objGenResp.Messages.Add("Your Mandate Registration request submitted,Kindly Check the Status in Mandate Report");

                            }
                            else if ((string.IsNullOrWhiteSpace(strMandate_Id)))
                            {
                                dtStatusDetail = objGenResp.ResponseDataset.Tables[0];
                                strBSERemarks = Convert.ToString(dtStatusDetail.Rows[0]["sBSERemarks"]);
                                objGenResp.ResponseStatus = false;
                                objGenResp.Messages.Add("Your Mandate Id is not Generated," + strBSERemarks);
                            }

                            dtStatusDetail = objGenResp.ResponseDataset.Tables[0];
                            // sStatus is read in every case, but the mandate type is set only when
                            // a mandate id exists. A missing id therefore leaves both the type and
                            // the remarks empty.
                            strStatus = dtStatusDetail.Rows[0]["sStatus"].ToString();

                            if (!string.IsNullOrWhiteSpace(dtStatusDetail.Rows[0]["sMandateId"].ToString()))
                            {
                                strMandate_Id = dtStatusDetail.Rows[0]["sMandateId"].ToString();
                                strMandateType = dtStatusDetail.Rows[0]["sMandateType"].ToString();
                            }
                        }

                        if (strMandateType == "I")
                            strRemarks = "Your Mandate registered successfully with Mandate ID: " + strMandate_Id + ".This is paperless online mandate, to active this mandate, kindly add BSE Limited as a biller in your bank through internet banking along with Unique Registration Number (URN) as Mandate Id received by you via SMS / Email / online.It is recommended to register your mandate preferred mode of operation as an auto - pay for smooth functioning of your SIP's.";
                        else if (strMandateType == "X")
                            strRemarks = "Your Mandate registered successfully with Mandate ID: " + strMandate_Id + ".Kindly download the Mandate form and Submit it to the nearest Broker branch.";
                        else if (strMandateType == "E")
                            strRemarks = "Your E - Mandate is registered successfully and E - Mandate Id is " + strMandate_Id + ".E - Mandate is an Aadhar Based e - signing of mandate through OTP on registered mobile number with UIDAI.Kindly make sure that your Aadhaar number is registered in your Bank account.";

                        // Add is used on a new dictionary, so each key appears once; these entries
                        // are filled even when the status was set false above.
                        dicResponse.Add("sMandateId", strMandate_Id);
                        dicResponse.Add("sStatus", strStatus);
                        dicResponse.Add("sRemarks", strRemarks);
                    }
                }
                else
                {
                    // A null dataset adds a no-records message and leaves dicResponse empty.
                    objGenResp.ResponseStatus = false;
                    objGenResp.Messages.Add("No Records Found");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with their message only; the response keeps whatever
                // status and messages were set before the failure.
                ErrorLog.WriteLog("MFManager.cs", "GetMFAPIMandateStatus", ex.Message);
            }

            return objGenResp;
        }

        /// <summary>
        /// To Method to Get Mandate Status.
        /// </summary>
        /// <param name="strUserId"></param>
        /// <param name="strGroupId"></param>
        /// <param name="strRootPath"></param>
        /// <param name="strBaseURL"></param>
        /// <param name="dtMandateDetails"></param>
        /// <returns></returns>
        public static GenericResponse MandateStatus(string strUserId, string strGroupId, string strRootPath, string strBaseURL, DataTable dtMandateDetails)
        {
            // Fills the same form as GenerateMandateReportPDF, but the caller supplies the mandate
            // row and the file is written under /MF/MandateReports/.
            GenericResponse objGenRes = new GenericResponse();

            try
            {

                string strUMRN = string.Empty;
                string strIFSC = string.Empty;
                string strMICR = string.Empty;
                string strSignName = string.Empty;
                string strMAXAmt = string.Empty;
                string strMobileno = string.Empty;
                string strCustomerid = string.Empty;
                string strAccountno = string.Empty;
                string strBankCode = string.Empty;
                string strBankname = string.Empty;
                string strBSEUCC = string.Empty;
                string strMandateID = string.Empty;
                string strStatus = string.Empty;
                string strdate = string.Empty;
                string strstartdate = string.Empty;
                string strenddate = string.Empty;

                string strday = string.Empty;
                string strmonth = string.Empty;
                string stryear = string.Empty;

                string strstartday = string.Empty;
                string strstartmonth = string.Empty;
                string strstartyear = string.Empty;

                string strendday = string.Empty;
                string strendmonth = string.Empty;
                string strendyear = string.Empty;

                string strReportURL = "";
                string strMobile = "";
                string strEmail = "";
                 if (objGenRes.ResponseStatus)
                {
                    // A null or empty table adds a not-found message. Unlike
                    // GenerateMandateReportPDF, this method makes no mandate type check and no
                    // empty-id check.
                    if (dtMandateDetails != null && dtMandateDetails.Rows.Count > 0)
                    {
                        strMandateID = dtMandateDetails.Rows[0]["sMandateId"].ToString();
                        strStatus = dtMandateDetails.Rows[0]["sStatus"].ToString();

                        string strPath = strRootPath + "/MF/Mandate/Input_Mandate.pdf";

                        iTextSharp.text.pdf.PdfReader pdfReader = new iTextSharp.text.pdf.PdfReader(strPath);
                        StringBuilder strFieldName = new StringBuilder();

                        foreach (KeyValuePair<string, AcroFields.Item> fldItem in pdfReader.AcroFields.Fields)
                        {
                            strFieldName.Append(fldItem.Key.ToString() + System.Environment.NewLine);
                        }


                        strFieldName.ToString();

                        strUMRN = dtMandateDetails.Rows[0]["UMRN"].ToString();
                        strAccountno = dtMandateDetails.Rows[0]["sAccountNo"].ToString();
                        strBankCode = dtMandateDetails.Rows[0]["BANKCODE"].ToString();
                        strCustomerid = dtMandateDetails.Rows[0]["sClientID"].ToString();
                        strSignName = dtMandateDetails.Rows[0]["Authorize"].ToString();
                        strBankname = dtMandateDetails.Rows[0]["sBankName"].ToString();
                        strIFSC = dtMandateDetails.Rows[0]["sIFSCCode"].ToString();
                        strMICR = dtMandateDetails.Rows[0]["sMICRCode"].ToString();
                        strBSEUCC = dtMandateDetails.Rows[0]["sBSEUCC"].ToString();

                        // Here the null test calls ToString on the cell, which is also empty for
                        // DBNull; values that are present must be byte arrays for the cast.
                        if (!string.IsNullOrWhiteSpace(dtMandateDetails.Rows[0]["sMobileNo"].ToString()))
                        {
                             strMobile= GenericMethods.UnCompress( (Byte[])dtMandateDetails.Rows[0]["sMobileNo"]);
                        }
                        if (!string.IsNullOrWhiteSpace(dtMandateDetails.Rows[0]["sEmail"].ToString()))
                        {
                            strEmail = GenericMethods.UnCompress((Byte[]) dtMandateDetails.Rows[0]["sEmail"]);
                        }
                        
                        strMAXAmt = dtMandateDetails.Rows[0]["nAmount"].ToString();
                        strMobileno = dtMandateDetails.Rows[0]["sAmountInWords"].ToString();
                        strdate = dtMandateDetails.Rows[0]["Date"].ToString();
                        // Dates use the same fixed year, month and day positions as in
                        // GenerateMandateReportPDF, with the same eight-character minimum.
                        char[] date = dtMandateDetails.Rows[0]["Date"].ToString().ToCharArray();
                        strday = date[6].ToString() + date[7].ToString();
                        strmonth = date[4].ToString() + date[5].ToString();
                        stryear = date[0].ToString() + date[1].ToString() + date[2].ToString() + date[3].ToString();


                        strstartdate = dtMandateDetails.Rows[0]["StartDate"].ToString();
                        char[] startdate = dtMandateDetails.Rows[0]["StartDate"].ToString().ToCharArray();
                        strstartday = startdate[6].ToString() + startdate[7].ToString();
                        strstartmonth = startdate[4].ToString() + startdate[5].ToString();
                        strstartyear = startdate[0].ToString() + startdate[1].ToString() + startdate[2].ToString() + startdate[3].ToString();


                        strenddate = dtMandateDetails.Rows[0]["EndDate"].ToString();
                        char[] enddate = dtMandateDetails.Rows[0]["EndDate"].ToString().ToCharArray();
                        strendday = enddate[6].ToString() + enddate[7].ToString();
                        strendmonth = enddate[4].ToString() + enddate[5].ToString();
                        strendyear = enddate[0].ToString() + enddate[1].ToString() + enddate[2].ToString() + enddate[3].ToString();

                        // For client C1 and mandate 42 this yields /MF/MandateReports/C1_42.pdf,
                        // which FileMode.Create overwrites on each call.
                        strReportURL = "/MF/MandateReports/" + strCustomerid + "_" + strMandateID + ".pdf";

                        string strDestPath = strRootPath + strReportURL;
                        strPath = strRootPath + "/MF/Mandate/Input_Mandate.pdf";

                        // The template is reopened for stamping; the earlier reader is used only
                        // to list field names.
                        pdfReader = new iTextSharp.text.pdf.PdfReader(strPath);
                        iTextSharp.text.pdf.PdfStamper Pdfstamper = new PdfStamper(pdfReader, new FileStream(strDestPath, System.IO.FileMode.Create));
                        iTextSharp.text.pdf.AcroFields pdfFormFields = Pdfstamper.AcroFields;

                        var DocInfo = pdfReader.Info;

                        // Field names and values match GenerateMandateReportPDF one for one, so
                        // any template change must be made in both methods.
                        pdfFormFields.SetField("txtUMRN", strUMRN);
                        pdfFormFields.SetField("txtBankCode", strBankCode);
                        pdfFormFields.SetField("txtUtilityCode", "");
                        pdfFormFields.SetField("txtPhone", strMobile);
                        pdfFormFields.SetField("txtBankcAcNo", strAccountno);
                        pdfFormFields.SetField("txtMICR", strMICR);
                        pdfFormFields.SetField("txtIFSC", strIFSC);
                        pdfFormFields.SetField("txtBankName", strBankname);
                        pdfFormFields.SetField("txtReference1", strMandateID);
                        pdfFormFields.SetField("txtReference2", strBSEUCC);
                        pdfFormFields.SetField("txtAmtOfRupees", strMobileno);
                        pdfFormFields.SetField("txtRupees", strMAXAmt);
                        pdfFormFields.SetField("txtEmail", strEmail);
                        pdfFormFields.SetField("txtDay", strday);
                        pdfFormFields.SetField("txtMonth", strmonth);
                        pdfFormFields.SetField("txtYear", stryear);
                        pdfFormFields.SetField("txtFromDay", strstartday);
                        pdfFormFields.SetField("txtFromMonth", strstartmonth);
                        pdfFormFields.SetField("txtFromYear", strstartyear);
                        pdfFormFields.SetField("txtToDay", strendday);
                        pdfFormFields.SetField("txtToMonth", strendmonth);
                        pdfFormFields.SetField("txtToYear", strendyear);
                        pdfFormFields.SetField("chkCreate", "Yes");
                        pdfFormFields.SetField("chkPresented", "Yes");
                        pdfFormFields.SetField("chkMaxAmt", "Yes");
                        pdfFormFields.SetField("Tab1", "");
                        pdfFormFields.SetField("Tab2", "");
                        pdfFormFields.SetField("Tab3", "");
                        pdfFormFields.SetField("1", strSignName);
                        pdfFormFields.SetField("2", "");
                        pdfFormFields.SetField("3", "");


                        // After flattening and closing, only ResponseString is set to the link;
                        // the status is left as it was.
                        Pdfstamper.FormFlattening = true;
                        Pdfstamper.Close();
                         objGenRes.ResponseString = strBaseURL + strReportURL;
                    }

                    else
                    {
                        objGenRes.ResponseStatus = false;
                        objGenRes.Messages.Add("Mandate Id not found.");
                    }
                }

 
            }
            catch (Exception ex)
            {
                // Failures are logged with the method name and reported as a PDF generation error.
                ErrorLog.WriteLog("MFManager.cs", "MandateStatus", ex.Message);

                objGenRes.ResponseStatus = false;
                objGenRes.ResponseString = "Error while PDF generation.";
            }

            return objGenRes;
        }


    }
}
