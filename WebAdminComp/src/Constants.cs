/*
 * Gathers shared fixed values: delimiters and numeric tags for framing name-value messages, ACL
 * position numbers for user-maintenance and report screens, the two switch values BranchMaster
 * uses to choose between a direct DataFetcher query and a GenericDBWrapper call, XML element names
 * for depository rows, and a default date for web date controls. Every member is a compile-time
 * constant except DT_DEFAULT_VAL, a static field parsed during type initialization under the
 * current culture and assignable at run time.
 */
using System;

namespace WebAdminComp
{
    public class Constants
    {
        #region "Header Delimiter"
        /// <summary>
        /// This constant defines the character that separates the NameValue pairs in the message
        /// <example>C_S_FIELD_DELIMITER Is |</example>
        /// </summary>
        public const string C_S_FIELD_DELIMITER = "|";

        /// <summary>
        /// This constant defines the character that separates the name and the value portion of
        /// the field.
        /// <example>C_S_NAMEVALUE_DELIMITER Is =</example>
        /// </summary>
        public const string C_S_NAMEVALUE_DELIMITER = "=";

        /// <summary>
        /// This constant defines the character that separates the records in the message
        /// <example>C_S_RECORD_DELIMITER Is $</example>
        /// </summary>
        public const string C_S_RECORD_DELIMITER = "$";
        #endregion

        #region Messages constant:Constants for Register Login Request/Response
        /// <summary>
        /// Message code for a login request; with the delimiters above, a field carrying it under
        /// C_V_TAG_MSGCODE reads 64=101.
        /// </summary>
        public const int C_V_MSGCODES_LOGINREQUEST = 101;
        #endregion

        public const int C_V_TAG_CONNECTION_TYPE = 51;
        #region Tag Values to Frame the Request
        /// <summary>
        /// Tag numbers act as the name part of each name=value field, separated from the value by
        /// C_S_NAMEVALUE_DELIMITER.
        /// </summary>
        public const int C_V_TAG_MSGCODE = 64;
        public const int C_V_TAG_USERID = 67;
        public const int C_V_TAG_PWD = 68;
        public const int C_V_TAG_NEWPWD = 69;
        public const int C_V_TAG_LOGONTRANSACTIONID = 391;
        

        #endregion

        #region User Master ACL Constants
        /// <summary>
        /// User-maintenance ACL numbers run 0 through 27 with no gaps and no repeats, grouped as
        /// user, branch, client type, depository, program, broker and upload actions; a new entry
        /// would take the next free number, 28.
        /// </summary>
        public const int C_V_USER_ACL_CREATE_USER = 0;
        public const int C_V_USER_ACL_MODIFY_USER = 1;
        public const int C_V_USER_ACL_DELETE_USER = 2;
        public const int C_V_USER_ACL_USER_MAPPING = 3;
        public const int C_V_USER_ACL_ACLALLOCATION = 4;
        public const int C_V_USER_ACL_RESET_PASSWORD = 5;
        public const int C_V_USER_ACL_CHANGE_USER_STATUS = 6;

        public const int C_V_USER_ACL_ADD_BRANCH = 7;
        public const int C_V_USER_ACL_MODIFY_BRANCH = 8;
        public const int C_V_USER_ACL_DELETE_BRANCH = 9;
        public const int C_V_USER_ACL_BRANCH_IMPORT = 10;
        public const int C_V_USER_ACL_BRANCH_EXPORT = 11;

        public const int C_V_USER_ACL_ADD_CLIENTTYPE = 12;
        public const int C_V_USER_ACL_MODIFY_CLIENTTYPE = 13;
        public const int C_V_USER_ACL_DELETE_CLIENTTYPE = 14;
        public const int C_V_USER_ACL_IMPORT_CLIENTTYPE = 15;

        public const int C_V_USER_ACL_ADD_DP = 16;
        public const int C_V_USER_ACL_MODIFY_DP = 17;
        public const int C_V_USER_ACL_DELETE_DP = 18;
        public const int C_V_USER_ACL_MAPPING_DP = 19;
        public const int C_V_USER_ACL_DP_IMPORT = 20;
        public const int C_V_USER_ACL_PGM_ADD = 21;
        public const int C_V_USER_ACL_PGM_MODIFY = 22;
        public const int C_V_USER_ACL_PGM_MAPPING = 23;

        public const int C_V_USER_ACL_BROKER_ADD = 24;
        public const int C_V_USER_ACL_BROKER_MODIFY = 25;
        public const int C_V_USER_ACL_BROKER_MAPPING = 26;

        public const int C_V_USER_ACL_USER_MAPPING_UPLOAD = 27;
        #endregion

        #region Report ACL constants
        /// <summary>
        /// Report ACL numbers restart at 0, so 0 through 3 here overlap the user ACL numbers above;
        /// a value has meaning only together with the set it belongs to.
        /// </summary>
        public const int C_V_PG_FUND_TRANSFER_REPORT = 0;
        public const int C_V_PG_CHEQUE_PAYMENT = 1;
        public const int C_V_PG_CHEQUE_PAYMENT_REPORT = 2;
        public const int C_V_PG_ACL_ACLALLOCATION = 3;
        #endregion


        /// <summary>
        /// This constant is the property by which we initialize the connection 
        /// type for GenericDBWrapper's ExecuteDataTable and ExecuteQuery method.
        /// </summary>
        public const Int32 DB_CONNECTION_STRING = 1;

        /// <summary>
        /// Selects the GenericDBWrapper path in BranchMaster, where the query runs through
        /// ExecuteDataTable and the first table of the returned DataSet is used; a value other than
        /// 1 or 2 matches no case there and yields an empty table.
        /// </summary>
        public const Int32 DB_WEBSERVICE = 2;

        #region DP User Mapping Tag Values fro fetching XML Data from DB

        /// <summary>
        /// Element names for depository XML; XML names are case-sensitive, so each string must be
        /// spelled exactly as the node it matches.
        /// </summary>
        public const string STR_DP_NODENAME = "DP";
        public const string STR_DP_DPTYPE = "DPType";
        public const string STR_DP_DPID = "DPID";
        public const string STR_DP_DPNAME = "DPName";
        public const string STR_DP_EXCHANGE = "Exchange";
        public const string STR_DP_CLIENT_BENEFICIARY_ID = "ClientBeneficiaryID";
        public const string STR_DP_CLIENT_ID = "ClientID";
        public const string STR_DP_FIRST_HOLDER_NAME = "FirstHolderName";
        public const string STR_DP_FIRST_HOLDER_PAN = "FirstHolderPAN";
        public const string STR_DP_FIRST_HOLDER_DOB = "FirstHolderDOB";
        public const string STR_DP_GUARDIAN_NAME = "GuardianName";
        public const string STR_DP_GUARDIAN_PAN = "GuardianPAN";
        public const string STR_DP_GUARDIAN_DOB = "GuardianDOB";
        public const string STR_DP_SECOND_HOLDER_NAME = "SecondHolderName";
        public const string STR_DP_SECOND_HOLDER_PAN = "SecondHolderPAN";
        public const string STR_DP_SECOND_HOLDER_DOB = "SecondHolderDOB";
        public const string STR_DP_THIRD_HOLDER_NAME = "ThirdHolderName";
        public const string STR_DP_THIRD_HOLDER_PAN = "ThirdHolderPAN";
        public const string STR_DP_THIRD_HOLDER_DOB = "ThirdholderDOB";
        public const string STR_DP_STATUS = "Status";
        public const string STR_DP_DEFAULT_DP = "DefaultDP";
        #endregion

        /// <summary>
        /// This is default date value assigned to web control date values if not defined
        /// </summary>
        public static DateTime DT_DEFAULT_VAL = Convert.ToDateTime(" 01-01-1980");
    }
}
