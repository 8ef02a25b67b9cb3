using System;
using System.Data;
using LORVETRO.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace LORVETRO.UserBL
{
    /// <summary>
    /// A client (user id + group id) as the web admin database holds it: stp_WAGetUser returns
    /// the user's record (table 0) and depository accounts (table 1).
    /// </summary>
    public class User : BaseUser
    {
        readonly DataSet dsUser;

        public string UserId { get; private set; }
        public string GroupId { get; private set; }
        public UserInfo UserInfo { get; } = new UserInfo();
        public bool OdinUser { get; private set; }
        public string ManagerIP { get; private set; }
        public string ManagerVersion { get; private set; }
        public string BSEUCC { get; private set; }
        public int BSEUCCMode { get; private set; }
        public bool IsKYCCompleted { get; private set; }
        public bool IsNRI { get; private set; }
        public string MFSubBrokerId { get; private set; }

        public User(string strUserId, string strGroupId)
        {
            UserId = strUserId;
            GroupId = strGroupId;
            dsUser = GetUser(strUserId, strGroupId);
            if (dsUser.Tables.Count == 0 || dsUser.Tables[0].Rows.Count == 0)
                return;
            DataRow drUser = dsUser.Tables[0].Rows[0];
            UserUniqueId = Convert.ToString(drUser["nUserUniqueId"]);
            string strOdinUser = Convert.ToString(drUser["bOdinUser"]);
            OdinUser = strOdinUser == "1" || strOdinUser.Equals("True", StringComparison.OrdinalIgnoreCase);
            ManagerIP = Convert.ToString(drUser["sManagerIP"]);
            ManagerVersion = Convert.ToString(drUser["sManagerVersion"]);
            BSEUCC = Convert.ToString(drUser["sBSEUCC"]);
            BSEUCCMode = drUser["nBSEUCCMode"] == DBNull.Value ? 0 : Convert.ToInt32(drUser["nBSEUCCMode"]);
            IsKYCCompleted = Convert.ToString(drUser["sKYC"]) == "Y";
            IsNRI = Convert.ToString(drUser["sNRIFlag"]) == "Y";
            MFSubBrokerId = Convert.ToString(drUser["nSubBrokerId"]);
        }

        static DataSet GetUser(string strUserId, string strGroupId)
        {
            return DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true).ExecuteDataSet("stp_WAGetUser", strUserId, strGroupId);
        }

        /// <summary>The number of users with this user id and group id (0: no such client).</summary>
        public static int ValidateClientId(string strUserId, string strGroupId)
        {
            DataSet dsClient = GetUser(strUserId, strGroupId);
            return dsClient.Tables.Count == 0 ? 0 : dsClient.Tables[0].Rows.Count;
        }

        /// <summary>
        /// Looks the client up in dtClients (sUserId, sGroupId, nProductCode, nStatus): "-1" when
        /// the client is not there, "-2" when the product is not allowed for it, "-3" when that
        /// client's product is inactive (nStatus 0), else the product code.
        /// </summary>
        public static string ValidateClientIdAndProductAllowed(string strUserId, string strGroupId, int nProductCode, DataTable dtClients)
        {
            string strResult = "-1";
            foreach (DataRow drClient in dtClients.Rows)
            {
                if (!string.Equals(Convert.ToString(drClient["sUserId"]).Trim(), strUserId.Trim(), StringComparison.OrdinalIgnoreCase)
                    || !string.Equals(Convert.ToString(drClient["sGroupId"]).Trim(), strGroupId.Trim(), StringComparison.OrdinalIgnoreCase))
                    continue;
                strResult = "-2";
                if (Convert.ToInt32(drClient["nProductCode"]) == nProductCode)
                    return Convert.ToString(drClient["nStatus"]) == "0" ? "-3" : nProductCode.ToString();
            }
            return strResult;
        }

        /// <summary>The user's default depository account (bDefault set, else the first one); empty when there is none.</summary>
        public UserDPDetails GetDefaultDPDetails()
        {
            UserDPDetails objDP = new UserDPDetails();
            if (dsUser.Tables.Count > 1 && dsUser.Tables[1].Rows.Count > 0)
            {
                DataRow[] adrDefault = dsUser.Tables[1].Select("bDefault = 1");
                DataRow drDP = adrDefault.Length > 0 ? adrDefault[0] : dsUser.Tables[1].Rows[0];
                objDP.ClientBeneficiaryId = Convert.ToString(drDP["sClientBeneficiaryId"]);
                objDP.DPType = Convert.ToString(drDP["sDPType"]);
            }
            return objDP;
        }

        /// <summary>The user's first bank account registered for the product (sBankId, sAccountNo); empty when there is none.</summary>
        public UserBank GetDefaultBankDetails(string strProductCode)
        {
            DataSet dsBanks = DatabaseFactory.CreateDatabase(UserInfo.WEBADMINConString, true).ExecuteDataSet("stp_GetUserBankDetailsProductWise", UserId, Convert.ToInt32(strProductCode), string.Empty, string.Empty);
            UserBank objBank = new UserBank { BankId = string.Empty, AccountNo = string.Empty };
            if (dsBanks.Tables.Count > 0 && dsBanks.Tables[0].Rows.Count > 0)
            {
                objBank.BankId = Convert.ToString(dsBanks.Tables[0].Rows[0]["sBankId"]);
                objBank.AccountNo = Convert.ToString(dsBanks.Tables[0].Rows[0]["sAccountNo"]);
            }
            return objBank;
        }

        bool IsBankRegistered(string strBankId, string strBankAccountNo)
        {
            DataSet dsBank = DatabaseFactory.CreateDatabase(UserInfo.WEBADMINConString, true).ExecuteDataSet("stp_WAGetUserBankDetails", UserId, GroupId, strBankId, strBankAccountNo);
            return dsBank.Tables.Count > 0 && dsBank.Tables[0].Rows.Count > 0;
        }

        /// <summary>
        /// The user-level checks of an MF order: a bank account given must be one of the user's,
        /// and allocation mode "D" (demat) needs a depository account.
        /// </summary>
        public GenericResponse ValidateUserMFDetails(int nExchangeCode, string strBankAccountNo, string strBankId, string strAllocationMode, string strFolioNo, string strRTACode,
            string strTransactionType, int nInstallmentId, bool bRTADirectTransfer, string strAdminWAUserId)
        {
            GenericResponse objResponse = new GenericResponse();
            if (!string.IsNullOrEmpty(strBankAccountNo) && !IsBankRegistered(strBankId, strBankAccountNo))
            {
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add("Bank account " + strBankAccountNo + " is not registered for the client");
            }
            if (strAllocationMode == "D" && string.IsNullOrEmpty(GetDefaultDPDetails().ClientBeneficiaryId))
            {
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add("Demat account is not registered for the client");
            }
            return objResponse;
        }

        /// <summary>A mandate's bank account must be one of the user's; on BSE (exchange 3) the user needs a UCC.</summary>
        public GenericResponse ValidateMFMandateDetails(int nExchangeCode, string strBankAccountType, User objUser, string strBankId, string strBankAccountNo)
        {
            GenericResponse objResponse = new GenericResponse();
            if (!objUser.IsBankRegistered(strBankId, strBankAccountNo))
            {
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add("Bank account " + strBankAccountNo + " is not registered for the client");
            }
            if (nExchangeCode == 3 && string.IsNullOrEmpty(objUser.BSEUCC))
            {
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add("BSE UCC is not registered for the client");
            }
            return objResponse;
        }
    }
}
