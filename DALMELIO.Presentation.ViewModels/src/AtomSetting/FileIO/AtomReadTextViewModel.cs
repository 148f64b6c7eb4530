/*
 * Edits a read-text step: a file path row, a length row and a text-encoding choice, all bound to
 * the step's AtomReadTextSetting. The encoding choice is exposed through CodeChoices rather than
 * Items. Its SelectedItemChanged handler writes the selected code back to the setting. OnClean
 * detaches that handler and empties the list.
 */
using System;
using System.Linq;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO;
using IAtom = DALMELIO.Models.Base.Specific.Procedure.IAtom;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.FileIO
{
    public class AtomReadTextViewModel : AtomSettingViewModelBase
    {
        private AtomReadTextSetting _setting;

        public RefItemControlViewModel Length { get; private set; }

        public RefItemControlViewModel FilePath { get; private set; }
        public CollectionViewModel<ElementStringVM> CodeChoices { get; private set; }

        public AtomReadTextViewModel(IAtom atom) : base(atom)
        {
        }

        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();


            _setting = InputSetting as AtomReadTextSetting;

            // The lowest Length this row accepts is -1.
            Length = new AtomRefItemControlViewModel(Atom, _setting, _setting.Length)
            {
                MinValue = -1D,
                Description = "Atom.ReadText.Legnth",
            };

            FilePath = new AtomRefItemControlViewModel(Atom, _setting, _setting.FilePath)
            {
                DirectoryMode = DirectoryMode.OpenFile,
                Description = "Atom.ReadText.FilePath",
            };

            CodeChoices = new CollectionViewModel<ElementStringVM>("CodeChoices");
            foreach (var item in TextCodeHelper.Codes)
            {
                CodeChoices.Add(new ElementStringVM() { Value = item, Description = $"TextCode.{item}" });
            }

            // Selects the option that matches the saved code. An unknown saved code falls back to
            // the first option, and an empty code list leaves nothing selected.
            CodeChoices.SelectedItem = CodeChoices.Items.FirstOrDefault(x => x.Value == _setting.TextCode) ?? CodeChoices.Items.FirstOrDefault();

            CodeChoices.SelectedItemChanged += CodeChoices_SelectedItemChanged;
            // Calling the handler once after subscribing writes the resolved selection back. A
            // saved code that is not in the list is replaced by the first option, or by
            // TextCodeHelper.DefaultCode when the list is empty.
            CodeChoices_SelectedItemChanged(null, null);

            Items.Add(FilePath);
            Items.Add(Length);
        }

        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            var isRuntime = IsRuntime;
            FilePath.IsEnabled = !isRuntime;
            Length.IsEnabled = !isRuntime;
        }

        private void CodeChoices_SelectedItemChanged(object sender, EventArgs e)
        {
            _setting.TextCode = CodeChoices.SelectedItem?.Value ?? TextCodeHelper.DefaultCode;
        }

        protected override void OnClean()
        {
            base.OnClean();
            CodeChoices.SelectedItemChanged -= CodeChoices_SelectedItemChanged;
            CodeChoices.Clear();
        }
    }
}
