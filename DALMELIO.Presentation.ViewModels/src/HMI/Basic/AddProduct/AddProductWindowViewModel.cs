/*
 * Drives the window that creates a product recipe instance by copying an existing one. Choosing a
 * template fills the instance list. Choosing a source instance then builds a read-only view of it
 * and an editable clone with a generated name and a fresh index. Finish adds the clone to the
 * template and closes the window, while WindowClosing asks for confirmation if the user closes it
 * mid-edit. SetNewInstanceName and SetNewInstanceIndex validate name and index edits and reject
 * values already in use.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Recipe;
using DALMELIO.Presentation.ViewModels.Recipe;

namespace DALMELIO.Presentation.ViewModels.HMI.Basic.AddProduct
{
    /// <summary>
    /// ID and display-name pair used for both the template and the instance pick lists.
    /// </summary>
    public struct TemplateInstanceItem
    {
        public string ID { get; set; }
        public string Name { get; set; }
    }
    public class AddProductWindowViewModel : ViewModel
    {
        private string _templateID = string.Empty;
        private RecipeInstanceViewModel _fromInstanceVM;
        private RecipeInstanceViewModel _newInstanceVM;
        private string _fromInstanceID = string.Empty;
        private string _newInstanceName = string.Empty;
        private int _newInstanceIndex = 1;
        private List<TemplateInstanceItem> _instances;
        private bool _closedBySelf = false;

        private IRecipeService _recipeService = ServiceManager.Instance.GetService<IRecipeService>();

        public AddProductWindowViewModel()
        {
            // The index comes from the recipe service here and again whenever the template or the
            // source instance changes.
            NewInstanceIndex = _recipeService.GetNewInstanceIndex();
            FinishCommand = new ButtonCommand("Next", Finish) { Description = "HMI.AddProduct.Finish", IsVisible = true };
        }

        public ButtonCommand FinishCommand { get; private set; }

        public string TemplateID
        {
            get => _templateID;
            set
            {
                if (_templateID != value)
                {
                    _templateID = value;
                    RaisePropertyChanged();
                    // Clearing the source instance also runs UpdateFromInstanceViewModel, which
                    // cleans and drops both instance view models, so nothing from the previous
                    // template survives.
                    FromInstanceID = string.Empty;
                    if (string.IsNullOrEmpty(TemplateID))
                    {
                        Instances = new List<TemplateInstanceItem>();
                    }
                    // A template ID with no match leaves an empty instance list rather than null.
                    var template = _recipeService.Templates.FirstOrDefault(t => t.Id == TemplateID);
                    if (template == null)
                    {
                        Instances = new List<TemplateInstanceItem>();
                    }
                    else
                    {
                        Instances = template.Instances.Select(i => new TemplateInstanceItem { ID = i.Id, Name = i.Name }).ToList();
                    }
                    NewInstanceName = string.Empty;
                    NewInstanceIndex = _recipeService.GetNewInstanceIndex();
                }
            }
        }
        public string FromInstanceID
        {
            get => _fromInstanceID;
            set
            {
                if (_fromInstanceID != value)
                {
                    _fromInstanceID = value;
                    RaisePropertyChanged();
                    UpdateFromInstanceViewModel();
                }
            }
        }
        public RecipeInstanceViewModel FromInstanceVM { get => _fromInstanceVM; set { if (_fromInstanceVM != value) { _fromInstanceVM = value; RaisePropertyChanged(); } } }
        public RecipeInstanceViewModel NewInstanceVM { get => _newInstanceVM; set { if (_newInstanceVM != value) { _newInstanceVM = value; RaisePropertyChanged(); } } }

        public string NewInstanceName
        {
            get => _newInstanceName;
            set
            {
                if (_newInstanceName != value)
                {
                    // The rename reaches the clone only once it exists; before that, only the
                    // field changes.
                    _newInstanceName = value; NewInstanceVM?.Rename(_newInstanceName); RaisePropertyChanged();
                }
            }
        }

        public int NewInstanceIndex
        {
            get => _newInstanceIndex;
            set
            {
                if (_newInstanceIndex != value)
                {
                    _newInstanceIndex = value; NewInstanceVM?.SetIndex(NewInstanceIndex); RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Rebuilt from the service's current templates on every read.
        /// </summary>
        public List<TemplateInstanceItem> Templates => _recipeService.Templates.Select(t => new TemplateInstanceItem { ID = t.Id, Name = t.Name }).ToList();

        public List<TemplateInstanceItem> Instances
        {
            get => _instances;
            set
            {
                _instances = value;
                RaisePropertyChanged();
            }
        }
        public void Finish(object obj)
        {
            // There is nothing to add until a source instance has been chosen, because
            // NewInstanceVM only exists after that.
            if (NewInstanceVM == null)
            {
                return;
            }
            var newInstance = NewInstanceVM.RecipeInstance;
            IRecipeTemplate template = _recipeService.Templates.FirstOrDefault(x => x.Id == TemplateID);

            if (template != null)
            {
                // Passed by ref, so whatever instance the template leaves in newInstance is the
                // one added next.
                template.SetInstanceToNewId(ref newInstance);
                template.AddInstance(newInstance);
                var window = ServiceManager.Instance.GetService<IWindowPopupService>();
                // The flag is raised only for this close, so WindowClosing allows it without
                // asking if it is reached during it; the flag is lowered again afterwards. If no
                // template matches, nothing is added and the window stays open.
                _closedBySelf = true;
                window.CloseWindow(WindowType.HMIAddProductWindow);
                _closedBySelf = false;
            }
        }

        public bool WindowClosing()
        {
            if (_closedBySelf)
            {
                return true;
            }
            // Confirmation is asked only when a source instance is selected, meaning a copy is in
            // progress. No is the default button, and only Yes lets the window close.
            if (!string.IsNullOrEmpty(FromInstanceID))
            {
                var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
                IMessageBoxService messageText = ServiceManager.Instance.GetService<IMessageBoxService>();
                if (messageText.ShowMessageBox("Confirm", "DoYouWantToCloseAddProductWindow?".Translate(), Core.Enums.MessageBoxButtonEnum.YesNo,
                    true, null, Core.Enums.MessageBoxButtonEnum.No) == Core.Enums.MessageBoxResultExtend.Yes)
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        public void UpdateFromInstanceViewModel()
        {
            // The previous view models are cleaned before being replaced, whatever the new
            // selection is.
            FromInstanceVM?.Clean();
            FromInstanceVM = null;
            NewInstanceVM?.Clean();
            NewInstanceVM = null;
            if (string.IsNullOrEmpty(FromInstanceID))
            {
                return;
            }

            IRecipeTemplate template = _recipeService.Templates.FirstOrDefault(t => t.Id == TemplateID);
            if (template != null)
            {
                IRecipeInstance instance = template.Instances.FirstOrDefault(i => i.Id == FromInstanceID);
                if (instance != null)
                {
                    FromInstanceVM = new RecipeInstanceViewModel(instance) { AllowEditIndex = false, AllowEditValue = false };
                    // The name and index are set while NewInstanceVM is still null, so their
                    // setters do not reach it, and a setter also skips an unchanged value. That is
                    // why Rename and SetIndex are applied explicitly once the clone exists.
                    NewInstanceName = GetNewInstanceName(template, instance.Name);
                    NewInstanceIndex = _recipeService.GetNewInstanceIndex();
                    // Working on a clone leaves the source instance untouched; the copy locks only
                    // index editing, so its values stay editable, unlike the read-only source
                    // view.
                    NewInstanceVM = new RecipeInstanceViewModel(FromInstanceVM.RecipeInstance.Clone()) { AllowEditIndex = false };
                    NewInstanceVM.Rename(NewInstanceName);
                    NewInstanceVM.SetIndex(NewInstanceIndex);
                }
            }

        }

        public bool SetNewInstanceName(string newName)
        {
            // Rejects an empty name, a missing template, or a name already used by an instance of
            // the same template; the comparison is exact and case-sensitive.
            if (string.IsNullOrEmpty(newName))
            {
                return false;
            }
            IRecipeTemplate template = _recipeService.Templates.FirstOrDefault(t => t.Id == TemplateID);
            if (template == null)
            {
                return false;
            }
            if (template.Instances.Any(x => x.Name == newName))
            {
                return false;
            }
            NewInstanceName = newName;
            return true;
        }

        public bool SetNewInstanceIndex(int index)
        {
            // The index must be positive and not reported as existing by the recipe service.
            if (index <= 0)
            {
                return false;
            }
            if (_recipeService.CheckIsInstanceIndexExist(index))
            {
                return false;
            }
            NewInstanceIndex = index;
            return true;
        }
        private string GetNewInstanceName(IRecipeTemplate template, string defaultName)
        {
            // Numbering starts at 1, so even the first copy gets a suffix: for "Base" with
            // "Base(1)" and "Base(2)" present, the loop stops at 3 and returns "Base(3)".
            var index = 1;
            while (template.Instances.Any(x => x.Name == $"{defaultName}({index})"))
            {
                index++;
            }
            return $"{defaultName}({index})";
        }


        protected override void OnClean()
        {
            // Same release as in UpdateFromInstanceViewModel, so both instance view models are
            // cleaned along with this one.
            base.OnClean();
            FromInstanceVM?.Clean();
            FromInstanceVM = null;
            NewInstanceVM?.Clean();
            NewInstanceVM = null;
        }
    }
}
