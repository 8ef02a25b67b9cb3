namespace WebAdminComp
{
    /// <summary>How a master reaches the database (Constants.DB_CONNECTION_STRING, DB_WEBSERVICE).</summary>
    public enum DBMethod { Normal = 1, WebService = 2 }

    /// <summary>Status of a database call: the error number that DataFetcher returns is 0 on success.</summary>
    public enum MessageDefinitions { SUCCESS = 0, FAILURE = -1 }

    /// <summary>What a record-in-use check looks at (BranchMaster passes 1, BrokerMaster 2, DPMaster 4 in the same slot).</summary>
    public enum enumDataInUseChecks { ClientType = 3 }

    /// <summary>The action a record-in-use check is made for (BranchMaster's delete passes 2).</summary>
    public enum enumAction { Delete = 2 }
}
