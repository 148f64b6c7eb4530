namespace DALMELIO.CognexExt.Models.InnerAtoms.Base
{
    /// <summary>How an inner atom's graphic is to be shown: left as it is, available for selection, selected, or used as a parameter.</summary>
    public enum GraphicStatus
    {
        DoNothing,
        Available,
        Selected,
        Param
    }
}
