/*
 * One row of the find results. It wraps the atom that was found, along with the display strings
 * filled in by FindResultsViewModel, and it reports whether that atom is enabled.
 */
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.View
{
    public class FindResutItemViewModel : DALMELIO.Infrastructure.ViewModels.ViewModel
    {
        /// <summary>
        /// The atom is set only by the constructor, since Atom has no setter.
        /// </summary>
        private IAtom _atom;
        /// <summary>
        /// Initializes a new instance of the <see cref="FindResutItemViewModel"/> class.
        /// </summary>
        /// <param name="atom">The atom.</param>
        public FindResutItemViewModel(IAtom atom)
        {
            _atom = atom;
        }

        #region Define Properties

        public IAtom Atom
        {
            get => _atom;
        }

        private string _result = string.Empty;
        public string Result
        {
            get => _result;
            set
            {
                if(_result != value)
                {
                    _result = value;
                    RaisePropertyChanged("Result");
                }
            }
        }

        private string _atomType = string.Empty;
        public string AtomType
        {
            get => _atomType;
            set
            {
                if (_atomType != value)
                {
                    _atomType = value;
                    RaisePropertyChanged("AtomType");
                }
            }
        }

        /// <summary>
        /// IsEnabled is read live from the atom each time. This class raises no change notification
        /// when it changes.
        /// </summary>
        public bool IsAtomEnabled
        {
            get => Atom.IsEnabled;
        }

        #endregion
    }
}
