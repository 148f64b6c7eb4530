namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// Which part of a reference item changed.
    /// </summary>
    public enum RefItemChangeMode
    {
        Value = 0,
        CustomValue,
        ReferenceMode,
        ChangeReferenceMode,
        IsReferenceMode,
        CompatibleTypes,
        Limitation,
    }
}
