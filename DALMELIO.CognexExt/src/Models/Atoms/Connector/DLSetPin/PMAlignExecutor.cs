/*
 * Runs an optional PMAlign pattern match for a DLSetPin atom through a one-step inner-atom
 * pipeline, records whether the match succeeded and which fixture space name later steps should
 * use, and saves and restores that pipeline as XML. The constructor builds a step manager holding
 * one step with one PMAlign inner atom. Match registers the input image with the manager, starts a
 * run and reads the fixture space name from the inner atom. When the setting's NeedPMAlign is off,
 * Match reports success and takes the space name from the setting. ShowAdvanceSetting opens the
 * PMAlign editor on the inner tool, then copies the edits back and refreshes the training display.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Xml.Linq;
using Cognex.VisionPro;
using Cognex.VisionPro.PMAlign;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.DLSetPin;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.DLSetPin;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.Controls.Primitives;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;

namespace DALMELIO.CognexExt.Models.Atoms.Connector.DLSetPin
{
    public class PMAlignExecutor : IPMAlignExecutor, IDisposable
    {
        private AtomDLSetPin _atom;
        private AtomDLSetPinSetting _setting;
        private InnerAtomStepManager _fixtureStepManager;
        private InnerAtomStep _fixtureStep;
        private InnerAtom_PMAlign _pmalignInnerAtom;
        private CogPMAlignEditV2 _editV2;
        /// <summary>
        /// _outputSpaceName is the default space name, "FixtureSpaceName-" plus _id. It is used
        /// when a run fails and when deserialized XML has no stored name.
        /// </summary>
        private string _id, _outputSpaceName;
        private const string SegSpaceNamePrefix = "FixtureSpaceName";
        /// <summary>
        /// XML names shared by Serialize and Deserialize; renaming them stops saved XML from
        /// loading.
        /// </summary>
        private const string SegSetting = "Setting";
        private const string SegPMAlign = "PMAlign";
        private const string SegFixture = "Fixture";
        private const string SegOutputSpaceName = "OutputSpaceName";
        private const string SegID = "ID";

        public string OutputSpaceName
        {
            get;
            private set;
        }

        /// <summary>
        /// Reset to false at the start of every Match; it becomes true only after a successful run
        /// or when matching is turned off.
        /// </summary>
        public bool? RunResult
        {
            get;
            private set;
        } = new bool?(false);

        public PMAlignExecutor(IAtom atom)
        {
            _atom = atom as AtomDLSetPin;
            _setting = atom.Setting as AtomDLSetPinSetting;
            _id = Guid.NewGuid().ToString();
            _fixtureStepManager = new InnerAtomStepManager(_atom);
            _fixtureStep = new InnerAtomStep(_atom, "定位", _fixtureStepManager, new string[]
            {
                SegPMAlign
            });
            // This single PMAlign inner atom is the one that Match, UpdateInputImage, the editor
            // and the view model all use.
            _pmalignInnerAtom = (_fixtureStep.AddInnerAtom(SegPMAlign) as InnerAtom_PMAlign);
            _fixtureStepManager.AddStep(_fixtureStep);
            _outputSpaceName = "FixtureSpaceName-" + _id;
            OutputSpaceName = _outputSpaceName;
        }

        public IImage Match(IImage image)
        {
            // Reset first, so the early return for a null image leaves RunResult false.
            RunResult = new bool?(false);
            if (image == null)
            {
                return null;
            }
            DateTime now = DateTime.Now;
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.Vision, _atom.Name, _atom.DisplayName, string.Format("PMAlignExecutor(Cog) Match start. NeedPMAlign = {0}", _setting.NeedPMAlign));
            }
            if (_setting.NeedPMAlign)
            {
                // If the image is not a VisionPro image, nothing runs: RunResult stays false and
                // OutputSpaceName keeps its value from the previous call.
                IICogImage iicogImage = image as IICogImage;
                if (iicogImage != null)
                {
                    ICogImage cogImage = iicogImage.Control as ICogImage;
                    if (cogImage != null)
                    {
                        // The image is wrapped as an output item and registered under this
                        // executor's id, so the step manager's run has an input for the PMAlign
                        // inner atom.
                        OutputItem item = new OutputItem("0_0", "CogImageInput", false, typeof(ICogImage), cogImage, false);
                        this._fixtureStepManager.RegisterInnerAtomData(this._id, new InnerRefAtomData(this._pmalignInnerAtom, null, item, "0_0"));
                        if (this._fixtureStepManager.StartRun())
                        {
                            // On success, the space name comes from the fixture namespace the
                            // PMAlign inner atom produced.
                            OutputSpaceName = _pmalignInnerAtom.FixtureNameSpace;
                            RunResult = new bool?(true);
                        }
                        else
                        {
                            // A failed run falls back to the default space name, and RunResult
                            // stays false.
                            OutputSpaceName = _outputSpaceName;
                        }
                    }
                }
            }
            else
            {
                RunResult = new bool?(true);
                // With matching off, later steps use the space name stored in the atom setting.
                OutputSpaceName = _setting.PMAlignSpaceName;
            }
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.Vision, _atom.Name, _atom.DisplayName, string.Format("PMAlignExecutor(Cog) Match end. TotalMillisends = {0} ms", (DateTime.Now - now).TotalMilliseconds));
            }
            // Any non-null image is returned unchanged; the match outcome is reported only through
            // RunResult and OutputSpaceName.
            return image;
        }

        public void UpdateInputImage(IImage image)
        {
            IICogImage iicogImage = image as IICogImage;
            if (iicogImage != null)
            {
                ICogImage cogImage = iicogImage.Control as ICogImage;
                if (cogImage != null)
                {
                    this._fixtureStepManager.CogImage = cogImage;
                    // Sets the manager's image and asks the inner atom to show it; inputs that are
                    // not VisionPro images are ignored.
                    this._pmalignInnerAtom.TriggerToUpdateImage(this._pmalignInnerAtom, cogImage);
                }
            }
        }

        public void Deserialize(XElement ele)
        {
            DateTime now = DateTime.Now;
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.Vision, _atom.Name, _atom.DisplayName, "PMAlignExecutor(Cog) deserialize start");
            }
            XElement xelement = ele.Element(SegSetting);
            // Without a Setting element, the executor keeps the state the constructor gave it.
            if (xelement != null)
            {
                _id = XmlHelper.GetAttributeValue<string>(xelement, SegID, Guid.NewGuid().ToString());
                // The default name is rebuilt from the restored id, so the fallback name matches
                // the saved executor.
                _outputSpaceName = "FixtureSpaceName-" + _id;
                OutputSpaceName = XmlHelper.GetAttributeValue<string>(xelement, SegOutputSpaceName, _outputSpaceName);
                // When Setting exists, a PMAlign element must be present, while the Fixture
                // element is optional.
                _pmalignInnerAtom.Deserialize(xelement.Element(SegPMAlign).Element("Atom"));
                XElement xelement2 = xelement.Element(SegFixture);
                if (xelement2 != null)
                {
                    _fixtureStep.Deserialize(xelement2.Element("InnerAtomStep"));
                }
            }
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.Vision, _atom.Name, _atom.DisplayName, string.Format("PMAlignExecutor(Cog) deserialize end. TotalMillisends = {0} ms", (DateTime.Now - now).TotalMilliseconds));
            }
        }

        public XElement Serialize()
        {
            DateTime now = DateTime.Now;
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.Vision, _atom.Name, _atom.DisplayName, "PMAlignExecutor(Cog) serialize start");
            }
            XElement xelement = new XElement(SegSetting);
            xelement.SetAttributeValue(SegID, _id);
            xelement.SetAttributeValue(SegOutputSpaceName, OutputSpaceName);
            xelement.Add(new XElement(SegPMAlign, this._pmalignInnerAtom.Serialize()));
            // Both the inner atom and the whole step are saved, matching the PMAlign and Fixture
            // elements Deserialize reads.
            xelement.Add(new XElement(SegFixture, this._fixtureStep.Serialize()));
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.Vision, _atom.Name, _atom.DisplayName, string.Format("PMAlignExecutor(Cog) serialize end. TotalMillisends = {0} ms", (DateTime.Now - now).TotalMilliseconds));
            }
            return xelement;
        }

        public void ShowAdvanceSetting(IImage image)
        {
            IICogImage iicogImage = image as IICogImage;
            if (iicogImage != null)
            {
                ICogImage cogImage = iicogImage.Control as ICogImage;
                if (cogImage != null)
                {
                    var _tool = _pmalignInnerAtom.CogTool;

                    // A new editor is built on every call; the open and reset toolbar buttons are
                    // hidden by reflecting on its private fields.
                    _editV2 = new CogPMAlignEditV2();
                    _editV2.BackColor = Color.White;
                    _editV2.ForeColor = Color.Black;
                    (typeof(CogPMAlignEditV2).GetField("tbbOpen", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_editV2) as ToolBarButton).Visible = false;
                    (typeof(CogPMAlignEditV2).GetField("tbbReset", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_editV2) as ToolBarButton).Visible = false;

                    _editV2.Subject = _tool;
                    _editV2.ForeColor = Color.Black;
                    // The atom's parameters are pushed into the tool before editing, and after the
                    // dialog closes UpdateParameterToAtomSetting pulls them back. Without that
                    // second call, the editor's changes would stay in the tool only.
                    _pmalignInnerAtom.UpdateParameterToTool();
                    // The cast to CogImage8Grey throws InvalidCastException for any other image
                    // type, such as a color image.
                    _tool.InputImage = (ICogImage)(CogImage8Grey)cogImage;

                    // A WPF window hosts the WinForms editor through a WindowsFormsHost.
                    UiServiceAwareWindow window = new UiServiceAwareWindow();
                    window.Title = TranslateHelper.Translate("InnerAtom.PMAlign.Advance.HeyperLink", true, false);
                    WindowsFormsHost host = new WindowsFormsHost();
                    host.Child = _editV2;
                    window.Content = host;
                    window.ShowDialog();
                    _pmalignInnerAtom.UpdateParameterToAtomSetting();
                    // The editor is detached from the host and window before both are disposed.
                    host.Child = null;
                    window.Content = null;
                    host.Dispose();
                    _editV2.Dispose();
                    _editV2 = null;
                    // Refreshes the display so it shows the newly trained pattern.
                    UpdateTrainDisplay();
                }
            }
        }

        public ViewModel GetPMAlignSettingVM()
        {
            return new PMAlignExecutorViewModel(_atom, _pmalignInnerAtom);
        }

        public void Dispose()
        {
            // Both the manager and the step are disposed; the other fields are only cleared.
            _fixtureStepManager?.Dispose();
            _fixtureStep?.Dispose();
            _pmalignInnerAtom = null;
            _atom = null;
            _setting = null;
        }

        /// <summary>
        /// Removes the inner atom's graphics for both flag values, then shows the trained pattern
        /// image with its interactive graphics, or an empty greyscale image if nothing is trained.
        /// Exceptions are ignored, so a display failure does not surface after the editor closes.
        /// </summary>
        private void UpdateTrainDisplay()
        {
            try
            {
                CogPMAlignTool _pmalignTool = _pmalignInnerAtom.CogTool;
                _pmalignInnerAtom.TriggerToRemoveGraphic(_pmalignInnerAtom, false);
                _pmalignInnerAtom.TriggerToRemoveGraphic(_pmalignInnerAtom, true);
                if (_pmalignTool.Pattern.TrainImage == null)
                {
                    CogImage8Grey cogImage = new CogImage8Grey();
                    _pmalignInnerAtom.TriggerToUpdateImage(_pmalignInnerAtom, cogImage);
                }
                else
                {
                    _pmalignInnerAtom.TriggerToUpdateImage(_pmalignInnerAtom, _pmalignTool.Pattern.TrainImage);
                    _pmalignInnerAtom.TriggerToUpdateGraphic(_pmalignInnerAtom, _pmalignInnerAtom.GetExtensionInteractiveGraphics());
                }
            }
            catch { }
        }
    }
}
