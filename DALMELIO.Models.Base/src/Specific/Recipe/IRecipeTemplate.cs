using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace DALMELIO.Models.Base.Specific.Recipe
{
    /// <summary>
    /// A recipe: the list of items every instance holds, and the instances themselves, one of
    /// them activated.
    /// </summary>
    public interface IRecipeTemplate : ISerialize
    {
        string Name { get; }

        string Id { get; }

        IRecipeInstance ActivatedInstance { get; }

        IReadOnlyList<IRecipeItem> Items { get; }

        IReadOnlyList<IRecipeInstance> Instances { get; }

        event EventHandler<RecipeInstanceEventArgs> RecipeInstanceChanged;

        event EventHandler<DataItemEventArgs> DataItemChanged;

        event EventHandler<RecipeTemplateEventArgs> RecipeTemplateChanged;

        IRecipeTemplate Clone();

        IRecipeInstance CloneRecipeInstance(IRecipeInstance instance);

        IRecipeInstance AddInstance(string name);

        void AddInstance(IRecipeInstance instance);

        /// <summary>
        /// Gives the instance a new id (and its items ids to match) that the template does not
        /// use yet.
        /// </summary>
        void SetInstanceToNewId(ref IRecipeInstance instance);

        void RemoveInstance(string id);

        void Rename(string newName);

        IRecipeItem AddItem(string name, Type type);

        void RemoveItem(string id);

        bool RenameItem(string id, string newName);

        void ForewardItem(string id);

        void BackwardItem(string id);

        void ForewardInstance(string id);

        void BackwardInstance(string id);

        void ChangeType(string id, Type newType);

        void ChangeItemEditMode(string id, DataItemEditMode editMode);

        void SetActivatedInstance(string id, bool forceChange = false);

        /// <summary>
        /// overrideExisting lets imported values replace those already held; the lists return
        /// the names of what was added, changed or skipped.
        /// </summary>
        void Import(XElement ele, bool overrideExisting, out List<string> addedInstances, out List<string> skipedInstances, out List<string> addedItems, out List<string> modifiedItems, out List<string> skipedItems);

        string GetParentId();

        string GetSubId();

        void SetId(string newId);

        IRecipeItem CloneItem(IRecipeItem recipeItem);
    }
}
