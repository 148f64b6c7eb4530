/*
 * Backs the fixed-offset step, sequence 4, of the guide-calculation wizard. It takes the atom's
 * SettingOffset and builds one coordinate view model from its X, Y and R values, with resource-key
 * description and tip, and OnClean cleans that child.
 */
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Guide.GuideCalculation
{
    /// <summary>
    ///  固定偏移
    /// </summary>
    public class OffsetViewModel : StepViewModel
    {
        #region 构造函数

        public OffsetViewModel(IAtom atom) : base(atom)
        {
            Sequence = 4;
            Header = TranslateHelper.GetTranslation("Atom.GuideCalculation.Step.Offset");
            _setting = (Atom.Setting as Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation.AtomGuideCalculationSetting).SettingOffset;

            // Must follow the _setting assignment, because InitializeSettingItems reads
            // _setting.Offset.
            InitializeSettingItems();
        }
        #endregion

        #region 属性
        private Setting_Offset _setting;

        private CoordinateViewModel _offset;
        public CoordinateViewModel Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                if (_offset != value)
                {
                    _offset = value;
                    RaisePropertyChanged("Offset");
                }
            }
        }
        #endregion

        #region 私有的方法
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
            // Wraps a new Coordinate built from Offset's three components. It is assigned to the
            // field, so no PropertyChanged is raised during construction.
            _offset = new CoordinateViewModel(Atom, new Coordinate(_setting.Offset.X,
                _setting.Offset.Y,
                _setting.Offset.R));
            _offset.Description = "Atom.GuideCalculation.Offset";
            _offset.Tip = "Atom.GuideCalculation.OffsetTip";
        }
        #endregion

        #region 重载
        protected override void OnClean()
        {
            base.OnClean();
            _offset.Clean();
        }
        #endregion
    }
}
