using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.Image;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Services.Zalnovio.MPA;
using Xunit;

namespace DALMELIO.Presentation.ViewModels.Tests
{
    /// <summary>
    /// The labels that an inspection record's image panel puts on its ROIs.
    /// </summary>
    public class RecordLabelTests
    {
        [Fact]
        public void RefreshedSimilarityLabel_OutsideItsToleranceIsRedAndFails()
        {
            // Region 1 without a template image measures a similarity of 1, above its upper limit.
            var setting = new MPAImageViewSetting { Image = new VPImage8Gray(8, 8) };
            setting.AddROIs(ROIType.Rect, ROIGroupType.Similarity, 8, 8);
            var record = new MPARecordViewModel(setting, true);
            record.SimilarityTolerance = new Dictionary<string, MPADataControlItem> { { "1", new MPADataControlItem { Lower = 0, Upper = 0.5 } } };

            record.RefreshLabel(record.ROIVMs.Single());

            Assert.Contains(record.ResultGraphicsVMs.OfType<VPLabelViewModel>(), l => l.Color == "#ffff0000");
            Assert.False(record.ControlResult[ROIGroupType.Similarity]);
        }
    }
}
