using System;

namespace DALMELIO.Models.Base.Specific.Recipe
{
    /// <summary>
    /// Tells which template changed, how, and the value before and after.
    /// </summary>
    public class RecipeTemplateEventArgs : EventArgs
    {
        public RecipeTemplateEventArgs(IRecipeTemplate source, RecipeTemplateChangeMode changeMode, object oldValue, object newValue)
        {
            Source = source;
            ChangeMode = changeMode;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public IRecipeTemplate Source { get; }

        public RecipeTemplateChangeMode ChangeMode { get; }

        public object OldValue { get; }

        public object NewValue { get; }
    }

    /// <summary>
    /// Tells which instance changed, how, and the value before and after.
    /// </summary>
    public class RecipeInstanceEventArgs : EventArgs
    {
        public RecipeInstanceEventArgs(IRecipeInstance source, RecipeInstanceChangeMode changeMode, object oldValue, object newValue)
        {
            Source = source;
            ChangeMode = changeMode;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public IRecipeInstance Source { get; }

        public RecipeInstanceChangeMode ChangeMode { get; }

        public object OldValue { get; }

        public object NewValue { get; }
    }
}
