/*
 * Holds one response in several shapes side by side: a code, a status flag, a message list, a
 * string, a byte array, an untyped object, a string map, a list of strings, a list of string maps,
 * and three record counters. Each property only reads or writes its own backing field, so no field
 * is derived from another.
 */
using System;
using System.Collections.Generic;

namespace IxtaVel
{
    public class RestGenericResponse
    {
        private int intResponseCode = 0;
        private List<String> lstMsgs;
        private Dictionary<String, String> objResponseDictionary;
        private List<String> objResponseList;
        private List<Dictionary<String, String>> objResponseDictList;
        private bool bResponseStatus = false;
        private string strResponse = null;
        private object objResponse;
        /// <summary>
        /// The three counters are independent; nothing keeps the total equal to success plus
        /// failed.
        /// </summary>
        private int intTotalRecords = 0;
        private int intSuccessRecords = 0;
        private int intFailedRecords = 0;
        private byte[] bData = null;
        public RestGenericResponse() {
            // A new instance reports success and starts with an empty message list, so messages
            // can be added without a null check unless Messages is later set to null; every other
            // reference field stays null until assigned.
            this.bResponseStatus = true;
            this.lstMsgs = new List<String>();
        }
        public int ResponseCode { get { return intResponseCode; } set { intResponseCode = value; } }
        public Dictionary<String, String> ResponseDictionary { get { return objResponseDictionary; } set { objResponseDictionary = value; } }
        public List<String> ResponseList {get{ return objResponseList; } set{ objResponseList = value; }}
        public List<Dictionary<String, String>> ResponseDictList { get { return objResponseDictList; } set { objResponseDictList = value; } }
        public List<String> Messages { get { return lstMsgs; } set { lstMsgs = value; } }
        public bool ResponseStatus { get { return bResponseStatus; } set { bResponseStatus = value; } }
        public String ResponseString { get { return strResponse; } set { strResponse = value; } }
        public int TotalRecords { get {return intTotalRecords; }set{intTotalRecords=value;} }
        public int SucessRecords { get { return intSuccessRecords; } set { intSuccessRecords = value; } }
        public int FailedRecords { get { return intFailedRecords; } set { intFailedRecords = value; } }
        public byte[] ByteData { get { return bData; } set { bData = value; } }
        public object ResponseObject{get{return objResponse;}set{objResponse = value;}}
    }
}
