namespace DALMELIO.Models.Base.Specific.Variable
{
    /// <summary>
    /// A read-only value the system keeps up to date (time, CPU, memory, account, ...).
    /// </summary>
    public interface ISystemVariableItem : IDataItem
    {
        string Definition { get; set; }

        string Description { get; set; }

        object DefaultValue { get; set; }

        bool RevertToDefaultValue { get; set; }

        SystemVariableItemGroup Group { get; set; }
    }
}
