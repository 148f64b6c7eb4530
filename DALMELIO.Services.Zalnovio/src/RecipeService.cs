/*
 * Keeps an ordered list of recipe templates and a dictionary of them by id, and passes each
 * template's instance and item events on to its own subscribers. Templates enter by creation,
 * cloning, deserialization or import, and each path calls RegisterRecipe so the dictionary and
 * event forwarding match the list. Value lookups split an item id to find its template, then act
 * on that template's activated instance. Save writes everything to one recipe file under a fixed
 * subfolder and returns an element naming that subfolder, which Load needs to find the file again.
 * Instance indexes are checked across all templates, and new ones take the smallest unused
 * positive number.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.GlobalSignal;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Recipe;
using DALMELIO.Services.Zalnovio.GlobalSignal;
using DALMELIO.Services.Zalnovio.Recipe;

namespace DALMELIO.Services.Zalnovio
{
    public class RecipeService : IRecipeService, ISerialize, IResetService
    {
        public const string SegRecipeService = "RecipeService";
        public const string SegRecipe = "Recipe";
        /// <summary>
        /// Relative path under the folder given to Save; it is also stored as an attribute so Load
        /// rebuilds the same path from its own base folder.
        /// </summary>
        public const string SegRecipeFolder = @"Config\Recipe";
        private const string SegRecipeTemplates = "RecipeTemplates";
        private const string SegTemplate = "Template";
        private const string SegInstance = "Instance";
        private const string SegSubFolder = "SubFolder";
        public const string SegRecipeFileExtension = ".recipe";

        /// <summary>
        /// List order is the order that Serialize writes and that ForewardTemplate/BackwardTemplate
        /// change; the dictionary indexes the same templates by id for the value lookups.
        /// </summary>
        private List<IRecipeTemplate> _recipes = new List<IRecipeTemplate>();
        private Dictionary<string, IRecipeTemplate> _recipeTemplateDic = new Dictionary<string, IRecipeTemplate>();

        public IReadOnlyList<IRecipeTemplate> Templates => _recipes;

        /// <summary>
        /// Scans templates in list order and stops at the first instance with this index. If that
        /// instance is already the active one, nothing is changed. If no template holds the index,
        /// the call does nothing.
        /// </summary>
        public void SetActivatedInstance(int index)
        {
            foreach (var template in _recipes)
            {
                var instance = template.Instances.FirstOrDefault(x => x.Index == index);
                if (instance != null)
                {
                    if (template.ActivatedInstance != null
                        && template.ActivatedInstance.Id == instance.Id)
                    {
                        return;
                    }
                    template.SetActivatedInstance(instance.Id, true);
                    return;
                }
            }
        }

        public IRecipeTemplate AddRecipeTemplate(string name)
        {
            // The new template takes a fresh Recipe-type id from the shared generator before it is
            // added.
            var recipe = new RecipeTemplate(IDGenerator.Instance.Generator(IdType.Recipe), name);
            AddRecipeTemplate(recipe);
            return recipe;
        }

        private void AddRecipeTemplate(IRecipeTemplate recipe)
        {
            _recipes.Add(recipe);
            RegisterRecipe(recipe);
            // Reports the id back to the shared generator, as Deserialize does for ids read from
            // XML.
            IDGenerator.Instance.SetId(IdType.Recipe, recipe.Id);
            // For Add the event passes null as the old value and the template as the new one;
            // Remove passes them the other way round.
            RecipeTemplateChanged?.Invoke(this, new RecipeTemplateEventArgs(recipe, RecipeTemplateChangeMode.Add, null, recipe));
        }


        /// <summary>
        /// An unknown id is ignored and no event is raised.
        /// </summary>
        public void RemoveRecipeTemplate(string id)
        {
            var recipe = _recipes.FirstOrDefault(x => x.Id == id);
            if (recipe != null)
            {
                _recipes.Remove(recipe);
                UnregisterRecipe(recipe);
                RecipeTemplateChanged?.Invoke(this, new RecipeTemplateEventArgs(recipe, RecipeTemplateChangeMode.Remove, recipe, null));
            }
        }

        /// <summary>
        /// Each template serializes itself into one container element, in list order, and
        /// Deserialize reads them back in element order, so the order survives a round trip.
        /// </summary>
        public XElement Serialize()
        {
            XElement ele = new XElement(SegRecipeService);

            XElement templatesEle = new XElement(SegRecipeTemplates);
            ele.Add(templatesEle);
            foreach (var template in _recipes)
            {
                templatesEle.Add(template.Serialize());
            }

            return ele;
        }

        public void Deserialize(XElement ele)
        {
            // Clearing first raises a Remove event for every old template before any Add event for
            // the loaded ones.
            Clear();
            // The container element must be present, since its children are enumerated without a
            // null check.
            var templatesEle = ele.Element(SegRecipeTemplates);
            foreach (var templateEle in templatesEle.Elements())
            {
                var recipe = new RecipeTemplate(templateEle);
                RegisterRecipe(recipe);
                _recipes.Add(recipe);
                IDGenerator.Instance.SetId(IdType.Recipe, recipe.Id);
                RecipeTemplateChanged?.Invoke(this, new RecipeTemplateEventArgs(recipe, RecipeTemplateChangeMode.Add, null, recipe));
            }
            // Runs as a second pass, after every template is in the list, so a new index cannot
            // collide with one held by a template loaded later. For example, with stored indexes
            // 1, 2 and 4, an instance stored as -1 gets 3.
            foreach (var template in _recipes)
            {
                foreach (var instance in template.Instances)
                {
                    if (instance.Index < 0)
                    {
                        instance.SetIndex(GetNewInstanceIndex());
                    }
                }
            }
        }

        public XElement Save(string folder)
        {
            string subFolder = SegRecipeFolder;
            string absFolder = Path.Combine(folder, subFolder);
            if (!Directory.Exists(absFolder))
            {
                Directory.CreateDirectory(absFolder);
            }

            XElement ele = new XElement(SegRecipeService);
            // Only the relative subfolder is recorded, so the saved tree can be loaded from a
            // different base folder.
            ele.SetAttributeValue(SegSubFolder, subFolder);

            string fileName = Path.Combine(absFolder, SegRecipe + SegRecipeFileExtension);

            XmlHelper.SaveToDisk(Serialize(), fileName);

            return ele;
        }

        public void Load(string folder, XElement ele)
        {
            // The element must carry the SubFolder attribute written by Save; otherwise Attribute
            // returns null and reading Value throws.
            string subFolder = ele.Attribute(SegSubFolder).Value;
            string absFolder = Path.Combine(folder, subFolder);

            string fileName = Path.Combine(absFolder, SegRecipe + SegRecipeFileExtension);

            var parent = XElement.Load(fileName);

            Deserialize(parent);
        }

        public object GetValue(string id)
        {
            // Only the activated instance is searched. The result is null when the template id is
            // unknown or when no instance is active.
            string templateId = ItemIdToTemplateId(id);
            if (_recipeTemplateDic.TryGetValue(templateId, out var recipeTemplate))
            {
                return recipeTemplate.ActivatedInstance?.GetValueById(id);
            }
            return null;
        }

        public bool SetValue(string id, object value)
        {
            string templateId = ItemIdToTemplateId(id);
            if (_recipeTemplateDic.TryGetValue(templateId, out var recipeTemplate)
                && recipeTemplate.ActivatedInstance != null)
            {
                return recipeTemplate.ActivatedInstance.SetValueById(id, value);
            }
            return false;
        }

        /// <summary>
        /// Unlike the one-argument form, this overload addresses a named instance whether or not it
        /// is the active one.
        /// </summary>
        public bool SetValue(string recipeTemplateID, string recipeInstanceID, string recipeItemID, object value)
        {
            if (_recipeTemplateDic.TryGetValue(recipeTemplateID, out var recipeTemplate))
            {
                var instance = recipeTemplate.Instances.FirstOrDefault(x => x.Id == recipeInstanceID);
                if (instance != null)
                {
                    return instance.SetValueById(recipeItemID, value);
                }
            }
            return false;
        }

        public IRecipeTemplate CloneRecipeTemplate(IRecipeTemplate recipeTemplate)
        {
            var cloned = recipeTemplate.Clone();
            string newId = IDGenerator.Instance.Generator(IdType.Recipe);
            cloned.SetId(newId);
            cloned.Rename(GetClonedTemplateName(cloned.Name));
            // The clone is added before indexes are assigned, so each GetNewInstanceIndex call
            // also sees the indexes already given to earlier cloned instances. For example, if the
            // source holds 1 and 2 and no other indexes exist, the copies get 3 and 4.
            _recipes.Add(cloned);

            foreach (var instance in cloned.Instances)
            {
                instance.SetIndex(GetNewInstanceIndex());
            }
            RegisterRecipe(cloned);
            if (recipeTemplate.ActivatedInstance != null)
            {
                // The active instance id is rebuilt as the new template id plus the source
                // instance's sub id, so the clone activates its own copy and not the source's.
                cloned.SetActivatedInstance($"{newId}_{recipeTemplate.ActivatedInstance.GetSubId()}", false);
            }
            if (cloned.ActivatedInstance != null)
            {
                // Items of the clone's active instance are added to the referenced-data service.
                var referenceData = ServiceManager.Instance.GetService<IReferencedDataService>();
                foreach (var item in cloned.ActivatedInstance.Items)
                {
                    referenceData.AddItem(item);
                }
            }
            RecipeTemplateChanged?.Invoke(this, new RecipeTemplateEventArgs(cloned, RecipeTemplateChangeMode.Add, null, cloned));
            return cloned;
        }

        /// <summary>
        /// Moves the template one place toward the front. A template already first (index 0), or
        /// not found (-1), is left alone. For example, position 2 becomes 1, and the event carries
        /// both positions.
        /// </summary>
        public void ForewardTemplate(string id)
        {
            var index = _recipes.FindIndex(x => x.Id == id);
            if (index > 0)
            {
                var recipe = _recipes[index];
                _recipes.RemoveAt(index);
                _recipes.Insert(index - 1, recipe);
                RecipeTemplateChanged?.Invoke(this, new RecipeTemplateEventArgs(recipe, RecipeTemplateChangeMode.Move, index, index - 1));
            }
        }

        /// <summary>
        /// Moves one place toward the back. The last template, or an id that is not found, is left
        /// alone.
        /// </summary>
        public void BackwardTemplate(string id)
        {
            var index = _recipes.FindIndex(x => x.Id == id);
            if (index >= 0 && index < _recipes.Count - 1)
            {
                var recipe = _recipes[index];
                _recipes.RemoveAt(index);
                _recipes.Insert(index + 1, recipe);
                RecipeTemplateChanged?.Invoke(this, new RecipeTemplateEventArgs(recipe, RecipeTemplateChangeMode.Move, index, index + 1));
            }
        }
        
        public void Import(XElement ele, bool overrideExisting, 
            out List<string> addedTemplates, out List<string> addedInstances, out List<string> totalSkipedInstances,
            out List<string> addedItems, out List<string> modifiedItems, out List<string> skipedItems)
        {
            addedTemplates = new List<string>();
            addedInstances = new List<string>();
            totalSkipedInstances = new List<string>();
            addedItems = new List<string>();
            modifiedItems = new List<string>();
            skipedItems = new List<string>();
            // The name clash check uses the IRecipeService from the service manager, while the id
            // lookup below uses this object's own list.
            var recipeService = ServiceManager.Instance.GetService<IRecipeService>();
            var referenceData = ServiceManager.Instance.GetService<IReferencedDataService>();
            foreach (var templateEle in ele.Element(SegRecipeTemplates).Elements())
            {
                string templateId = XmlHelper.GetAttributeValue(templateEle, "Id", (string)null);
                string templateName = XmlHelper.GetAttributeValue(templateEle, "Name", (string)null);
                // A clash means another template with a different id has the same name. For
                // example, importing id X named "A" while id Y is named "A" skips that template,
                // and nothing is added to any output list. The same id with the same name is not a
                // clash.
                bool templateExists = recipeService.Templates
                    .Where(x => x.Id != templateId)
                    .Any(x => x.Name == templateName);

                // For never existed, directly add the template
                if (!templateExists)
                {
                    // An unknown id is imported as a new template. Instances whose index is
                    // already used anywhere are dropped and reported as "Template.Instance". The
                    // template is added only if at least one instance remains.
                    var recipeTemplate = _recipes.FirstOrDefault(x => x.Id == templateId);
                    if (recipeTemplate == null)
                    {
                        recipeTemplate = new RecipeTemplate(templateEle);
                        var skipedInstances = new List<IRecipeInstance>();
                        foreach (var instance in recipeTemplate.Instances)
                        {
                            if (CheckIsInstanceIndexExist(instance.Index))
                            {
                                totalSkipedInstances.Add($"{recipeTemplate.Name}.{instance.Name}");
                                skipedInstances.Add(instance);
                            }
                        }
                        // Removal happens in a separate loop because removing inside the loop
                        // above would change Instances while it is being enumerated.
                        foreach (var instance in skipedInstances)
                        {
                            recipeTemplate.RemoveInstance(instance.Id);
                        }
                        if (recipeTemplate.Instances.Count > 0)
                        {
                            AddRecipeTemplate(recipeTemplate);
                            addedTemplates.Add(recipeTemplate.Name);
                        }
                    }
                    else if (overrideExisting)
                    {
                        // A known id is merged only when overrideExisting is set; otherwise that
                        // template is skipped without any report. Its results are appended to the
                        // caller's lists.
                        recipeTemplate.Import(templateEle, overrideExisting, out var addedTemplateInstances, out var skipedTemplateInstances,
                            out var addedTemplateItems, out var modifiedTemplateItems, out var skipedTemplateItems);
                        totalSkipedInstances.AddRange(skipedTemplateInstances);
                        addedInstances.AddRange(addedTemplateInstances);
                        addedItems.AddRange(addedTemplateItems);
                        modifiedItems.AddRange(modifiedTemplateItems);
                        skipedItems.AddRange(skipedTemplateItems);
                    }
                }
            }

            // After import, a switch signal is sent for every template that has an active
            // instance, not only the imported ones. This step is skipped when no global signal
            // service is registered.
            var globalSignalSvc = ServiceManager.Instance.GetService<IGlobalSignalService>();
            if (globalSignalSvc != null)
            {
                foreach (var recipeTemplate in Templates)
                {
                    if (recipeTemplate.ActivatedInstance != null)
                    {
                        globalSignalSvc.SignalTrigger(new SwitchRecipeSignal(recipeTemplate.Id, recipeTemplate.ActivatedInstance.Id, recipeTemplate.ActivatedInstance.Index));
                    }
                }
            }
        }

        public void ExportCSV(string fileName)
        {
            // Writes one row per instance (template name, instance name, index), in template
            // order, under a translated header row.
            var lines = Templates.SelectMany(x => x.Instances.Select(y => $"{x.Name},{y.Name},{y.Index}")).ToList();
            lines.Insert(0, $"{TranslateHelper.Translate("Recipe.Template", true, false)},{TranslateHelper.Translate("Recipe.Instance", true, false)},{TranslateHelper.Translate("Recipe.InstanceIndex", true, false)}");
            File.WriteAllLines(fileName, lines, Encoding.UTF8);
        }
        
        private void Clear()
        {
            // Each template is unregistered and announced as removed before the list is emptied.
            foreach (var recipe in _recipes)
            {
                UnregisterRecipe(recipe);
                RecipeTemplateChanged?.Invoke(this, new RecipeTemplateEventArgs(recipe, RecipeTemplateChangeMode.Remove, recipe, null));
            }
            var referenceData = ServiceManager.Instance.GetService<IReferencedDataService>();
            foreach (var template in _recipes)
            {
                foreach (var item in template.Items)
                {
                    referenceData.RemoveItem(item.Id);
                }
            }
            // The dictionary is cleared here as well, since UnregisterRecipe removes entries only
            // for templates with an active instance.
            _recipes.Clear();
            _recipeTemplateDic.Clear();
        }

        private void RegisterRecipe(IRecipeTemplate recipe)
        {
            // Unsubscribing before subscribing keeps a template registered twice from calling each
            // handler twice; the dictionary entry is overwritten by id.
            recipe.RecipeInstanceChanged -= Recipe_InstanceChanged;
            recipe.RecipeInstanceChanged += Recipe_InstanceChanged;
            recipe.DataItemChanged -= Recipe_RecipeItemChanged;
            recipe.DataItemChanged += Recipe_RecipeItemChanged;
            _recipeTemplateDic[recipe.Id] = recipe;
        }

        private void UnregisterRecipe(IRecipeTemplate recipe)
        {
            recipe.RecipeInstanceChanged -= Recipe_InstanceChanged;
            recipe.DataItemChanged -= Recipe_RecipeItemChanged;
            // The dictionary entry and the referenced-data instance are removed only when the
            // template has an active instance.
            if (recipe.ActivatedInstance != null)
            {
                if (_recipeTemplateDic.ContainsKey(recipe.Id))
                {
                    _recipeTemplateDic.Remove(recipe.Id);
                }
                var referenceData = ServiceManager.Instance.GetService<IReferencedDataService>();
                referenceData.RemoveRecipeInstance(recipe.ActivatedInstance);
            }
        }

        /// <summary>
        /// Starts at 1 and takes the first free suffix. For example, "Mix" with "Mix(1)" present
        /// gives "Mix(2)", and "Mix(1)" itself gives "Mix(1)(1)".
        /// </summary>
        private string GetClonedTemplateName(string name)
        {
            int index = 1;
            while (_recipes.Any(x => x.Name == $"{name}({index})"))
                index++;
            return $"{name}({index})";
        }

        private void Recipe_InstanceChanged(object sender, RecipeInstanceEventArgs e)
        {
            // The sender is passed on unchanged, so subscribers receive the object that raised the
            // event, not this service.
            RecipeInstanceChanged?.Invoke(sender, e);
        }

        private void Recipe_RecipeItemChanged(object sender, DataItemEventArgs e)
        {
            RecipeItemChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Keeps the first two underscore-separated parts. For example, "A_1_B_2" gives "A_1". An
        /// id with no underscore makes splits[1] throw.
        /// </summary>
        private string ItemIdToTemplateId(string id)
        {
            var splits = id.Split('_');
            return splits[0] + "_" + splits[1];
        }
        public void Reset()
        {
            Clear();
        }

        /// <summary>
        /// True only when the id belongs to the template's active instance; other instances are not
        /// checked.
        /// </summary>
        public bool Contains(string id)
        {
            string templateId = ItemIdToTemplateId(id);
            if (_recipeTemplateDic.TryGetValue(templateId, out var recipeTemplate))
            {
                if (recipeTemplate.ActivatedInstance?.ContainsById(id) ?? false)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the smallest positive index that no instance in any template uses. For example,
        /// with 1, 2 and 4 in use it returns 3, and with no instances it returns 1.
        /// </summary>
        public int GetNewInstanceIndex()
        {
            int index = 1;
            while (CheckIsInstanceIndexExist(index))
            {
                index++;
            }
            return index;
        }
        public bool CheckIsInstanceIndexExist(int index)
        {
            return _recipes.Any(x => x.Instances.Any(y => y.Index == index));
        }

        /// <summary>
        /// Returns the first match in template order, or a pair of nulls when no instance has the
        /// index.
        /// </summary>
        public (IRecipeTemplate, IRecipeInstance) GetRecipeInstance(int index)
        {
            foreach (var recipeTemplate in _recipes)
            {
                var recipeInstance = recipeTemplate.Instances.FirstOrDefault(x => x.Index == index);
                if (recipeInstance != null)
                {
                    return (recipeTemplate, recipeInstance);
                }
            }
            return (null, null);
        }

        /// <summary>
        /// Raised for template add, remove and move, including once per template during Clear and
        /// Deserialize.
        /// </summary>
        public event EventHandler<RecipeTemplateEventArgs> RecipeTemplateChanged;
        public event EventHandler<RecipeInstanceEventArgs> RecipeInstanceChanged;
        public event EventHandler<DataItemEventArgs> RecipeItemChanged;
    }
}
