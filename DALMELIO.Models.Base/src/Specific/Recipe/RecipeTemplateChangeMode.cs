namespace DALMELIO.Models.Base.Specific.Recipe
{
    /// <summary>
    /// What changed in the recipe templates.
    /// </summary>
    public enum RecipeTemplateChangeMode
    {
        Add = 0,
        Remove,
        Rename,
        Move,
        Backward,
    }
}
