/*
 * Exposes the text block tool's Text and IsWrap, stored in its HMITextBlockInputSetting and
 * raising a change only when the value differs. InitializeSettingItems must run before either
 * property is used.
 */
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Services.Zalnovio.HMI.Tools.Basic;

namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    public class HMITextBlockViewModel : HMIToolThumbnailViewModel
    {
        public HMITextBlockViewModel(IHMITool tool) : base(tool)
        {

        }

        #region Properties
        public string Text
        {
            get => _setting.Text;
            set
            {
                if (_setting.Text != value)
                {
                    _setting.Text = value;
                    RaisePropertyChanged(nameof(Text));
                }
            }
        }

        public bool IsWrap
        {
            get => _setting.IsWrap;
            set
            {
                if (_setting.IsWrap != value)
                {
                    _setting.IsWrap = value;
                    RaisePropertyChanged(nameof(IsWrap));
                }
            }
        }
        #endregion

        #region Property
        HMITextBlockInputSetting _setting;

        protected override void InitializeSettingItems()
        {

            base.InitializeSettingItems();
            // The as-cast gives null for another setting type, and Text and IsWrap then throw on
            // access; no extra editor items are added here.
            _setting = HMITool.InputSetting as HMITextBlockInputSetting;
        }
        #endregion


    }
}
