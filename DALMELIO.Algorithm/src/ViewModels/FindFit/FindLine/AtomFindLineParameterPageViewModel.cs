/*
 * Builds the property rows of a line-finding parameter page and binds most rows to one
 * LineLocationParameter object through setter and getter lambdas. Edits therefore go straight into
 * the parameter instance passed to the constructor. The edge-mode radio row is not bound that way:
 * its change handler writes Parameter.EdgeMode itself and then toggles which dependent rows are
 * visible. The second polarity and pair width rows are shown only for EdgePair, and the
 * switch-point row only for SingleEdge. This rule is applied once at construction and again on
 * every mode change, and OnClean detaches the handler.
 */
using WelmeFen;
using DALMELIO.Algorithm.Wrapper.Tool.Caliper;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit.LineLocation;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.FindFit.FindLine
{
    public class AtomFindLineParameterPageViewModel : AtomAlgoSettingPageViewModel
    {
        /// <summary>
        /// Unlike the other rows, these are kept as fields because the mode change handler must
        /// reach them later to read the selection or change their visibility.
        /// </summary>
        private EnumRadiosHeaderViewModel _edgeModeVM;
        private EnumSettableChoiceHeaderViewModel _edgePolarity1VM;
        private EnumSettableChoiceHeaderViewModel _edgePolarity2VM;
        private DoubleTextBoxHeaderViewModel _edgePairWidthVM;
        private EnumSettableChoiceHeaderViewModel _switchPointVM;

        public AtomFindLineParameterPageViewModel(AtomAlgoSettingViewModelBase parent, LineLocationParameter parameter)
            : base(parent)
        {
            Description = "Atom.Algorithm2D.AlgorithmParameter";
            VMType = AlgoPageViewModelType.AlgoSetting;
            Parameter = parameter;

            // The radio row gets the current mode as a value only, with no setter, so a new mode
            // reaches the parameter solely through _edgeVM_SelectItemChanged.
            _edgeModeVM = new EnumRadiosHeaderViewModel("Atom.Algorithm2D.EdgeMode", typeof(DalreNo_Enum_LineLocationTool_EdgeMode), parameter.EdgeMode);
            Items.Add(_edgeModeVM);
            _edgeModeVM.SelectItemChanged += _edgeVM_SelectItemChanged;

            _edgePolarity1VM = new EnumSettableChoiceHeaderViewModel("Atom.Algorithm2D.EdgePolarity", typeof(DalreNo_Enum_CaliperTool_SingleEdgeTransition),
                v => parameter.EdgeTransation1 = (DalreNo_Enum_CaliperTool_SingleEdgeTransition)v,
                () => parameter.EdgeTransation1);
            Items.Add(_edgePolarity1VM);
            // The starting visibility matches the rule the handler applies, so the page opens in a
            // consistent state before any mode change has fired.
            _edgePolarity2VM = new EnumSettableChoiceHeaderViewModel("Atom.Algorithm2D.EdgePolarity2", typeof(DalreNo_Enum_CaliperTool_SingleEdgeTransition),
                v => parameter.EdgeTransation2 = (DalreNo_Enum_CaliperTool_SingleEdgeTransition)v,
                () => parameter.EdgeTransation2)
            {
                IsVisible = parameter.EdgeMode == DalreNo_Enum_LineLocationTool_EdgeMode.EdgePair
            };
            Items.Add(_edgePolarity2VM);
         

            _edgePairWidthVM = new DoubleTextBoxHeaderViewModel("Atom.Algorithm2D.EdgePairWidth",
               v => parameter.EdgePairWidth = (float)v, () => parameter.EdgePairWidth)
            {
                IsVisible = parameter.EdgeMode == DalreNo_Enum_LineLocationTool_EdgeMode.EdgePair
            };
            // The width is edited with an up-down control to three decimal places and cannot go
            // below zero; the setter narrows the double to float.
            _edgePairWidthVM.InputControl = DALMELIO.Presentation.ViewModels.Property.NumbericInputControlEnum.UpDown;
            _edgePairWidthVM.NumberOfDigits = 3;
            _edgePairWidthVM.MinValue = 0;

            Items.Add(_edgePairWidthVM);
            Items.Add(new IntTextBoxHeaderViewModel("Atom.Algorithm2D.FindLine.FilterSize",
               v => parameter.SmoothKernelSize = v, () => parameter.SmoothKernelSize)
            {
                InputControl = NumbericInputControlEnum.UpDown,
                NumberOfDigits = 0,
                MinValue = 0
            });
            // The contrast threshold is kept to whole numbers from 0 to 255 and stored as a float.
            Items.Add(new DoubleTextBoxHeaderViewModel("Atom.Algorithm2D.FindLine.ContrastThreshold",
                v => parameter.EdgeThreshold = (float)v, () => parameter.EdgeThreshold)
            {
                InputControl = NumbericInputControlEnum.UpDown,
                NumberOfDigits = 0,
                MinValue = 0,
                MaxValue = 255
            });
            Items.Add(new IntTextBoxHeaderViewModel("Atom.Algorithm2D.FindLine.IgnorePoints",
               v => parameter.OutlierNumber = v, () => parameter.OutlierNumber)
            {
                InputControl = NumbericInputControlEnum.UpDown,
                NumberOfDigits = 0,
                MinValue = 0
            });

            // Visible only in SingleEdge mode, the reverse of the pair-only rows above.
            _switchPointVM = new EnumSettableChoiceHeaderViewModel("Atom.Algorithm2D.FindPloy", typeof(DalreNo_Enum_CaliperTool_SwitchPoint),
                v => parameter.SwitchPoint = (DalreNo_Enum_CaliperTool_SwitchPoint)v,
                () => parameter.SwitchPoint)
            {
                IsVisible = parameter.EdgeMode == DalreNo_Enum_LineLocationTool_EdgeMode.SingleEdge
            };
            Items.Add(_switchPointVM);
            
        }
        public override string DataTemplateKey => "Atom.Setting.Common.DataTemplate";

        public LineLocationParameter Parameter { get; private set; }

        /// <summary>
        /// Example: choosing EdgePair shows the second polarity and width rows and hides the
        /// switch-point row, and choosing SingleEdge reverses all three. For any other mode value,
        /// the first two rows keep their earlier visibility and the switch-point row is hidden.
        /// </summary>
        private void _edgeVM_SelectItemChanged(object sender, System.EventArgs e)
        {
            DalreNo_Enum_LineLocationTool_EdgeMode edgeMode= (DalreNo_Enum_LineLocationTool_EdgeMode)_edgeModeVM.SelectedItem.Value;
            if (edgeMode==DalreNo_Enum_LineLocationTool_EdgeMode.SingleEdge)
            {
                _edgePolarity2VM.IsVisible = false;
                _edgePairWidthVM.IsVisible = false;
            }
            else if(edgeMode == DalreNo_Enum_LineLocationTool_EdgeMode.EdgePair)
            {
                _edgePolarity2VM.IsVisible = true;
                _edgePairWidthVM.IsVisible = true;
            }

            // This is written before the switch-point check because that check reads the stored
            // Parameter.EdgeMode, not the local value.
            Parameter.EdgeMode = edgeMode;
            _switchPointVM.IsVisible = Parameter.EdgeMode == DalreNo_Enum_LineLocationTool_EdgeMode.SingleEdge;
        }

        protected override void OnClean()
        {
            // Unsubscribing before base cleanup removes the radio row's reference to this page, so
            // later selection changes no longer call into it.
            _edgeModeVM.SelectItemChanged -= _edgeVM_SelectItemChanged;
            base.OnClean();
        }
    }
}
