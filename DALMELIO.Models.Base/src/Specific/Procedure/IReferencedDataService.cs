using System;
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Recipe;

namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// Every data item that a reference can point to (step outputs, variables, recipe values),
    /// found by its id.
    /// </summary>
    public interface IReferencedDataService
    {
        IReadOnlyList<IDataItem> Items { get; }

        /// <summary>
        /// Raised when an item is added, removed or changed.
        /// </summary>
        event EventHandler<DataItemEventArgs> ItemChanged;

        bool Contains(string id);

        /// <summary>
        /// The type of the item with this id, or null.
        /// </summary>
        Type GetSourceType(string id);

        void AddItem(IDataItem item);

        void RemoveItem(string id);

        void RemoveItem(IDataItem item);

        /// <summary>
        /// Adds, or removes, the outputs and common results of a step.
        /// </summary>
        void AddAtom(IAtom atom);

        void RemoveAtom(IAtom atom);

        void AddRecipeInstance(IRecipeInstance instance);

        void RemoveRecipeInstance(IRecipeInstance instance);
    }
}
