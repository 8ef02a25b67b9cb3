/*
 * Holds the state shared by the CSV import parsers: the input file path, the XML layout path, the
 * layout node names, the log timestamp, and the running record counters. Subclasses set the paths
 * and names in their constructors. They call LoadFormatData before reading rows and raise the
 * counters while parsing. Callers read FileName, TimeStamp and the counters afterwards.
 */
namespace WebAdminComp
{
    using System.Collections;

    public class ParserCSV
    {
        // Fields
        private string strAdminFileFormatName = string.Empty;
        private string strFileName = string.Empty;
        private string strModifiedBy = string.Empty;
        private string strNodeName = string.Empty;
        private string strNodeName1 = string.Empty;
        private string strTimeStamp = string.Empty;
        private int intFailedRecords = 0;
        private int intSucessRecords = 0;
        private int intTotalRecords = 0;
        private int intWrongFile = 0;

        // Methods
        public Hashtable LoadFormatData()
        {
            // Reads the node named by NodeName from the layout file. The import parsers treat each
            // value in the returned table as a 1-based column number for the field named by its
            // key.
            Hashtable htNodeTag = Utils.LoadXmlData(this.strAdminFileFormatName, this.strNodeName);
            return htNodeTag;
        }

        public Hashtable LoadFormatData1()
        {
            // Same as LoadFormatData, but reads the node set through NodeName1. This lets one
            // layout file describe a second record shape.
            Hashtable htNodeTag = Utils.LoadXmlData(this.strAdminFileFormatName, this.strNodeName1);
            return htNodeTag;
        }

        // Properties
        public string AdminFileFormatName
        {
            // Write-only; only LoadFormatData and LoadFormatData1 read the stored path.
            set
            {
                this.strAdminFileFormatName = value;
            }
        }

        public string FileName
        {
            get
            {
                return this.strFileName;
            }
            set
            {
                this.strFileName = value;
            }
        }

        /// <summary>
        /// The counters are plain settable integers, with no reset apart from assignment. A parser
        /// reused on one instance keeps adding to the earlier totals.
        /// </summary>
        public int FailedRecords
        {
            get
            {
                return this.intFailedRecords;
            }
            set
            {
                this.intFailedRecords = value;
            }
        }

        public string ModifiedBy
        {
            get
            {
                return this.strModifiedBy;
            }
            set
            {
                this.strModifiedBy = value;
            }
        }

        /// <summary>
        /// Write-only; it chooses the node that LoadFormatData reads.
        /// </summary>
        public string NodeName
        {
            set
            {
                this.strNodeName = value;
            }
        }

        public string NodeName1
        {
            set
            {
                this.strNodeName1 = value;
            }
        }

        public int SucessRecords
        {
            get
            {
                return this.intSucessRecords;
            }
            set
            {
                this.intSucessRecords = value;
            }
        }

        public string TimeStamp
        {
            get
            {
                return this.strTimeStamp;
            }
            set
            {
                this.strTimeStamp = value;
            }
        }

        public int TotalRecords
        {
            get
            {
                return this.intTotalRecords;
            }
            set
            {
                this.intTotalRecords = value;
            }
        }

        public int WrongFile
        {
            get
            {
                return this.intWrongFile;
            }
            set
            {
                this.intWrongFile = value;
            }
        }
    }
}
