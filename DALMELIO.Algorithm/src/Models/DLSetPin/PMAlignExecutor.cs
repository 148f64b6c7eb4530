/*
 * Finds a pattern in the input image with an inner PMAlign atom and turns the first match into a
 * fixture coordinate space. The inner atom is created from the atom factory in inner mode and
 * receives its image through InnerModeInputImage. Match appends the inverted match pose as a new
 * space on a clone of the input; when PMAlign is disabled, it passes the image through and reports
 * the configured space name. Serialize and Deserialize persist the id, the output space name and
 * the inner atom, and the setting view models of the inner atom are refreshed when the input image
 * changes.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Algorithm.Models.PMAlign;
using DALMELIO.Algorithm.Wrapper.Tool.EdgePattern;
using DALMELIO.Algorithm.ViewModels.PMAlign;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.DLSetPin;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;
using DALMELIO.Algorithm.ViewModels;
namespace DALMELIO.Algorithm.Models.DLSetPin
{
    class PMAlignExecutor : IPMAlignExecutor, IDisposable
    {
        private AtomDLSetPin _atom = null;
        private AtomDLSetPinSetting _setting = null;
        private AtomPMAlign _innerPMAlign = null;
        private string _id;
        /// <summary>
        /// Name requested for the appended fixture space; OutputSpaceName instead holds whatever
        /// space the last run actually produced.
        /// </summary>
        private string _outputSpaceName;
        private const string SegSpaceNamePrefix = "FixtureSpaceName";

        private const string SegSetting = "Setting";
        private const string SegPMAlign = "PMAlign";
        private const string SegID = "ID";
        private const string SegOutputSpaceName = "OutputSpaceName";

        private AtomAlgoSettingViewModelBase _currentSettingVM = null;
        public string OutputSpaceName { get; private set; } = string.Empty;
        public bool? RunResult { get; private set; }
        public PMAlignExecutor(IAtom atom)
        {
            _atom = atom as AtomDLSetPin;
            _setting = atom.Setting as AtomDLSetPinSetting;
            _id = Guid.NewGuid().ToString();
            OutputSpaceName = _outputSpaceName = $"{SegSpaceNamePrefix}-{_id}";
            IAtomFactoryManager factoryManager = ServiceManager.Instance.GetService<IAtomFactoryManager>();
            // The inner atom is created by group and tool name through the factory and put in
            // inner mode, so its input comes from InnerModeInputImage, set by Match and
            // UpdateInputImage.
            _innerPMAlign = factoryManager.Create(new ToolInfo() { GroupName = "Algorithm2D_VPFixture", Name = SegPMAlign }) as AtomPMAlign;
            _innerPMAlign.IsInnerMode = true;
            _innerPMAlign.InnerModeInputImage = null;
            RunResult = false;

        }



        public IImage Match(IImage image)
        {
            // Reset first so a null image or a failed run reports false.
            RunResult = false;
            if (image == null)
            {
                return null;
            }
            var startTime = DateTime.Now;
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(Core.Enums.VPModule.Algorithm, _atom.Name, _atom.DisplayName, $"PMAlignExecutor(VP) Match start. NeedPMAlign = {_setting.NeedPMAlign}");
            }
            IVPImage inputImage = image as IVPImage;
            IVPImage resultImage = null;
            if (_setting.NeedPMAlign)
            {

                _innerPMAlign.InnerModeInputImage = inputImage;
                // Success needs both a true Run and a non-null Result.
                if (_innerPMAlign.Run(false) && _innerPMAlign.Result != null)
                {
                    var fdResult = _innerPMAlign.Result as EdgePatternResult;
                    VPTransform matrix_RtoC = VPTransform.Identity;
                    // Only the first result item defines the fixture: its position, scales and
                    // rotations become the matrix, which is then inverted before being used as the
                    // space transform.
                    matrix_RtoC.SetMatrixByComponents(fdResult.Items[0].X, fdResult.Items[0].Y, fdResult.Items[0].ScaleX, fdResult.Items[0].ScaleY, fdResult.Items[0].RotationX, fdResult.Items[0].RotationY);
                    matrix_RtoC.Invert();
                    IVPImage outImg = inputImage.Clone();
                    // The space is appended to a clone, parented to the input's current space,
                    // with the inner atom's Id as the space id.
                    outImg.AppendSpace(inputImage.CurrentSpaceName, _innerPMAlign.Id, _outputSpaceName, matrix_RtoC, true);
                    // Read back from the image so it reflects the space AppendSpace made current,
                    // not only the requested name.
                    OutputSpaceName = outImg.CurrentSpaceName;
                    RunResult = true;
                    resultImage = outImg;
                }
                else
                {
                    // On failure OutputSpaceName keeps its previous value and RunResult stays
                    // false.
                    resultImage = null;
                }
            }
            else
            {
                RunResult = true;
                // Pass-through: the image is returned unchanged and the space name comes from the
                // settings.
                OutputSpaceName = _setting.PMAlignSpaceName;
                resultImage = inputImage;
            }
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(Core.Enums.VPModule.Algorithm, _atom.Name, _atom.DisplayName, $"PMAlignExecutor(VP) Match end. TotalMillisends = {(DateTime.Now - startTime).TotalMilliseconds} ms");
            }
            return resultImage;
        }





        public void UpdateInputImage(IImage image)
        {
            IVPImage inputImage = image as IVPImage;

            _innerPMAlign.InnerModeInputImage = inputImage;
            // Refreshes the record of the view model from GetPMAlignSettingVM, if one has been
            // created.
            _currentSettingVM?.UpdateCurrentRecord();
        }
        public void Deserialize(XElement ele)
        {
            var startTime = DateTime.Now;
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(Core.Enums.VPModule.Algorithm, _atom.Name, _atom.DisplayName, $"PMAlignExecutor(VP) deserialize start");
            }
            var setting = ele.Element(SegSetting);
            if (setting != null)
            {
                // A missing ID gets a fresh Guid string, and the default output space name is
                // rebuilt from it.
                _id = XmlHelper.GetAttributeValue(setting, SegID, Guid.NewGuid().ToString());
                _outputSpaceName = $"{SegSpaceNamePrefix}-{_id}";
                OutputSpaceName = XmlHelper.GetAttributeValue(setting, SegOutputSpaceName, _outputSpaceName);
                // Reads the inner atom from Setting/PMAlign/Atom.
                _innerPMAlign.Deserialize(ele.Element(SegSetting).Element(SegPMAlign).Element("Atom"));
            }
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(Core.Enums.VPModule.Algorithm, _atom.Name, _atom.DisplayName, $"PMAlignExecutor(VP) deserialize end. TotalMillisends = {(DateTime.Now - startTime).TotalMilliseconds} ms");
            }
        }

        public XElement Serialize()
        {
            var startTime = DateTime.Now;
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(Core.Enums.VPModule.Algorithm, _atom.Name, _atom.DisplayName, $"PMAlignExecutor(VP) serialize start");
            }
            XElement ele = new XElement(SegSetting);
            ele.SetAttributeValue(SegID, _id.ToString());
            // Saves the last reported space name rather than the requested one.
            ele.SetAttributeValue(SegOutputSpaceName, OutputSpaceName);
            ele.Add(new XElement(SegPMAlign, _innerPMAlign.Serialize()));
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(Core.Enums.VPModule.Algorithm, _atom.Name, _atom.DisplayName, $"PMAlignExecutor(VP) serialize end. TotalMillisends = {(DateTime.Now - startTime).TotalMilliseconds} ms");
            }
            return ele;
        }

        public void ShowAdvanceSetting(IImage image)
        {
            // A separate view model is created for the dialog, switched to inner mode with the
            // given image, and cleaned once the dialog call returns.
            IAtomSettingViewModel vm = ServiceManager.Instance.GetService<IAtomFactoryManager>().AtomSettingVMCreatorFactory.CreateViewModel(_innerPMAlign);
            (vm as AtomPMAlignSettingViewModel).ChangeToInnerMode(image as IVPImage);
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.AtomSetting, vm);
            (vm as ViewModel).Clean();
            // The embedded settings view model is refreshed so it shows changes made in the
            // dialog.
            _currentSettingVM?.UpdateCurrentRecord();
        }


        public ViewModel GetPMAlignSettingVM()
        {
            IAtomFactoryManager factoryManager = ServiceManager.Instance.GetService<IAtomFactoryManager>();
            // The reference is kept so UpdateInputImage and ShowAdvanceSetting can refresh it;
            // each call replaces it.
            _currentSettingVM = factoryManager.AtomSettingVMCreatorFactory.CreateViewModel(_innerPMAlign) as AtomAlgoSettingViewModelBase;
            return _currentSettingVM;
        }

        public void Dispose()
        {
            if (_innerPMAlign != null)
            {
                // Exceptions from the inner atom's Dispose are swallowed so the references below
                // are still cleared.
                try
                {
                    _innerPMAlign.Dispose();
                }
                catch { }
                _innerPMAlign = null;
            }
            RunResult = false;
            _atom = null;
            _setting = null;
        }
    }
}
