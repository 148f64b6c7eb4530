/*
 * Represents one CSV header column. It keeps the string reference item together with an editor
 * bound to it, built for the atom and the atom's setting. A Sequence number raises a change
 * notification only when it actually changes.
 */
namespace DALMELIO.Presentation.ViewModels.AtomSetting.FileIO
{
    using DALMELIO.Infrastructure.ViewModels;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Presentation.ViewModels.Common.Reference;

    public class CsvHeaderViewModel : ViewModel
    {
        private int _sequence;

        public int Sequence
        {
            get
            {
                return _sequence;
            }

            set
            {
                if (_sequence != value)
                {
                    _sequence = value;
                    RaisePropertyChanged(nameof(Sequence));
                }
            }
        }

        /// <summary>
        /// Editor created once in the constructor for this RefItem.
        /// </summary>
        public RefItemControlViewModel RefItemControlVm { get; }

        public RefItem<string> RefItem { get; }

        public CsvHeaderViewModel(IAtom atom, RefItem<string> refItem)
        {
            RefItem = refItem;
            // Uses atom.Setting as the owning setting, so the editor works against the atom's
            // current setting object.
            RefItemControlVm = new AtomRefItemControlViewModel(atom, atom.Setting, refItem);
        }
    }
}
