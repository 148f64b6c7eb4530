/*
 * Base for the guide-calculation wizard steps. It keeps the atom, the step's Sequence position and
 * an IsControlEnabled flag, and offers InitializeSettingItems as an empty hook.
 */
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Wizard;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Guide.GuideCalculation
{
    public class StepViewModel : NavigateBarItemViewModel
    {
        protected IAtom Atom { get; set; }
        public StepViewModel(IAtom atom)
        {
            Atom = atom;
        }

        //顺序
        public int Sequence { get; protected set; }

        bool _isControlEnabled = true;
        public bool IsControlEnabled
        {
            get
            {
                return _isControlEnabled;
            }
            set
            {
                if (_isControlEnabled != value)
                {
                    _isControlEnabled = value;
                    RaisePropertyChanged("IsControlEnabled");
                }
            }
        }

        /// <summary>
        /// This constructor does not call the hook; subclasses call it themselves after assigning
        /// their setting fields.
        /// </summary>
        protected virtual void InitializeSettingItems()
        {
        }
    }
}
