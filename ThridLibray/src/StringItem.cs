namespace ThridLibray
{
    /// <summary>
    /// One symbol of an enumeration feature, as EnumParameter.GetAllValuesEx lists them.
    /// </summary>
    public class StringItem : IStringItem
    {
        public string Item { get; set; }
    }
}
