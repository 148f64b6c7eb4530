namespace DALMELIO.Models.Base.Specific.MPA
{
    /// <summary>
    /// One MPA item: the template data and the current data, under one name.
    /// </summary>
    public interface IMPAData : ISerialize
    {
        IMPAAdjustImageData TemplateData { get; set; }

        IMPAAdjustImageData CurrentData { get; set; }

        string DisplayName { get; set; }

        string UpdateTime { get; set; }

        IMPAData Clone();
    }

    /// <summary>
    /// A named group of MPA items.
    /// </summary>
    public interface IMPADataGroup : ISerialize
    {
        string DisplayName { get; set; }

        IMPASetting<IMPAData> Setting { get; set; }

        IMPADataGroup Clone();
    }
}
