/*
 * Edits a find operation: a search-pattern reference input plus a non-editable choice between the
 * first and last occurrence, added to Parameters in that order. The choice is restored from the
 * stored enum value by matching it against each option's description key. When another operation's
 * output is renamed, the pattern and choice texts that still show the old name are updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    /// <summary>
    /// Find operation: a search pattern plus a choice between its first and its last occurrence.
    /// </summary>
    public class StringOperationFindItemViewModel : StringOperationInputViewModel
    {
        public ChoiceParameterItemViewModel FindVm { get; }
        public RefParameterItemFilterViewModel SearchPatternVm { get; }
        public StringOperationFindItemViewModel(AtomSettingStringToolViewModel parent, StringOperationFindItem stringOperationItem) : base(parent, stringOperationItem)
        {
            StringFindParameter param = stringOperationItem.OperationParameter;

            SearchPatternVm = new RefParameterItemFilterViewModel(this, param.SearchPattern)
            {
                Description = "StringTool.Find.SearchPattern"
            };

            FindVm = new ChoiceParameterItemViewModel(this, param.Find)
            {
                Description = "StringTool.Find.FindType",
                IsEditable = false
            };

            Parameters.Add(SearchPatternVm);
            Parameters.Add(FindVm);

            Init();
        }
        
        /// <summary>
        /// Fills the two find choices and selects the one that matches the stored value.
        /// </summary>
        private void Init()
        {
            ElementViewModelBase[] choices = new ElementViewModelBase[]
            {
                new FindItemViewModel(StringFindEnums.First),
                new FindItemViewModel(StringFindEnums.Last),
            };

            FindVm.Choices.AddRange(choices);
            // Selects the choice whose description key contains the stored enum name, falling back
            // to the first choice (First) if none matches.
            string paramDescription = FindVm.ParameterItem.Value.ToString();
            // The stored value "Last" is found in the key "StringTool.Find.FindType.Last", so the
            // second choice is selected.
            FindVm.Choices.SelectedItem = choices.FirstOrDefault(x => x.Description.Contains(paramDescription)) ?? choices.FirstOrDefault();
        }

        public override void OnOtherOutputNameChanged(NameChangeArgs changeArgs)
        {
            base.OnOtherOutputNameChanged(changeArgs);
            RefParameterFilterRefItemControlViewModel refVm = SearchPatternVm.RefInputItemControlViewModel as RefParameterFilterRefItemControlViewModel;
            if (refVm != null && refVm.InputText == changeArgs.OldName)
            {
                refVm.InputText = changeArgs.NewName;
            }
            // The choice's input text is renamed in the same way as the search pattern.
            if (FindVm.InputText == changeArgs.OldName)
            {
                FindVm.InputText = changeArgs.NewName;
            }
        }
    }

    /// <summary>
    /// One find option; its description key is the enum name appended to a fixed prefix, which Init
    /// relies on for matching.
    /// </summary>
    public class FindItemViewModel : ElementViewModel<StringFindEnums>
    {
        public FindItemViewModel(StringFindEnums findType)
        {
            this.Value = findType;
            this.Description = string.Format("StringTool.Find.FindType.{0}", findType);
        }
    }
}
