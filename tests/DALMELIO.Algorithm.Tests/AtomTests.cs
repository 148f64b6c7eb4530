using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Calibration;
using DALMELIO.Algorithm.Models.BlobEx;
using DALMELIO.Algorithm.Models.Decoder;
using DALMELIO.Algorithm.Models.Fixture;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Algorithm.Models.Histogram;
using DALMELIO.Algorithm.Models.ImageFilter;
using DALMELIO.Algorithm.Models.InvertSpace;
using DALMELIO.Algorithm.Models.Tools3D.VolumeCalculator;
using DALMELIO.Algorithm.ViewModels;
using DALMELIO.Algorithm.ViewModels.Calibration.NPoint;
using DALMELIO.Algorithm.ViewModels.Tools3D.VolumeCalculator;
using DALMELIO.Algorithm.Wrapper.Tool.IDDecoder;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using Xunit;

namespace DALMELIO.Algorithm.Tests
{
    /// <summary>
    /// Atoms made by the keys the plugin registers, run as the engine runs them on images the
    /// tests build.
    /// </summary>
    public class AtomTests
    {
        private static T NewAtom<T>(string key) where T : AtomBase
        {
            return (T)Engine.Instance.Atoms.Create(Engine.Tool(key));
        }

        /// <summary>
        /// Points the atom's input image at the output "Image" of another atom holding the image.
        /// </summary>
        private static void SetInput(AtomBase atom, RefItem<IVPImage> input, IVPImage image)
        {
            var source = new OutputItem($"ATOM_{Guid.NewGuid():N}_Output_1", "Image", true, typeof(IVPImage), image);
            ServiceManager.Instance.GetService<IReferencedDataService>().AddItem(source);
            atom.Setting.SetReference(input, source.Id, "Image");
            input.IsReferenceMode = true;
        }

        [Fact]
        public void Fixture_AttachesTheCoordinateAsANewSpaceOfACopyOfTheImage_AndNeedsASpaceName()
        {
            var atom = NewAtom<AtomFixture>("Algorithm.CoordinateTransform");
            var setting = (AtomFixtureSetting)atom.Setting;
            var image = new VPImage8Gray(100, 80);
            SetInput(atom, setting.InputImage, image);
            var origin = (RefCoordinate)setting.FixtureROISetting.ROI;
            origin.X.CustomValue = 30.0;
            origin.Y.CustomValue = 20.0;
            origin.Rotation.CustomValue = 90.0;
            setting.FixturedSpaceName.CustomValue = "Part";

            Assert.True(atom.Run(false));
            var fixtured = (IVPImage)atom.OutputItems.GetValueByName(AtomFixture.SegTransformImage);
            Assert.NotSame(image, fixtured);
            Assert.Equal("Root", image.CurrentSpaceName);
            // The part's x axis runs along the image's y axis from (30, 20).
            fixtured.GetTransform("Root", fixtured.CurrentSpaceName).Transform(30, 25, out double x, out double y);
            Assert.Equal(5, x, 6);
            Assert.Equal(0, y, 6);
            Assert.Equal(90.0, atom.OutputItems.GetValueByName(AtomFixture.SegRotation));

            setting.FixturedSpaceName.CustomValue = "";
            Assert.False(atom.Run(false));
            Assert.Equal(0x004110E2, atom.CommonResultItems.GetValueByName(AtomBase.SegErrorCode));
        }

        /// <summary>An image of 0.5 units a pixel: its root space is the pixel space halved.</summary>
        private static VPImage8Gray HalfUnitImage()
        {
            var image = new VPImage8Gray(20, 20);
            image.SetPixelToRootTransform(new VPTransform(0.5, 0, 0, 0.5, 0, 0));
            return image;
        }

        [Fact]
        public void GeometryCreation_PublishesTheSegmentAndCircleMadeInPixels_InTheImagesSpace()
        {
            var atom = NewAtom<AtomGeometryCreation>("Algorithm2D_VPGeometry.GeometryCreation");
            var setting = (AtomSettingGeometryCreation)atom.Setting;
            SetInput(atom, setting.InputImage, HalfUnitImage());
            setting.SelectedGemoetryTyp = GeometryType.Segment;
            setting.LineSegmentSetting.RefStartPointX.CustomValue = 2.0;
            setting.LineSegmentSetting.RefStartPointY.CustomValue = 1.0;
            setting.LineSegmentSetting.RefEndPointX.CustomValue = 8.0;
            setting.LineSegmentSetting.RefEndPointY.CustomValue = 9.0;

            Assert.True(atom.Run(false));
            Assert.Equal(1.0, (double)atom.OutputItems.GetValueByName("LineSegmentPoint0X"), 6);
            Assert.Equal(4.5, (double)atom.OutputItems.GetValueByName("LineSegmentPoint1Y"), 6);
            // (1,0.5) to (4,4.5), not the 10 pixels between the inputs.
            Assert.Equal(5.0, (double)atom.OutputItems.GetValueByName("LineSegmentLength"), 6);

            setting.SelectedGemoetryTyp = GeometryType.Circle;
            setting.CircleSetting.RefCenterPointX.CustomValue = 2.0;
            setting.CircleSetting.RefCenterPointY.CustomValue = 1.0;
            setting.CircleSetting.RefRadius.CustomValue = 4.0;

            Assert.True(atom.Run(false));
            Assert.Equal(0.5, (double)atom.OutputItems.GetValueByName("CircleCenterY"), 6);
            Assert.Equal(2.0, (double)atom.OutputItems.GetValueByName("CircleRadius"), 6);
            Assert.Equal(4 * Math.PI, (double)atom.OutputItems.GetValueByName("CircleArea"), 6);
            var circle = Assert.IsType<VPCircle>(atom.OutputItems.GetValueByName("Geometry"));
            Assert.Equal("Root", circle.SpaceName);
        }

        [Fact]
        public void InvertSpace_AddsTheSpaceToACopyOfTheImagesSpaces_NotToTheInputs()
        {
            var atom = NewAtom<AtomInvertSpace>("Algorithm2D_VPFixture.InvertSpace");
            var setting = (AtomInvertSpaceSetting)atom.Setting;
            var image = HalfUnitImage();
            image.AppendSpace("Root", "Fixture", "Part", new VPTransform(1, 0, 0, 1, 3, 2));
            SetInput(atom, setting.InputImage, image);
            setting.InversedSpaceName.CustomValue = "Back";

            Assert.True(atom.Run(false));
            var inversed = (IVPImage)atom.OutputItems.GetValueByName(AtomInvertSpace.SegInversedImage);
            Assert.Contains("Root/Part/Back", inversed.GetAllSpaceNames());
            Assert.DoesNotContain("Root/Part/Back", image.GetAllSpaceNames());
            Assert.Equal("Root/Part", image.CurrentSpaceName);
        }

        [Fact]
        public void QRDecoder_EndsInItsOwnFailure_WhenTheEngineCannotDecode()
        {
            var atom = NewAtom<AtomDecoder>("Algorithm2D_VPIdentify.QRDecoder");
            SetInput(atom, ((AtomAlgoSettingBase)atom.Setting).InputImage, new VPImage8Gray(16, 16));

            Assert.False(atom.Run(false));
            // The decode's own code from the stand-in engine, not the release's nor the run's exception code.
            Assert.Equal(-1, atom.CommonResultItems.GetValueByName(AtomBase.SegErrorCode));
            Assert.Empty((List<DecoderResult>)atom.OutputItems.GetValueByName(AtomDecoder.CONST_OUTPUT_RESULT_CodeList));
        }

        [Fact]
        public void Histogram_EndsInItsOwnFailure_WhenTheEngineCannotCompute()
        {
            var atom = NewAtom<AtomHistogram>("Algorithm2D_VPImage.Histogram");
            SetInput(atom, ((AtomAlgoSettingBase)atom.Setting).InputImage, new VPImage8Gray(16, 16));

            Assert.False(atom.Run(false));
            // The stand-in engine answers -1, which the wrapper reports as its code.
            Assert.Equal(-1, atom.CommonResultItems.GetValueByName(AtomBase.SegErrorCode));
            Assert.Equal(0, atom.OutputItems.GetValueByName(AtomHistogram.SegGrayMaximum));
            Assert.True(double.IsNaN((double)atom.OutputItems.GetValueByName(AtomHistogram.SegGrayMean)));
        }

        [Fact]
        public void NPointResultPage_TellsItsViewOfTheResultOfEachRun()
        {
            var atom = NewAtom<AtomNPoint>("Algorithm.NPoint");
            var settingVM = (AtomAlgoSettingViewModelBase)Engine.Instance.Atoms.AtomSettingVMCreatorFactory.CreateViewModel(atom);
            var page = settingVM.PageVMs.OfType<AtomNPointResultPageViewModel>().Single();
            var changed = new List<string>();
            page.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // No input image: the run fails, and the page reads the atom's result again.
            Assert.False(atom.Run(false));
            Assert.Contains(nameof(AtomNPointResultPageViewModel.RMS), changed);
            Assert.Contains(nameof(AtomNPointResultPageViewModel.Result), changed);
        }

        [Fact]
        public void VolumeResultPage_IsAPageOfTheSetting_AndTellsItsViewOfEachRun()
        {
            var atom = NewAtom<AtomVolumeCalculator>("Algorithm3D_VPMeasurement.VolumeCalculator");
            var settingVM = (AtomAlgoSettingViewModelBase)Engine.Instance.Atoms.AtomSettingVMCreatorFactory.CreateViewModel(atom);
            var page = settingVM.PageVMs.OfType<AtomVolumeCalculatorResultPageViewModel>().Single();
            var changed = new List<string>();
            page.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            Assert.False(atom.Run(false));
            Assert.Contains(nameof(AtomVolumeCalculatorResultPageViewModel.Volume), changed);
            Assert.Contains(nameof(AtomVolumeCalculatorResultPageViewModel.VolumeOKNG), changed);
        }

        [Fact]
        public void BlobExSetting_SavesAndLoadsBackItsMasks_AndMasksExportAndImport()
        {
            var atom = NewAtom<AtomBlobEx>("Algorithm2D_VPFixture.BlobEx");
            var setting = (AtomBlobExSetting)atom.Setting;
            var circle = (RefCircle)setting.AddMask(MatchRegion.Circle).ROI;
            circle.CenterX.CustomValue = 12.0;
            circle.Radius.CustomValue = 7.0;
            setting.AddMask(MatchRegion.Rect);
            setting.ShowHole = true;

            var loaded = NewAtom<AtomBlobEx>("Algorithm2D_VPFixture.BlobEx");
            loaded.Deserialize(XElement.Parse(atom.Serialize().ToString()));
            var loadedSetting = (AtomBlobExSetting)loaded.Setting;
            Assert.Equal(new[] { MatchRegion.Circle, MatchRegion.Rect }, loadedSetting.MaskROISettings.Select(m => m.MatchRegion).ToArray());
            var loadedCircle = (RefCircle)loadedSetting.MaskROISettings[0].ROI;
            Assert.Equal(12.0, loadedCircle.CenterX.CustomValue);
            Assert.Equal(7.0, loadedCircle.Radius.CustomValue);
            Assert.True(loadedSetting.ShowHole);

            var other = NewAtom<AtomBlobEx>("Algorithm2D_VPFixture.BlobEx");
            other.ImportMask(XDocument.Parse(atom.ExportMask().ToString()).Root);
            Assert.Equal(2, ((AtomBlobExSetting)other.Setting).MaskROISettings.Count);
            Assert.Equal(7.0, ((RefCircle)((AtomBlobExSetting)other.Setting).MaskROISettings[0].ROI).Radius.CustomValue);
        }

        [Fact]
        public void ImageFilterSetting_SavesAndLoadsBackTheDynamicTailPercents()
        {
            var setting = new ImageFilterSetting(1) { HardDynamicParam_LowTailPercent = 12, HardDynamicParam_HighTailPercent = 34 };

            var loaded = new ImageFilterSetting(2);
            loaded.Deserialize(XElement.Parse(setting.Serialize().ToString()));
            Assert.Equal(12, loaded.HardDynamicParam_LowTailPercent);
            Assert.Equal(34, loaded.HardDynamicParam_HighTailPercent);
        }

        [Fact]
        public void CircleCircleIntersection_ClearsThePointsOfAnEarlierRun_WhenTheCirclesDoNotMeet()
        {
            var atom = NewAtom<AtomGeometryIntersection>("Algorithm2D_VPGeometry.GeometryIntersection");
            var setting = (AtomSettingGeometryIntersection)atom.Setting;
            SetInput(atom, setting.InputImage, new VPImage8Gray(100, 100));
            setting.SelectedGemoetryTyp = GeometryIntersectionType.CircleCircle;
            foreach (var (input, circle) in new[] { (setting.CircleCircleSetting.RefCircle, new VPCircle(20, 20, 5)), (setting.CircleCircleSetting.RefCircleB, new VPCircle(80, 80, 5)) })
            {
                var source = new OutputItem($"ATOM_{Guid.NewGuid():N}_Output_1", "Circle", true, typeof(VPCircle), circle);
                ServiceManager.Instance.GetService<IReferencedDataService>().AddItem(source);
                setting.SetReference(input, source.Id, "Circle");
                input.IsReferenceMode = true;
            }
            // What an earlier run that found two crossings left.
            atom.OutputItems.SetValueByName("Intersection1X", 30.0);
            atom.OutputItems.SetValueByName("Intersection2", new VPPoint(30, 40));

            atom.Run(false);
            Assert.Equal(0, atom.OutputItems.GetValueByName("IntersectionCount"));
            Assert.True(double.IsNaN((double)atom.OutputItems.GetValueByName("Intersection1X")));
            Assert.Null(atom.OutputItems.GetValueByName("Intersection2"));
        }

        [Fact]
        public void Histogram_ClearsTheStatisticsOfAnEarlierRun_WhenTheImageIsNotGray()
        {
            var atom = NewAtom<AtomHistogram>("Algorithm2D_VPImage.Histogram");
            SetInput(atom, ((AtomAlgoSettingBase)atom.Setting).InputImage, new VPImage32Color(16, 16));
            // What an earlier run on a gray image left.
            atom.OutputItems.SetValueByName(AtomHistogram.SegGrayMaximum, 200);
            atom.OutputItems.SetValueByName(AtomHistogram.SegGrayMean, 100.0);

            Assert.False(atom.Run(false));
            Assert.Equal(0, atom.OutputItems.GetValueByName(AtomHistogram.SegGrayMaximum));
            Assert.True(double.IsNaN((double)atom.OutputItems.GetValueByName(AtomHistogram.SegGrayMean)));
        }
    }
}
