/*
 * An HMI tool for connector report display: it creates its input setting and its display cell on
 * first access and then reuses them. The cell has fixed styling, a 650 by 250 size and centered
 * alignment. It fetches the record control service once at construction, and on disposal it
 * releases the record display host registered under its Id.
 */
using DALMELIO.CognexExt.Models.HMI;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.HMI;

namespace DALMELIO.CognexExt.Models.HMI
{
    public class HMIConnectorReport : HMIToolBase
    {
        private IHMIInputSetting _inputSetting;
        private IDisplayCell _displayCell;
        private ICogRecordControlService _cogRecordControlService;

        public HMIConnectorReport()
        {
            // The service is resolved once here so that Dispose can reach it without another
            // lookup.
            _cogRecordControlService = ServiceManager.Instance.GetService<ICogRecordControlService>();
        }

        public override IHMIInputSetting InputSetting
        {
            get
            {
                // Created lazily and cached, so every caller gets the same setting instance for
                // the life of this tool.
                if (_inputSetting == null)
                {
                    _inputSetting = new HMIConnectorReportInputSetting();
                }
                return _inputSetting;
            }
        }

        public override IDisplayCell DisplayCell
        {
            get
            {
                // Built only on the first read; later style changes made through the returned cell
                // persist because the same object is returned each time.
                if (_displayCell == null)
                {
                    var cell = new HMIDisplayCell();

                    cell.Background.Value = "#343434";
                    cell.BorderThickness.Value = 1;
                    cell.Width.Value = 650;
                    cell.Height.Value = 250;
                    cell.CornerRadius.Value = 4;
                    cell.HorizontalAlignment.Value = VPHorizontalAlignment.Center;
                    _displayCell = cell;
                }
                return _displayCell;
            }
        }

        public override void Dispose()
        {
            // Base disposal runs first, then the display host keyed by this tool's Id is removed
            // from the record control service.
            base.Dispose();
            _cogRecordControlService.RemoveRecordDisplayHost(Id);
        }


    }

}
