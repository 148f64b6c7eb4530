/*
 * Wraps one RecordInfo entry of an atom for display. It exposes a reference-item control for the
 * entry's Record and a UseImage flag that reads and writes the model directly.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.CognexExt.Models.Atoms;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting
{
    public class RecordInfoViewModel : ViewModel
    {
        private RefItemControlViewModel _refItemViewModel;
        /// <summary>
        /// Both properties are assigned before Initialize because it reads RecordInfo and Atom.
        /// </summary>
        public RecordInfoViewModel(IAtom atom, RecordInfo recordInfo)
        {
            RecordInfo = recordInfo;
            Atom = atom;

            Initialize();
        }

        public RecordInfo RecordInfo { get; }
        public IAtom Atom { get; }
        public RefItemControlViewModel RefItemViewModel
        {
            get => _refItemViewModel;
            set
            {
                _refItemViewModel = value;
                RaisePropertyChanged(nameof(RefItemViewModel));
            }
        }
        /// <summary>
        /// No backing field: the value lives in RecordInfo, and setting an equal value raises no
        /// notification.
        /// </summary>
        public bool UseImage
        {
            get => RecordInfo.UseImage;
            set
            {
                if (RecordInfo.UseImage == value)
                    return;

                RecordInfo.UseImage = value;

                RaisePropertyChanged(nameof(UseImage));
            }
        }

        private void Initialize()
        {
            RefItemViewModel = new AtomRefItemControlViewModel(Atom, Atom.Setting, RecordInfo.Record);

            // Notifies once at creation so bound views read the model's current UseImage value.
            RaisePropertyChanged(nameof(UseImage));
        }

        /// <summary>
        /// The child control is cleaned before the base cleanup runs.
        /// </summary>
        protected override void OnClean()
        {
            RefItemViewModel.Clean();
            base.OnClean();
        }
    }
}
