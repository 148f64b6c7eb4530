/*
 * Builds the algorithm-parameter page for circle finding as a list of header items. Each item is
 * bound by setter and getter lambdas directly to a field of the shared CircleLocationParameter, so
 * every edit goes straight into that object. The edge-mode radio item is hidden but still drives
 * the page. Its SelectItemChanged handler writes the chosen mode to the parameter and shows or
 * hides the second polarity and edge-pair-width items, which apply only to edge pairs. Those two
 * items start visible only when the parameter already holds EdgePair. OnClean detaches the handler
 * before the base cleanup.
 */
using System;
using System.Windows;
using DALMELIO.Algorithm.Wrapper.Tool.Caliper;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit.CircleLocation;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit;
using WelmeFen;

namespace DALMELIO.Algorithm.ViewModels.FindFit.FindCircle
{
    public class AtomFindCircleParameterPageViewModel : AtomAlgoSettingPageViewModel
    {
        private EnumRadiosHeaderViewModel _edgeModeVM;
        private EnumSettableChoiceHeaderViewModel _edgePolarity1VM;
        private EnumSettableChoiceHeaderViewModel _edgePolarity2VM;
        private DoubleTextBoxHeaderViewModel _edgePairWidthVM;
        public AtomFindCircleParameterPageViewModel(AtomAlgoSettingViewModelBase parent, CircleLocationParameter parameter) : base(parent)
        {
            Description = "Atom.Algorithm2D.AlgorithmParameter";

            VMType = AlgoPageViewModelType.AlgoSetting;

            Parameter = parameter;


            // Unlike the other items, this one takes only the initial value, not setter and getter
            // lambdas. The parameter's EdgeMode therefore changes only through the selection
            // handler below.
            _edgeModeVM = new EnumRadiosHeaderViewModel("Atom.Algorithm2D.EdgeMode",
                typeof(DalreNo_Enum_LineLocationTool_EdgeMode), parameter.EdgeMode)
            { IsVisible = false };
            Items.Add(_edgeModeVM);
            _edgeModeVM.SelectItemChanged += _edgeVM_SelectItemChanged;

            _edgePolarity1VM = new EnumSettableChoiceHeaderViewModel("Atom.Algorithm2D.EdgePolarity",
                typeof(DalreNo_Enum_CaliperTool_SingleEdgeTransition), v =>
                {
                    parameter.EdgeTransation1 = (DalreNo_Enum_CaliperTool_SingleEdgeTransition)v;
                }, () => parameter.EdgeTransation1);
            Items.Add(_edgePolarity1VM);

            _edgePolarity2VM = new EnumSettableChoiceHeaderViewModel("Atom.Algorithm2D.EdgePolarity2",
                typeof(DalreNo_Enum_CaliperTool_SingleEdgeTransition), v =>
                {
                    parameter.EdgeTransation2 = (DalreNo_Enum_CaliperTool_SingleEdgeTransition)v;
                }, () => parameter.EdgeTransation2)
            {
                // Initial visibility follows the stored mode. Later changes come only from
                // _edgeVM_SelectItemChanged.
                IsVisible = parameter.EdgeMode == DalreNo_Enum_LineLocationTool_EdgeMode.EdgePair
            };
            Items.Add(_edgePolarity2VM);

            // The item edits a double while the parameter stores a float, so values are narrowed
            // on write. It shows three decimals and rejects negative widths.
            _edgePairWidthVM = new DoubleTextBoxHeaderViewModel("Atom.Algorithm2D.EdgePairWidth",
                v => parameter.EdgePairWidth = (float)v,
                () => parameter.EdgePairWidth)
            {
                InputControl = NumbericInputControlEnum.NumericUpDown,
                NumberOfDigits = 3,
                MinValue = 0,
                IsVisible = parameter.EdgeMode == DalreNo_Enum_LineLocationTool_EdgeMode.EdgePair
            };
            Items.Add(_edgePairWidthVM);

            Items.Add(new IntTextBoxHeaderViewModel("Atom.Algorithm2D.FindLine.FilterSize",
                v => parameter.SmoothKernelSize = v,
                () => parameter.SmoothKernelSize)
            {
                InputControl = NumbericInputControlEnum.NumericUpDown,
                NumberOfDigits = 0,
                MinValue = 0
            });
            // Kept within 0 to 255 (byte.MaxValue) with no decimals. The double is cast to float
            // when written.
            Items.Add(new DoubleTextBoxHeaderViewModel("Atom.Algorithm2D.FindLine.ContrastThreshold",
                v => parameter.EdgeThreshold = (float)v,
                () => parameter.EdgeThreshold)
            {
                InputControl = NumbericInputControlEnum.NumericUpDown,
                NumberOfDigits = 0,
                MinValue = 0,
                MaxValue = byte.MaxValue
            });

            // Whole numbers from zero upward, written straight to OutlierNumber.
            Items.Add(new IntTextBoxHeaderViewModel("Atom.Algorithm2D.FindLine.IgnorePoints",
                v => parameter.OutlierNumber = v,
                () => parameter.OutlierNumber)
            {
                InputControl = NumbericInputControlEnum.NumericUpDown,
                NumberOfDigits = 0,
                MinValue = 0,
            });

            Items.Add(new EnumSettableChoiceHeaderViewModel("Atom.Algorithm2D.FindPloy",
                    typeof(DalreNo_Enum_CaliperTool_SwitchPoint), v =>
                    {
                        parameter.SwitchPoint = (DalreNo_Enum_CaliperTool_SwitchPoint)v;
                    },
                    () => parameter.SwitchPoint));
        }

        public override string DataTemplateKey => "Atom.Setting.Common.DataTemplate";

        public CircleLocationParameter Parameter { get; private set; }

        private void _edgeVM_SelectItemChanged(object sender, EventArgs e)
        {
            // SelectedItem must be non-null here. Its boxed Value is cast back to the edge-mode
            // enum.
            var type = (DalreNo_Enum_LineLocationTool_EdgeMode)(_edgeModeVM.SelectedItem).Value;
            // Any enum value other than these two leaves both items' visibility unchanged, but it
            // is still written to the parameter below.
            if(type==DalreNo_Enum_LineLocationTool_EdgeMode.SingleEdge)
            {
                _edgePolarity2VM.IsVisible = false;
                _edgePairWidthVM.IsVisible = false;
            }
            else if(type == DalreNo_Enum_LineLocationTool_EdgeMode.EdgePair)
            {
                _edgePolarity2VM.IsVisible = true;
                _edgePairWidthVM.IsVisible = true;
            }
            // The mode is stored after the visibility update. Because the radio item has no setter
            // lambda, this assignment is the only path by which the parameter learns the new mode.
            Parameter.EdgeMode = type;
        }

        protected override void OnClean()
        {
            // Detaching first keeps a late selection change from reaching a page that is being
            // torn down.
            _edgeModeVM.SelectItemChanged -= _edgeVM_SelectItemChanged;
            base.OnClean();
        }
    }
}
