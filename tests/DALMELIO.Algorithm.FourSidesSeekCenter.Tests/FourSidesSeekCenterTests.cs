using System;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Algorithm.FourSidesSeekCenter.Models;
using DALMELIO.Algorithm.FourSidesSeekCenter.ViewModels;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using Xunit;

namespace DALMELIO.Algorithm.FourSidesSeekCenter.Tests
{
    /// <summary>
    /// The four-sides seek-centre atom as the plugin registers it, run on the lines of earlier
    /// atoms and saved as the engine does.
    /// </summary>
    public class FourSidesSeekCenterTests
    {
        private static AtomFourSidesSeekCenter NewAtom()
        {
            return (AtomFourSidesSeekCenter)Engine.Instance.Atoms.Create(Engine.Tool("ExternalPlugin.FourSidesSeekCenter"));
        }

        /// <summary>
        /// Points the atom's input at an output of an earlier atom holding the value.
        /// </summary>
        private static OutputItem SetInput(AtomFourSidesSeekCenter atom, RefItemBase input, string name, Type type, object value)
        {
            var source = new OutputItem($"ATOM_{Guid.NewGuid():N}_Output_1", name, true, type, value);
            ServiceManager.Instance.GetService<IReferencedDataService>().AddItem(source);
            atom.Setting.SetReference(input, source.Id, name);
            input.IsReferenceMode = true;
            return source;
        }

        [Fact]
        public void Initialize_RegistersTheAtomAndItsSettingView_AndLoadsItsResourcesFromItsOwnAssembly()
        {
            var engine = Engine.Instance;
            var atom = engine.Atoms.Create(Engine.Tool("ExternalPlugin.FourSidesSeekCenter"));

            Assert.IsType<AtomFourSidesSeekCenter>(atom);
            Assert.IsType<AtomFourSidesSeekCenterSetting>(atom.Setting);
            Assert.True(engine.Atoms.AtomSettingVMCreatorFactory.IsRegister(atom));
            Assert.Equal("pack://application:,,,/DALMELIO.Algorithm.FourSidesSeekCenter;component/Resources/Specific.xaml", engine.Resources.Single().OriginalString);
            Assert.Equal("DALMELIO.Algorithm.FourSidesSeekCenter", typeof(FourSidesSeekCenterPlugin).Assembly.GetName().Name);
        }

        [Fact]
        public void Run_IntersectsTheFourLinesThroughTheEngine_AndEndsWithItsOwnMessageWhenACornerOrALineIsMissing()
        {
            var atom = NewAtom();
            var setting = (AtomFourSidesSeekCenterSetting)atom.Setting;
            SetInput(atom, setting.InputImage, "Image", typeof(IVPImage), new VPImage8Gray(100, 80));
            SetInput(atom, setting.RefLineUp, "Line", typeof(VPLine), new VPLine(50, 10, 0));
            SetInput(atom, setting.RefLineDown, "Line", typeof(VPLine), new VPLine(50, 70, 180));
            SetInput(atom, setting.RefLineLeft, "Line", typeof(VPLine), new VPLine(10, 40, 90));
            var right = SetInput(atom, setting.RefLineRight, "Line", typeof(VPLine), new VPLine(90, 40, -90));

            // The stand-in engine computes no intersection, so the first corner is not found.
            Assert.False(atom.Run(false));
            Assert.Equal("Atom.FourSidesSeekCenter.LeftUpPointNotFound", atom.CommonResultItems.GetValueByName(AtomBase.SegErrorMessage));
            Assert.Equal(1, atom.CommonResultItems.GetValueByName(AtomBase.SegErrorCode));
            Assert.False(setting.runSuccess);
            Assert.Null(atom.OutputItems.GetValueByName("OutputCenter"));

            // The earlier atom that found the right side gave no line this time.
            right.SetValue(null, false);
            Assert.False(atom.Run(false));
            Assert.Equal("Atom.FourSidesSeekCenter.LineRightIsNull", atom.CommonResultItems.GetValueByName(AtomBase.SegErrorMessage));
        }

        [Fact]
        public void Setting_SavesAndLoadsBackItsLines_TheRightAngleCheckAndTheDisplayFlags()
        {
            var atom = NewAtom();
            var setting = (AtomFourSidesSeekCenterSetting)atom.Setting;
            var up = new VPLine(50, 10, 0);
            SetInput(atom, setting.RefLineUp, "Line", typeof(VPLine), up);
            setting.Vertical = VerticalControlType.RefVertical;
            setting.LowLimitOfAngle = 88;
            setting.UpperLimitOfAngle = 92.5;
            setting.ShowLine = false;

            var loaded = NewAtom();
            loaded.Deserialize(XElement.Parse(atom.Serialize().ToString()));
            var loadedSetting = (AtomFourSidesSeekCenterSetting)loaded.Setting;

            Assert.Same(up, loadedSetting.GetReferencedData<VPLine>(loadedSetting.RefLineUp));
            Assert.Equal(VerticalControlType.RefVertical, loadedSetting.Vertical);
            Assert.Equal(88, loadedSetting.LowLimitOfAngle);
            Assert.Equal(92.5, loadedSetting.UpperLimitOfAngle);
            Assert.False(loadedSetting.ShowLine);
            Assert.True(loadedSetting.ShowCenter);
        }

        [Fact]
        public void ParameterPage_OfAStepThatChecksRightAngles_ShowsThatModeAndTheAngleLimits()
        {
            var atom = NewAtom();
            ((AtomFourSidesSeekCenterSetting)atom.Setting).Vertical = VerticalControlType.RefVertical;

            var settingVM = (AtomFourSidesSeekCenterSettingViewModel)Engine.Instance.Atoms.AtomSettingVMCreatorFactory.CreateViewModel(atom);
            var page = settingVM.ParamterPageViewModel;

            Assert.Equal(VerticalControlType.RefVertical, (VerticalControlType)page.VerticalControl.SelectedItem.Value);
            Assert.True(page.LowLimitOfAngle.IsVisible);
            Assert.True(page.UpperLimitOfAngle.IsVisible);
        }
    }
}
