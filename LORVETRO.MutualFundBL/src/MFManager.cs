/*
 * Serves the mutual fund screens as static methods that each open a database from a passed
 * connection string, run one stored procedure and wrap the result in a GenericResponse, setting
 * ResponseStatus and, for most writes, a message looked up by code through MsgManager.
 * SubmitTransaction fills in a default demat folio when one is missing and hands the order to an
 * AMC handler chosen by AMC code. PGRMSFundTransfer debits the order amount from the user's funds
 * under product 8, first pulling any shortfall from other products in priority order after a
 * reserve is held back, and then stamps the payment reference with an MF scheme description. The
 * Get and Insert pairs for dividend, holding, folio and nominee changes are linked only through
 * the database: each Get flags a blocking status with message MF2, and the matching Insert records
 * the change.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;

using Microsoft.Practices.EnterpriseLibrary.Data;

using LORVETRO.GenericBL;
using LORVETRO.UserBL;

namespace LORVETRO.MutualFundBL
{
    public partial class MFManager
    {
        static int intRecordCount;
        public MFManager()
        {
        }
        #region Constants

        /// <summary>
        /// Column-name strings such as "Code" and "FolioNo" offered to callers; being const, their
        /// values are compiled into every caller that uses them, so changing one means rebuilding
        /// those callers too.
        /// </summary>
        public const string COLTISchemeCode = "Code";
        public const string COLTIFolioNo = "FolioNo";
        public const string COLTIUnits = "Units";
        public const string COLTIMergeOnline = "MergeOnline";
        public const string COLTIOnlineFolioNo = "OnlineFolioNo";
        public const string COLTIFormNo = "FormNo";
        public const string COLTITransNo = "TransNo";

        #endregion Constants

        #region Validation Related Methods

        /// <summary>
        /// Completes the folio for demat allocation, picks the AMC handler and returns whatever
        /// that handler's SubmitTransaction returns. objTransactionDetails is changed in place, so
        /// the caller also sees any FolioNo and DPType filled in here.
        /// </summary>
        static public GenericResponse SubmitTransaction(TransactionDetails objTransactionDetails, bool bXPlazaEnabled)
        {
            // Called first on every submission, before the User and AMC objects are built.
            GenericMethods.SetSpecialPANs();

            AMC amc;
            // The user is built from the ids carried on the transaction; its UserInfo supplies the
            // MF connection string handed to the AMC handler below.
            User objUserDetails = new User(objTransactionDetails.UserId, objTransactionDetails.GroupId);

            // Mode "D" is the only mode that touches the folio. A FolioNo of "", "   " or "0"
            // counts as unset and is replaced; any other value, such as "12345", is kept. FolioNo
            // must not be null, since Trim is called on it.
            if (objTransactionDetails.AllocationMode == "D")
            {
                if (objTransactionDetails.FolioNo.Trim() == string.Empty || objTransactionDetails.FolioNo.Trim() == "0")
                {
                    // The folio becomes the client beneficiary id of the user's default DP, and
                    // DPType is taken from the same default DP so the two stay paired.
                    objTransactionDetails.FolioNo = objUserDetails.GetDefaultDPDetails().ClientBeneficiaryId;
                    objTransactionDetails.DPType = objUserDetails.GetDefaultDPDetails().DPType;
                }

            }

            // Only an AMC code equal to UTI gets the AMCUti handler. Every other code goes to
            // AMCUniversal.
            if (string.Compare(objTransactionDetails.AMCCode, "UTI") == 0)
                amc = new AMCUti(objTransactionDetails, objUserDetails.UserInfo.MFConString);
            else
            {
                amc = new AMCUniversal(objTransactionDetails, objUserDetails.UserInfo.MFConString);
            }

            // The handler gets the transaction both at construction and here, along with the user
            // and the XPlaza flag; its response is passed back unchanged.
            return amc.SubmitTransaction(objTransactionDetails, objUserDetails, bXPlazaEnabled);
        }

        #endregion Validation Related Methods

        #region Search Related Methods
        /// <summary>
        /// This function will be called at the time of user transaction to check whether
        /// he is eligible to allot the transactions or not. Make use of WAUser Table
        /// </summary>
        static public GenericResponse GetUserDetails(string strUserId, string strGroupId, string strWAConnectionString)
        {
            // Only success is recorded: a non-null DataSet sets ResponseStatus true, a null one
            // leaves it unset, and no message is added on either path.
            GenericResponse objGenericResponse = new GenericResponse();
            Database db = DatabaseFactory.CreateDatabase(strWAConnectionString, true);

            // Enterprise Library matches these values to the procedure's parameters by position,
            // so the order user id, group id must match the procedure's declaration; the same
            // holds for every call of this form below.
            objGenericResponse.ResponseDataset = db.ExecuteDataSet("stp_WAGetUser", strUserId, strGroupId);

            if (objGenericResponse.ResponseDataset != null)
            {
                objGenericResponse.ResponseStatus = true;
            }

            return objGenericResponse;
        }

        /// <summary>
        /// This function will be used at the time of search screen load for MF.
        /// Only active AMCList will be returned here.
        /// </summary>
        static public GenericResponse GetActiveAMCList(string strMFConnection, string strXPlazaGroupId)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            // Messages is created up front so the failure branch can add to it.
            objGenericResponse.Messages = new List<string>();
            Database db = DatabaseFactory.CreateDatabase(strMFConnection, true);

            // Active AMCs are fetched for the caller's XPlaza group id.
            objGenericResponse.ResponseDataset = db.ExecuteDataSet("stp_MFGetActiveAMCList", strXPlazaGroupId);

            if (objGenericResponse.ResponseDataset != null)
            {
                objGenericResponse.ResponseStatus = true;
            }
            else
            {
                // A null DataSet yields false with message MF1; an empty but non-null DataSet
                // still counts as success.
                objGenericResponse.ResponseStatus = false;
                objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));//MF1
            }

            return objGenericResponse;
        }

        /// <summary>
        /// This function will be used at the time of search screen load for MF.
        /// AMCList of AMCs that allow transactions will be returned here.
        /// </summary>
        static public GenericResponse GetTransactionAllowedAMCList(string strMFConnection, string strXPlazaGroupId)
        {
            // Same shape as GetActiveAMCList with a different procedure: true for any non-null
            // DataSet, false with MF1 on null.
            GenericResponse objGenericResponse = new GenericResponse();
            objGenericResponse.Messages = new List<string>();
            Database db = DatabaseFactory.CreateDatabase(strMFConnection, true);
            objGenericResponse.ResponseDataset = db.ExecuteDataSet("stp_MFGetTransAllowedAMCList", strXPlazaGroupId);

            if (objGenericResponse.ResponseDataset != null)
            {
                objGenericResponse.ResponseStatus = true;
            }
            else
            {
                objGenericResponse.ResponseStatus = false;
                objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));//MF1
            }

            return objGenericResponse;
        }

        /// <summary>
        /// It will take the ExchCode and gives the MF_Scheme MF_Option MF_Sub_Option tables.
        /// Depends on the exchCode it will return differen values. In NSE it will return the details of all schemes,
        /// all options and all sub options. In case of BSE also all schemes details, but options and sub options only
        /// for BSE. But In case of UTI Consider only NSE case.
        /// </summary>
        static public GenericResponse GetMastersList(string strMFConnection, string strXPlazaGroupId, int intExchangeCode)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            objGenericResponse.Messages = new List<string>();
            Database db = DatabaseFactory.CreateDatabase(strMFConnection, true);
            // The exchange code is passed straight through; the procedure alone decides which
            // scheme, option and sub-option tables come back for it.
            objGenericResponse.ResponseDataset = db.ExecuteDataSet("stp_MFGetSchemeOthers", strXPlazaGroupId, intExchangeCode);

            if (objGenericResponse.ResponseDataset != null)
            {
                objGenericResponse.ResponseStatus = true;
            }
            else
            {
                objGenericResponse.ResponseStatus = false;
                objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));//MF1
            }
            return objGenericResponse;
        }

        /// <summary>
        /// It will take the search criteria and gives the SearchResults..
        /// </summary>
        static public GenericResponse SearchSchemes(int intExchangeCode, string strAMCCode, string strPlanCode, string strOptionCode, string strSubOptionCode,
            string strTransactiontype, string strSearchText, int intSchemeStatus, int nNFOFlag, int nTaxSavingFlag, int intCurrentPageIndex, int intPageSize, string strToken,
            string strMFConnection, string strXPlazaGroupId, string strUserId, string strGroupId, int nRating, int nColorCodeId, int nFrmSM)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            objGenericResponse.Messages = new List<string>();

            Database db = DatabaseFactory.CreateDatabase(strMFConnection, true);

            DbCommand objDbCmd = null;
            // Nineteen values go in by position, from intExchangeCode through nFrmSM, with paging
            // done by intCurrentPageIndex and intPageSize; the connection string is not among
            // them. Adding a filter means adding it at the matching position in the procedure as
            // well.
            objDbCmd = db.GetStoredProcCommand("stp_MFSearchSchemes", intExchangeCode, strAMCCode,
                strPlanCode, strOptionCode, strSubOptionCode, strTransactiontype, strSearchText, intSchemeStatus, nNFOFlag, nTaxSavingFlag, intCurrentPageIndex, intPageSize, strToken, strXPlazaGroupId, strUserId, strGroupId, nRating, nColorCodeId, nFrmSM);
            // A CommandTimeout of 0 makes ADO.NET wait without limit, so a slow search blocks the
            // caller instead of failing with a timeout; this is why a command object is built
            // rather than using the ExecuteDataSet(name, values) shortcut.
            objDbCmd.CommandTimeout = 0;
            objGenericResponse.ResponseDataset = db.ExecuteDataSet(objDbCmd);

            if (objGenericResponse.ResponseDataset != null)
            {
                objGenericResponse.ResponseStatus = true;
            }
            else
            {
                objGenericResponse.ResponseStatus = false;
                objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));//MF1
            }
            return objGenericResponse;
        }

        //Function to fetch unitholdings for MF History screen

        /// <summary>
        /// used in MF History to get unitholdings
        /// </summary>
        static public GenericResponse GetUnitHolding(string strUserId, string strGroupId, string strAMCCode, int intSchemeCode, string strFolioType, string strFolioId, string strSchemeName, string strSelGroupId,
           string strMFConnection, bool bAdminUser, string strTransMode, string strViewType, int nColorCodeId)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            objGenericResponse.Messages = new List<string>();
            Database db = DatabaseFactory.CreateDatabase(strMFConnection, true);

            DbCommand objDbCmd = null;
            // Convert.ToInt16 turns bAdminUser into 1 for true and 0 for false, the form in which
            // the procedure receives the admin flag.
            objDbCmd = db.GetStoredProcCommand("stp_MFGetUnitHolding", strUserId, strGroupId, strAMCCode, intSchemeCode,
                strFolioType, strFolioId, strSchemeName, strSelGroupId, Convert.ToInt16(bAdminUser), strTransMode, strViewType, nColorCodeId);
            // As in SearchSchemes, no timeout applies to this query.
            objDbCmd.CommandTimeout = 0;
            objGenericResponse.ResponseDataset = db.ExecuteDataSet(objDbCmd);


            // A null DataSet sets false here but, unlike the search methods, adds no message.
            if (objGenericResponse.ResponseDataset != null)
                objGenericResponse.ResponseStatus = true;
            else
                objGenericResponse.ResponseStatus = false;

            return objGenericResponse;
        }

        /// <summary>
        /// used in MF History screen to get units holding information
        /// </summary>
        static public GenericResponse GetUserUnitHoldingsDetails(string strUserId, string strGroupId, string strSchemeCode, string strAMCCode, string strFolioId, string strMFConnection)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);

            // Scheme code is passed before AMC code here, matching this method's own parameter
            // order.
            objGenericResponse.ResponseDataset = objDatabase.ExecuteDataSet("stp_MFGetUserUnitHoldingsDetails", strUserId, strGroupId, strSchemeCode, strAMCCode, strFolioId);

            // Only success is recorded; a null DataSet leaves ResponseStatus unset and adds no
            // message.
            if (objGenericResponse.ResponseDataset != null)
                objGenericResponse.ResponseStatus = true;

            return objGenericResponse;
        }

        /// <summary>
        /// used in MF History Screen to delete folio details , if there are no transactions
        /// </summary>
        static public GenericResponse DeleteFolioDetails(string strUserId, string strGroupId, string strAMCCode, string strSchemeCode, string strFolioNo, string strMFConnection)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            objGenericResponse.Messages = new List<string>();

            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);

            // Any positive affected-row count counts as a delete and yields MF134; a count of zero
            // or less yields MF126. The procedure gets AMC code before scheme code.
            if (objDatabase.ExecuteNonQuery("stp_MFDeleteFolioDetails", strUserId, strGroupId, strAMCCode, strSchemeCode, strFolioNo) > 0)
            {
                objGenericResponse.ResponseStatus = true;
                objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF134")); //MF-134
            }
            else
            {
                objGenericResponse.ResponseStatus = false;
                objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF126"));//MF-126
            }
            return objGenericResponse;
        }

        /// <summary>
        /// used in MF History Screen to get Dividend Reinvestment Details
        /// </summary>
        static public GenericResponse GetModifyDividend(int nUnitId, string strMFConnection)
        {
            // Starts at 1 so that a result with no matching row, or only blank nOrderStatus
            // values, is treated as editable.
            int nStatus = 1;

            GenericResponse objGenericResponse = new GenericResponse();
            objGenericResponse.Messages = new List<string>();
            DataSet objDataSet = null;

            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);
            objDataSet = objDatabase.ExecuteDataSet("stp_MFGetModifyDividendDetails",
                               nUnitId);
            objGenericResponse.ResponseDataset = objDataSet;
            // The procedure must return at least one table, since Tables[0] is read directly. With
            // no rows, ResponseStatus is not set and no message is added, though the DataSet is
            // still returned.
            if (objDataSet.Tables[0].Rows.Count > 0)
            {
                for (int nLoop = objGenericResponse.ResponseDataset.Tables[0].Rows.Count, i = 0; i < nLoop; i++)
                {
                    DataRow drDataRow = objGenericResponse.ResponseDataset.Tables[0].Rows[i];


                    // Rows are matched to the requested unit by comparing string forms, and each
                    // matching row with a non-blank nOrderStatus overwrites nStatus, so the last
                    // such row decides. Example: matching rows with "1" then "0" leave 0 and the
                    // request is refused; "0" then "1" leave 1 and it is allowed.
                    if (drDataRow["nUnitId"].ToString() == nUnitId.ToString())
                    {

                        // A non-numeric nOrderStatus makes Convert.ToInt32 throw FormatException.
                        if (drDataRow["nOrderStatus"].ToString().Trim().Length != 0)
                            nStatus = Convert.ToInt32(drDataRow["nOrderStatus"].ToString().Trim());
                    }
                }
                // Only a status of exactly 0 blocks, giving false with MF2; any other number, such
                // as 1 or 2, gives true.
                if (nStatus == 0)
                {
                    objGenericResponse.ResponseStatus = false;
                    objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF2"));//MF-2
                }
                else
                    objGenericResponse.ResponseStatus = true;
            }


            return objGenericResponse;
        }

        /// <summary>
        /// used in MF History Screen to save Dividend Reinvestment Details
        /// </summary>
        static public GenericResponse InsertModifyDividend(int nUnitId, string strReinvFlag, int intStatus,
            string strAdminId, string strMFConnection)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            objGenericResponse.Messages = new List<string>();

            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);
            // Success requires exactly one affected row; a procedure run that touches zero rows or
            // two rows both give false with MF4.
            if (objDatabase.ExecuteNonQuery("stp_MFInsertModifyDividend",
                                        nUnitId, strReinvFlag, intStatus, strAdminId) == 1)
            {
                objGenericResponse.ResponseStatus = true;
                objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF3"));//MF3
            }
            else
            {
                objGenericResponse.ResponseStatus = false;
                objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF4"));//MF4
            }
            return objGenericResponse;

        }
        /// <summary>
        /// used in MF History Screen to get Modify Holding Details
        /// </summary>
        static public GenericResponse GetModifyHolding(int nUnitId, string strMFConnection)
        {
            // Same status scan as GetModifyDividend against the holding procedure: the last
            // matching non-blank nOrderStatus decides, 0 refuses with MF2, and an empty first
            // table leaves ResponseStatus unset.
            int nStatus = 1;

            GenericResponse objGenericResponse = new GenericResponse();
            objGenericResponse.Messages = new List<string>();
            DataSet objDataSet = null;

            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);
            objDataSet = objDatabase.ExecuteDataSet("stp_MFGetModifyHoldingDetails",
                               nUnitId);
            objGenericResponse.ResponseDataset = objDataSet;
            if (objDataSet.Tables[0].Rows.Count > 0)
            {
                for (int nLoop = objGenericResponse.ResponseDataset.Tables[0].Rows.Count, i = 0; i < nLoop; i++)
                {
                    DataRow drDataRow = objGenericResponse.ResponseDataset.Tables[0].Rows[i];


                    if (drDataRow["nUnitId"].ToString() == nUnitId.ToString())
                    {

                        if (drDataRow["nOrderStatus"].ToString().Trim().Length != 0)
                            nStatus = Convert.ToInt32(drDataRow["nOrderStatus"].ToString().Trim());
                    }
                }
                if (nStatus == 0)
                {
                    objGenericResponse.ResponseStatus = false;
                    objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF2"));//MF-2
                }
                else
                    objGenericResponse.ResponseStatus = true;
            }

            return objGenericResponse;
        }
        /// <summary>
        /// used in MF History Screen to Modify Holding Details
        /// </summary>
        static public GenericResponse InsertModifyHolding(int nUnitId, string strHoldingMode, int intStatus,
            string strAdminId,string strMFConnection)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            objGenericResponse.Messages = new List<string>();

            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);
            // Exactly one affected row gives MF3; any other count gives MF4.
            if (objDatabase.ExecuteNonQuery("stp_MFInsertModifyHolding",
                                        nUnitId, strHoldingMode, intStatus, strAdminId) == 1)
            {
                objGenericResponse.ResponseStatus = true;
                objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF3"));//MF3
            }
            else
            {
                objGenericResponse.ResponseStatus = false;
                objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF4"));//MF4
            }
            return objGenericResponse;

        }

        /// <summary>
        /// used in MF History Screen to get Folio Details Status Status
        /// </summary>
        static public GenericResponse GetModifyFolioDetailsStatus(string strUserId, string strGroupId,
            string strAMCCode,string strMFConnection)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            objGenericResponse.Messages = new List<string>();
            DataSet objDataSet = null;

            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);

            // Folio status is looked up per user, group and AMC, not per folio number.
            objDataSet = objDatabase.ExecuteDataSet("stp_MFGetModifyFolioDetailsStatus", strUserId, strGroupId,
               strAMCCode);
            objGenericResponse.ResponseDataset = objDataSet;
            // Only the first row's nStatus is read, so with several rows the procedure's row order
            // decides the outcome. A blank or non-numeric nStatus makes Convert.ToInt32 throw;
            // with no rows, ResponseStatus is not set.
            if (objDataSet.Tables[0].Rows.Count > 0)
            {
                if (Convert.ToInt32(objDataSet.Tables[0].Rows[0]["nStatus"].ToString()) == 0)
                {
                    objGenericResponse.ResponseStatus = false;
                    objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF2"));//MF-2
                }
                else
                    objGenericResponse.ResponseStatus = true;
            }

            return objGenericResponse;
        }

        /// <summary>
        /// used in MF History Screen to Folio Details Status
        /// </summary>
        static public GenericResponse InsertFolioDetailsStatus(string strClientId, string strGroupId,
            string strFolioNo, string strAMCCode, string strAccountNo, string strAccountType, string strBankName,
            string strBranchName, string strBankCity, string strBankId, int intStatus, string strAdminId, string strMFConnection)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            objGenericResponse.Messages = new List<string>();

            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);
            // Twelve values go in by position, client id through admin id, with the bank fields in
            // the same order as the method's parameters. Exactly one affected row gives MF5; any
            // other count gives MF6.
            if (objDatabase.ExecuteNonQuery("stp_MFInsertUpdateModifyFolioDetails",
                                        strClientId, strGroupId, strFolioNo, strAMCCode, strAccountNo, strAccountType,
                                            strBankName, strBranchName, strBankCity, strBankId, intStatus, strAdminId) == 1)
            {
                objGenericResponse.ResponseStatus = true;
                objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF5"));//MF5
            }
            else
            {
                objGenericResponse.ResponseStatus = false;
                objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF6"));//MF6
            }

            return objGenericResponse;

        }

        /// <summary>
        /// used in MF History Screen to get Nomination Details
        /// </summary>
        static public GenericResponse GetNomination(string strUserId, string strGroupId, string strSelGroupId, string strMFConnection, bool bAdminUser)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            objGenericResponse.Messages = new List<string>();

            Database db = DatabaseFactory.CreateDatabase(strMFConnection, true);
            // The admin flag is passed as 1 or 0; neither branch adds a message.
            objGenericResponse.ResponseDataset = db.ExecuteDataSet("stp_MFGetNomination", strUserId, strGroupId, strSelGroupId, Convert.ToInt16(bAdminUser));

            if (objGenericResponse.ResponseDataset != null)
            {
                objGenericResponse.ResponseStatus = true;
            }
            else
            {
                objGenericResponse.ResponseStatus = false;
            }

            return objGenericResponse;
        }

        /// <summary>
        /// used in MF History Screen to get Nominee Details
        /// </summary>
        static public GenericResponse GetNomineeDetails(string strUserId, string strGroupId, string strAMCCode, string strSchemeCode, string strMFConnection)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            objGenericResponse.Messages = new List<string>();
            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);
            DataSet objDataSet = null;

            objDataSet = objDatabase.ExecuteDataSet("stp_MFGetNomineeDetails", strUserId, strGroupId, strAMCCode, strSchemeCode);

            objGenericResponse.ResponseDataset = objDataSet;
            if (objDataSet.Tables[0].Rows.Count > 0)
            {
                // sExported is compared as an exact string below, so "y" or " Y" do not match "Y".
                String sExported = objDataSet.Tables[0].Rows[0]["sExported"].ToString();

                // Edits are refused only when both hold: nStatus is 0 and sExported is "Y".
                // Example: nStatus 0 with sExported "N" is allowed, and so is nStatus 1 with "Y".
                // A blank nStatus makes Convert.ToInt32 throw; with no rows, ResponseStatus is not
                // set.
                if (Convert.ToInt32(objDataSet.Tables[0].Rows[0]["nStatus"].ToString()) == 0 && sExported == "Y")
                {
                    objGenericResponse.ResponseStatus = false;
                    objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF2"));//MF-2
                }
                else
                    objGenericResponse.ResponseStatus = true;
            }
            return objGenericResponse;
        }

        /// <summary>
        /// used in MF History Screen to Update/insert Nominee Details
        /// </summary>
        static public GenericResponse InsertUpdateNomineeDetails(int intUnitId, string strNomineeFName, string strNomineeLName, string strNomineePAN,
            string dtNomDOB, string strNomineeAdd, string strGuardianFName, string strGuardianLName, string strGuardianPAN,
            string dtGuardianDOB, string strGuardianAdd, string strRelation, string dtNomDate, int intStatus, string strAdminId, string strMFConnection)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            objGenericResponse.Messages = new List<string>();

            Database objDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);
            // The nominee and guardian dates arrive as strings and are passed as given. Exactly
            // one affected row gives MF5; any other count gives MF6.
            if (objDatabase.ExecuteNonQuery("stp_MFInsertUpdateNomineeDetails", intUnitId, strNomineeFName, strNomineeLName, strNomineePAN,
            dtNomDOB, strNomineeAdd, strGuardianFName, strGuardianLName, strGuardianPAN, dtGuardianDOB, strGuardianAdd,
            strRelation, dtNomDate, intStatus, strAdminId) == 1)
            {
                objGenericResponse.ResponseStatus = true;
                objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF5"));//MF5
            }
            else
            {
                objGenericResponse.ResponseStatus = false;
                objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF6"));//MF6
            }

            return objGenericResponse;
        }

        /// <summary>
        /// used in MF Diary to get user and AMC bank combination list
        /// </summary>
        static public GenericResponse GetUserAMCBankList(string strUserId, string strGroupId, string strSelGroupId, string strMFConnection, bool bAdminUser)
        {
            GenericResponse objGenericResponse = new GenericResponse();

            Database db = DatabaseFactory.CreateDatabase(strMFConnection, true);
            // Reads stp_MFGetModifyFolioDetails with the admin flag as 1 or 0; ResponseStatus is
            // set only on a non-null DataSet, and no message is added.
            objGenericResponse.ResponseDataset = db.ExecuteDataSet("stp_MFGetModifyFolioDetails", strUserId, strGroupId, strSelGroupId, Convert.ToInt16(bAdminUser));

            if (objGenericResponse.ResponseDataset != null)
            {
                objGenericResponse.ResponseStatus = true;
            }

            return objGenericResponse;
        }

        //Function to get ExchangeCode and SchemeCode and returns the BSE AND NSE SchemeCode
        //Its being used in MF TemplateHistory
        //Only in case of builkorder it will return NSE SchemeCode
        static public GenericResponse GetSchemeDetails(int intExchangeMode, string strSchemeCode, string strTransactionType, string strMFConnectionString, string strXplazaGroupId)
        {
            GenericResponse objGenericResponse = new GenericResponse();

            Database db = DatabaseFactory.CreateDatabase(strMFConnectionString, true);

            // This overload fills AMC code, AMC scheme code and option code with empty strings, so
            // the lookup rests on exchange mode, scheme code, transaction type and group id. The
            // fixed 0 and the MF_COPY_NSE_NFO_DATE_TO_BSE setting are passed the same way in both
            // overloads.
            objGenericResponse.ResponseDataset = db.ExecuteDataSet("stp_MFGetSchemeDetails", intExchangeMode, strSchemeCode, string.Empty, string.Empty, string.Empty, strTransactionType, strXplazaGroupId, 0, MFConfigManager.MF_COPY_NSE_NFO_DATE_TO_BSE);

            if (objGenericResponse.ResponseDataset != null)
            {
                objGenericResponse.ResponseStatus = true;
            }

            return objGenericResponse;
        }


        //Function to get ExchangeCode and SchemeCode and returns the BSE AND NSE SchemeCode
        //Its being used in MF TemplateHistory
        //Only in case of builkorder it will return NSE SchemeCode

        static public GenericResponse GetSchemeDetails(int intExchangeCode, string strSchemeCode, string strAMCCode, string strAMCSchemeCode,
            string strOptionCode, string strTransactionType, string strMFConnectionString, string strXplazaGroupId)
        {
            GenericResponse objGenericResponse = new GenericResponse();

            Database db = DatabaseFactory.CreateDatabase(strMFConnectionString, true);

            // Same procedure and argument order as the shorter overload, with the three AMC-side
            // values supplied by the caller.
            objGenericResponse.ResponseDataset = db.ExecuteDataSet("stp_MFGetSchemeDetails", intExchangeCode, strSchemeCode, strAMCCode, strAMCSchemeCode, strOptionCode, strTransactionType, strXplazaGroupId, 0, MFConfigManager.MF_COPY_NSE_NFO_DATE_TO_BSE);

            if (objGenericResponse.ResponseDataset != null)
            {
                objGenericResponse.ResponseStatus = true;
            }
            return objGenericResponse;
        }

        static public GenericResponse GetFolioDetails(string strUserId, string strGroupId, string strAMCCode, string strFolioNo, string strMFConnectionString)
        {
            GenericResponse objGenericResponse = new GenericResponse();

            Database db = DatabaseFactory.CreateDatabase(strMFConnectionString, true);

            // Folio details are looked up for one user and group at one AMC; ResponseStatus is
            // true on a non-null DataSet and otherwise left unset.
            objGenericResponse.ResponseDataset = db.ExecuteDataSet("stp_MFGetFolioDetails", strUserId, strGroupId, strAMCCode, strFolioNo);

            if (objGenericResponse.ResponseDataset != null)
            {
                objGenericResponse.ResponseStatus = true;
            }
            return objGenericResponse;
        }

        /// <summary>
        /// Get the MF transaction status
        /// </summary>
        public static GenericResponse GetTransactionStatus(string strTransactionNo, string strMFConnectionString)
        {
            GenericResponse objGenericResponse = new GenericResponse();

            Database db = DatabaseFactory.CreateDatabase(strMFConnectionString, true);

            // The third argument selects what the procedure returns: 'T' here, 'O' in
            // GetTransactionLastUpdateTime, with an empty second argument in both. The scalar is
            // unboxed to int, so the procedure must return a non-null int in its first column;
            // DBNull or another numeric type throws.
            objGenericResponse.ResponseCode = (int)db.ExecuteScalar("stp_MFGetPlacedTransactionDetails", strTransactionNo, "", 'T');
            // Status is true whenever the call returns, so the answer lives only in ResponseCode.
            objGenericResponse.ResponseStatus = true;
            return objGenericResponse;
        }

        /// <summary>
        /// Get the MF transaction order update time
        /// </summary>
        public static GenericResponse GetTransactionLastUpdateTime(string strTransactionNo, string strMFConnectionString)
        {
            GenericResponse objGenericResponse = new GenericResponse();

            Database db = DatabaseFactory.CreateDatabase(strMFConnectionString, true);

            // Same call as GetTransactionStatus with selector 'O'; the result must also unbox as
            // int and is returned in ResponseCode.
            objGenericResponse.ResponseCode = (int)db.ExecuteScalar("stp_MFGetPlacedTransactionDetails", strTransactionNo, "", 'O');
            objGenericResponse.ResponseStatus = true;
            return objGenericResponse;
        }
      
		/// <summary>
		/// Makes sure product 8 can cover the order amount before debiting it. When its balance is
		/// enough, one FundAllocation call debits the full amount. Otherwise the shortfall is
		/// pulled from the products that PGPrioritySettings lists, through AutoFundAllocation, and
		/// only if every transfer succeeds is the full amount debited. The payment description is
		/// updated at the end of each path that returns normally.
		/// </summary>
		public static GenericResponse PGRMSFundTransfer(string strPGReferenceNo, TransactionDetails objTransactionDetails,
            User objUserDetails, string strAdminId, bool bXPlazaEnabled)
        {
            GenericResponse objGenericResponse = new GenericResponse();

            int nProductCode = 0;

            string strPGWConnection = objUserDetails.UserInfo.PGWDBConString;
            string strOMConnection = objUserDetails.UserInfo.OMConString;
            string strWebAdmConnection = objUserDetails.UserInfo.WEBADMINConString;

            ArrayList arrListObj = new ArrayList();
            ArrayList arrList;


            string strUserId = objUserDetails.UserId;
            string strGroupId = objUserDetails.GroupId;

            double dblAmount = objTransactionDetails.Amount;

            RMSComp.clsFundAllocation cls = new RMSComp.clsFundAllocation();

            double dblAvailableFundsMF = 0;
            double dblBalanceAmount = 0;
            double dblTotalBalance = 0;
            double dblUsingBalance = 0;

            // Product 8's balance is used as reported, without the reserve that is taken off other
            // products below.
            dblAvailableFundsMF = cls.ProductBalance(strOMConnection, strUserId, 8, strGroupId, strPGWConnection, objUserDetails.ManagerVersion 
                );

            // Negative means a shortfall; zero counts as enough, so an order of exactly the
            // available balance takes the direct debit path.
            double dblRemainingBalance = dblAvailableFundsMF - dblAmount;

            DataTable dtPGPrioritySettings;

            bool boolInsufficientFunds = false;

            //Check whether MF has enough funds or not. If MF does not sufficient balance, 
            //check whether PG allows to continue to deduct from MF

            if (dblRemainingBalance < 0)
            {
                //Find the products available to transfer funds to MF
                dtPGPrioritySettings = cls.PGPrioritySettings(strPGWConnection, strUserId, "Y", strGroupId);

                // When no priority rows come back, nothing is transferred or debited and no
                // message is added; control falls through to the description update.
                if (dtPGPrioritySettings.Rows.Count > 0)
                {
                    double dbBalance = 0;

                    for (int i = 0; i < dtPGPrioritySettings.Rows.Count; i++)
                    {
                        // Rows are used in the order PGPrioritySettings returns them, and that
                        // order decides which product is drawn on first. Product 8 itself is
                        // skipped.
                        nProductCode = Convert.ToInt32(dtPGPrioritySettings.Rows[i]["nProductCode"]);

                        if (nProductCode != 8)
                        {
                            dbBalance = cls.ProductBalance(strOMConnection, strUserId, nProductCode, strGroupId, strPGWConnection, objUserDetails.ManagerVersion);

                            // Each product other than 7 has the reserve removed by
                            // TradingReserveBlockBalance; product 7's balance is used as reported.
                            if (nProductCode != 7 && nProductCode != 8)
                                dbBalance = Convert.ToDouble(TradingReserveBlockBalance(dbBalance).ResponseObject);

                            // The total is summed after the reserve is taken off, so the
                            // sufficiency check uses the same balances that cap each product's
                            // share.
                            dblTotalBalance += dbBalance;


                            // Each entry is a four-slot list: product code, usable balance, amount
                            // to take (0 until planned) and product name (filled when planned).
                            arrList = new ArrayList(4);
                            arrList.Add(nProductCode);
                            arrList.Add(dbBalance);
                            arrList.Add(0);
                            arrList.Add("");
                            arrListObj.Add(arrList);
                        }
                    }

                    // Shortfall still to cover. Example: an amount of 1000 with an MF balance of
                    // 300 gives 700.
                    dblBalanceAmount = dblAmount - dblAvailableFundsMF;

                    // Transfers are planned only when MF plus all usable balances cover the
                    // amount. Example: 300 + (500 + 400) = 1200 is at least 1000, so it proceeds;
                    // 300 + 600 = 900 fails with MF123 and nothing moves.
                    if ((dblAvailableFundsMF + dblTotalBalance) >= dblAmount)
                    {
                        //work out how much to take from each product
                        for (int i = 0; i <= (arrListObj.Count - 1) && dblBalanceAmount > 0; i++)
                        {
                            // Each product gives as much as it can until the shortfall is met, so
                            // later products may give nothing. Example: a shortfall of 700 with
                            // balances 500 then 400 takes 500, then 200, and the loop stops once
                            // the shortfall reaches 0.
                            arrList = (ArrayList)arrListObj[i];

                            dblUsingBalance = Math.Min(dblBalanceAmount, (double)arrList[1]);

                            dblBalanceAmount = dblBalanceAmount - dblUsingBalance;

                            arrList[2] = dblUsingBalance;
                            // The name is fetched only for products this loop reaches; entries
                            // after the shortfall is met keep an empty name and a planned amount
                            // of 0.
                            arrList[3] = getProductName(arrList[0].ToString(), strPGWConnection);
                        }
                    }

                    else
                    {
                        objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF123")); //MF-123                      
                        objGenericResponse.ResponseStatus = false;
                        boolInsufficientFunds = true;
                    }

                    if (!boolInsufficientFunds)
                    {
                        string strProducts = string.Empty;
                        double dblAllocatedAmount = 0;
                        bool boolExit = false;

                        // Transfers run in priority order, and only entries with a planned amount
                        // above 0 are sent. The first transfer that returns "N" stops the loop;
                        // transfers completed before it are left in place.
                        for (int i = 0; i <= (arrListObj.Count - 1); i++)
                        {
                            arrList = (ArrayList)arrListObj[i];
                            dblUsingBalance = Convert.ToDouble(arrList[2]);

                            dblAllocatedAmount = dblAllocatedAmount + dblUsingBalance;

                            if (dblUsingBalance > 0)
                            {
                                strProducts = strProducts + arrList[3].ToString() + ", ";

                                // Each transfer moves arrList[2] from the product in arrList[0] to
                                // product "8", tagged "AA" and tied to the payment reference.
                                if (cls.AutoFundAllocation(strPGReferenceNo, objUserDetails.ManagerIP, strOMConnection, strPGWConnection,
                                    strWebAdmConnection, strUserId,
                                strGroupId, Convert.ToString(arrList[0]), "8",
                                (double)arrList[2], "AA", objUserDetails.OdinUser, ConfigManager.XPLAZA_STATUS) == "N")
                                {
                                    boolExit = true;
                                    break;
                                }

                            }

                        }
                        // After a failed transfer the final debit is skipped and MF122 is
                        // returned.
                        if (boolExit)
                        {
                            objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF122"));//MF-122
                            objGenericResponse.ResponseStatus = false;
                        }
                        else
                        {
                            strProducts = strProducts.Substring(0, strProducts.Length - 2);
                            strProducts = "AA" + "-" + strProducts;
                            // Once all transfers succeed, the whole order amount, not only the
                            // shortfall, is debited from product 8 as a negative value. Example:
                            // 1000 is posted as -1000 after 700 was moved in.
                            cls.FundAllocation(strPGReferenceNo, objUserDetails.ManagerIP, strOMConnection,
                                  strPGWConnection, strWebAdmConnection, strUserId, strGroupId,
                                "8", "8", dblAmount * -1,
                                "MF", objUserDetails.OdinUser, ConfigManager.XPLAZA_STATUS);

                        }

                    }

                }
            }

            else
            {
                // The amount is negated so that FundAllocation posts a debit; a result of "N"
                // gives false with MF122.
                dblAmount = -1 * dblAmount;

                if (cls.FundAllocation(strPGReferenceNo, objUserDetails.ManagerIP, strOMConnection,
                              strPGWConnection, strWebAdmConnection, strUserId, strGroupId,
                            "8", "8", dblAmount,
                            "MF", objUserDetails.OdinUser, ConfigManager.XPLAZA_STATUS) == "N")
                {
                    objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF122"));//MF-122
                    objGenericResponse.ResponseStatus = false;
                }
            }

      

            // Reached on each path that returns normally, including the failure branches, so the
            // payment reference gets the MF description either way. SchemeCode must parse as an
            // int.
            string strAMCSchemeName = GetAMCSchemeName(objTransactionDetails.AMCCode, Convert.ToInt32(objTransactionDetails.SchemeCode), objUserDetails.UserInfo.MFConString);

            // Example: a scheme name "ABC Growth" gives the description "MF - ABC Growth".
            string strMFDescription = "MF" + " - " + strAMCSchemeName;

            Database objOMDB = DatabaseFactory.CreateDatabase(strOMConnection, true);
            Database objPGWDB = DatabaseFactory.CreateDatabase(strPGWConnection, true);

            // Odin users have the description written to both the OM and PG databases; other users
            // only to the PG database.
            if (objUserDetails.OdinUser)
            {
                objOMDB.ExecuteNonQuery("stp_PGUpdateTransactionDesc", new object[] { strPGReferenceNo, strMFDescription });
                objPGWDB.ExecuteNonQuery("stp_PGUpdateTransactionDesc", new object[] { strPGReferenceNo, strMFDescription });
            }
            else
                objPGWDB.ExecuteNonQuery("stp_PGUpdateTransactionDesc", new object[] { strPGReferenceNo, strMFDescription });

            return objGenericResponse;
         }
        
		/// <summary>
		/// Looks up the display name for a product code through stp_GetPGProductName. The cast
		/// needs the scalar to be a string or null, so a DBNull result throws InvalidCastException.
		/// </summary>
		static private string getProductName(string strProdCode, string strPGConnection)
		{
			return (string)DatabaseFactory.CreateDatabase(strPGConnection, true).ExecuteScalar("stp_GetPGProductName", new object[] { strProdCode });
		}
		
        /// <summary>
        /// Reduces a product balance by the reserve set in ConfigManager: the larger of a
        /// percentage of the balance and a fixed amount is subtracted, and the result is floored at
        /// 0. The value is returned in ResponseObject, which the caller converts back to double.
        /// </summary>
        private static GenericResponse TradingReserveBlockBalance(double TradingAvaliableFund)
        {
            GenericResponse objGenericReponse = new GenericResponse();
            // Both settings are read as trimmed strings; an empty setting contributes 0 to the
            // comparison below.
            string ResPercentage = ConfigManager.RESERVE_BLOCK_FROM_ALLOCATION_FUND_SETTINGS_PERCENTAGE.ToString().Trim();
            string ResAbsolute = ConfigManager.RESERVE_BLOCK_FROM_ALLOCATION_FUND_SETTINGS_ABSOLUTE.ToString().Trim();
            int ResAbsoluteValue = 0;
            double ResPercentageValue = 0;
            double UserBalanceTradingfund = TradingAvaliableFund;
            if (ResPercentage.Length != 0)
            {
                ResPercentageValue = (Convert.ToDouble(ResPercentage) * UserBalanceTradingfund) / 100;
            }
            if (ResAbsolute.Length != 0)
            {
                // The fixed amount must be whole-number text, since Convert.ToInt32 rejects a
                // value such as "250.5".
                ResAbsoluteValue = Convert.ToInt32(ResAbsolute);
            }
            // Example: a balance of 10000 with 5 percent and a fixed 1000 compares 500 with 1000,
            // so 1000 is taken, leaving 9000; with a balance of 40000 the percentage gives 2000,
            // which wins, leaving 38000. On a tie the fixed amount is taken, which is the same
            // value.
            if (ResPercentageValue > ResAbsoluteValue)
                UserBalanceTradingfund -= ResPercentageValue;
            else
                UserBalanceTradingfund -= ResAbsoluteValue;
            // Example: a balance of 600 with a fixed 1000 would go to -400 and is clamped to 0, so
            // that product offers nothing to the transfer.
            if (UserBalanceTradingfund < 0)
                UserBalanceTradingfund = 0;
            objGenericReponse.ResponseObject = UserBalanceTradingfund;
            return objGenericReponse;
        }

        #endregion Search Related Methods
    }
}
