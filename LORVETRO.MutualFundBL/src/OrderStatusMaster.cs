/*
 * Reads and saves order error code master records through stored procedures, and keeps the current
 * record in instance fields. GetErrorCodeMaster loads the first returned row into the fields.
 * InsertUpdateErrorCode sends the code, description and delete flag back and turns the procedure's
 * scalar result into a status and a message. The database object is created on the first call and
 * reused.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;

namespace LORVETRO.MutualFundBL
{
	/// <summary>
	///  This class manages the Order Status Master Details
	/// </summary>
    public class OrderStatusMaster
    {
        /// <summary>
        /// Created lazily from the stored connection name by whichever method runs first.
        /// </summary>
        private Database dbWebAdmin;
        private string strErrorCode, strErrorDescription;
        private int nDeleteFlag;
        private string strStatus;
        private string strConnection = string.Empty;

        public OrderStatusMaster(string strConnString)
        {
            // Only stores the connection string; no database work happens until a method is
            // called.
            this.strConnection = strConnString;
        }

		/// <summary>
		/// Error Code
		/// </summary>
        public string ErrorCode
        {
            get { return this.strErrorCode; }
            set { this.strErrorCode = value; }
        }

		/// <summary>
		/// Error Description
		/// </summary>
        public string ErrorDescription
        {
            get { return this.strErrorDescription; }
            set { this.strErrorDescription = value; }
        }
        

		/// <summary>
		/// DeleteFlag
		/// </summary>
        public int DeleteFlag
        {
            get { return this.nDeleteFlag; }
            set { this.nDeleteFlag = value; }
        }

		/// <summary>
		/// Status
		/// </summary>
        public string Status
        {
            get { return this.strStatus; }
            set { this.strStatus = value; }
        }


        /// <summary>
        /// Looks up by error code. The result columns are read by names containing spaces, "Error
        /// Code" and "Error Description", so the procedure's column names must match exactly.
        /// </summary>
        public GenericResponse GetErrorCodeMaster(string sErrorCode)
        {
            GenericResponse oResponse = new GenericResponse();
            oResponse.Messages = new List<string>();

            if (this.dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection, true);
            }

            oResponse.ResponseDataset = dbWebAdmin.ExecuteDataSet("stp_MFGetErrorCodeMaster", sErrorCode);

            if (oResponse.ResponseDataset != null)
            {
                oResponse.ResponseStatus = true;
            }
            else
            {
                oResponse.ResponseStatus = false;
            }

            DataTable dt = oResponse.ResponseDataset.Tables[0];

            // Only the first row is copied into the fields; with no rows they keep their previous
            // values.
            if (dt.Rows.Count > 0)
            {
                this.strErrorCode = dt.Rows[0]["Error Code"].ToString();
                this.strErrorDescription = dt.Rows[0]["Error Description"].ToString();
               


                this.strStatus = dt.Rows[0]["Status"].ToString();
            }
            return oResponse;
        }

		/// <summary>
		/// To Insert and Update ErrorCode
		/// </summary>
		/// <param name="strMode"></param>
		/// <returns></returns>
        public GenericResponse InsertUpdateErrorCode(string strMode)
        {
            GenericResponse oResponse = new GenericResponse();
            string outParam = string.Empty;
            oResponse.Messages = new List<string>();

            if (this.dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection, true);
            }


            // Argument order must match the procedure's parameters; the status field is not among
            // them.
            object strResponse = dbWebAdmin.ExecuteScalar("stp_MFInsertUpdateErrorCode", strErrorCode, strErrorDescription, nDeleteFlag, strMode);

            // In mode "A", 0 is success, while -1 and -2 each select their own failure message. In
            // mode "E", 0 is success and -3 gives the same message as -2 does when adding. Other
            // results or modes add no message and leave ResponseStatus unset here.
            if (strMode == "A")
            {
                if (Convert.ToInt32(strResponse) == 0)
                {
                    oResponse.ResponseStatus = true;
                    oResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF40"));
                }
                else if (Convert.ToInt32(strResponse) == -1)
                {
                    oResponse.ResponseStatus = false;
                    oResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF81"));
                }
                else if (Convert.ToInt32(strResponse) == -2)
                {
                    oResponse.ResponseStatus = false;
                    oResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF82"));
                }
            }
            else if (strMode == "E")
            {
                if (Convert.ToInt32(strResponse) == 0)
                {
                    oResponse.ResponseStatus = true;
                    oResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF43"));
                }
                else if (Convert.ToInt32(strResponse) == -3)
                {
                    oResponse.ResponseStatus = false;
                    oResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF82"));
                }
            }

            return oResponse;
        }
    }
}
