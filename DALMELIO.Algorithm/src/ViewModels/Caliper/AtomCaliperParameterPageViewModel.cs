/*
 * Builds the caliper parameter page. Each row is a header view model that reads and writes one
 * field of the shared CaliperParameter through a getter and setter lambda, so edits go straight
 * into the parameter object passed in by the setting view model. Edge mode works differently: its
 * radio group only gets the current value. The SelectItemChanged handler copies the choice back
 * and shows or hides the rows that apply only to edge pairs. OnClean detaches that handler.
 */
using WelmeFen;
using System;
using DALMELIO.Algorithm.Wrapper.Tool.Caliper;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.ViewModels.Caliper
{
    public class AtomCaliperParameterPageViewModel : AtomAlgoSettingPageViewModel
    {
        public override string DataTemplateKey => "Atom.Setting.Common.DataTemplate";

        /// <summary>
        /// The same CaliperParameter instance the row lambdas capture; the edge mode handler writes
        /// through this property, while the other rows write through the captured constructor
        /// argument.
        /// </summary>
        public CaliperParameter Parameter { get; private set; }

        /// <summary>
        /// Kept as fields so the selection handler can read the chosen mode and toggle the second
        /// polarity and pair width rows after construction.
        /// </summary>
        private EnumRadiosHeaderViewModel _edgeModeVM;
        private EnumSettableChoiceHeaderViewModel _edgePolarity1VM;
        private EnumSettableChoiceHeaderViewModel _edgePolarity2VM;
        private DoubleTextBoxHeaderViewModel _edgePairWidthVM;

        public AtomCaliperParameterPageViewModel(AtomAlgoSettingViewModelBase parent, CaliperParameter parameter) : base(parent)
        {
            Description = "Atom.Algorithm2D.AlgorithmParameter";
            VMType = AlgoPageViewModelType.AlgoSetting;
            Parameter = parameter;

            // The radio group receives parameter.EdgeMode only as its starting selection, with no
            // setter lambda, so a new mode reaches the parameter only through
            // _edgeVM_SelectItemChanged.
            _edgeModeVM = new EnumRadiosHeaderViewModel("Atom.Algorithm2D.EdgeMode", typeof(DalreNo_Enum_LineLocationTool_EdgeMode), parameter.EdgeMode)
            {
                IsVisible = false
            };
            Items.Add(_edgeModeVM);
            _edgeModeVM.SelectItemChanged += _edgeVM_SelectItemChanged;

            _edgePolarity1VM = new EnumSettableChoiceHeaderViewModel("Atom.Algorithm2D.EdgePolarity",
                typeof(DalreNo_Enum_CaliperTool_SingleEdgeTransition),
                v => parameter.EdgeTransation1 = (DalreNo_Enum_CaliperTool_SingleEdgeTransition)v, () => parameter.EdgeTransation1);
            Items.Add(_edgePolarity1VM);

            // The second polarity and the pair width start visible only when the stored mode is
            // EdgePair, which matches what the handler does on a later change.
            _edgePolarity2VM = new EnumSettableChoiceHeaderViewModel("Atom.Algorithm2D.EdgePolarity2",
                typeof(DalreNo_Enum_CaliperTool_SingleEdgeTransition),
                v => parameter.EdgeTransation2 = (DalreNo_Enum_CaliperTool_SingleEdgeTransition)v, () => parameter.EdgeTransation2)
            {
                IsVisible = parameter.EdgeMode == DalreNo_Enum_LineLocationTool_EdgeMode.EdgePair
            };
            Items.Add(_edgePolarity2VM);

            // The entered double is narrowed to float when stored; three decimals are shown, and
            // MinValue 0 refuses negative widths.
            _edgePairWidthVM = new DoubleTextBoxHeaderViewModel("Atom.Algorithm2D.EdgePairWidth", v => parameter.EdgePairWidth = (float)v, () => parameter.EdgePairWidth)
            {
                IsVisible = parameter.EdgeMode == DalreNo_Enum_LineLocationTool_EdgeMode.EdgePair,
                InputControl = NumbericInputControlEnum.ButtonInputOnly,
                NumberOfDigits = 3,
                MinValue = 0
            };
            Items.Add(_edgePairWidthVM);

            // Kernel size, and MaxCount below, are whole numbers with a floor of 1.
            Items.Add(new IntTextBoxHeaderViewModel("Atom.Caliper.FilterSize", v => parameter.SmoothKernelSize = v, () => parameter.SmoothKernelSize)
            {
                InputControl = NumbericInputControlEnum.ButtonInputOnly,
                NumberOfDigits = 0,
                MinValue = 1
            });

            // Contrast is entered as a whole number from 0 to 255 and stored as float.
            Items.Add(new DoubleTextBoxHeaderViewModel("Atom.Caliper.ContrastThreshold", v => parameter.EdgeThreshold = (float)v, () => parameter.EdgeThreshold)
            {
                InputControl = NumbericInputControlEnum.ButtonInputOnly,
                NumberOfDigits = 0,
                MinValue = 0,
                MaxValue = 255
            });

            Items.Add(new IntTextBoxHeaderViewModel("Atom.Caliper.MaxCount", v => parameter.MaxCount = v, () => parameter.MaxCount)
            {
                InputControl = NumbericInputControlEnum.ButtonInputOnly,
                NumberOfDigits = 0,
                MinValue = 1
            });
           
            Items.Add(new EnumSettableChoiceHeaderViewModel("Atom.Algorithm2D.FindPloy",
                typeof(DalreNo_Enum_CaliperTool_SwitchPoint),
                v => parameter.SwitchPoint = (DalreNo_Enum_CaliperTool_SwitchPoint)v, () => parameter.SwitchPoint));
            

        }

        /// <summary>
        /// Reads the new mode from the radio selection. SingleEdge hides the second polarity and
        /// pair width rows, EdgePair shows them, and any other mode leaves their visibility
        /// unchanged. The mode is written to Parameter in every case, after visibility is set.
        /// </summary>
        private void _edgeVM_SelectItemChanged(object sender, EventArgs e)
        {
            var eMode = (DalreNo_Enum_LineLocationTool_EdgeMode)_edgeModeVM.SelectedItem.Value;

            if (eMode == DalreNo_Enum_LineLocationTool_EdgeMode.SingleEdge)
            {
                _edgePolarity2VM.IsVisible = false;
                _edgePairWidthVM.IsVisible = false;
            }
            else if (eMode == DalreNo_Enum_LineLocationTool_EdgeMode.EdgePair)
            {
                _edgePolarity2VM.IsVisible = true;
                _edgePairWidthVM.IsVisible = true;
            }

            Parameter.EdgeMode = eMode;
        }

        protected override void OnClean()
        {
            // Unsubscribes before base cleanup so the page stops reacting to the radio group.
            _edgeModeVM.SelectItemChanged -= _edgeVM_SelectItemChanged;

            base.OnClean();
        }
    }
}
