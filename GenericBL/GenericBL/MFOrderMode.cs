namespace LORVETRO.GenericBL
{
    /// <summary>Mode of a manager order, as GetTransMode gives it.</summary>
    public enum MFOrderMode { Purchase = 1, Modify = 2, Cancel = 3 }
}
