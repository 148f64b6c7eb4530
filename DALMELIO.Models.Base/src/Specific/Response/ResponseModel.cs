namespace DALMELIO.Models.Base.Specific.Response
{
    /// <summary>
    /// A model (机种) that an online or offline response applies to.
    /// </summary>
    public class ResponseModel
    {
        public string ModelID { get; set; }

        public ModelType ModelType { get; set; }
    }
}
