/*
 * Builds the parameter page for a decoder setting. Each row view model gets a setter lambda that
 * writes the chosen value into the shared AtomSettingDecoder and a getter lambda that reads it
 * back, so the setting object stays the single store and the rows hold no copies. The constructor
 * creates all seven rows and ties the deep-learning enhancement row to the location row. It then
 * adds the rows to Items in a fixed order.
 */
using System;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Algorithm.Models.Decoder;
using DALMELIO.Algorithm.Wrapper.Tool.IDDecoder;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Core.CustomEventArgs;

namespace DALMELIO.Algorithm.ViewModels.Decoder
{
    // 参数页面
    public class AtomDecoderParamPageViewModel : AtomAlgoSettingPageViewModel
    {
        public AtomSettingDecoder _setting { get; private set; }
        public AtomDecoder _atom { get; private set; }

        //解码器类型
        public EnumSettableChoiceHeaderViewModel CodeTypeVM { get; private set; }

        //是否反转
        public EnumSettableChoiceHeaderViewModel PolarityVM { get; private set; }

        //是否镜像
        public EnumSettableChoiceHeaderViewModel ISMirrorVM { get; private set; }

        //最大个数
        public IntTextBoxHeaderViewModel MaxCountVM { get; private set; }

        //最大时间
        public IntTextBoxHeaderViewModel MaxTimeVM { get; private set; }

        //启用深度学习定位
        public CheckBoxHeaderViewModel EnableDLLocationVM { get; private set; }

        //启用深度学习增强
        public CheckBoxHeaderViewModel EnableDLEnhancementVM { get; private set; }

        public AtomDecoderParamPageViewModel(AtomAlgoSettingViewModelBase parent, AtomSettingDecoder setting) : base()
        {
            Description = "Atom.Algorithm2D.AlgorithmParameter";
            VMType = AlgoPageViewModelType.AlgoSetting;
            _setting = setting;
            // _atom is null when the setting's Atom is not an AtomDecoder, because the cast uses
            // as.
            _atom = setting.Atom as AtomDecoder;

            // The choice row lists the values of IDDecodeType. The setter receives the picked
            // value as object and casts it back to the enum before storing it in DecoderIDType.
            CodeTypeVM = new EnumSettableChoiceHeaderViewModel("Atom.Algorithm2D.CodeType"
             , typeof(IDDecodeType)
             , (x) => { _setting.DecoderIDType = (Wrapper.Tool.IDDecoder.IDDecodeType)x; }
             , () => { return _setting.DecoderIDType; }
             );
            PolarityVM = new EnumSettableChoiceHeaderViewModel("Atom.Algorithm2D.CodePolarity"
             , typeof(DecodePolarityType)
             , (x) => { _setting.Polarity = (DecodePolarityType)x; }
             , () => { return _setting.Polarity; }
             );
            ISMirrorVM = new EnumSettableChoiceHeaderViewModel("Atom.Algorithm2D.ISMirror"
             , typeof(DecodeMirroType)
             , (x) => { _setting.IsMirror = (DecodeMirroType)x; }
             , () => { return _setting.IsMirror; }
             );
            MaxCountVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.MaxCount"
              , (x) => { _setting.MaxCount = x; }
              , () => { return _setting.MaxCount; }
              )
            {
                // Count and time both get a lower bound of zero and no upper bound.
                MinValue = 0,
            };
            MaxTimeVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.MaxTime"
              , (x) => { _setting.MaxTime = x; }
              , () => { return _setting.MaxTime; }
              )
            {
                MinValue = 0,
            };

            EnableDLLocationVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.Decoder.EnableDLLocation"
               , (x) => {
                   _setting.EnableDLLocation = x;
                   if (EnableDLEnhancementVM != null)
                       EnableDLEnhancementVM.IsEnabled = x;
               }
               , () => _setting.EnableDLLocation);

            EnableDLEnhancementVM = new CheckBoxHeaderViewModel("Atom.Algorithm2D.Decoder.EnableDLEnhancement"
               , (x) => { _setting.EnableDLEnhancement = x; }
               , () => _setting.EnableDLEnhancement) { IsEnabled = _setting.EnableDLLocation };

            // Items receives the rows in this order, with the enhancement row right after the
            // location row it depends on.
            Items.Add(CodeTypeVM);
            Items.Add(PolarityVM);
            Items.Add(ISMirrorVM);
            Items.Add(MaxCountVM);
            Items.Add(MaxTimeVM);
            Items.Add(EnableDLLocationVM);
            Items.Add(EnableDLEnhancementVM);
        }

        protected override void OnClean()
        {
            base.OnClean();
        }
    }
}
