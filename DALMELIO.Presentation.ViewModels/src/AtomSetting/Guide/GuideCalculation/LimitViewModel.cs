/*
 * Builds the limit step, sequence 5, of the guide-calculation wizard from the atom's SettingLimit
 * block. It creates one LimitRangeViewModel per axis, X, Y and R, each wired to its LimitData,
 * plus a coordinate view model made from the three limit values. The constructor must store
 * _setting before calling InitializeSettingItems, which reads it. OnClean releases the coordinate
 * and every range.
 */
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Guide.GuideCalculation
{
    /// <summary>
    /// 限位
    /// </summary>
    public class LimitViewModel : StepViewModel
    {
        #region 构造函数
        public LimitViewModel(IAtom atom) : base(atom)
        {
            Sequence = 5;
            Header = TranslateHelper.GetTranslation("Atom.GuideCalculation.Step.Limit");
            // A setting of another type makes the as cast null, and this dereference then throws.
            _setting = (Atom.Setting as Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation.AtomGuideCalculationSetting).SettingLimit;

            InitializeSettingItems();
        }
        #endregion

        #region 属性
        private Setting_Limit _setting;

        private ObservableCollection<LimitRangeViewModel> _ranges;
        public ObservableCollection<LimitRangeViewModel> Ranges
        {
            get
            {
                return _ranges;
            }

            set
            {
                if (_ranges != value)
                {
                    _ranges = value;
                    RaisePropertyChanged("Ranges");
                }
            }
        }

        private CoordinateViewModel _limit;
        public CoordinateViewModel Limit
        {
            get { return _limit; }
            set
            {
                if (_limit != value)
                {
                    _limit = value;
                    RaisePropertyChanged("Limit");
                }
            }
        }
        #endregion

        #region 私有的方法
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();

            // Fields are filled directly, so no PropertyChanged is raised while the step is built.
            // The order X, Y, R fixes the order of Ranges.
            _ranges = new ObservableCollection<LimitRangeViewModel>();
            _ranges.Add(InitLimitRangeViewModel(_setting.LimitX, "X"));
            _ranges.Add(InitLimitRangeViewModel(_setting.LimitY, "Y"));
            _ranges.Add(InitLimitRangeViewModel(_setting.LimitR, "R"));

            // The Coordinate is a new object built from the current LimitX, LimitY and LimitR
            // values.
            _limit = new CoordinateViewModel(Atom, new Coordinate(_setting.LimitX.Value,
                _setting.LimitY.Value,
                _setting.LimitR.Value));
            _limit.Description = "Atom.GuideCalculation.Limit.Value";
            _limit.Tip = "Atom.GuideCalculation.Limit.ValueTip";
        }
        private LimitRangeViewModel InitLimitRangeViewModel(LimitData d, string des)
        {
            LimitRangeViewModel vm = new LimitRangeViewModel(d)
            {
                IsEnabled = d.Enable,
                Min = new AtomRefItemControlViewModel(Atom, Atom.Setting, d.Min),
                Max = new AtomRefItemControlViewModel(Atom, Atom.Setting, d.Max),
            };
            // Matches the stored operator against the list entries. An operator outside None, LT
            // and LE gives null, and the setter then neither changes the selection nor writes to
            // d. For example, d.MinOperator = LT selects the second entry and writes LT back
            // unchanged.
            vm.SelectedMinOperator = vm.MinOperators.FirstOrDefault(o => (LimitOperator)o.Value == d.MinOperator);
            vm.SelectedMaxOperator = vm.MaxOperators.FirstOrDefault(o => (LimitOperator)o.Value == d.MaxOperator);
            vm.Description = des;

            return vm;
        }
        #endregion

        #region 重载
        protected override void OnClean()
        {
            base.OnClean();

            _limit.Clean();
            foreach (var iter in _ranges)
            {
                iter.Clean();
            }
        }
        #endregion
    }
}
