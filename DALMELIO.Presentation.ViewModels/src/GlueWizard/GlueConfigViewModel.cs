/*
 * Holds the wizard's shared state, which every page's view model receives. It wraps a
 * GlueWizardConfig created in the constructor. DeviceDescriptionConfig and NeedleConfig read and
 * write straight through to that config object. It also carries capture lists and validity flags
 * that the pages set.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.GlueWizard;
using DALMELIO.Services.Zalnovio.GlueWizard;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class GlueConfigViewModel : ViewModel
    {
        public GlueConfigViewModel()
        {
            Config = new GlueWizardConfig();
        }

        public IGlueWizardConfig Config { get; }
        public IList<CaptureInfo> GuideCaptureInfos { get; set; }
        public IList<CaptureInfo> DetectionCaptureInfos { get; set; }

        public bool NeedleValid { get; set; }
        public bool DetectionValid { get; set; }

        public IDeviceDescriptionConfig DeviceDescriptionConfig
        {
            get { return Config.DeviceDescriptionConfig; }
            set { Config.DeviceDescriptionConfig = value; }
        }

        public INeedleConfig NeedleConfig
        {
            get { return Config.NeedleConfig; }
            set { Config.NeedleConfig = value; }
        }


        public void Deserialize(XElement ele)
        {
            
        }

        public XElement Serialize()
        {
            return null;
        }
    }

    /// <summary>
    /// Pairs a camera index with how many captures are taken on that camera.
    /// </summary>
    public class CaptureInfo
    {
        public int CameraIndex { get; set; }
        public int CaptureTimes { get; set; }
    }
}
