/*
 * Defines serializable shapes for carrying tabular data and service replies. An SLDataSet holds
 * SLDataTable objects keyed by string, and each table holds SLDataColumn descriptions and
 * SLDataRow entries, also keyed by string. A row is itself a string-to-object dictionary.
 * WebGenericResponse wraps one reply and can carry a data set, dictionaries, lists, raw bytes, an
 * arbitrary object, messages and record counters side by side. The types hold no logic beyond
 * constructor defaults, so nothing checks that a dictionary key matches the Name of the value
 * stored under it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace IxtaVel
{
    [DataContract]
    public class SLDataColumn
    {
        [DataMember]
        public string ColumnName { get; set; }
        [DataMember]
        public string Caption { get; set; }
        [DataMember]
        public bool AllowResize { get; set; }
        [DataMember]
        public bool AllowSort { get; set; }
        [DataMember]
        public bool AllowReorder { get; set; }
        [DataMember]
        public bool ReadOnly { get; set; }
        [DataMember]
        public string FullTypeName { get; set; }

        /// <summary>
        /// ColumnName and Caption both start as the same literal text, and every flag allows user
        /// interaction except ReadOnly; FullTypeName stays null until set. DataContractSerializer
        /// does not run this constructor when deserializing, so these defaults apply only to
        /// instances built in code.
        /// </summary>
        public SLDataColumn()
        {
            ColumnName = "columnName";
            Caption = "columnName";
            AllowResize = true;
            AllowSort = true;
            AllowReorder = true;
            ReadOnly = false;
        }
    }

    /// <summary>
    /// Has no DataContract attribute, so serializers treat it as a plain dictionary collection;
    /// values are typed object, so their runtime types must themselves be serializable.
    /// </summary>
    public class SLDataRow : Dictionary<string, Object>
    {
        public SLDataRow()
        {
        }
    }

    [DataContract]
    public class SLDataSet
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public Dictionary <string, SLDataTable> Tables { get; set; }

        public SLDataSet(string name)
        {
            this.Name = name;
            this.Tables = new Dictionary<string, SLDataTable>();
        }

        /// <summary>
        /// Uses the fixed name "DS" and an empty table dictionary, so Tables is not null after
        /// construction in code.
        /// </summary>
        public SLDataSet()
        {
            this.Name = "DS";
            this.Tables = new Dictionary<string, SLDataTable>();
        }

    }

    [DataContract]
    public class SLDataTable 
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public Dictionary<string, SLDataColumn> Columns { get; set; }
        [DataMember]
        public Dictionary<string, SLDataRow> Rows { get; set; }

        public SLDataTable(string name)
        {
            this.Name = name;
            this.Columns = new Dictionary<string, SLDataColumn>();
            this.Rows = new Dictionary<string, SLDataRow>();
        }

        /// <summary>
        /// Unlike the named constructor, this leaves Name, Columns and Rows null, so callers must
        /// assign Columns and Rows before adding to them.
        /// </summary>
        public SLDataTable()
        {           
        }

    }

    /// <summary>
    /// Without a DataContract attribute, serializers that accept plain types include every public
    /// read-write property below.
    /// </summary>
    public class WebGenericResponse
    {
        private int intResponseCode;
        private SLDataSet objResponseSLDataSet;
        private Dictionary<string, string> objResponseDictionary;
        private List<string> objResponseList;
        private List<Dictionary<string, string>> objResponseDictList;
        private List<string> lstMsgs;
        private bool bResponseStatus;
        private string strResponse;
        private int intTotalRecords = 0;
        private string strOBTabStatus = "";
        private int intSuccessRecords = 0;
        private int intFailedRecords = 0;
        private byte[] bData;
        private object objResponse;

        /// <summary>
        /// Starts in the success state with an empty message list. The other reference members stay
        /// null, counters stay zero and OBTabStatus stays empty, so readers must null-check
        /// whichever payload they expect.
        /// </summary>
        public WebGenericResponse()
        { 
            bResponseStatus = true;
            lstMsgs = new List<string>();
        }

        public int ResponseCode { get {  return intResponseCode; } set {  intResponseCode= value;} }
        public SLDataSet ResponseSLDataSet { get { return objResponseSLDataSet; } set { objResponseSLDataSet = value; } }
        public Dictionary<string, string> ResponseDictionary { get { return objResponseDictionary; } set { objResponseDictionary = value; } }
        public List<string> ResponseList { get { return objResponseList; } set { objResponseList = value; } }
        public List<Dictionary<string, string>> ResponseDictList { get { return objResponseDictList; } set { objResponseDictList = value; } }
        public List<string> Messages { get { return lstMsgs; } set { lstMsgs = value; } }
        public bool ResponseStatus { get { return bResponseStatus; } set { bResponseStatus = value; } }
        public string ResponseString { get { return strResponse; }  set { strResponse = value; } }
        public int TotalRecords { get { return intTotalRecords; } set { intTotalRecords = value; } }
        public string OBTabStatus { get { return strOBTabStatus; } set { strOBTabStatus = value; } }
        public int SucessRecords { get { return intSuccessRecords; } set { intSuccessRecords = value; } }
        public int FailedRecords { get { return intFailedRecords; } set { intFailedRecords = value; } }
        public byte[] ByteData { get { return bData; } set { bData = value; } }
        public object ResponseObject { get { return objResponse; } set { objResponse = value; } }
    }
}
