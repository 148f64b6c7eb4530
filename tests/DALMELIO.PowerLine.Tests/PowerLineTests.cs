using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.PowerLine.Models;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using WelmeFen;
using Xunit;

namespace DALMELIO.PowerLine.Tests
{
    /// <summary>
    /// The PowerLine atom as the plugin registers it, trained, run and saved as the engine does.
    /// </summary>
    public class PowerLineTests
    {
        private static AtomPowerLine NewAtom()
        {
            return (AtomPowerLine)Engine.Instance.Atoms.Create(Engine.Tool("Algorithm2D_VPFixture.PowerLine"));
        }

        /// <summary>
        /// Points the atom's input image at the output "Image" of another atom holding the image.
        /// </summary>
        private static void SetInput(AtomPowerLine atom, IVPImage image)
        {
            var input = ((AtomPowerLineSetting)atom.Setting).InputImage;
            var source = new OutputItem($"ATOM_{Guid.NewGuid():N}_Output_1", "Image", true, typeof(IVPImage), image);
            ServiceManager.Instance.GetService<IReferencedDataService>().AddItem(source);
            atom.Setting.SetReference(input, source.Id, "Image");
            input.IsReferenceMode = true;
        }

        /// <summary>A trained model as the engine hands it back.</summary>
        private static PowerLineModelDatas Model()
        {
            return new PowerLineModelDatas
            {
                _roiCenterX = 50.5f, _roiCenterY = 20f, _roiWidth = 80f, _roiHeight = 16f, _roiAngle = 90f,
                _caliperHeight = 4f, _numberOfCaliper = 10, _smoothSize = 3, _edgeTransation = 1,
                _innerValueVecSize = 2, _middleValueVecSize = 1, _outerValueVecSize = 1,
                _innerProfileVecSize = 1, _outerProfileVecSize = 1, _modelLineAngle = 90f,
                _transformData = new List<double> { 1, 0, 0, 1, 0, 0 },
                _valueData = new List<float> { 0.5f, 1.5f },
                _profileData = new List<float> { 2f },
                _derivateData = new List<float> { -1f },
                _distData = new List<float> { 0.25f },
                _pointsInModelLineData = new List<float> { 10f, 20f },
                _caliperFlagData = new List<int> { 1 },
            };
        }

        [Fact]
        public void Initialize_RegistersTheAtomAndItsSettingView_AndLoadsItsResourcesFromItsOwnAssembly()
        {
            var engine = Engine.Instance;
            var atom = engine.Atoms.Create(Engine.Tool("Algorithm2D_VPFixture.PowerLine"));

            Assert.IsType<AtomPowerLine>(atom);
            Assert.IsType<AtomPowerLineSetting>(atom.Setting);
            Assert.True(engine.Atoms.AtomSettingVMCreatorFactory.IsRegister(atom));
            Assert.Equal("pack://application:,,,/DALMELIO.PowerLine;component/Resources/Specific.xaml", engine.Resources.Single().OriginalString);
            Assert.Equal("DALMELIO.PowerLine", typeof(PowerLinePlugin).Assembly.GetName().Name);
        }

        [Fact]
        public void Train_NeedsAGrayTrainingImage_GivesTheEngineTheCaliperLineInPixels_AndKeepsNoModelWhenTrainingFails()
        {
            var atom = NewAtom();
            var setting = (AtomPowerLineSetting)atom.Setting;
            Assert.False(atom.Train("Root", out var message));
            Assert.Equal("Image type error!", message);

            // One pixel is two units of the image's root space.
            var image = new VPImage8Gray(100, 80);
            image.SetPixelToRootTransform(new VPTransform(2, 0, 0, 2, 0, 0));
            setting.TrainImage = image;
            var caliper = (RefCaliperLineSegment)setting.TrainROISetting.ROI;
            caliper.StartX.CustomValue = 20.0;
            caliper.StartY.CustomValue = 10.0;
            caliper.EndX.CustomValue = 120.0;
            caliper.EndY.CustomValue = 10.0;
            caliper.Count.CustomValue = 8;
            caliper.RectWidth.CustomValue = 6.0;
            caliper.RectHeight.CustomValue = 30.0;

            Assert.False(atom.Train("Root", out message));
            // The stand-in engine answers -1 to training.
            Assert.Equal("TrainModel error, errorCode = -1", message);
            Assert.Null(atom.ModelData);
            var trained = setting.TrainParameters.TrainParams;
            Assert.Equal(10f, trained.RoiStartPoint.X);
            Assert.Equal(5f, trained.RoiStartPoint.Y);
            Assert.Equal(60f, trained.RoiEndPoint.X);
            Assert.Equal(8, trained.CaliperNumber);
            Assert.Equal(15f, trained.SearchLength);
            Assert.Equal(3f, trained.ProjectionLength);
        }

        [Fact]
        public void Run_NeedsAGrayImageAndATrainedLine_AndEndsInTheEngineFailureWhenTheEngineCannotCompute()
        {
            var atom = NewAtom();
            var setting = (AtomPowerLineSetting)atom.Setting;
            SetInput(atom, new VPImage24Color(64, 64));
            Assert.False(atom.Run(false));
            Assert.Equal(0x00460008, atom.CommonResultItems.GetValueByName(AtomBase.SegErrorCode));

            SetInput(atom, new VPImage8Gray(64, 64));
            Assert.False(atom.Run(false));
            Assert.Equal(0x00411110, atom.CommonResultItems.GetValueByName(AtomBase.SegErrorCode));

            setting.ModelData = Model();
            Assert.False(atom.Run(false));
            Assert.Contains("Compute error, errorCode = -1", (string)atom.CommonResultItems.GetValueByName(AtomBase.SegErrorMessage));
            Assert.Null(atom.Result);
        }

        [Fact]
        public void Setting_SavesAndLoadsBackItsRegions_ParametersTrainingImageAndModel()
        {
            var atom = NewAtom();
            var setting = (AtomPowerLineSetting)atom.Setting;
            ((RefRectAffine)setting.SearchROISetting.ROI).Width.CustomValue = 40.0;
            ((RefCaliperLineSegment)setting.TrainROISetting.ROI).Count.CustomValue = 12;
            setting.TrainParameters.TrainParam_SmoothSize = 5;
            setting.TrainParameters.TrainParam_EdgeTransation = DalreNo_Enum_CaliperTool_SingleEdgeTransition.SingleLightToDark;
            setting.TrainParameters.TrainParam_AutoCaliper = true;
            setting.Parameter.DistanceWeight = 0.25;
            setting.TrainImage = new VPImage8Gray(8, 6);
            setting.ModelData = Model();
            setting.ShowLine = false;
            setting.ShowSearchROI = true;

            var loaded = NewAtom();
            loaded.Deserialize(XElement.Parse(atom.Serialize().ToString()));
            var loadedSetting = (AtomPowerLineSetting)loaded.Setting;

            Assert.Equal(40.0, ((RefRectAffine)loadedSetting.SearchROISetting.ROI).Width.CustomValue);
            Assert.Equal(12, ((RefCaliperLineSegment)loadedSetting.TrainROISetting.ROI).Count.CustomValue);
            Assert.Equal(5, loadedSetting.TrainParameters.TrainParam_SmoothSize);
            Assert.Equal(DalreNo_Enum_CaliperTool_SingleEdgeTransition.SingleLightToDark, loadedSetting.TrainParameters.TrainParam_EdgeTransation);
            Assert.True(loadedSetting.TrainParameters.TrainParam_AutoCaliper);
            Assert.Equal(0.25, loadedSetting.Parameter.DistanceWeight);
            Assert.Equal(0.5, loadedSetting.Parameter.ContrastWeight);
            Assert.Equal(8, loadedSetting.TrainImage.Width);
            Assert.Equal(50.5f, loaded.ModelData._roiCenterX);
            Assert.Equal(10, loaded.ModelData._numberOfCaliper);
            Assert.Equal(new[] { 0.5f, 1.5f }, loaded.ModelData._valueData);
            Assert.Equal(new[] { 10f, 20f }, loaded.ModelData._pointsInModelLineData);
            Assert.Equal(new[] { 1 }, loaded.ModelData._caliperFlagData);
            Assert.False(loadedSetting.ShowLine);
            Assert.True(loadedSetting.ShowSearchROI);
        }

        [Fact]
        public void Parameter_LoadedFromAnElementWithoutWeights_KeepsBothWeightsAtTheirDefaults()
        {
            var parameter = new PowerLineParameter();
            parameter.Deserialize(new XElement(PowerLineParameter.SegVPParameter));
            Assert.Equal(0.5, parameter.DistanceWeight);
            Assert.Equal(0.5, parameter.ContrastWeight);
        }
    }
}
