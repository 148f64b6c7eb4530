/*
 * Builds the parameter page for a barcode setting and writes every edit straight into the setting
 * object taken from the parent view model. Code types become check boxes backed by the bit-flag
 * CodeType field. Polarity and sort type use enum choice headers whose change events copy the
 * chosen value back. Num uses a numeric box bound through getter and setter lambdas. OnClean
 * disposes the child view models, detaches handlers and drops the setting reference, so the page
 * is not usable afterwards.
 */
using System.Collections.ObjectModel;
using BelreTra.Recognition.BarCode.Params;
using DALMELIO.Algorithm.Models.BRADADEX;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.BRADADEX
{
    public class AtomBRADADEXBarcodeParamPageViewModel : AtomAlgoSettingPageViewModel
    {
        public override string DataTemplateKey
        {
            get
            {
                return "AtomAlgo.BRADADEXBarcode.ParamPage.DataTemplate";
            }
        }

        private AtomBRADADEXBarcodeSettingViewModel _parentVM;
        private AtomBRADADEXBarcodeSetting _setting;

        public AtomBRADADEXBarcodeParamPageViewModel(AtomBRADADEXBarcodeSettingViewModel parentVM) : base(parentVM)
        {
            _parentVM = parentVM;
            Description = "Atom.Algorithm2D.AlgorithmParameter";
            // Parent's Setting must be an AtomBRADADEXBarcodeSetting; otherwise the as-cast yields
            // null and the loop below throws when it reads CodeType.
            _setting = _parentVM.Setting as AtomBRADADEXBarcodeSetting;


            CodeTypes = new ObservableCollection<ECoderTypeVM>();
            // One checkbox is made for each code type. The types are treated as bit flags inside
            // _setting.CodeType, and a type counts as checked when all of its bits are set.
            var types = System.Enum.GetValues(typeof(ECoderType));
            foreach (ECoderType type in types)
            {
                var value = (int)type;
                // Type is assigned before IsChecked, because the initializer runs the IsChecked
                // setter, which ORs Type's bits into CodeType; for an already checked type this
                // changes nothing.
                var vm = new ECoderTypeVM(_setting)
                {
                    Type = type,
                    IsChecked = (_setting.CodeType & value) == value,
                    Description = TranslateHelper.Translate($"Atom.BRADADEXBarcode.ECoderType.{type}")
                };
                CodeTypes.Add(vm);
            }

            CodePolarityVM = new EnumChoiceHeaderViewModel("Atom.BRADADEXBarcode.Polarity", typeof(EBcPolarType), _setting.PolarType);
            CodePolarityVM.SelectItemChanged += CodePolarityVM_SelectItemChanged;

            SortTypeVM = new EnumChoiceHeaderViewModel("Atom.BRADADEXBarcode.SortType", typeof(EBcSortType), _setting.SortType);
            SortTypeVM.SelectItemChanged += SortTypeVM_SelectItemChanged;

            // The box holds no copy of Num; it reads and writes _setting.Num through these
            // lambdas.
            CodeNumVM = new IntTextBoxHeaderViewModel("Atom.BRADADEXBarcode.Num", (v) =>
            {
                _setting.Num = v;
            },
            () =>
            {
                return _setting.Num;
            });
            // The number of codes to read is limited to the range 1..9999.
            CodeNumVM.MinValue = 1;
            CodeNumVM.MaxValue = 9999;
        }

        public ObservableCollection<ECoderTypeVM> CodeTypes { get; set; }

        public EnumChoiceHeaderViewModel CodePolarityVM { get; set; }
        public EnumChoiceHeaderViewModel SortTypeVM { get; set; }
        public IntTextBoxHeaderViewModel CodeNumVM { get; set; }

        protected override void OnClean()
        {
            foreach (var type in CodeTypes)
            {
                type.Clean();
            }
            CodeTypes.Clear();
            // Checked with ?. since CodeNumVM is set to null further down.
            CodeNumVM?.Clean();

            base.OnClean();

            // Handlers are detached here so the shared header view models no longer reach this
            // page after cleanup.
            CodePolarityVM.SelectItemChanged -= CodePolarityVM_SelectItemChanged;
            SortTypeVM.SelectItemChanged -= SortTypeVM_SelectItemChanged;

            CodePolarityVM.Clean();

            CodeNumVM = null;
            _setting = null;
        }

        private void CodePolarityVM_SelectItemChanged(object sender, System.EventArgs e)
        {
            // The setting is fetched through Parent on each change rather than through the cached
            // _setting field.
            var setting = Parent.Setting as AtomBRADADEXBarcodeSetting;
            // A null selection is ignored, so PolarType keeps its last value.
            if (CodePolarityVM.SelectedItem != null)
            {
                setting.PolarType = (EBcPolarType)CodePolarityVM.SelectedItem.Value;
            }
        }

        private void SortTypeVM_SelectItemChanged(object sender, System.EventArgs e)
        {
            var setting = Parent.Setting as AtomBRADADEXBarcodeSetting;
            if (SortTypeVM.SelectedItem != null)
            {
                setting.SortType = (EBcSortType)SortTypeVM.SelectedItem.Value;
            }
        }
    }

    /// <summary>
    /// One check box per code type. Every instance of a page shares the same setting, so each
    /// toggles only its own bits of CodeType.
    /// </summary>
    public class ECoderTypeVM : Infrastructure.ViewModels.ViewModel
    {
        private AtomBRADADEXBarcodeSetting _setting;

        public ECoderTypeVM(AtomBRADADEXBarcodeSetting setting)
        {
            _setting = setting;
        }

        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    // Unchecking uses XOR. This clears the bit only because the _isChecked guard
                    // ensures the bit was set beforehand.
                    if (value)
                        _setting.CodeType |= (int)Type;
                    else
                        _setting.CodeType ^= (int)Type;

                    RaisePropertyChanged(nameof(IsChecked));
                }
            }
        }

        public ECoderType Type { get; set; }

        protected override void OnClean()
        {
            base.OnClean();
            // After cleanup, changing IsChecked would dereference a null setting.
            _setting = null;
        }
    }
}
