/*
 * Loads a user's folio position for one scheme and AMC from a single multi-table result of
 * MFManager.GetUserAMCDetails and exposes it through properties. The constructor reads each result
 * table by fixed index, filling the folio number, existing order count, mandatory-folio flag,
 * holdings, folio list, EUIN list, brokerage and gateway status. It also writes SIP eligibility
 * and mandate data back into the TransactionDetails it is given. The static overload of
 * GetRedeemableUnits and ValidateFolioDetails work without an instance, and Brokerage turns a
 * stored rule into an amount for a given order value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
using LORVETRO.GenericBL;

namespace LORVETRO.MutualFundBL
{
    #region FolioDetails

    public class FolioDetails
    {
        #region Member Variable Declaration
        private double dblHoldingUnits;
        private bool bMandatoryFolio;
        private int intExistingOrderCount;
        private string strFolioNo = string.Empty;
        private bool bValidAMCFolio;
        private bool bValidSchemeFolio;
        private List<string> lstFolioList;
        private string str = string.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// Each table is read only when it has rows, so fields keep their defaults (false, zero,
        /// empty string, empty lists) for empty tables. The whole block is skipped when the call
        /// fails or returns no tables. The passed TransactionDetails is changed in place:
        /// BSEXSIPAllowed and BSEISIPAllowed, and for a matched mandate also SubTransactionType and
        /// MandateBalAmount.
        /// </summary>
        public FolioDetails(string strUserId, string strGroupId, int intExchangeCode, string strSchemeCode, string strAMCCode, string strTransactionType, string strTransactionSeqNo, string strTransactionMode, string strFolioNo, string strAllocationMode, string strMFConnectionString, TransactionDetails objTransactionDetails)
        {
            lstFolioList = new List<string>();
            EUINList = new List<EUINDetails>();
            Brokerage = new Brokerage();
            GenericResponse genericResponse = MFManager.GetUserAMCDetails(strUserId, strGroupId, intExchangeCode, strSchemeCode, strAMCCode, strFolioNo, strAllocationMode, "N",strTransactionType, strTransactionSeqNo, strMFConnectionString);
            if ((genericResponse.ResponseStatus) && (genericResponse.ResponseDataset != null) && (genericResponse.ResponseDataset.Tables.Count > 0))
            {
                DataSet dsResponse = genericResponse.ResponseDataset;
                if (dsResponse.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is used, and finding any row here is what sets
                    // ValidAMCFolio.
                    this.strFolioNo = dsResponse.Tables[0].Rows[0]["sClientAccountNo"].ToString();
                    bValidAMCFolio = true;
                }
                if (dsResponse.Tables[1].Rows.Count > 0)
                    intExistingOrderCount = Convert.ToInt32(dsResponse.Tables[1].Rows[0]["nOrderCount"].ToString());
                if (dsResponse.Tables[2].Rows.Count > 0)
                {
                    // Only an exact "Y" after trimming sets MandatoryFolio; any other value leaves
                    // it false.
                    if (dsResponse.Tables[2].Rows[0]["sMandateFolioNo"].ToString().Trim() == "Y")
                        bMandatoryFolio = true;
                    // Empty column values are skipped, so the TransactionDetails flags keep
                    // whatever they held before.
                    if (!string.IsNullOrEmpty(dsResponse.Tables[2].Rows[0]["nBSEXSIP"].ToString()))
                        objTransactionDetails.BSEXSIPAllowed = Convert.ToBoolean(dsResponse.Tables[2].Rows[0]["nBSEXSIP"]);
                    if (!string.IsNullOrEmpty(dsResponse.Tables[2].Rows[0]["nBSEISIP"].ToString()))
                        objTransactionDetails.BSEISIPAllowed = Convert.ToBoolean(dsResponse.Tables[2].Rows[0]["nBSEISIP"]);
                }
                if (dsResponse.Tables[3].Rows.Count > 0)
                    dblHoldingUnits = GetRedeemableUnits(genericResponse.ResponseDataset.Tables[3], strFolioNo);
                if (dsResponse.Tables[4].Rows.Count > 0)
                    CreateFolioList(dsResponse.Tables[4]);
                if (dsResponse.Tables[9].Rows.Count > 0)
                    CreateEUINList(dsResponse.Tables[9]);
                // The brokerage rule is loaded only for RTA direct-transfer purchases and SIPs;
                // otherwise Brokerage stays the empty object created above.
                if (dsResponse.Tables[11].Rows.Count > 0 && objTransactionDetails.IsRTADirectTransferModePurAndSIP)
                    CreateBrokerageObject(dsResponse.Tables[11]);
                if (dsResponse.Tables[12].Rows.Count > 0)
                    IsExchGatewayConnected = Convert.ToBoolean(dsResponse.Tables[12].Rows[0]["nGatewayStatus"]);
                ErrorLog.WriteLog("FolioDetails.cs", "FolioDetails", "Mandate ID: " + objTransactionDetails.MandateId + " | Mandate type: " + objTransactionDetails.SubTransactionType);
                // IsValidMandate becomes true only for a SIP whose mandate ID matches a row in
                // table 13 with the same mandate type. A non-SIP or a blank mandate ID sets it
                // false, while a missing row or a type mismatch leaves it at its default.
                if (objTransactionDetails.TransactionType == "SIP")
                {
                    ErrorLog.WriteLog("FolioDetails.cs", "FolioDetails", "Rows Count: " + dsResponse.Tables[13].Rows.Count);
                    if (dsResponse.Tables[13].Rows.Count > 0)
                    {
                        if (!string.IsNullOrWhiteSpace(objTransactionDetails.MandateId))
                        {
                            // Filter By Mandate ID.
                            var mandateRow = dsResponse.Tables[13].AsEnumerable().FirstOrDefault(x => x.Field<string>("sMandateId") == objTransactionDetails.MandateId);
                            var mndId = mandateRow == null ? string.Empty : Convert.ToString(mandateRow["sMandateId"]);
                            var mndType = mandateRow == null ? string.Empty : Convert.ToString(mandateRow["sMandateType"]);

                            if (!string.IsNullOrWhiteSpace(mndId) && mndType == objTransactionDetails.SubTransactionType)
                            {
                                IsValidMandate = true;
                                // The type is rewritten after the match: "I" and "N" both become
                                // "NSIP" and any other matched type becomes "XSIP", so the
                                // comparison above must run before this line.
                                objTransactionDetails.SubTransactionType = objTransactionDetails.SubTransactionType == "I" ? "NSIP" : objTransactionDetails.SubTransactionType == "N" ? "NSIP" : "XSIP";
                                objTransactionDetails.MandateBalAmount = Convert.ToDouble(mandateRow["nBalAmount"]);
                            }
                        }
                        else
                        {
                            IsValidMandate = false;
                        }
                    }
                }
                else
                {
                    IsValidMandate = false;
                }
            }
        }
        #endregion

        #region Properties
        public double HoldingUnits
        {
            set { dblHoldingUnits = value; }
            get { return dblHoldingUnits; }
        }

        public string FolioNo
        {
            set { strFolioNo = value; }
            get { return strFolioNo; }
        }

        public bool MandatoryFolio
        {
            set { bMandatoryFolio = value; }
            get { return bMandatoryFolio; }
        }

        public bool ValidAMCFolio
        {
            set { bValidAMCFolio = value; }
            get { return bValidAMCFolio; }
        }

        public bool ValidSchemeFolio
        {
            set { bValidSchemeFolio = value; }
            get { return bValidSchemeFolio; }
        }

        public int ExistingOrderCount
        {
            set { intExistingOrderCount = value; }
            get { return intExistingOrderCount; }
        }

        public List<string> FolioList
        {
            get { return lstFolioList; }
            set { lstFolioList = value; }
        }

        public List<EUINDetails> EUINList { get; set; }

        public Brokerage Brokerage { get; set; }

        public bool IsExchGatewayConnected { get; set; }

        public bool IsValidMandate { get; set; }
        #endregion

        #region Get Redeemable Units
        /// <summary>
        /// Filters the holdings table to the given folio and returns nUnits from the first matching
        /// row, or 0 when no row matches or the value is empty. An "A" in nFreshOrAddln on that row
        /// sets ValidSchemeFolio.
        /// </summary>
        public double GetRedeemableUnits(DataTable dtUnitHoldings, string strFolioNo)
        {
            double dblRedeemableUnits = 0;
            DataView dvUnitHoldings = dtUnitHoldings.DefaultView;
            dvUnitHoldings.RowFilter = "sClientAccountNo = '" + strFolioNo + "'";
            DataTable dtTemp = dvUnitHoldings.ToTable();
            if (dtTemp != null)
            {
                if (dtTemp.Rows.Count > 0)
                {
                    if (dtTemp.Rows[0]["nFreshOrAddln"].ToString() == "A")
                        bValidSchemeFolio = true;

                    if (!string.IsNullOrEmpty(dtTemp.Rows[0]["nUnits"].ToString()))
                        dblRedeemableUnits = Convert.ToDouble(dtTemp.Rows[0]["nUnits"].ToString());
                }
            }
            return dblRedeemableUnits;
        }
        #endregion

        #region Get Redeemable Units
        /// <summary>
        /// Returns the first row's nBalanceUnits minus the sum of nBlockedUnits over the
        /// transaction rows. When the mode is "2" and the type is neither "P" nor "SIP", rows for
        /// the transaction being processed are left out of the sum, so its own block is not
        /// subtracted. With a balance of 100 and blocks of 10 and 5, where the 5 belongs to
        /// strTransactionSeqNo, the result is 90 rather than 85.
        /// </summary>
        public static double GetRedeemableUnits(DataTable dtUnitHoldings, DataTable dtTransactionDetails, string strTransactionType, string strTransactionSeqNo, string strTransactionMode)
        {
            double dblRedeemableUnits = 0;
            double dblBlockedUnits = 0;
            if (dtUnitHoldings.Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(dtUnitHoldings.Rows[0]["nBalanceUnits"].ToString()))
                    dblRedeemableUnits = Convert.ToDouble(dtUnitHoldings.Rows[0]["nBalanceUnits"].ToString());
            }
            DataTable dtTransaction = dtTransactionDetails;
            if (strTransactionMode == "2" && strTransactionType != "P" && strTransactionType != "SIP")
            {
                DataView dvTransactionDetails = dtTransactionDetails.DefaultView;
                dvTransactionDetails.RowFilter = "nTransactionNo <> '" + strTransactionSeqNo + "'";
                dtTransaction = dvTransactionDetails.ToTable();
            }
            if (dtTransaction.Rows.Count > 0)
            {
                dblBlockedUnits = Convert.ToDouble(dtTransaction.Compute("Sum(nBlockedUnits)", "1=1"));
            }
            // With no holding rows the balance is 0, so the result is negative whenever blocked
            // units exist.
            return dblRedeemableUnits - dblBlockedUnits;
        }
        #endregion

        #region Create Folio List
        private void CreateFolioList(DataTable dtFolioList)
        {
            for (int iCount = 0; iCount < dtFolioList.Rows.Count; iCount++)
            {
                lstFolioList.Add(dtFolioList.Rows[iCount]["sClientAccountNo"].ToString().Trim());
            }
        }
        #endregion

        #region Validate Folio Details
        /// <summary>
        /// Runs stp_MFValidateFolio with the four values in this order and returns its scalar
        /// result cast to int; the caller interprets the returned code.
        /// </summary>
        public static int ValidateFolioDetails(string strUserId, string strGroupId, string strAMCCode, string strFolioNo, string strMFConnectionString)
        {
            Database database;
            database = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            int intResult = (int)database.ExecuteScalar("stp_MFValidateFolio", new object[] { strUserId, strGroupId, strAMCCode, strFolioNo });
            return intResult;
        }
        #endregion

        #region Create EUIN List
        private void CreateEUINList(DataTable dtEUINList)
        {
            for (int iCount = 0; iCount < dtEUINList.Rows.Count; iCount++)
            {
                // Each row becomes one EUINDetails, added in table order with no de-duplication.
                EUINList.Add(new EUINDetails { ExchangeCode = Convert.ToInt32(dtEUINList.Rows[iCount]["nExchangeCode"]), EUIN = Convert.ToString(dtEUINList.Rows[iCount]["sEUINCode"]), Default = Convert.ToBoolean(dtEUINList.Rows[iCount]["nDefault"]) });
            }
        }
        #endregion

        #region Create Brokerage Object
        private void CreateBrokerageObject(DataTable dtBrokerage)
        {
            // Only the first row of the brokerage table is used, and it replaces the Brokerage
            // object set in the constructor.
            Brokerage = new Brokerage() { BrokerageType = Convert.ToInt16(dtBrokerage.Rows[0]["nBrokerageType"]), FlatValue = Convert.ToDouble(dtBrokerage.Rows[0]["nFlatValue"]), Percentage = Convert.ToDouble(dtBrokerage.Rows[0]["nPercentage"]) };
        }
        #endregion

    }
    #endregion

    public class EUINDetails
    {
        public int ExchangeCode { get; set; }
        public string EUIN { get; set; }
        public bool Default { get; set; }
    }

    public class Brokerage
    {
        public int BrokerageType { get; set; }
        public double Percentage { get; set; }
        public double FlatValue { get; set; }

        /// <summary>
        /// BrokerageType 1 returns FlatValue regardless of the amount. Any other type treats
        /// Percentage as a percent of dblAmount, so 2000 at 1.5 gives 30.
        /// </summary>
        public double CalcBrokerage(double dblAmount)
        {
            double dblBrokerageAmount = 0;
            if (BrokerageType == 1)
            {
                dblBrokerageAmount = FlatValue;
            }
            else
            {
                dblBrokerageAmount = dblAmount * (Percentage / 100);
            }

            return dblBrokerageAmount;
        }
    }
}
