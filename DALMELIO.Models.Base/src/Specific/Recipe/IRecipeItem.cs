namespace DALMELIO.Models.Base.Specific.Recipe
{
    /// <summary>
    /// One value of a recipe. EditMode tells who may change it.
    /// </summary>
    public interface IRecipeItem : IDataItem
    {
        DataItemEditMode EditMode { get; set; }

        string Description { get; set; }

        IRecipeItem Clone();

        /// <summary>
        /// Whether the value fits the item's type and limits.
        /// </summary>
        bool CheckValue(object value);

        /// <summary>
        /// Resizes a connector pin value to the given number of pins.
        /// </summary>
        void ChangeConnectorPinDataCount(int count);
    }
}
