/*
 * Builds the color conversion setting dialog with an ROI page and a parameter page. The parameter
 * page holds a conversion type choice and three float channel weights that apply only to the
 * WeightedRGB type, so both the choice's setter and the constructor set the weights' visibility
 * from that type. Every editor reads and writes Setting.Parameter through lambdas. OnClean empties
 * the page list and then cleans the pages and their items through the fields.
 */
using WelmeFen;
using System;
using System.Collections.Generic;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Color;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.ViewModels.Color.ConvertImage
{
    public class AtomConvertImageSettingViewModel: AtomAlgoSettingViewModelBase
    {
        private AtomAlgoSettingROIPageViewModel _basicPageVM;
        private AtomAlgoSettingPageViewModel _parameterPageVM;

        /// <summary>
        /// An as cast, so Setting is null when the base setting is of another type.
        /// </summary>
        public new AtomConvertImageSetting Setting => base.Setting as AtomConvertImageSetting;

        public AtomConvertImageSettingViewModel(AtomAlgoBase atom) : base(atom)
        {
            _basicPageVM = new AtomAlgoSettingROIPageViewModel(this);

            _parameterPageVM = new AtomAlgoSettingPageViewModel(this)
            {
                Description = "Atom.Algorithm2D.AlgorithmParameter"
            };

            // The weights have no practical bound (float.MinValue to float.MaxValue), show two
            // decimals and step by 0.1. They are declared before the type choice because its
            // setter lambda refers to them.
            var rWeightVM = new NumbericInputTextBoxHeaderViewModel<float>("Atom.ConvertImage.Parameter.RWeight", v => Setting.Parameter.RWeight = v,
                () => Setting.Parameter.RWeight)
            { IsVisible = false, MinValue = float.MinValue, MaxValue = float.MaxValue, NumberOfDigits = 2, Increasement = 0.1f };
            var gWeightVM = new NumbericInputTextBoxHeaderViewModel<float>("Atom.ConvertImage.Parameter.GWeight", v => Setting.Parameter.GWeight = v,
                () => Setting.Parameter.GWeight) 
            { IsVisible = false, MinValue = float.MinValue, MaxValue = float.MaxValue, NumberOfDigits = 2, Increasement = 0.1f };
            var bWeightVM = new NumbericInputTextBoxHeaderViewModel<float>("Atom.ConvertImage.Parameter.BWeight", v => Setting.Parameter.BWeight = v,
                () => Setting.Parameter.BWeight)
            { IsVisible = false, MinValue = float.MinValue, MaxValue = float.MaxValue, NumberOfDigits = 2, Increasement = 0.1f };

            var convertImageTypeVM = new EnumSettableChoiceHeaderViewModel("Atom.ConvertImage.Parameter.ConvertImageType",
                typeof(DalreNo_Enum_ConvertImageType),
                v =>
                {
                    Setting.Parameter.ConvertImageType = (DalreNo_Enum_ConvertImageType)v;
                    // Picking WeightedRGB shows all three weights; any other type hides them.
                    rWeightVM.IsVisible = gWeightVM.IsVisible = bWeightVM.IsVisible = DalreNo_Enum_ConvertImageType.WeightedRGB == (DalreNo_Enum_ConvertImageType)v;
                }, () => Setting.Parameter.ConvertImageType);

            _parameterPageVM.Items.Add(convertImageTypeVM);

            _parameterPageVM.Items.Add(rWeightVM);
            _parameterPageVM.Items.Add(gWeightVM);
            _parameterPageVM.Items.Add(bWeightVM);

            // The weights start hidden, so this line sets their initial visibility from the stored
            // type; for example, a saved WeightedRGB shows them when the dialog opens.
            rWeightVM.IsVisible = gWeightVM.IsVisible = bWeightVM.IsVisible = DalreNo_Enum_ConvertImageType.WeightedRGB == Setting.Parameter.ConvertImageType;

            PageVMs.Add(_basicPageVM);
            PageVMs.Add(_parameterPageVM);

            SelectedPageVM = _basicPageVM;
        }

        protected override void CreateROIVM()
        {
            // This ROI editor passes false and allows choosing a space name; it is visible only
            // while the setting references its input image, and OnInputImageChanged re-checks
            // this.
            ROIVM = new AlgoROISettingViewModel(Setting, Setting.ROISetting, CurrentRecordVM, new List<Enum> { MatchRegion.Circle }, false)
            {
                IsVisible = Setting.ContainsReference(Setting.InputImage),
                AllowSelectSpaceName = true
            };
        }

        protected override void OnInputImageChanged()
        {
            ROIVM.IsVisible = Setting.ContainsReference(Setting.InputImage);
        }

        protected override void OnClean()
        {
            base.OnClean();

            // PageVMs is cleared after base cleanup, so the pages are then cleaned through their
            // fields; the parameter rows are cleaned before their page.
            PageVMs.Clear();

            foreach (var vm in _parameterPageVM.Items)
            {
                vm?.Clean();
            }

            _basicPageVM?.Clean();
            _parameterPageVM?.Clean();
        }
    }
}
