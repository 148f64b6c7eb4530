/*
 * Backs the recipe window. It mirrors the recipe service's templates as RecipeTemplateViewModel
 * items in Templates and turns the toolbar commands into calls on the service or on a template
 * view model. Changes travel in a loop: the add, copy, remove and reorder commands ask the service
 * or a template to act, and the service's RecipeTemplateChanged event then updates Templates and
 * the selection. SelectedItem holds either a template or an instance view model, and the edit and
 * reorder commands branch on which one it is. Import rebuilds Templates from the service, and
 * OnClean detaches both event handlers and cleans every template view model.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Infrastructure.Attributes;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using System.IO;
using DALMELIO.Core;
using System.Xml.Linq;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Recipe;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure.MessageService;

namespace DALMELIO.Presentation.ViewModels.Recipe
{
    /// <summary>
    /// Gets its window title from the base constructor's "RecipeWindowTitle" key and its user
    /// operation log helper from this class.
    /// </summary>
    public class RecipeServiceViewModel : TitleViewModel
    {
        #region Private Fields

        /// <summary>
        /// Key passed to Translate, so it looks up "Recipe.Template" to form the base of new
        /// template names.
        /// </summary>
        private const string DefaultTemplateName = "Template";
        private IRecipeService _recipeService;
        private ObservableCollection<RecipeTemplateViewModel> _templates;
        /// <summary>
        /// Holds a RecipeTemplateViewModel, a RecipeInstanceViewModel or null; the setter only
        /// toggles IsSelected for the two view model types.
        /// </summary>
        private object _selectedItem;

        #endregion Private Fields

        #region Public Constructors

        public RecipeServiceViewModel()
            : base("RecipeWindowTitle")
        {
            // Resolved once and kept in a field. Initialize, OnClean and every command use this
            // same service instance.
            _recipeService = ServiceManager.Instance.GetService<IRecipeService>();

            // Each Description goes through Translate, so "Add" is looked up as "Recipe.Add"; the
            // first argument is the command name, not a translation key.
            AddCommand = new ButtonCommand("Add", OnAddCommandExecuted) { Icon = IconEnum.Add, IsShowText = false, Description = Translate("Add") };
            CopyCommand = new ButtonCommand("Copy", OnCopyCommandExecuted) { Icon = IconEnum.Copy, IsShowText = false, Description = Translate("Copy") };
            RemoveCommand = new ButtonCommand("Remove", OnRemoveCommandExecuted) { Icon = IconEnum.Remove, IsShowText = false, Description = Translate("Remove") };
            // IsProductionUI is read only here, so Import stays hidden for the life of this view
            // model if the HMI service reported runtime when it was built.
            ImportCommand = new ButtonCommand("Import", OnImportCommandExecuted) { Icon = IconEnum.Import, IsShowText = false, Description = Translate("Import"), IsVisible = !IsProductionUI };
            ExportCommand = new ButtonCommand("Export", OnExportCommandExecuted) { Icon = IconEnum.Export, IsShowText = false, Description = Translate("Export") };
            ForewardCommand = new ButtonCommand("Foreward", OnForewardCommandExecuted) { IsShowText = false, Description = Translate("Foreward") };
            BackwardCommand = new ButtonCommand("Backward", OnBackwardCommandExecuted) { IsShowText = false, Description = Translate("Backward") };
            ExportCSVCommand = new ButtonCommand("ExportCSV", OnExportCSVCommandExecuted) { Icon = IconEnum.ExportCSV, IsShowText = false, Description = Translate("ExportCSV") };

            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // Removing before adding keeps this instance's handler attached at most once; OnClean
            // detaches it again.
            zalnovioService.StatusChanged -= ZalnovioService_StatusChanged;
            zalnovioService.StatusChanged += ZalnovioService_StatusChanged;

            // Must run after the service field is set, because it subscribes to the service and
            // builds Templates from its current list.
            Initialize();
        }

        #endregion Public Constructors

        #region Public Properties

        public ICommand AddCommand { get; }

        public ICommand CopyCommand { get; }

        public ICommand RemoveCommand { get; }

        public ICommand ImportCommand { get; }

        public ICommand ExportCommand { get; }
        public ICommand ForewardCommand { get; }
        public ICommand BackwardCommand { get; }
        public ICommand ExportCSVCommand { get; }

        /// <summary>
        /// Replaced as a whole only by Initialize; the change handler otherwise edits the existing
        /// collection in place so bound views keep their items.
        /// </summary>
        public ObservableCollection<RecipeTemplateViewModel> Templates
        {
            get => _templates;
            private set { _templates = value; RaisePropertyChanged(nameof(Templates)); }
        }

        public object SelectedItem
        {
            get => _selectedItem;

            set
            {
                // A repeated assignment of the same object returns before any IsSelected change or
                // PropertyChanged notification.
                if (_selectedItem == value) return;

                // Clears the flag on the previous item before the field changes, so at most one
                // view model set through this property is marked selected.
                switch (_selectedItem)
                {
                    case RecipeTemplateViewModel template: template.IsSelected = false; break;
                    case RecipeInstanceViewModel instance: instance.IsSelected = false; break;
                }
                _selectedItem = value;

                // Values of other types are stored but get no IsSelected update.
                switch (_selectedItem)
                {
                    case RecipeTemplateViewModel template: template.IsSelected = true; break;
                    case RecipeInstanceViewModel instance: instance.IsSelected = true; break;
                }

                RaisePropertyChanged(nameof(SelectedItem));
            }
        }
        /// <summary>
        /// Exposes the same service instance held in the field; the reorder commands go through
        /// this property.
        /// </summary>
        public IRecipeService RecipeService { get => _recipeService; }
        #endregion Public Properties
        #region Public Methods

        /// <summary>
        /// 当 ZALNOVIO 处于 Stopped 模式时，IsRuntime 为 false
        /// </summary>
        public bool IsRuntime
        {
            get
            {
                // A missing service counts as not running, so the value is false rather than an
                // exception; ZalnovioService_StatusChanged raises the change notice.
                var service = ServiceManager.Instance.GetService<IZalnovioService>();
                if (service == null) return false;

                return service.Status != RunningStatus.Stopped;
            }
        }

        /// <summary>
        /// 生产模式用户接口
        /// </summary>
        public bool IsProductionUI => ServiceManager.Instance.GetService<IHMIService>().IsRuntime;


        /// <summary>
        /// Names the template with GetNewTemplateName and logs the operation. This method never
        /// touches Templates; the new view model is appended only by the Add case of
        /// RecipeService_RecipeTemplateChanged.
        /// </summary>
        public IRecipeTemplate AddRecipeTemplate()
        {
            var recipeTemplate = _recipeService.AddRecipeTemplate(GetNewTemplateName());
            WriteUserOperationLog(TranslateHelper.Translate("Recipe"), TranslateHelper.Translate("Recipe.AddRecipeTemplate"), recipeTemplate.Name ?? "");
            return recipeTemplate;
        }

        /// <summary>
        /// Ids not present in Templates are ignored and the service is not called; removal from
        /// Templates happens in the Remove case of the change handler.
        /// </summary>
        public void RemoveRecipeTemplate(string id)
        {
            var template = Templates.FirstOrDefault(x => x.Id == id);
            if (template != null)
                _recipeService.RemoveRecipeTemplate(id);
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Detaches from both services first so no event reaches this view model while its
        /// templates are being cleaned.
        /// </summary>
        protected override void OnClean()
        {
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= ZalnovioService_StatusChanged;
            base.OnClean();
            _recipeService.RecipeTemplateChanged -= RecipeService_RecipeTemplateChanged;

            // Each template view model gets its own Clean call.
            foreach (var template in _templates)
            {
                template.Clean();
            }
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// With nothing selected or a template selected a new template is created; with an instance
        /// selected a sibling instance is added to the same parent and then selected.
        /// </summary>
        private void OnAddCommandExecuted(object obj)
        {
            if (SelectedItem == null || SelectedItem is RecipeTemplateViewModel)
            {
                AddRecipeTemplate();
            }
            else if (SelectedItem is RecipeInstanceViewModel instance)
            {
                var template = instance.Parent;
                if (template != null)
                {
                    var newInstance = template.AddInstance();
                    // Looks the new instance up by Id in the parent's Instances; if it is not
                    // there, SelectedItem becomes null.
                    SelectedItem = template.Instances.FirstOrDefault(x => x.Id == newInstance.Id);
                }
            }
        }

        /// <summary>
        /// A template is cloned through the service, so its view model arrives via the change
        /// handler; an instance is cloned through its template's model and then selected by Id. The
        /// log records the source and copy names as old and new values.
        /// </summary>
        private void OnCopyCommandExecuted(object obj)
        {
            if (SelectedItem is RecipeTemplateViewModel)
            {
                var templateVM = SelectedItem as RecipeTemplateViewModel;
                var newTemplate = _recipeService.CloneRecipeTemplate(templateVM.RecipeTemplate);
                WriteUserOperationLog(TranslateHelper.Translate("Recipe"), TranslateHelper.Translate("Recipe.CopyRecipeTemplate"), newTemplate.Name ?? "",
                    templateVM.RecipeTemplate.Name, newTemplate.Name);
            }
            else if (SelectedItem is RecipeInstanceViewModel instanceVM)
            {
                var template = instanceVM.Parent;
                if (template != null)
                {
                    var newInstance = template.RecipeTemplate.CloneRecipeInstance(instanceVM.RecipeInstance);
                    SelectedItem = template.Instances.FirstOrDefault(x => x.Id == newInstance.Id);
                    WriteUserOperationLog(TranslateHelper.Translate("Recipe"), TranslateHelper.Translate("Recipe.CopyRecipeInstance"), newInstance.Name ?? "",
                        instanceVM.RecipeInstance.Name, newInstance.Name);
                }
            }
        }

        /// <summary>
        /// Both branches ask for confirmation. For a template the service does the removal and the
        /// change handler picks the next selection; for an instance the last remaining instance
        /// cannot be removed.
        /// </summary>
        private void OnRemoveCommandExecuted(object obj)
        {
            var msgService = ServiceManager.Instance.GetService<IMessageBoxService>();
            if (SelectedItem is RecipeTemplateViewModel)
            {
                var template = SelectedItem as RecipeTemplateViewModel;
                if (msgService.ShowMessageBox(Translate("Confirm"), Translate("AreYouSureToRemoveThisRecipeTemplate?"), MessageBoxButtonEnum.YesNo) == MessageBoxResultExtend.Yes)
                {
                    _recipeService.RemoveRecipeTemplate(template.Id);
                    WriteUserOperationLog(TranslateHelper.Translate("Recipe"), TranslateHelper.Translate("Recipe.RemoveRecipeTemplate"), template.RecipeTemplate.Name ?? "");
                }
            }
            else if (SelectedItem is RecipeInstanceViewModel instance)
            {
                var template = instance.Parent;
                if (template != null)
                {
                    // A template must keep at least one instance, so removing the only one shows a
                    // warning and stops before the confirmation question.
                    if (template.Instances.Count <= 1)
                    {
                        msgService.ShowMessageBox(Translate("Warning"), Translate("AtLeastOneRecipeInstance"), MessageBoxButtonEnum.Ok);
                        return;
                    }

                    if (msgService.ShowMessageBox(Translate("Confirm"), Translate("AreYouSureToRemoveThisRecipeInstance?"), MessageBoxButtonEnum.YesNo) == MessageBoxResultExtend.Yes)
                    {
                        // The removal and reselection run inside the task proxy named
                        // "SetActivatedInstance" rather than directly in this handler.
                        ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy("SetActivatedInstance", () =>
                        {
                            // The position is taken before removal so the neighbour can be
                            // selected. Example: three instances, the one at index 2 removed,
                            // leaves a count of 2, so the index is clamped to 1 and the new last
                            // instance is selected.
                            int index = template.Instances.IndexOf(instance);
                            template.RemoveInstance(instance.Id);
                            if (template.Instances.Count > 0)
                            {
                                if (index >= template.Instances.Count)
                                {
                                    index = template.Instances.Count - 1;
                                }
                                SelectedItem = template.Instances[index];
                            }
                            else
                            {
                                SelectedItem = template;
                            }
                        });
                    }
                } 
            }
        }

        /// <summary>
        /// Lets the user pick a .recipe file from the desktop, passes its XML to the service and
        /// then reports the service's lists of added, skipped and modified entries in one message.
        /// </summary>
        private void OnImportCommandExecuted(object obj)
        {
            string filter = @"Recipe files (*.recipe)|*.recipe";
            var initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string path;
            if (DialogUtilities.OpenFile(filter, initialDirectory, out path))
            {
                var msgService = ServiceManager.Instance.GetService<IMessageBoxService>();

                bool overwrite = msgService.ShowMessageBox(TranslateHelper.Translate("Recipe.Confirm"), TranslateHelper.Translate("Recipe.ImportAndOverwriteExistingRecipe"),
                    MessageBoxButtonEnum.YesNo) == MessageBoxResultExtend.Yes;
                // The file is parsed only after the overwrite question, so answering No still
                // imports but keeps existing values. A malformed file is reported here before the
                // service is touched.
                XElement xe;
                try
                {
                    xe = XElement.Load(path);
                }
                catch (System.Xml.XmlException ex)
                {
                    msgService.ShowMessageBox(TranslateHelper.Translate("Recipe.Info"), ex.Message, MessageBoxButtonEnum.Ok);
                    return;
                }
                // The six out lists are filled by the service; empty ones are left out of the
                // summary below.
                _recipeService.Import(xe, overwrite, out List<string> addedTemplates, out List<string> addedInstances, out List<string> skipedInstances, out List<string> addedItems, out List<string> modifiedItems, out List<string> skipedItems);
                // Rebuilds Templates from the service after import, since the service returns
                // lists of names rather than change events.
                Initialize();

                string info = TranslateHelper.Translate("Recipe.ImportSuccessfully") ?? "";
                // Template names are joined on one line, while instance and item names are grouped
                // by their prefix through the two helper methods.
                if (addedTemplates.Count > 0)
                {
                    info += "\r\n" + TranslateHelper.Translate("Recipe.AddedTemplates") + ": " + string.Join(", ", addedTemplates);
                }
                if (addedInstances.Count > 0)
                {
                    info += "\r\n" + TranslateHelper.Translate("Recipe.AddedInstances") + ": " + GetImportedInfo(addedInstances);
                }
                if (skipedInstances.Count > 0)
                {
                    info += "\r\n" + TranslateHelper.Translate("Recipe.SkipedInstances") + ": " + GetImportedInfo(skipedInstances);
                }
                if (addedItems.Count > 0)
                {
                    info += "\r\n" + TranslateHelper.Translate("Recipe.AddedItems") + ": " + GetImportedRecipeItemInfo(addedItems);
                }
                if (modifiedItems.Count > 0)
                {
                    info += "\r\n" + TranslateHelper.Translate("Recipe.ModifiedItems") + ": " + GetImportedRecipeItemInfo(modifiedItems);
                }
                if (skipedItems.Count > 0)
                {
                    info += "\r\n" + TranslateHelper.Translate("Recipe.SkipedItems") + ": " + GetImportedRecipeItemInfo(skipedItems);
                }
                msgService.ShowMessageBox(TranslateHelper.Translate("Recipe.Info"), info, MessageBoxButtonEnum.Ok);

                WriteUserOperationLog(TranslateHelper.Translate("Recipe"), TranslateHelper.Translate("Recipe.ImportRecipe"), "", "", "");
            }
        }

        /// <summary>
        /// Groups entries by the text before the first '.' and lists the text after it. Example:
        /// ["T1.A", "T1.B", "T2.C"] gives "\r\nT1:  A, B\r\nT2:  C".
        /// </summary>
        private string GetImportedRecipeItemInfo(List<string> items)
        {
            var dict = items.GroupBy(s => s.Split('.')[0])
                .ToDictionary(x => x.Key, x => string.Join(", ", x.Select(s => s.Split('.')[1])));

            string info = string.Empty;
            foreach (var item in dict)
            {
                info += "\r\n" + item.Key + ":  " + item.Value;
            }
            return info;
        }

        /// <summary>
        /// Builds the same grouped layout as GetImportedRecipeItemInfo, but for instance names.
        /// Example: ["T1.I1", "T1.I2"] gives "\r\nT1:  I1, I2".
        /// </summary>
        private string GetImportedInfo(List<string> instances)
        {
            var dict = instances.GroupBy(s => s.Split('.')[0])
                .ToDictionary(x => x.Key, x => string.Join(", ", x.Select(s => s.Split('.')[1])));

            string info = string.Empty;
            foreach (var item in dict)
            {
                info += "\r\n" + item.Key + ":  " + item.Value;
            }
            return info;
        }

        private void OnExportCommandExecuted(object obj)
        {
            string filter = @"Recipe files (*.recipe)|*.recipe";
            string initialPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "Recipe.recipe");
            // initialPath is passed by ref so the path the dialog returns is the one written; a
            // cancelled dialog writes nothing and logs nothing.
            if (DialogUtilities.SaveFile(ref initialPath, filter))
            {
                // Writes the service's whole serialized recipe set, not only the selected item.
                _recipeService.Serialize().SaveToDiskDirectly(initialPath);
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Recipe.Info"),
                    TranslateHelper.Translate("Recipe.ExportCompleted"), MessageBoxButtonEnum.Ok);

                WriteUserOperationLog(TranslateHelper.Translate("Recipe"), TranslateHelper.Translate("Recipe.ExportRecipe"), "", "", "");
            }
        }

        /// <summary>
        /// Moves a selected template through the service, or a selected instance within its parent.
        /// The Templates update for a template move comes from the Move and Backward cases of the
        /// change handler.
        /// </summary>
        private void OnForewardCommandExecuted(object obj)
        {
            if (SelectedItem is RecipeTemplateViewModel)
            {

                var template = SelectedItem as RecipeTemplateViewModel;

                RecipeService.ForewardTemplate(template.Id);
            }
            else if (SelectedItem is RecipeInstanceViewModel instance)
            {
                // The parent is looked up in Templates by Id, so an instance whose parent is no
                // longer listed is not moved.
                var template = Templates.FirstOrDefault(x => x.Id == instance.Parent.Id);
                if (template != null)
                {
                    template.ForewardInstance(instance.Id);
                }
            }
        }

        /// <summary>
        /// Mirrors OnForewardCommandExecuted in the other direction, with the same lookup rules for
        /// templates and instances.
        /// </summary>
        private void OnBackwardCommandExecuted(object obj)
        {
            if (SelectedItem is RecipeTemplateViewModel)
            {
                var template = SelectedItem as RecipeTemplateViewModel;    
                RecipeService.BackwardTemplate(template.Id);
            }
            else if (SelectedItem is RecipeInstanceViewModel instance)
            {
                var template = Templates.FirstOrDefault(x => x.Id == instance.Parent.Id);
                if (template != null)
                {
                    template.BackwardInstance(instance.Id);
                }
            }
        }

        #region 导出CSV

        /// <summary>
        /// Defaults to a file on the desktop, and the service writes the CSV only when the save
        /// dialog is confirmed.
        /// </summary>
        private void OnExportCSVCommandExecuted(object obj)
        {
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            var name = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            var str = @"\1.csv";

            string initialPath = name + str;
            string filter = @"(*.csv)|*.csv";

            if (DialogUtilities.SaveFile(ref initialPath, filter, "Set file path to save CSV file"))
            {
                _recipeService.ExportCSV(initialPath);
            }
        }

        #endregion

        #endregion Private Methods

        #region RecipeService

        /// <summary>
        /// Called from the constructor and again after every import; the remove-then-add pattern
        /// keeps one subscription even when the method runs more than once.
        /// </summary>
        private void Initialize()
        {
            _recipeService.RecipeTemplateChanged -= RecipeService_RecipeTemplateChanged;
            _recipeService.RecipeTemplateChanged += RecipeService_RecipeTemplateChanged;

            // Wraps each service template in a new view model, in the service's order, and
            // replaces the collection so the Templates property change is raised.
            Templates = new ObservableCollection<RecipeTemplateViewModel>(_recipeService.Templates.Select(x => { return new RecipeTemplateViewModel(x); }));
        }

        /// <summary>
        /// Keeps Templates in step with the service: it appends on Add, removes and reselects on
        /// Remove, and moves an entry for the reorder cases.
        /// </summary>
        private void RecipeService_RecipeTemplateChanged(object sender, RecipeTemplateEventArgs e)
        {
            switch (e.ChangeMode)
            {
                case RecipeTemplateChangeMode.Add:
                    var rt = e.NewValue as IRecipeTemplate;
                    var newTemplate = new RecipeTemplateViewModel(rt);
                    _templates.Add(newTemplate);
                    // A template that arrives without instances gets one, which is made the
                    // activated instance and selected. Clones that already have instances are
                    // appended without changing the selection.
                    if (rt.Instances.Count == 0)
                    {
                        newTemplate.AddInstance();
                        newTemplate.SetActivatedInstance(newTemplate.Instances.FirstOrDefault()?.RecipeInstance);
                        SelectedItem = newTemplate.Instances.FirstOrDefault();
                    }
                    break;

                // Finds the view model by the removed template's Id, takes its index before
                // removal, then cleans it. Example: four templates, the one at index 3 removed,
                // leaves a count of 3, so index 2 is selected; when none remain the selection is
                // left as it was.
                case RecipeTemplateChangeMode.Remove:
                    var recipeTemplate = e.OldValue as IRecipeTemplate;
                    var _rt = Templates.FirstOrDefault(x => x.Id == recipeTemplate.Id);
                    var index = _templates.IndexOf(_rt);
                    _templates.Remove(_rt);
                    _rt.Clean();

                    if (Templates.Count > 0)
                    {
                        if (index >= Templates.Count)
                        {
                            index = Templates.Count - 1;
                        }
                        SelectedItem = Templates[index];
                    }
                    break;

                // For a move, OldValue and NewValue carry the old and new positions as boxed ints.
                // Because Templates mirrors the service order, Move keeps the two in step without
                // building the list again. The service reports moves either way as Move.
                case RecipeTemplateChangeMode.Move:
                case RecipeTemplateChangeMode.Backward:
                    var oldIndex = (int)e.OldValue;
                    var newIndex = (int)e.NewValue;
                    // ObservableCollection.Move takes the item at oldIndex out and inserts it at
                    // newIndex. Example: Move(2, 1) puts the third item second and pushes the old
                    // second item to third.
                    Templates.Move(oldIndex, newIndex);
                    break;
            }
        }

        #endregion RecipeService

        #region private method

        /// <summary>
        /// Tries the translated default name with suffix 1, 2, 3 and so on, and returns the first
        /// one no template uses. Example: with Template1 and Template2 present, it returns
        /// Template3.
        /// </summary>
        private string GetNewTemplateName()
        {
            var defaultName = Translate(DefaultTemplateName);
            var index = 1;
            while (Templates.Any(x => x.Name == $"{defaultName}{index}"))
            {
                index++;
            };

            return $"{defaultName}{index}";
        }

        /// <summary>
        /// Prefixes every key with "Recipe.", so Translate("Confirm") looks up "Recipe.Confirm".
        /// </summary>
        private string Translate(string key) => TranslateHelper.Translate(nameof(Recipe) + "." + key);

        #endregion private method

        #region Event Handler

        /// <summary>
        /// Only re-raises IsRuntime so bindings read the current status again; the status itself is
        /// read in the getter.
        /// </summary>
        private void ZalnovioService_StatusChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged(nameof(IsRuntime));
        }

       
        #endregion Event Handler

        #region Operation Log

        /// <summary>
        /// Resolves the logger service on every call and passes the module, operation, target name
        /// and optional old and new values to its operation log.
        /// </summary>
        protected void WriteUserOperationLog(string module, string mode, string targetName, object oldValue = null, object newValue = null)
        {
            var loggerService = ServiceManager.Instance.GetService<ILoggerService>();
            loggerService.OperationLog.WriteLog(module, mode, targetName, oldValue, newValue);
        }

        #endregion Operation Log
    }
}
