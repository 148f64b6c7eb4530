namespace DALMELIO.Models.Base.Specific.Recipe
{
    /// <summary>
    /// What changed in the recipe instances.
    /// </summary>
    public enum RecipeInstanceChangeMode
    {
        Add = 0,
        Remove,
        Move,
        Foreward,
        Backward,
        SetActivated,
        SetEditMode,
        Active = SetActivated,
        Activation = SetActivated,
    }
}
