using System.Data.Common;

using LORVETRO.GenericBL;
using LORVETRO.Constants;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// This class is used by UTI01 :: UTI Mutual Fund, 
    /// The AMC class is common class for each amc.
    /// </summary>
    public class AMCUti : AMC
    {
        /// <summary>
        /// Adds no behaviour of its own, so UTI transactions follow the shared AMC logic exactly.
        /// </summary>
        public AMCUti(LORVETRO.MutualFundBL.TransactionDetails objTransactionDetails, string strMFConnectionString)
             : base(objTransactionDetails, strMFConnectionString)
        {
        }        
    }//class close

}//namespace close
