/*
 * Groups three reference-item editors for the X, Y and R values of one Coordinate, each bound to
 * the atom's setting, together with a Tip string. The data-set step view models create it and set
 * Description and Tip through object initializers; cleaning it cleans all three editors.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Guide.GuideCalculation
{
    public class CoordinateViewModel : ViewModel
    {
        RefItemControlViewModel _x;
        RefItemControlViewModel _y;
        RefItemControlViewModel _r;

        /// <summary>
        /// Set only by the creator; nothing in this class reads it.
        /// </summary>
        string _tip;

        /// <summary>
        /// Each editor is bound to one field of the given coordinate and gets a fixed description
        /// key; Tip stays null until the creator assigns it.
        /// </summary>
        public CoordinateViewModel(IAtom atom, Coordinate coordinate)
        {
            _x = new AtomRefItemControlViewModel(atom, atom.Setting, coordinate.X) { Description = "Atom.GuideCalculation.X" };
            _y = new AtomRefItemControlViewModel(atom, atom.Setting, coordinate.Y) { Description = "Atom.GuideCalculation.Y" };
            _r = new AtomRefItemControlViewModel(atom, atom.Setting, coordinate.R) { Description = "Atom.GuideCalculation.R" };
        }

        public RefItemControlViewModel X
        {
            get => _x;
            set
            {
                if (_x == value)
                    return;

                _x = value;
                RaisePropertyChanged(nameof(X));
            }
        }
        public RefItemControlViewModel Y
        {
            get => _y;
            set
            {
                if (_y == value)
                    return;

                _y = value;
                RaisePropertyChanged(nameof(Y));
            }
        }
        public RefItemControlViewModel R
        {
            get => _r;
            set
            {
                if (_r == value)
                    return;

                _r = value;
                RaisePropertyChanged(nameof(R));
            }
        }

        /// <summary>
        /// Like the other properties, it raises PropertyChanged only when the value actually
        /// changes.
        /// </summary>
        public string Tip
        {
            get => _tip;
            set
            {
                if (_tip == value)
                    return;

                _tip = value;
                RaisePropertyChanged(nameof(Tip));
            }
        }
        /// <summary>
        /// Cleans the three child editors after the base cleanup.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            _x.Clean();
            _y.Clean();
            _r.Clean();
        }
    }
}
