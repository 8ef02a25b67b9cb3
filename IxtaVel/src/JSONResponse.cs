/*
 * Bundles a success flag, an untyped payload, an integer code and untyped error messages, each
 * freely settable.
 */
namespace IxtaVel
{
    public class JSONResponse
    {
        /// <summary>
        /// Defaults read as failure: status false, code zero, both objects null.
        /// </summary>
        private bool bStatus = false;
        private object objResponse = null;
        private int nResCode = 0;
        private object objErrMsg = null;
        public bool ResponseStatus { get { return bStatus; } set { bStatus = value; } }
        public object ResponseObject { get { return objResponse; } set { objResponse = value; } }
        public int ResponseCode { get { return nResCode; } set { nResCode = value; } }
        public object ErrorMessages { get { return objErrMsg; } set { objErrMsg = value; } }
    }
}
