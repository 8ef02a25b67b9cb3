/*
 * Writes broker transaction exports in the CAMS layout. CreateExportFiles copies a template dBASE
 * file into the export folder and opens a Jet OLE DB connection on it. For purchase or SIP batches
 * it also opens a second dBASE folder and creates a fund table there. InsertTransaction then
 * appends one parameterised row per transaction and, once the order status update succeeds, a
 * matching fund row for purchases. CreateNCTFile opens an Excel workbook through the same provider
 * and creates a sheet that InsertNomination and InsertAddressChange fill with nomination and
 * change-of-address rows. The connections and commands are shared instance fields, so a create
 * method must run before its insert methods, and the fund and NCT paths reuse the same fund
 * connection fields.
 */
using System;
using System.Data;
using System.Windows;
using System.Configuration;
using System.Collections.Generic;
using System.Data.OleDb;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;


namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// All against RTA or broker.
    /// </summary>
    public class RTACams : RTA
    {
        /// <summary>
        /// Creates the ExportTransaction instance that InsertTransaction reads and rewrites on
        /// every call. Most of its fields, such as folio, scheme, names, units and amount, are not
        /// set in this class, so they are expected to hold the current transaction before
        /// InsertTransaction runs.
        /// </summary>
        public RTACams()
        {
            //Initialize ExportTransaction
            ExportTrans = new ExportTransaction();
        }
        #region Create Export File Methods

        #region Create Export Files
        /// <summary>
        /// Create Export Files
        /// </summary>
        /// <param name="strAMCCode">AMC Code</param>
        /// <param name="strExportTransactionType">Transaction Type for Export</param>
        /// <param name="dtTransList">Transaction List for Export</param>
        /// <returns>true</returns>
        protected override bool CreateExportFiles(string strAMCCode, string strExportTransactionType, System.Data.DataTable dtTransList)
        {
            //Create Export data file
            string strSourceFile = CAMSFilePath;//Need Source File for copy and append records
            // The template at CAMSFilePath is copied under DBFFilePath with the name DBFFileName,
            // and that copy is the table InsertTransaction writes into.
            string strDestFile = DBFFilePath + "\\" + DBFFileName;

            //Create DBF File for Export Data only if not exists
            if (!System.IO.File.Exists(strDestFile))
            {
                // The copy only happens when the destination is missing, so an existing file keeps
                // its rows and later inserts append to it.
                System.IO.File.Copy(strSourceFile, strDestFile);
            }



            // Both objects are stored in fields because InsertTransaction reuses them for every
            // row. Calling this method again replaces them without closing the earlier connection
            // here.
            conExport = new OleDbConnection();
            cmdExportData = new OleDbCommand();

            // Create the connection string 
            string szConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DBFFilePath +
                ";Extended Properties=\"DBASE 5.0;\";";

            // Associate the connection with the Connection object 
            conExport.ConnectionString = szConnectionString;
            // With the dBASE driver, Data Source is the folder, not the file, and each .dbf file
            // in it acts as a table. The connection stays open after this method returns.
            conExport.Open();

            //Create Fund Export data file only for purchase
            if (strExportTransactionType == "P" || strExportTransactionType == "SIP")
            {
                // The fund connection and command are created only on this branch.
                // InsertTransaction later runs its fund insert on them for purchases, so a
                // purchase row needs a P or SIP call to this method first.
                conFundExport = new OleDbConnection();
                cmdFundExportData = new OleDbCommand();

                // FundFilePath is also a dBASE folder, and the table created below becomes a .dbf
                // file named after FundFileName inside it.
                string szFundConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + FundFilePath +
                    ";Extended Properties=\"DBASE 5.0;\";";

                conFundExport.ConnectionString = szFundConnectionString;
                conFundExport.Open();

                // This column set must match the INSERT that InsertTransaction builds for the fund
                // file: eight columns in the same order.
                string strSQLCreateFundData = "Create Table " + FundFileName + " (AMC_CODE char(15),BANKACNO char(50),SCH_CODE char(15),FOLIO_NO char(20),TXN_NO char(15),TRXN_DATE date,AMOUNT numeric(25,2),FirstHolderName char(70))";

                cmdFundExportData.CommandText = strSQLCreateFundData;
                cmdFundExportData.Connection = conFundExport;
                // No existence check is made before CREATE TABLE, unlike the DBF copy above. Any
                // provider error goes straight to the caller.
                cmdFundExportData.ExecuteNonQuery();
            }

            // The method has no path that returns false. Failures surface only as exceptions from
            // the file copy, the connection open or the command.
            return true;
        }
        #endregion

        #region Insert Transactions
        /// <summary>
        /// Insert Transactions
        /// </summary>
        /// <param name="strAMCCode">AMC Code</param>
        /// <param name="drExportTransaction">Export Transaction</param>
        /// <returns>Generic Response</returns>
        protected override GenericResponse InsertTransaction(string strAMCCode, DataRow drExportTransaction, string strMFConnectionString, string strExportTransactionType)
        {
            // TotalRecords and SucessRecords count only this one row, so the caller receives
            // either 1/1, or 1/0 when the order status update changes no rows.
            GenericResponse objGenericResponse = new GenericResponse();

            #region Set Dates
            // strUnicodeRemark gets the form " $ddMMyyyy$HH:mm:ss" and is appended to
            // TransactionSeqNo to make the REMARKS value. For sequence "1001" this gives "1001
            // $ddMMyyyy$HH:mm:ss" with the chosen date and time filled in.
            string strUnicodeRemark = string.Empty;
            // DOB is normalised to dd/MM/yyyy. The 01/01/1900 value is then treated as no date and
            // blanked, so the DOB column is sent empty.
            if (!string.IsNullOrEmpty(ExportTrans.DOB))
                ExportTrans.DOB = MFCommonMethods.ConvertToDateTime(ExportTrans.DOB).ToString("dd/MM/yyyy");
            if (ExportTrans.DOB == "01/01/1900")
                ExportTrans.DOB = "";
            // With the setting ON, date and time both come from the row's dtTransactionDateTime.
            // Otherwise the export moment is used. In both cases TRXN_DATE is written as
            // MM/dd/yyyy and TRXN_TIME as HH:mm:ss.
            if (MFConfigManager.MF_EXPORT_TRANSACTION_DATE == "ON")
            {
                // TransDate and TransTime start from the same source string, and each is then
                // parsed and reformatted to its own part.
                ExportTrans.TransDate = drExportTransaction["dtTransactionDateTime"].ToString().Trim();
                ExportTrans.TransTime = drExportTransaction["dtTransactionDateTime"].ToString().Trim();
                strUnicodeRemark = " $" + Convert.ToDateTime(ExportTrans.TransDate).ToString("ddMMyyyy") + "$" + Convert.ToDateTime(ExportTrans.TransTime).ToString("HH:mm:ss");
                ExportTrans.TransDate = Convert.ToDateTime(ExportTrans.TransDate).ToString("MM/dd/yyyy");
                ExportTrans.TransTime = Convert.ToDateTime(ExportTrans.TransTime).ToString("HH:mm:ss");
            }
            else
            {
                // Today and Now are read separately, so a row built exactly at midnight may pair
                // one day's date with the next day's time.
                ExportTrans.TransDate = DateTime.Today.ToString("MM/dd/yyyy");
                ExportTrans.TransTime = DateTime.Now.ToString("HH:mm:ss");
                strUnicodeRemark = " $" + DateTime.Today.ToString("ddMMyyyy") + "$" + DateTime.Now.ToString("HH:mm:ss");
            }
            // Because TransDate is MM/dd/yyyy, the 1 January 1900 sentinel reads the same in
            // either order and is blanked here.
            if (ExportTrans.TransDate == "01/01/1900")
                ExportTrans.TransDate = "";
            // PRICING is "H" only for a purchase whose head plan code is "LIQUID". Every other
            // case, including SIP before it is mapped to P further down, gets "F".
            if (ExportTrans.HeadPlanCode == "LIQUID" && ExportTrans.TransactionType == "P")
                ExportTrans.Pricing = "H";
            else
                ExportTrans.Pricing = "F";

            // These system-plan types set IsSysTransaction, which later adds the six SIP columns
            // and their values. Both places read the same flag, so columns and values stay in
            // step.
            if(ExportTrans.TransactionType =="SIP" || ExportTrans.TransactionType =="SWP" || ExportTrans.TransactionType=="STP" || ExportTrans.TransactionType=="TI" ||ExportTrans.TransactionType=="TO")
            {
                IsSysTransaction = true;
                // REGDate is the plan start date. It is reformatted to MM/dd/yyyy and blanked when
                // it is the 1900 sentinel, and the SIP_REG_DATE column is only sent when it is
                // non-empty.
                ExportTrans.REGDate = drExportTransaction["dtStartDate"].ToString().Trim();
                ExportTrans.SIPRefNo = drExportTransaction["nBaseTransactionNo"].ToString().Trim();
                if (!string.IsNullOrEmpty(ExportTrans.REGDate.Trim()))
                    ExportTrans.REGDate = Convert.ToDateTime(ExportTrans.REGDate).ToString("MM/dd/yyyy");
                if (ExportTrans.REGDate == "01/01/1900")
                    ExportTrans.REGDate = "";
            }

            // Payout codes come from the AMC only when the user's CAMS payment mechanism is "AM".
            // Otherwise both redemption and dividend payout fall back to "CHEQUE".
            if (Convert.ToString(drExportTransaction["sUSERCAMSPAYMEC"]).Trim() == "AM")
            {
                ExportTrans.REDPYMEC = Convert.ToString(drExportTransaction["sAMCPayoutCode"]).Trim();
                ExportTrans.DIVPYMEC = Convert.ToString(drExportTransaction["sAMCPayoutCode"]).Trim();
            }
            else {
                ExportTrans.REDPYMEC = "CHEQUE";
                ExportTrans.DIVPYMEC = "CHEQUE";
            }

            // An "AM" row with an empty sAMCPayoutCode would leave these blank, so each one falls
            // back to "CHEQUE" on its own.
            if (String.IsNullOrEmpty(ExportTrans.REDPYMEC))
            {
                ExportTrans.REDPYMEC = "CHEQUE";
            }
            if (String.IsNullOrEmpty(ExportTrans.DIVPYMEC))
            {
                ExportTrans.DIVPYMEC = "CHEQUE";
            }

            // The mapping runs after IsSysTransaction is set, so a SIP row is exported with
            // TRXN_TYPE "P" and SWP as "R" while still carrying the SIP columns.
            if (ExportTrans.TransactionType == "SIP")
            {
                ExportTrans.TransactionType = "P";
            }
            else if (ExportTrans.TransactionType == "SWP")
            {
                ExportTrans.TransactionType = "R";
            }

            // Units and amount are treated as absent when they parse to zero or less: "0" or "-5"
            // becomes "". A value that does not parse at all is left unchanged. Whether each one
            // is empty decides which of the four column lists below is used.
            double dbUnits = 0;
            double dbAmount = 0;
            if (double.TryParse(ExportTrans.sUnits, out dbUnits))
                if (dbUnits <= 0)
                    ExportTrans.sUnits = "";

            if (double.TryParse(ExportTrans.sAmount, out dbAmount))
                if (dbAmount <= 0)
                    ExportTrans.sAmount = "";

            // NomineeRelation is cleared when there is no nominee name. KYCFlag becomes "N" unless
            // it trims and upper-cases to "Y"; a value that passes is left as it came.
            ExportTrans.NomineeRelation = drExportTransaction["sNomineeRelation"].ToString();
            ExportTrans.KYCFlag = drExportTransaction["sKYC"].ToString();
            //for no NomineeName
            if (ExportTrans.NomineeName.Length == 0)
                ExportTrans.NomineeRelation = "";
            //if not KYC
            if (ExportTrans.KYCFlag.ToUpper().Trim() != "Y")
                ExportTrans.KYCFlag = "N";

            #endregion

            #region Generate ChequeDigitNo
            //Check whether Folio no has ChequeDigitNo
            if (ExportTrans.FolioNo.Contains("/"))
            {
                // A folio such as "12345/7" is split into FolioNo "12345" and check digit "7". Any
                // parts after the second are ignored.
                string[] arrFolioCheck = ExportTrans.FolioNo.Split("/".ToCharArray());
                ExportTrans.FolioNo = arrFolioCheck[0].ToString();
                ExportTrans.ChequeDigitNo = arrFolioCheck[1].ToString();
            }
            #endregion
            
            // The statement is built as a column list and a matching list of '?' markers. Every
            // optional column added below has an optional value added later under the same
            // condition, and the order of the two must match exactly.
            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();
            // Four column prefixes cover the unit/amount cases. For example, sUnits "" and sAmount
            // "5000" takes the branch that lists AMOUNT but not UNITS.
            if (ExportTrans.sUnits.Length == 0 && ExportTrans.sAmount.Length == 0)
            {

                strSQL.Append("Insert into " + DBFFilePath + "\\" + DBFFileName +
                    "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,");
            }
            else if (ExportTrans.sUnits.Length == 0)
            {
                strSQL.Append("Insert into " + DBFFilePath + "\\" + DBFFileName +
                    "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,AMOUNT,");

            }
            else if (ExportTrans.sAmount.Length == 0)
            {
                strSQL.Append("Insert into " + DBFFilePath + "\\" + DBFFileName +
                    "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,UNITS,");

            }
            else
            {
                strSQL.Append("Insert into " + DBFFilePath + "\\" + DBFFileName +
                    "(AMC_CODE,BROKE_CD,SBBR_CODE,USER_CODE,USR_TXN_NO,APPL_NO,FOLIO_NO,CK_DIG_NO,TRXN_TYPE,SCH_CODE,FIRST_NAME,JONT_NAME1,JONT_NAME2,ADD1,ADD2,ADD3,CITY,PINCODE,PHONE_OFF,TRXN_DATE,TRXN_TIME,UNITS,AMOUNT,");

            }

            // From here on, each column list ends with a comma. The trailing comma is removed at
            // the end of the list.
            strSQL.Append("CLOS_AC_CH,DOB,GUARDIAN,TAX_NUMBER,PHONE_RES,FAX_OFF,FAX_RES,EMAIL,ACCT_NO,ACCT_TYPE,BANK_NAME,BR_NAME,BANK_CITY,REINV_TAG,HOLD_NATUR,OCC_CODE,TAX_STATUS,REMARKS,STATE,SUB_TRXN_T,DIV_PY_MEC,");

            // ECS_NO and ALT_FOLIO are only listed when they have a value. The value part repeats
            // both length checks so the counts match.
            if (ExportTrans.ECSNO.Length > 0)
                strSQL.Append("ECS_NO,");
            strSQL.Append("BANK_CODE,");
            if (ExportTrans.AltFolio.Length > 0)
                strSQL.Append("ALT_FOLIO,");
            // FORM6061RE through GF6061RE are listed here but filled with literal '' values rather
            // than parameters further down.
            strSQL.Append("ALT_BROKER,LOCATION,RED_PY_MEC,PRICING,PAN_2_HLDR,PAN_3_HLDR,NOM_NAME,NOM_RELAT,GUARDIAN_P,INSTRMNO,UINNO,VALID_PAN,GVALID_PAN,JH1VALPAN,JH2VALPAN,FORM6061RE,JH1F6061RE,JH2F6061RE,GF6061RE,GSIP_CODE,");

            // This tests the length without trimming, while the value part trims before testing. A
            // whitespace-only REGDate does not occur here because it is trimmed when it is set
            // above.
            if (ExportTrans.REGDate.Length > 0)
                strSQL.Append("SIP_REG_DATE,");

            strSQL.Append("FIRST_HLDR_MIN,JH1_MIN,JH2_MIN,GUARDIAN_MIN,NEFT_CODE,RTGS_CODE,EMAIL_ACST,MOBILE_NO,DP_ID,POA_TYPE,TRXN_MODE,TRXN_SIGN,");

            strSQL.Append("ADDL_ADDR1,ADDL_ADDR2,ADDL_ADDR3,ADDL_CITY,ADDL_STATE,ADDCOUNTRY,ADDL_PIN,NOM2_NAME,NOM2_RELAT,NOM3_NAME,NOM3_RELAT,CHECK_FLAG,TH_P_PYT,KYC,FIRC_STA,");

            // The six SIP columns follow FIRC_STA, and their values are appended in the same
            // position after FIRC_STA's value.
            if (IsSysTransaction)
                strSQL.Append("sip_reg_no,no_of_inst,sip_freq,start_date,end_date,inst_no,");


            // The new-format columns are added only when the setting is ON. The value block
            // further down repeats this same branch tree, so any change to one must be mirrored in
            // the other.
            if (MFConfigManager.MF_CAMS_NEW_FORMAT == "ON")
            {
                // After the mapping above, SWP is already "R", so this branch covers every
                // non-redemption type. Redemptions skip the nominee and PAN-exemption columns and
                // get only the EUIN and the three trailing columns.
                if (ExportTrans.TransactionType != "R" && ExportTrans.TransactionType != "SWP") //To stop guardian and nominee parameters
                {
                    // Nominee DOB is read from the row and normalised to dd/MM/yyyy. The minor
                    // flag comes from that date, so Nominee_Minor is only set when a DOB is
                    // present.
                    ExportTrans.NomineeDOB = drExportTransaction["sNomineeDOB"].ToString();
                    ExportTrans.Nominee_Guardian_Name = drExportTransaction["sGuardian"].ToString();
                    if (!string.IsNullOrEmpty(ExportTrans.NomineeDOB))
                    {
                        ExportTrans.NomineeDOB = Convert.ToDateTime(GenericMethods.ConvertToDBDate(ExportTrans.NomineeDOB)).ToString("dd/MM/yyyy");
                        ExportTrans.Nominee_Minor = GenericMethods.IsMinorUser(ExportTrans.NomineeDOB) ? "Y" : "N";
                    }
                    // The guardian name is cut to 35 characters, the same limit used for the joint
                    // holder names.
                    if (ExportTrans.Nominee_Guardian_Name.Length > 35)
                    {
                        ExportTrans.Nominee_Guardian_Name = ExportTrans.Nominee_Guardian_Name.Substring(0, 35);
                    }
                    else
                    {
                        ExportTrans.Nominee_Guardian_Name = ExportTrans.Nominee_Guardian_Name;
                    }

                    // The three nominee columns nomine_dob, nomi_minor and nom_gu_nam are listed
                    // only for a purchase with a nominee DOB whose PurchaseType is not "A". Every
                    // other case lists just the PAN-exemption, KRA and EUIN columns.
                    if (!string.IsNullOrEmpty(ExportTrans.NomineeDOB))
                    {
                        if (ExportTrans.TransactionType == "P" || ExportTrans.TransactionType == "SIP")
                        {
                            if (ExportTrans.PurchaseType != "A")
                            {
                                 // These lists end without a trailing comma, and the next append
                                 // adds its own leading comma.
                                 strSQL.Append("nomine_dob,nomi_minor,nom_gu_nam,fh_pan_exm,jh1_pan_ex,jh2_pan_ex,gu_pan_ex,fh_ex_cat,jh1_ex_cat,jh2_ex_cat,gu_ex_cat,fhkra_ref,jh1kra_ref,jh2kra_ref,gukra_ref,euin_opted,euin");
                            }
                            else
                            {
                                strSQL.Append("fh_pan_exm,jh1_pan_ex,jh2_pan_ex,gu_pan_ex,fh_ex_cat,jh1_ex_cat,jh2_ex_cat,gu_ex_cat,fhkra_ref,jh1kra_ref,jh2kra_ref,gukra_ref,euin_opted,euin");

                            }
                        }
                        else
                        {

                            strSQL.Append("fh_pan_exm,jh1_pan_ex,jh2_pan_ex,gu_pan_ex,fh_ex_cat,jh1_ex_cat,jh2_ex_cat,gu_ex_cat,fhkra_ref,jh1kra_ref,jh2kra_ref,gukra_ref,euin_opted,euin");

                        }
                    }
                    else
                    {

                         strSQL.Append("fh_pan_exm,jh1_pan_ex,jh2_pan_ex,gu_pan_ex,fh_ex_cat,jh1_ex_cat,jh2_ex_cat,gu_ex_cat,fhkra_ref,jh1kra_ref,jh2kra_ref,gukra_ref,euin_opted,euin");

                    }

                    if (MFConfigManager.MF_CAMS_NEW_FORMAT == "ON")
                    {
                        // nom_nt_op, sb_arncode and bank_mand are appended after the EUIN columns
                        // in both branches. The value part appends the matching three values in
                        // the same place.
                        strSQL.Append(",nom_nt_op,sb_arncode,bank_mand");
                    }

                }
                else
                {
                    strSQL.Append("euin_opted,euin");
                    if (MFConfigManager.MF_CAMS_NEW_FORMAT == "ON")
                    {
                        strSQL.Append(",nom_nt_op,sb_arncode,bank_mand");
                    }
                }
            }

            // This trims the trailing comma that remains when no new-format list was appended, for
            // example when the list ends with "FIRC_STA," or "inst_no,".
            if (strSQL.ToString().EndsWith(","))
                strSQL = strSQL.Remove(strSQL.Length - 1, 1);

            // The command object is reused for every row, so the parameters from the previous row
            // are cleared before this row's values are added.
            cmdExportData.Parameters.Clear();
            // Jet OLE DB binds '?' parameters by position, not by name, so the order of these
            // AddValues calls must follow the column list exactly.
            strSQL.Append(") Values(" + AddValues(cmdExportData, ExportTrans.AMCAMCCode, ExportTrans.BrokerCode) + ",");
            strSQL.Append(" " + AddValues(cmdExportData, ExportTrans.SubBrokerCode, drExportTransaction["sAMCUserCode"].ToString()) + ",");
            strSQL.Append(" " + AddValues(cmdExportData, ExportTrans.TransactionSeqNo, ExportTrans.ApplicationNo) + ",");
            strSQL.Append(" " + AddValues(cmdExportData, ExportTrans.FolioNo, ExportTrans.ChequeDigitNo) + ",");
            strSQL.Append(" " + AddValues(cmdExportData, ExportTrans.TransactionType) + ",");
            strSQL.Append(" " + AddValues(cmdExportData, ExportTrans.AMCSchemeCode, ExportTrans.SoloAppName) + ",");
            // Joint holder names are cut to 35 characters. For example, a 40-character name keeps
            // its first 35.
            string strJointName1 = "";
            if (ExportTrans.JontAppName1.Length > 35)
                strJointName1 = ExportTrans.JontAppName1.Substring(0, 35);
            else
                strJointName1 = ExportTrans.JontAppName1;
            string strJointName2 = "";
            if (ExportTrans.JontAppName2.Length > 35)
                strJointName2 = ExportTrans.JontAppName2.Substring(0, 35);
            else
                strJointName2 = ExportTrans.JontAppName2;

            String sPhone1
                            = "";

            // For a DBNull column, ToString() returns "", so the cast to byte[] and
            // GenericMethods.UnCompress only run when stored data exists. The result goes to both
            // PHONE_OFF and PHONE_RES.
            if (drExportTransaction["sPhoneNo"] != null && drExportTransaction["sPhoneNo"].ToString() != "" && drExportTransaction["sPhoneNo"].ToString() != string.Empty)
            {
                sPhone1 = GenericMethods.UnCompress((byte[])drExportTransaction["sPhoneNo"]);
            }


            strSQL.Append(" " + AddValues(cmdExportData, strJointName1, strJointName2) + ",");
            strSQL.Append(" " + AddValues(cmdExportData, ExportTrans.Address1, ExportTrans.Address2) + ",");
            strSQL.Append(" " + AddValues(cmdExportData, ExportTrans.Address3, drExportTransaction["sCity"].ToString()) + ",");
            strSQL.Append(" " + AddValues(cmdExportData, drExportTransaction["sPinCode"].ToString(), sPhone1) + ",");
            strSQL.Append(" " + AddValues(cmdExportData, ExportTrans.TransDate, ExportTrans.TransTime) + ",");

            // UNITS and AMOUNT values are added under the same emptiness tests that chose the
            // column prefix, so a row with neither adds no value here.
            if (ExportTrans.sUnits.Length > 0 && ExportTrans.sAmount.Length > 0)
                strSQL.Append(" " + AddValues(cmdExportData, ExportTrans.sUnits, ExportTrans.sAmount) + ",");

            else if (ExportTrans.sUnits.Length > 0)
                strSQL.Append(AddValues(cmdExportData, ExportTrans.sUnits) + ",");

            else if (ExportTrans.sAmount.Length > 0)
                strSQL.Append(AddValues(cmdExportData, ExportTrans.sAmount) + ",");
            
            // REMARKS combines the transaction sequence number with the date/time marker built at
            // the start of the method.
            ExportTrans.Remark = ExportTrans.TransactionSeqNo + strUnicodeRemark;

            strSQL.Append(" " + AddValues(cmdExportData, ExportTrans.CloseAccount, ExportTrans.DOB) + ",");
            string strGuardianName = "";

            // GUARDIAN is cut to 120 characters, and TAX_NUMBER carries the first holder's PAN.
            if (ExportTrans.GuardianName.Length > 120)
                strGuardianName = ExportTrans.GuardianName.Substring(0, 120);
            else
                strGuardianName = ExportTrans.GuardianName;
            String sEmail = "";
            if (drExportTransaction["sEmail"] != null && drExportTransaction["sEmail"].ToString() != "")
            {
                // The email is stored in a compressed byte form and unpacked the same way as the
                // phone number. An empty column leaves EMAIL as "".
                sEmail = GenericMethods.UnCompress((byte[])drExportTransaction["sEmail"]);
            }
            
            strSQL.Append(" " + AddValues(cmdExportData, strGuardianName, drExportTransaction["sFirstHolderPANNo"].ToString()) + ",");
            // sFax fills both FAX_OFF and FAX_RES, just as sPhone1 fills both phone columns.
            strSQL.Append(" " + AddValues(cmdExportData, sPhone1, drExportTransaction["sFax"].ToString()) + ",");
            strSQL.Append(" " + AddValues(cmdExportData, drExportTransaction["sFax"].ToString(), sEmail) + ",");
            strSQL.Append(" " + AddValues(cmdExportData, drExportTransaction["sAccountNo"].ToString(), drExportTransaction["sAccountTypeDesc"].ToString()) + ",");
            strSQL.Append(" " + AddValues(cmdExportData, ExportTrans.BankName.Trim(), ExportTrans.BranchName.Trim()) + ",");
            strSQL.Append(" " + AddValues(cmdExportData, drExportTransaction["sBankBranchCity"].ToString(), ExportTrans.ReinvestFlag) + ",");
            strSQL.Append(" " + AddValues(cmdExportData, drExportTransaction["sHoldingMode"].ToString(), drExportTransaction["sOccupationCode"].ToString()) + ",");
            strSQL.Append(" " + AddValues(cmdExportData, drExportTransaction["sTaxStatus"].ToString(), ExportTrans.Remark) + ",");
            strSQL.Append(" " + AddValues(cmdExportData, drExportTransaction["sState"].ToString()) + ",");
            strSQL.Append(" " + AddValues(cmdExportData, ExportTrans.SubTransactionType, ExportTrans.DIVPYMEC) + ",");

            // These conditions repeat the ECS_NO and ALT_FOLIO column tests so that each optional
            // value lines up with its column.
            if (ExportTrans.ECSNO.Length > 0)
                strSQL.Append(" " + AddValues(cmdExportData, ExportTrans.ECSNO) + ",");
            strSQL.Append(" " + AddValues(cmdExportData, ExportTrans.BANKCODE) + ",");
            if (ExportTrans.AltFolio.Length > 0)
            {
                strSQL.Append(" " + AddValues(cmdExportData, ExportTrans.AltFolio) + ",");
            }

            string sValidPan1 = string.Empty;
            string sValidPan2 = string.Empty;
            string sValidPan3 = string.Empty;
            string sValidPan4 = string.Empty;

            // Each VALID_PAN-style column is sent as "Y" only when the row holds exactly "Y". Any
            // other value, including "N", is sent as an empty string.
            if (drExportTransaction["sFirstHolderValidPAN"].ToString() == "Y")
            {
                sValidPan1 = drExportTransaction["sFirstHolderValidPAN"].ToString();
            }
            if (drExportTransaction["sGuardianValidPAN"].ToString() == "Y")
            {
                sValidPan2 = drExportTransaction["sGuardianValidPAN"].ToString();
            }
            if (drExportTransaction["sSecondHolderValidPAN"].ToString() == "Y")
            {
                sValidPan3 = drExportTransaction["sSecondHolderValidPAN"].ToString();
            }
            if (drExportTransaction["sThirdHolderValidPAN"].ToString() == "Y")
            {
                sValidPan4 = drExportTransaction["sThirdHolderValidPAN"].ToString();
            }

            // One call adds four markers for ALT_BROKER, LOCATION, RED_PY_MEC and PRICING, in that
            // order.
            strSQL.Append(" " + AddValues(cmdExportData, ExportTrans.AltBrpkerCode, drExportTransaction["sLocationCode"].ToString(), ExportTrans.REDPYMEC, ExportTrans.Pricing) + ",");
            strSQL.Append(" " + AddValues(cmdExportData, drExportTransaction["sSecondHolderPANNo"].ToString(), drExportTransaction["sThirdHolderPANNo"].ToString()) + ",");
          
            string strNominee = "";
            // NOM_NAME is cut to 40 characters. NOM_RELAT was already cleared above when the
            // nominee name is empty.
            if (ExportTrans.NomineeName.Length > 40)
                strNominee = ExportTrans.NomineeName.Substring(0, 40);
            else
                strNominee = ExportTrans.NomineeName;

            strSQL.Append(" " + AddValues(cmdExportData, strNominee, ExportTrans.NomineeRelation) + ",");
            strSQL.Append(" " + AddValues(cmdExportData, ExportTrans.GuardianPAN, string.Empty, string.Empty) + ",");// instrno, uid not applicable
            strSQL.Append(" " + AddValues(cmdExportData, sValidPan1, sValidPan2) + ",");
            // The four '' literals fill the Form 60/61 columns directly in the SQL text, with no
            // parameters. They are followed by GSIP_CODE.
            strSQL.Append(" " + AddValues(cmdExportData, sValidPan3, sValidPan4) + ",'','','',''," + AddValues(cmdExportData, ExportTrans.GSIPCode) + ",");
            // SIP_REG_DATE's value is added only when its column was listed, so the marker count
            // stays equal to the column count.
            if (ExportTrans.REGDate.Trim().Length > 0)
                strSQL.Append(" " + AddValues(cmdExportData, ExportTrans.REGDate) + ",");

            // EMAIL_ACST is always "E". The mobile number is unpacked from its compressed bytes
            // when present, otherwise it is sent as "".
            string strBankEMailFlag = "E";
            String sMobileNo = "";
           
            if (drExportTransaction["sMobileNo"] != null && drExportTransaction["sMobileNo"].ToString() != "" && drExportTransaction["sMobileNo"].ToString() != string.Empty)
            {
                sMobileNo = GenericMethods.UnCompress((byte[])drExportTransaction["sMobileNo"]);
            }

            strSQL.Append(" " + AddValues(cmdExportData, drExportTransaction["sFirstHolderMIN"].ToString(), drExportTransaction["sSecondHolderMIN"].ToString()) + ",");
            // IFSC is sent as both NEFT_CODE and RTGS_CODE, and the trailing '' fills DP_ID.
            strSQL.Append(" " + AddValues(cmdExportData, drExportTransaction["sThirdHolderMIN"].ToString(), drExportTransaction["sGuardianMIN"].ToString(), ExportTrans.IFSC, ExportTrans.IFSC, strBankEMailFlag, sMobileNo) + ",'',");
            // POA_TYPE comes from configuration. TRXN_MODE and TRXN_SIGN are fixed at 'W' and 'Y'
            // as literals.
            strSQL.Append(" " + AddValues(cmdExportData, MFConfigManager.MF_POA_TYPE) + ",'W','Y',");


            // City and state are folded into ADDL_CITY and cut to 35 characters. For example, city
            // "Pune" and state "MH" give "Pune MH", and ADDL_STATE is then sent empty.
            string strCity = ExportTrans.AlternateCity + " " + ExportTrans.AlternateState;
            string strAlternateCity = "";
            if (strCity.Length > 35)
                strAlternateCity = strCity.Substring(0, 35);
            else
                strAlternateCity = strCity;

            // Clearing AlternateState changes the shared ExportTrans instance, so the state is
            // gone from it after this call.
            ExportTrans.AlternateState = "";

            strSQL.Append(AddValues(cmdExportData, ExportTrans.AlternateAddress1, ExportTrans.AlternateAddress2, ExportTrans.AlternateAddress3) + ",");

            strSQL.Append(AddValues(cmdExportData, strAlternateCity, ExportTrans.AlternateState, ExportTrans.AlternateCountry, ExportTrans.AlternatePincode) + ",");

            // CHECK_FLAG carries the NRI marker "Y" or "N". The four '' literals before it fill
            // the second and third nominee name and relation columns.
            string strNRIClient = ExportTrans.NRIClient ? "Y" : "N";

            strSQL.Append("'','','',''," + AddValues(cmdExportData, strNRIClient, ExportTrans.ThirdPartyPayment, ExportTrans.KYC, ExportTrans.FIRC) + ",");

            // The SIP values follow the order of the six SIP columns: reference from
            // nBaseTransactionNo, instalment count, frequency mapped by GetFrequencyValueforCAMS,
            // start date, end date and instalment id.
            if (IsSysTransaction)
                strSQL.Append(AddValues(cmdExportData, ExportTrans.SIPRefNo, ExportTrans.NoOfInstalments, MFCommonMethods.GetFrequencyValueforCAMS(ExportTrans.FrequencyVal), ExportTrans.REGDate, ExportTrans.EndDate, ExportTrans.InstalmentId) + ",");

            //Added for CAMS

            if (MFConfigManager.MF_CAMS_NEW_FORMAT == "ON")
            {
                // This mirrors the column branch above. The PAN-exempt flags are forced to "N"
                // before they are sent, whatever they held on entry.
                if (ExportTrans.TransactionType != "R" && ExportTrans.TransactionType != "SWP") //To stop guardian and nominee parameters
                {
                    ExportTrans.FirstHolder_PAN_Exempt = "N";
                    ExportTrans.JointHolder1_PAN_Exempt = "N";
                    ExportTrans.JointHolder2_PAN_Exempt = "N";
                    ExportTrans.Guardian_PAN_Exempt = "N";

                    // Seventeen values go out when the nominee columns were listed, and fourteen
                    // otherwise. The same NomineeDOB, type and PurchaseType tests must decide both
                    // lists.
                    if (!string.IsNullOrEmpty(ExportTrans.NomineeDOB))
                    {
                        if (ExportTrans.TransactionType == "P" || ExportTrans.TransactionType == "SIP")
                        {
                            if (ExportTrans.PurchaseType != "A")
                            {
                                strSQL.Append(AddValues(cmdExportData, ExportTrans.NomineeDOB, ExportTrans.Nominee_Minor, ExportTrans.Nominee_Guardian_Name, ExportTrans.FirstHolder_PAN_Exempt, ExportTrans.JointHolder1_PAN_Exempt, ExportTrans.JointHolder2_PAN_Exempt, ExportTrans.Guardian_PAN_Exempt, ExportTrans.FirstHolder_Exempt_Category, ExportTrans.JointHolder1_Exempt_Category, ExportTrans.JointHolder2_Exempt_Category, ExportTrans.Guardian_Exempt_Category, ExportTrans.FirstHolder_Exempt_ReferenceNo, ExportTrans.JointHolder1_Exempt_ReferenceNo, ExportTrans.JointHolder2_Exempt_ReferenceNo, ExportTrans.Guardian_Exempt_ReferenceNo, ExportTrans.EUIN_Opted, ExportTrans.EUIN));
                            }
                            else
                            {
                                strSQL.Append(AddValues(cmdExportData, ExportTrans.FirstHolder_PAN_Exempt, ExportTrans.JointHolder1_PAN_Exempt, ExportTrans.JointHolder2_PAN_Exempt, ExportTrans.Guardian_PAN_Exempt, ExportTrans.FirstHolder_Exempt_Category, ExportTrans.JointHolder1_Exempt_Category, ExportTrans.JointHolder2_Exempt_Category, ExportTrans.Guardian_Exempt_Category, ExportTrans.FirstHolder_Exempt_ReferenceNo, ExportTrans.JointHolder1_Exempt_ReferenceNo, ExportTrans.JointHolder2_Exempt_ReferenceNo, ExportTrans.Guardian_Exempt_ReferenceNo, ExportTrans.EUIN_Opted, ExportTrans.EUIN));

                            }
                        }
                        else
                        {

                            strSQL.Append(AddValues(cmdExportData, ExportTrans.FirstHolder_PAN_Exempt, ExportTrans.JointHolder1_PAN_Exempt, ExportTrans.JointHolder2_PAN_Exempt, ExportTrans.Guardian_PAN_Exempt, ExportTrans.FirstHolder_Exempt_Category, ExportTrans.JointHolder1_Exempt_Category, ExportTrans.JointHolder2_Exempt_Category, ExportTrans.Guardian_Exempt_Category, ExportTrans.FirstHolder_Exempt_ReferenceNo, ExportTrans.JointHolder1_Exempt_ReferenceNo, ExportTrans.JointHolder2_Exempt_ReferenceNo, ExportTrans.Guardian_Exempt_ReferenceNo, ExportTrans.EUIN_Opted, ExportTrans.EUIN));
                        }
                    }
                    else
                    {

                        strSQL.Append(AddValues(cmdExportData, ExportTrans.FirstHolder_PAN_Exempt, ExportTrans.JointHolder1_PAN_Exempt, ExportTrans.JointHolder2_PAN_Exempt, ExportTrans.Guardian_PAN_Exempt, ExportTrans.FirstHolder_Exempt_Category, ExportTrans.JointHolder1_Exempt_Category, ExportTrans.JointHolder2_Exempt_Category, ExportTrans.Guardian_Exempt_Category, ExportTrans.FirstHolder_Exempt_ReferenceNo, ExportTrans.JointHolder1_Exempt_ReferenceNo, ExportTrans.JointHolder2_Exempt_ReferenceNo, ExportTrans.Guardian_Exempt_ReferenceNo, ExportTrans.EUIN_Opted, ExportTrans.EUIN));

                    }

                    if (MFConfigManager.MF_CAMS_NEW_FORMAT == "ON")
                    {
                        // The leading comma is needed because the EUIN value list above ends
                        // without one.
                        strSQL.Append("," + AddValues(cmdExportData, ExportTrans.strNomination_Not_Opted, ExportTrans.strSubBroker_ARN_Code, ExportTrans.strBank_Mandate_Proof_Submitted));
                    }

                }
                else
                {
                    strSQL.Append(AddValues(cmdExportData, ExportTrans.EUIN_Opted, ExportTrans.EUIN));
                    if (MFConfigManager.MF_CAMS_NEW_FORMAT == "ON")
                    {
                        strSQL.Append("," + AddValues(cmdExportData, ExportTrans.strNomination_Not_Opted, ExportTrans.strSubBroker_ARN_Code, ExportTrans.strBank_Mandate_Proof_Submitted));
                    }
                }
            }


            // When the new format is OFF, the value list ends with a comma from the last block. It
            // is trimmed before the closing parenthesis.
            if (strSQL.ToString().EndsWith(","))
                strSQL = strSQL.Remove(strSQL.Length - 1, 1);

            strSQL.Append(")");

            // Only the SQL text with its '?' markers is logged. The bound parameter values do not
            // appear in it.
            if (ConfigurationManager.AppSettings["ErrorLogging"] == "ON")
                ErrorLog.WriteLog("RTACams", "InsertTransaction", strSQL.ToString());

            cmdExportData.CommandText = strSQL.ToString();
            cmdExportData.Connection = conExport;
            // TotalRecords is counted before execution. If ExecuteNonQuery throws, the exception
            // leaves the method and no response is returned.
            objGenericResponse.TotalRecords++;

            cmdExportData.ExecuteNonQuery();
            int nStatusId = 2;
            // Status 2 is set through stp_MFUpdateOrderStatus only after the DBF row is written.
            // SucessRecords and the fund row both depend on that call changing at least one row.
            int nUpdateStatus = DatabaseFactory.CreateDatabase(strMFConnectionString).ExecuteNonQuery("stp_MFUpdateOrderStatus", drExportTransaction["nTransactionNo"].ToString(), nStatusId, ExportTrans.AdminId, ExportTrans.ExportId);
            if (nUpdateStatus > 0)
            {
                #region Fund export Logic

                // The fund file gets a row only for purchases. SIP has already been mapped to "P"
                // above, and it uses the connection opened by CreateExportFiles.
                System.Text.StringBuilder strSQLFund = new System.Text.StringBuilder();

                if (ExportTrans.TransactionType == "P" || ExportTrans.TransactionType == "SIP")
                {

                    // An empty amount is sent to the fund file as "0.00". This changes the shared
                    // ExportTrans.sAmount as well.
                    if (ExportTrans.sAmount.Length == 0)
                        ExportTrans.sAmount = "0.00";

                    cmdFundExportData.Parameters.Clear();
                    // Values follow the CREATE TABLE order: AMC code, scheme bank account, scheme
                    // code, client account as folio, sequence number, date, amount and first
                    // holder name.
                    strSQLFund.Append("INSERT INTO [" + FundFileName + "](AMC_CODE,BANKACNO,SCH_CODE,FOLIO_NO,TXN_NO,TRXN_DATE,AMOUNT,FirstHolderName ) Values(" + AddValues(cmdFundExportData, ExportTrans.AMCAMCCode) + ",");
                    strSQLFund.Append(" " + AddValues(cmdFundExportData, drExportTransaction["sSchemeBankAccountNo"].ToString(), ExportTrans.AMCSchemeCode) + ",");
                    strSQLFund.Append(" " + AddValues(cmdFundExportData, drExportTransaction["sClientAccountNo"].ToString(), ExportTrans.TransactionSeqNo) + ",");
                    strSQLFund.Append(" " + AddValues(cmdFundExportData, ExportTrans.TransDate, ExportTrans.sAmount, ExportTrans.SoloAppName) + ")");

                    cmdFundExportData.CommandText = strSQLFund.ToString();
                    cmdFundExportData.Connection = conFundExport;
                    cmdFundExportData.ExecuteNonQuery();
                }


                #endregion

                // Success is counted only when the status update changed rows. A zero result
                // returns with TotalRecords 1 and SucessRecords 0, after the DBF row has already
                // been written.
                objGenericResponse.SucessRecords++;
                return objGenericResponse;

            }
            else
                return objGenericResponse;
        }
        #endregion

        #region CreateNCTFile
        /// <summary>
        /// Opens the workbook at NCTFilePath with the Jet Excel 8.0 driver, with the first row as
        /// headers, and creates a sheet named NCTFileName with the full non-commercial column set.
        /// It stores the connection and command in the same fund fields that CreateExportFiles
        /// uses, so the nomination and address inserts write through whichever was opened last. It
        /// returns true, and errors come back as exceptions.
        /// </summary>
        protected override bool CreateNCTFile(string strAMCCode)
        {
            conFundExport = new OleDbConnection();
            cmdFundExportData = new OleDbCommand();

            string szFundConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + NCTFilePath + ";Extended Properties=\"Excel 8.0;HDR=YES;\"";

            conFundExport.ConnectionString = szFundConnectionString;
            conFundExport.Open();

            string strSQLCreateFundData = string.Empty;

            strSQLCreateFundData = "Create Table " + NCTFileName + " (AMC_CODE char(30),USER_CODE char(10),USER_TRANS_NO char(10),BROKER_CODE char(20),FOLIO_NO char(15),CHECK_NO char(5),TRANS_TYPE char(7),FIRST_NAME char(20),MIDDLE_NAME char(35),LAST_NAME char(35),ADD1 char(40),ADD2 char(40),ADD3 char(40),CITY char(35),STATE char(2),COUNTRY char(40),PINCODE char(20),PHONE_RES char(35),PHONE_OFF char(35),FAX_OFF char(35),FAX_RES char(35),EMAIL char(100),PAN_NO char(10),DIV_PAYMENT_MECH char(7),PAYMENT_MECHANISM char(7),SCHEME_CODE char(15),ALL_PLANS char(1),HOLDING_NATURE char(2),REMARKS char(250),REINVEST_TAG char(1),BANK_NAME char(75),BR_NAME char(50),BANK_CITY char(50),ECS_NO char(9),ACCT_NO char(40),ACC_TYPE char(5),NOM_RELATION char(20),NOM_DOB char(20),NOM_DATE char(20),NOM_GUARDIAN char(20),INVESTOR_TAX_STATUS char(5))";

            cmdFundExportData.CommandText = strSQLCreateFundData;
            cmdFundExportData.Connection = conFundExport;
            cmdFundExportData.ExecuteNonQuery();


            return true;
        }
        #endregion

        #region Insert Nominee Details
        /// <summary>
        /// Insert Nominee Details
        /// </summary>
        /// <param name="strAMCCode">AMC Code</param>
        /// <param name="drModifyNomination">Nomination Details</param>
        /// <returns>Generic Response</returns>
        protected override GenericResponse InsertNomination(string strAMCCode, System.Data.DataRow drModifyNomination, string strMFConnectionString, string strExportBatchId)
        {

            // Writes one NOM row to the NCT sheet and then marks the NCT record as exported. Only
            // the twelve listed columns are filled, and the sheet leaves the rest blank.
            GenericResponse objGenericResponse = new GenericResponse();
            string strTransType = "NOM";

            // Both dates end up as MM/dd/yyyy. The nominee DOB first goes through
            // ConvertToNormalDate, and an empty value stays empty and is written that way.
            string strNominationDate = drModifyNomination["dtNomDate"].ToString();
            string strNomineeDOB = drModifyNomination["dtNomineeDOB"].ToString();
            strNomineeDOB = MFCommonMethods.ConvertToNormalDate(strNomineeDOB);

            if (!string.IsNullOrEmpty(strNominationDate.Trim()))
                strNominationDate = Convert.ToDateTime(strNominationDate).ToString("MM/dd/yyyy");
            if (!string.IsNullOrEmpty(strNomineeDOB.Trim()))
                strNomineeDOB = Convert.ToDateTime(strNomineeDOB).ToString("MM/dd/yyyy");

            string strNomName = MFCommonMethods.ReplaceApostrophe(drModifyNomination["sNomineeFirstName"].ToString() + " " + drModifyNomination["sNomineeLastName"].ToString());

            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();

            // The fund command is shared with the address-change path and the fund export, so the
            // earlier parameters are cleared first.
            cmdFundExportData.Parameters.Clear();
            strSQL = strSQL.Append("INSERT INTO [" + NCTFileName + "](AMC_CODE,USER_CODE,BROKER_CODE,FOLIO_NO,TRANS_TYPE,FIRST_NAME,LAST_NAME,SCHEME_CODE,NOM_RELATION,NOM_DOB,NOM_DATE,NOM_GUARDIAN) Values(");
            strSQL = strSQL.Append(" " + AddValues(cmdFundExportData, drModifyNomination["sAMCAMCCode"].ToString().Trim(), drModifyNomination["sUserId"].ToString()) + ",");
            strSQL = strSQL.Append(" " + AddValues(cmdFundExportData, drModifyNomination["sBrokerCode"].ToString(), drModifyNomination["sClientAccountNo"].ToString().Trim(), strTransType) + ",");
            strSQL = strSQL.Append(" " + AddValues(cmdFundExportData, drModifyNomination["sFName"].ToString(), drModifyNomination["sLName"].ToString()) + ",");
            strSQL = strSQL.Append(" " + AddValues(cmdFundExportData, drModifyNomination["sAMCSchemeCode"].ToString().Trim(), drModifyNomination["sRelation"].ToString(), strNomineeDOB) + ",");
            // NOM_GUARDIAN joins the guardian's first and last names with a space, so with no
            // guardian it is " ".
            strSQL = strSQL.Append(" " + AddValues(cmdFundExportData, strNominationDate, drModifyNomination["sGuardianFirstName"].ToString() + " " + drModifyNomination["sGuardianLastName"].ToString()) + ")");


            cmdFundExportData.CommandText = strSQL.ToString();
            cmdFundExportData.Connection = conFundExport;
            // TotalRecords is counted before the insert. A failed insert throws before the status
            // update and before success is counted.
            objGenericResponse.TotalRecords++;

            cmdFundExportData.ExecuteNonQuery();


            // The Enterprise Library database is created once and cached in dbMutualFund for later
            // rows, so the connection string from the first call is the one used.
            if (dbMutualFund == null)
            {
                dbMutualFund = DatabaseFactory.CreateDatabase(strMFConnectionString);
            }
            // The returned row count is not checked, so SucessRecords is increased whenever the
            // stored procedure call does not throw.
            decimal nRowCount = dbMutualFund.ExecuteNonQuery("stp_MFUpdateNCTExportStatus", drModifyNomination["nNCTId"].ToString().Trim(), strExportBatchId);

            objGenericResponse.SucessRecords++;
            return objGenericResponse;


        }
        #endregion

        #region Insert Address Change
        /// <summary>
        /// Insert Address Change
        /// </summary>
        /// <param name="strAMCCode">AMC Code</param>
        /// <param name="drModifyAddressDetails">Address Details</param>
        /// <returns>Generic Response</returns>
        protected override GenericResponse InsertAddressChange(string strAMCCode, System.Data.DataRow drModifyAddressDetails, string strMFConnectionString, string strExportBatchId)
        {
            // Writes one COA row with the new address and contact details into the NCT sheet, then
            // updates the NCT export status in the same way as InsertNomination.
            string strUserId = drModifyAddressDetails["sUserId"].ToString().Trim();
            string strGroupId = drModifyAddressDetails["sGroupId"].ToString().Trim();
            GenericResponse objGenericResponse = new GenericResponse();

            string strTransType = "COA";

            string sPhone1 = "";
            
            // Phone and email are stored compressed and are unpacked only when the column is not
            // DBNull, which ToString() shows as "". Otherwise they stay empty.
            if (drModifyAddressDetails["sPhoneNo"] != null && drModifyAddressDetails["sPhoneNo"].ToString() != "" && drModifyAddressDetails["sPhoneNo"].ToString() != string.Empty)
            {
                sPhone1 = GenericMethods.UnCompress((byte[])drModifyAddressDetails["sPhoneNo"]);
            }
            String sEmail = "";
            if (drModifyAddressDetails["sEmail"] != null && drModifyAddressDetails["sEmail"].ToString() != "" && drModifyAddressDetails["sEmail"].ToString() != string.Empty)
            {
                sEmail = GenericMethods.UnCompress((byte[])drModifyAddressDetails["sEmail"]);
            }

            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();

            // The marker groups below must follow the nineteen listed columns: AMC, user, broker,
            // folio, the "COA" type, names, three address lines, city, state, country, PIN, phone,
            // fax, email, tax status and scheme.
            cmdFundExportData.Parameters.Clear();
            strSQL = strSQL.Append("INSERT INTO [" + NCTFileName + "](AMC_CODE,USER_CODE,BROKER_CODE,FOLIO_NO,TRANS_TYPE,FIRST_NAME,LAST_NAME,ADD1,ADD2,ADD3,CITY,STATE,COUNTRY,PINCODE,PHONE_RES,FAX_RES,EMAIL,INVESTOR_TAX_STATUS,SCHEME_CODE) Values(");
            strSQL = strSQL.Append(" " + AddValues(cmdFundExportData, drModifyAddressDetails["sAMCAMCCode"].ToString(), drModifyAddressDetails["sUserId"].ToString()) + ",");
            strSQL = strSQL.Append(" " + AddValues(cmdFundExportData, drModifyAddressDetails["sBrokerCode"].ToString(), drModifyAddressDetails["sClientAccountNo"].ToString(), strTransType) + ",");
            strSQL = strSQL.Append(" " + AddValues(cmdFundExportData, drModifyAddressDetails["sFName"].ToString(), drModifyAddressDetails["sLName"].ToString()) + ",");
            strSQL = strSQL.Append(" " + AddValues(cmdFundExportData, drModifyAddressDetails["sAddress1"].ToString(), drModifyAddressDetails["sAddress2"].ToString()) + ",");
            strSQL = strSQL.Append(" " + AddValues(cmdFundExportData, drModifyAddressDetails["sAddress3"].ToString(), drModifyAddressDetails["sCityDesc"].ToString()) + ",");
            strSQL = strSQL.Append(" " + AddValues(cmdFundExportData, drModifyAddressDetails["sStateCode"].ToString(), drModifyAddressDetails["sCountry"].ToString()) + ",");
            strSQL = strSQL.Append(" " + AddValues(cmdFundExportData, drModifyAddressDetails["sPIN"].ToString()) + ",");
            strSQL = strSQL.Append(" " + AddValues(cmdFundExportData, sPhone1) + ",");
            strSQL = strSQL.Append(" " + AddValues(cmdFundExportData, drModifyAddressDetails["sFax"].ToString()) + ",");
            strSQL = strSQL.Append(" " + AddValues(cmdFundExportData, sEmail) + ",");
            strSQL = strSQL.Append(" " + AddValues(cmdFundExportData, drModifyAddressDetails["sTaxStatusCode"].ToString(), drModifyAddressDetails["sAMCSchemeCode"].ToString()) + ")");

            cmdFundExportData.CommandText = strSQL.ToString();
            cmdFundExportData.Connection = conFundExport;
            objGenericResponse.TotalRecords++;

            cmdFundExportData.ExecuteNonQuery();


            // This shares the cached dbMutualFund with InsertNomination, so whichever runs first
            // creates it.
            if (dbMutualFund == null)
            {
                dbMutualFund = DatabaseFactory.CreateDatabase(strMFConnectionString);
            }
            decimal nRowCount = dbMutualFund.ExecuteNonQuery("stp_MFUpdateNCTExportStatus", drModifyAddressDetails["nNCTId"].ToString().Trim(), strExportBatchId);

            // As with nominations, success is counted whatever row count
            // stp_MFUpdateNCTExportStatus returns.
            objGenericResponse.SucessRecords++;
            return objGenericResponse;


        }
        #endregion

        /// <summary>
        /// Adds one positional '?' parameter per value and returns the markers joined by commas.
        /// For example, two values give "?,?" and add two parameters at the end of the command's
        /// list. Convert.ToString turns null into "" and other objects into their string form, so
        /// every parameter is sent as text, including dates and amounts.
        /// </summary>
        private static string AddValues(OleDbCommand cmd, params object[] values)
        {
            string[] markers = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                cmd.Parameters.AddWithValue("?", Convert.ToString(values[i]));
                markers[i] = "?";
            }
            return string.Join(",", markers);
        }
        #endregion
    }
}
