/*
 * Manages recipe templates and their instances. It adds, removes, clones and reorders templates,
 * reads and writes values by a single id or by template, instance and item ids, saves to and loads
 * from a folder, imports XML, exports CSV and activates an instance by integer index.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

using DALMELIO.Core.Interfaces;
using DALMELIO.Models.Base.Specific.Recipe;

namespace DALMELIO.Models.Base.Specific
{
    public interface IRecipeService : ISerialize, IResetService
    {
        event EventHandler<RecipeTemplateEventArgs> RecipeTemplateChanged;

        event EventHandler<RecipeInstanceEventArgs> RecipeInstanceChanged;

        event EventHandler<DataItemEventArgs> RecipeItemChanged;

        IReadOnlyList<IRecipeTemplate> Templates { get; }

        IRecipeTemplate AddRecipeTemplate(string name);

        void RemoveRecipeTemplate(string id);

        object GetValue(string id);

        bool Contains(string id);

        bool SetValue(string id, object value);

        bool SetValue(string recipeTemplateID, string recipeInstanceID, string recipeItemID, object value);


        XElement Save(string folder);

        void Load(string folder, XElement ele);

        /// <summary>
        /// Import reports its outcome through six out lists of strings: added templates, added
        /// instances, skipped instances, and added, modified and skipped items. All six must be
        /// assigned before it returns.
        /// </summary>
        void Import(XElement ele, bool overrideExisting, out List<string> addedTemplates, out List<string> addedInstances, out List<string> totalSkipedInstances, out List<string> addedItems, out List<string> modifiedItems, out List<string> skipedItems);

        void ExportCSV(string fileName);

        void ForewardTemplate(string id);

        void BackwardTemplate(string id);

        int GetNewInstanceIndex();

        bool CheckIsInstanceIndexExist(int index);

        (IRecipeTemplate, IRecipeInstance) GetRecipeInstance(int index);

        void SetActivatedInstance(int index);

        IRecipeTemplate CloneRecipeTemplate(IRecipeTemplate recipeTemplate);
    }
}
