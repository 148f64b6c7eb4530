namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    /// <summary>What a result label shows: custom text, the X/Y or R result, OK/NG (as a mark or as text), or the inspection result.</summary>
    public enum LabelDisplayMode
    {
        Custom,
        XY,
        R,
        OKNG,
        OKNGString,
        Inspect
    }
}
