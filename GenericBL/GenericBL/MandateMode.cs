namespace LORVETRO.GenericBL
{
    /// <summary>Mode of a mandate request.</summary>
    public enum MandateMode { New = 1, Modify = 2, Cancel = 3 }
}
