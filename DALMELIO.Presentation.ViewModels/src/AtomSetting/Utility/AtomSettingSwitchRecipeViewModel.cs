/*
 * Builds the setting editor for a recipe-switching atom: a template choice filled from the recipe
 * service's templates, and a reference editor whose manual input offers the instance names of the
 * selected template. Changing the template stores its Id in the setting and replaces the manual
 * content with a new instance list. The previously referenced instance stays selected only if the
 * new list contains it. UpdateControlStatus keeps the template choice enabled after the base
 * status update.
 */
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Recipe;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility
{
    public class AtomSettingSwitchRecipeViewModel : AtomSettingViewModelBase
    {
        #region Fields

        private AtomSwitchRecipeSetting _setting;
        private IRecipeService _recipeService;
        private ElementChoiceHeaderViewModel _templateVM;
        private RefItemControlViewModel _recipeVM;

        #endregion

        #region Constructors

        public AtomSettingSwitchRecipeViewModel(IAtom atom) : base(atom)
        {
        }

        #endregion

        #region Method

        protected override void InitializeSettingItems()
        {
            _setting = this.InputSetting as AtomSwitchRecipeSetting;
            _recipeService = ServiceManager.Instance.GetService<IRecipeService>();

            var templatePairs = new ObservableCollection<ElementViewModelBase>();
            foreach (var template in _recipeService.Templates)
            {
                templatePairs.Add(new ElementStringVM() { Value = template.Id, Description = template.Name });
            }

            // The saved template is found by comparing each value's string form with
            // SelectedTemplateId; with no match, defaultItem is null and IndexOf returns -1, so
            // nothing is preselected.
            var defaultItem = templatePairs.FirstOrDefault(t => t.GetValue().ToString().Equals(_setting.SelectedTemplateId));
            _templateVM = new ElementChoiceHeaderViewModel("Atom.SwitchRecipe.Template", templatePairs.IndexOf(defaultItem), templatePairs);
            _templateVM.SelectItemChanged += this.TemplateVM_OnSelectItemChanged;
            this.Items.Add(_templateVM);

            var instanceVM = new ChoiceWithInputRefItemManualContentViewModel(GetTemplateInstanceNames(_setting.SelectedTemplateId));
            // The instance is resolved from the setting's reference and matched by string value
            // equality; with no match the selection stays null.
            instanceVM.Choice.SelectedItem = instanceVM.Choice.Items.FirstOrDefault(i => i == this._setting.GetReferencedData<string>(_setting.SelectedInstanceName));
            _recipeVM = new AtomRefItemControlViewModel(this.Atom, this._setting, _setting.SelectedInstanceName)
            {
                Description = "Atom.SwitchRecipe.Recipe",
                ManualContent = instanceVM,
            };
            this.Items.Add(_recipeVM);
        }

        private void TemplateVM_OnSelectItemChanged(object sender, System.EventArgs e)
        {
            if (this._templateVM.SelectedItem != null)
            {
                // Stores the Id, not the name, which is what GetTemplateInstanceNames and the
                // initial selection match on.
                _setting.SelectedTemplateId = this._templateVM.SelectedItem.GetValue().ToString();
            }
            else
            {
                _setting.SelectedTemplateId = string.Empty;
            }

            // A new manual-content object is built and swapped in rather than editing the old one,
            // so the offered names always come from the template just chosen.
            var instanceVM = new ChoiceWithInputRefItemManualContentViewModel(GetTemplateInstanceNames(_setting.SelectedTemplateId));
            instanceVM.Choice.SelectedItem = instanceVM.Choice.Items.FirstOrDefault(i => i == this._setting.GetReferencedData<string>(_setting.SelectedInstanceName));
            _recipeVM.ManualContent = instanceVM;
        }

        /// <summary>
        /// Returns the instance names of the first template whose Id matches, or an empty list when
        /// none matches.
        /// </summary>
        private System.Collections.Generic.List<string> GetTemplateInstanceNames(string templateId)
        {
            var instances = new System.Collections.Generic.List<string>();
            var template = _recipeService.Templates.FirstOrDefault(t => t.Id.Equals(templateId));
            if (template != null)
            {
                instances.AddRange(template.Instances.Select(i => i.Name));
            }
            return instances;
        }

        protected override void OnClean()
        {
            base.OnClean();
            _templateVM.SelectItemChanged -= TemplateVM_OnSelectItemChanged;
        }
        #endregion
        #region Function
        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            // Forced on after the base update so the template can always be changed, whatever
            // state the base set.
            _templateVM.IsEnabled = true;
        }
        #endregion
    }
}
