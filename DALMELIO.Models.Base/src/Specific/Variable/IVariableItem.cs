namespace DALMELIO.Models.Base.Specific.Variable
{
    /// <summary>
    /// A user variable. Definition limits the values it accepts; DefaultValue is what it returns
    /// to when RevertToDefaultValue is set.
    /// </summary>
    public interface IVariableItem : IDataItem
    {
        DataItemEditMode EditMode { get; set; }

        string Definition { get; set; }

        string Description { get; set; }

        object DefaultValue { get; set; }

        bool RevertToDefaultValue { get; set; }

        /// <summary>
        /// Returns false when the definition does not fit the variable's type.
        /// </summary>
        bool SetDefinition(string definition);

        bool SetDefaultValue(object value);

        IVariableItem Clone();

        bool CheckValue(object value);

        bool CheckDefinitionFormat(string def, System.Type type);
    }
}
