/*
 * Base for BSE mandate handlers. The constructor copies mandate details and order credentials into
 * protected fields that derived classes read when building requests. Through IExchangeOrder,
 * NewMandate marks the mandate row as transmitted, has the subclass submit it and stores the
 * reply. ModifyMandate asks the subclass for the current status and stores that. Both database
 * writes go through stored procedures on the mutual fund connection string.
 */
using LORVETRO.GenericBL;
using LORVETRO.TradingBL;
using LORVETRO.UserBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using MutualFundBL.BSEMFMandate;
using System;

namespace LORVETRO.MutualFundBL
{
    abstract class BSEMandates:IExchangeOrder
    {
        protected int ExchangeCode;
        protected int IndexToken;
        protected int AutoFundAllocation;
        protected string MFIUserID = string.Empty;
        protected string TransNo = string.Empty;
        protected string ExchMandateDate;
        protected string GroupId = string.Empty;
        protected string AdminId = string.Empty;
        protected string MandateCode = string.Empty;
        protected bool bIsExistingUser;
        protected string ClientWAUserId = string.Empty;
        protected string AdminWAUserId = string.Empty;
        protected string MFIMemberId = string.Empty;
        protected string MFIPassword = string.Empty;
        protected string PassKey = string.Empty;
        protected string MFDUserID = string.Empty;
        protected string MFDMemberId = string.Empty;
        protected string MFDPassword = string.Empty;
        protected bool IsMFD;
        protected bool bDetailsRetrieved;
        protected string MandateSeqNo = string.Empty;
        protected string MandateId = string.Empty;
        protected string BankAccountNo = string.Empty;
        protected string BankId = string.Empty;
        protected string IFSCCode = string.Empty;
        protected string MICRCode = string.Empty;
        protected string UserCode = string.Empty;
        protected string Amount = string.Empty;
        protected string Remarks = string.Empty;
        protected string StartDate = string.Empty;
        protected string MandateType = string.Empty;
        protected string PGRefNo = string.Empty;
        protected int MandateStatus;
        protected string KYCStatus = string.Empty;
        protected string ClientIPAddress = string.Empty;
        protected string ServerIPAddress = string.Empty;
        protected string EndDate = string.Empty;
        protected string MandateMode = string.Empty;
        protected string AccountTpe = string.Empty;
        private string strRemarks = string.Empty;
        protected string LastUpdateTime;
        protected string Flag = string.Empty;
        /// <summary>
        /// Single-character separator for String.Split, taken from the first character of
        /// BSEMFConst.STR_PIPE.
        /// </summary>
        protected char[] BSEResponseSeperator = new char[] { BSEMFConst.STR_PIPE[0] };
        protected string UpdateFlag = string.Empty;
        protected StarMFWebServiceClient bseMandateService;
        protected MandateDetails objMandate;
        protected BSEOrderParams objOrderParams;
        protected bool IsReverseFundForFailedOrder;
		private User objUserDetails;

        /// <summary>
        /// SetData runs inside this constructor, before any derived constructor body, so derived
        /// classes find every field already filled.
        /// </summary>
        public BSEMandates(StarMFWebServiceClient bseMandateService, MandateDetails transaction, BSEOrderParams objParams)
        {
            this.bseMandateService = bseMandateService;
            objMandate = transaction;
            objOrderParams = objParams;
            SetData(transaction, objParams);
        }
        /// <summary>
        /// MandateMode arrives as the numeric text of a TRANSTATUS value. If it matches none of
        /// NEW, MOD or CXL, MandateCode stays empty.
        /// </summary>
        protected void SetData(MandateDetails objMandate, BSEOrderParams objOrderParams)
        {
            if (objMandate.MandateMode == ((int)BSEMFConst.TRANSTATUS.NEW).ToString())
            {
                MandateCode = BSEMFConst.STR_NEW;
            }
            else if (objMandate.MandateMode == ((int)BSEMFConst.TRANSTATUS.MOD).ToString())
            {
                MandateCode = BSEMFConst.STR_MOD;
            }
            else if (objMandate.MandateMode == ((int)BSEMFConst.TRANSTATUS.CXL).ToString())
            {
                MandateCode = BSEMFConst.STR_CXL;
            }

            TransNo = objOrderParams.UniqueRefNo;

            MFIUserID = objOrderParams.UserId;
            MFIMemberId = objOrderParams.MemberId;
            MFIPassword = objOrderParams.EncryptedPassword;
            MFDUserID = objOrderParams.MFDUserId;
            MFDPassword = objOrderParams.MFDEncryptedPassword;
            MFDMemberId = objOrderParams.MFDMemberId;
            PassKey = objOrderParams.PassKey;

            // A new mandate has no exchange id yet, so MandateId is blanked. Any other mode keeps
            // the stored id, which the status query sends.
            if (objMandate.MandateMode == ((int)BSEMFConst.TRANSTATUS.NEW).ToString())
            {
                MandateId = BSEConstants.STR_EMPTY;
            }
            else
            {
                MandateId = objMandate.MandateId;
            }

            Amount = Convert.ToString(objMandate.Amount);
            StartDate = objMandate.StartDate;
            EndDate = objMandate.EndDate;
            // The boolean KYC flag becomes STR_Y or STR_N.
            KYCStatus = objMandate.KYC ? BSEMFConst.STR_Y : BSEMFConst.STR_N;
            MandateSeqNo = objMandate.MandateSeqNo;
            IFSCCode = objMandate.IFSCCode;
            MICRCode = objMandate.MICRCode;
            MandateType = Convert.ToString(objMandate.MandateType);
            AccountTpe = objMandate.BankAccountType;
            UserCode = objMandate.ClientCode;
            IsMFD = objMandate.IsMFD;
            Remarks = string.Empty;
            BankAccountNo = objMandate.BankAccountNo;
        }

        /// <summary>
        /// Calls the channel procedure with the sequence number as an int, the text XMITTED, 1 and
        /// the unique reference number. A non-numeric MandateSeqNo makes Convert.ToInt32 throw
        /// FormatException.
        /// </summary>
        protected void UpdateMandateChannelInDB()
        {
            Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
            objDatabase.ExecuteNonQuery(MFSPNames.STP_MFUPDATEMANDATECHANNEL, Convert.ToInt32(objMandate.MandateSeqNo), "XMITTED", 1, objOrderParams.UniqueRefNo);
        }
        /// <summary>
        /// Writes the exchange reply against this mandate's sequence number and mode. BSERemarks
        /// must not be null, since its Length is read first.
        /// </summary>
        protected void UpdateMandateResponseInDB(BSEMandateResponse objBSEResponse)
        {
            // strRemarks keeps at most the first 255 characters of the remarks.
            strRemarks = (objBSEResponse.BSERemarks.Length > 255) ? objBSEResponse.BSERemarks.Substring(0, 255) : objBSEResponse.BSERemarks;
            Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
            if (!string.IsNullOrEmpty(objBSEResponse.MandateRespStatus))
            {
                // Status is upper-cased before saving, so Approved is stored as APPROVED. A null
                // or empty status is left as is.
                objBSEResponse.MandateRespStatus = objBSEResponse.MandateRespStatus.ToUpper();
            }
            objDatabase.ExecuteNonQuery(MFSPNames.STP_MFUPDATEMANDATERESPONSE, objMandate.MandateSeqNo, objMandate.MandateMode, objBSEResponse.MandateId, objOrderParams.UniqueRefNo, objBSEResponse.BSERemarks, objBSEResponse.IsSuccess, objMandate.TransPollingRefNo, objBSEResponse.MandateRespStatus);

        }

        protected void SendToEbuzz()
        {

        }

        #region Interface Method Implementation
        public void NewOrder()
        {
        }

        public void ModifyOrder()
        {
        }

        public void CancelOrder()
        {
        }

        /// <summary>
        /// Explicit implementation, so it is reachable only through an IExchangeOrder reference.
        /// The row is marked XMITTED before the exchange call, so an exception from
        /// SubmitMandateToBSE leaves it marked with no stored response.
        /// </summary>
        void IExchangeOrder.NewMandate()
        {
            UpdateMandateChannelInDB();
            BSEMandateResponse objBSEResponse = SubmitMandateToBSE();
            UpdateMandateResponseInDB(objBSEResponse);
        }

        /// <summary>
        /// Fetches the current status through UpdateMandateStatus and saves it. No modification
        /// request is sent here.
        /// </summary>
        void IExchangeOrder.ModifyMandate()
        {
            BSEMandateResponse objBSEResponse = UpdateMandateStatus();
            UpdateMandateResponseInDB(objBSEResponse);
        }

        public void CancelMandate()
        {
        }

        public void PGOrderStatus(string strRequest)
        {
        }

        /// <summary>
        /// Derived classes make the exchange call and must return a response with non-null
        /// BSERemarks for UpdateMandateResponseInDB.
        /// </summary>
        public abstract BSEMandateResponse SubmitMandateToBSE();
        public abstract BSEMandateResponse UpdateMandateStatus();
        #endregion
    }
}
