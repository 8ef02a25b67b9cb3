namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Import date formats; the configured text is compared with the member name.
    /// </summary>
    public enum ConfigDateFormat
    {
        DDMMYYYY,
        MMDDYYYY
    }
}
