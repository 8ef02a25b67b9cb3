namespace LORVETRO.Constants
{
    /// <summary>Mutual fund codes: transaction types, DP types and the enums of the schedulers.</summary>
    public static class MFConstants
    {
        public const string TX_PURCHASE = "P";
        public const string TX_REDEMPTION = "R";
        public const string TX_SIP = "SIP";
        public const string TX_SWP = "SWP";
        public const string STR_SO = "SO";
        public const string STR_TO = "TO";
        public const string STR_STP = "STP";
        public const string STR_CDSL = "CDSL";

        /// <summary>BSE UCC mode as stored with an order.</summary>
        public static class BSEUCCMODE
        {
            public const string MFI = "MFI";
            public const string MFD = "MFD";
        }

        /// <summary>Scheduled operations, in the order of GetOperationText.</summary>
        public enum OperationType
        {
            ExportScript = 1, ImportScript, PlacePendingScript, ImportNavAll, ImportNSENavAll, ExportNCTReport, ExportNFOScript,
            ExecuteMFEOD, TPILUpload, ImportBSEScheme, ImportBSENavAll, ExportBSEScript, ImportBSERedumptionScript,
            ImportBSEAllotmentScript, ImportNSESchemeMaster, ImportNSESuccAllotmentScript, ImportNSESuccRedemptionScript,
            ImporNSENavAll, ExportNSEScript, ImportNSEScript, ImportNSERejectAllotmentScript, ImportNSERejectRedemptionScript,
            PlaceDefineTriggerOrderScript, PlacePostCutOffParkOrderScript, UpdateMandateOnlineScript, UpdateMandateReportScript,
            PlaceBSEPendingScript, ProvisionalImportBSE
        }

        /// <summary>Bits of MF_BSE_PHYSICAL_TRANSACTION_MODE: the transaction kinds allowed in physical mode.</summary>
        public enum TransactionModeBSE { Purchase = 1, Redeem = 2, SIP = 4, SWP = 8, Switch = 16, STP = 32 }

        public enum SIPMasterExportType { Scheduled, GeneratedFile, GeneratedFileID }

        public enum Exchange { eExchangeAMC = 1, eExchangeBSE = 3 }

        public enum SIPStatus { Completed = 1, Terminated = 2 }
    }
}
