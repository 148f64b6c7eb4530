/*
 * Switches a recipe template to one of its instances as a procedure step. The setting supplies a
 * template ID and a reference to an instance name. Validate checks both against the recipe
 * service's templates at build time. DoRun looks both up again, asks the global signal service for
 * clearance, and only then activates the instance. Each run failure sets an error message and
 * error code -1 in the common results and returns Error.
 */
using System;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomSwitchRecipe : AtomBase
    {
        /// <summary>
        /// Services resolved once at construction and used by DoRun.
        /// </summary>
        private IRecipeService _recipeService;
        private Models.Base.Specific.GlobalSignal.IGlobalSignalService _globalSignalService;
        public AtomSwitchRecipe() : base()
        {
            _recipeService = DALMELIO.Core.ServiceManager.Instance.GetService<IRecipeService>();
            _globalSignalService = Core.ServiceManager.Instance.GetService<Models.Base.Specific.GlobalSignal.IGlobalSignalService>();
        }

        public override IAtom Clone()
        {
            AtomSwitchRecipe retCloneObject = new AtomSwitchRecipe();
            DoClone(retCloneObject);
            return retCloneObject;
        }
        /// <summary>
        /// Adds an error build message for each problem found, and returns false if the base check
        /// or either check here fails.
        /// </summary>
        public override bool Validate()
        {
            IRecipeService svcRecipe = ServiceManager.Instance.GetService<IRecipeService>();
            bool valid = base.Validate();
            AtomSwitchRecipeSetting setting = Setting as AtomSwitchRecipeSetting;

            // The template is looked up first so that the second check can search this template's
            // instances.
            var template = svcRecipe.Templates.FirstOrDefault(t => t.Id.Equals(setting.SelectedTemplateId));

            if (string.IsNullOrEmpty(setting.SelectedTemplateId) || template == null)
            {
                AppendBuildMessage("0x00410B00", $"\"{TranslateHelper.Translate("Atom.SwitchRecipe.Template")}\"{TranslateHelper.Translate("Atom.RefItem.Invalid")}", InfoType.Error);
                valid = false;
            }

            // The instance name is checked here only when it is not in reference mode. A
            // referenced name is resolved at run time, and DoRun reports a missing instance then.
            if (template != null && !setting.SelectedInstanceName.IsReferenceMode && template.Instances.FirstOrDefault(i => i.Name.Equals(setting.GetReferencedData<string>(setting.SelectedInstanceName))) == null)
            {
                AppendBuildMessage("0x00410B01", $"\"{TranslateHelper.Translate("Atom.SwitchRecipe.Recipe")}\"{TranslateHelper.Translate("Atom.RefItem.Invalid")}", InfoType.Error);
                valid = false;
            }

            return valid;
        }
        /// <summary>
        /// The template, then the instance, then the pre-switch signal must each succeed. The first
        /// one that fails picks the error message.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            AtomSwitchRecipeSetting setting = Setting as AtomSwitchRecipeSetting;
            var template = _recipeService.Templates.FirstOrDefault(t => t.Id.Equals(setting.SelectedTemplateId));
            if (template != null)
            {
                var instance = template.Instances.FirstOrDefault(i => i.Name.Equals(setting.GetReferencedData<string>(setting.SelectedInstanceName)));
                if (instance != null)
                {
                    // The instance is activated only if the global signal service allows the
                    // switch for this template; otherwise nothing changes.
                    if (_globalSignalService.PreSwitchRecipe(template.Id))
                    {
                        template.SetActivatedInstance(instance.Id, false);
                        return AtomStatus.Done;
                    }
                    else
                    {
                        this.CommonResultItems.SetValueByName(SegErrorMessage, $"Global signal PreSwitchRecipe failed");
                        this.CommonResultItems.SetValueByName(SegErrorCode, -1);
                        return AtomStatus.Error;
                    }

                }
                else
                {
                    // Also reached when the reference resolves to a name that no instance of the
                    // template has.
                    CommonResultItems.SetValueByName(SegErrorMessage, TranslateHelper.GetTranslation("Atom.SwitchRecipe.NoRecipeInstance", false));
                    CommonResultItems.SetValueByName(SegErrorCode, -1);
                    return AtomStatus.Error;
                }
            }
            else
            {
                CommonResultItems.SetValueByName(SegErrorMessage, TranslateHelper.GetTranslation("Atom.SwitchRecipe.NoRecipeTemplate", false));
                CommonResultItems.SetValueByName(SegErrorCode, -1);
                return AtomStatus.Error;
            }
        }

        /// <summary>
        /// Supplies the setting type that Validate and DoRun cast Setting to.
        /// </summary>
        protected override void CreateSetting()
        {
            Setting = new AtomSwitchRecipeSetting();
        }

    }

}
