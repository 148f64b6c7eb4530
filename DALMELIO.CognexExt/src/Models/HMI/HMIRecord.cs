/*
 * Defines an HMI tool that shows a record and creates its input settings and display cell lazily
 * on first access. The constructor fetches the record-control service from the service manager.
 * Dispose runs the base disposal and then asks that service to remove the display host registered
 * under this tool's Id.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.HMI;

namespace DALMELIO.CognexExt.Models.HMI
{
    /// <summary>
    /// 【HMI工具】【Record展示】
    /// </summary>
    public class HMIRecord : HMIToolBase
    {
        public HMIRecord()
        {
            _cogRecordControlService= ServiceManager.Instance.GetService<ICogRecordControlService>();
        }
        private IHMIInputSetting _inputSetting;
        private IDisplayCell _displayCell;
        private ICogRecordControlService _cogRecordControlService;
        public override IHMIInputSetting InputSetting
        {
            get
            {
                // The setting is created on first read and reused afterward, so every caller
                // shares one HMIRecordInputSetting instance.
                if (_inputSetting == null)
                {
                    _inputSetting = new HMIRecordInputSetting();
                }
                return _inputSetting;
            }
        }

        public override IDisplayCell DisplayCell
        {
            get
            {
                if (_displayCell==null)
                {
                    _displayCell = new HMIDisplayCell()
                    {
                        Background = { Value = "#343434" },
                        BorderThickness = { Value = 1 },
                        Width = { Value = 350 },  //显示宽
                        Height = { Value = 280 }, //显示高
                        CornerRadius = { Value = 4 }
                    };
                }
                return _displayCell;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // This runs after base.Dispose, so Id must still be readable once the base has
            // disposed.
            _cogRecordControlService.RemoveRecordDisplayHost(Id);
        }
    }
}
