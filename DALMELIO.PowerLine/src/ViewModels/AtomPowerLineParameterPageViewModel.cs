/*
 * Builds the algorithm parameter page with two numeric up/down fields, labelled distance weight
 * and contrast weight. Each is limited to the range 0 to 1 and shows three digits. Each field
 * reads and writes the given PowerLineParameter directly through its getter and setter lambdas, so
 * an edit reaches the parameter at once, with no separate apply step.
 */
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.ViewModels;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.PowerLine.Models;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.PowerLine.ViewModels
{
    /// <summary>
    /// 直线提取右侧算法参数页面ViewModel
    /// </summary>
    public class AtomPowerLineParameterPageViewModel : AtomAlgoSettingPageViewModel
    {
        private DoubleTextBoxHeaderViewModel _distanceWeight;
        private DoubleTextBoxHeaderViewModel _contrastWeight;

        public AtomPowerLineParameterPageViewModel(AtomAlgoSettingViewModelBase parent, PowerLineParameter parameter) : base(parent)
        {
            Description = "Atom.Algorithm2D.AlgorithmParameter";
            VMType =AlgoPageViewModelType.Other;

            _distanceWeight = new DoubleTextBoxHeaderViewModel("距离权重", v => parameter.DistanceWeight = v, () => parameter.DistanceWeight)
            {
                InputControl = NumbericInputControlEnum.UpDown,
                NumberOfDigits = 3,
                MinValue = 0,
                MaxValue = 1
            };
            _contrastWeight = new DoubleTextBoxHeaderViewModel("对比度权重", v => parameter.ContrastWeight = v, () => parameter.ContrastWeight)
            {
                InputControl = NumbericInputControlEnum.UpDown,
                NumberOfDigits = 3,
                MinValue = 0,
                MaxValue =1,
            };
            Items.Add(_distanceWeight);
            Items.Add(_contrastWeight);
            // Parameter is assigned after the fields are built. The lambdas use the constructor
            // argument, not this property.
            this.Parameter= parameter;
        }
        protected override void OnClean()
        {
            base.OnClean();
        }

        #region 参数
        public PowerLineParameter Parameter { get; private set; }
        #endregion

    }
}
