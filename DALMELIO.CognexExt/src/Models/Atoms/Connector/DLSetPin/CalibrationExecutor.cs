/*
 * Lets a DLSetPin atom calibrate incoming VisionPro images, save and restore its calibration setup
 * as XML, load calibration files and open an editor on the calibration tool. Calibrate clones the
 * input image, then either runs the inner calibration tool on the clone or passes the clone
 * through, depending on the setting's NeedCalibration flag. CalibratedImage holds the result of
 * the latest call. The constructor creates the inner tool and a fresh id; Deserialize replaces
 * that id and the space name and reloads the tool, and Serialize writes the same layout back.
 * Dispose stops the inner tool and clears the fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Cognex.VisionPro;
using Cognex.VisionPro.CalibFix;
using Cognex.VisionPro.ToolBlock;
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
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;

namespace DALMELIO.CognexExt.Models.Atoms.Connector.DLSetPin
{
    public class CalibrationExecutor : ICalibrationExecutor, IDisposable
    {
        private AtomDLSetPin _atom;
        private AtomDLSetPinSetting _setting;
        private InnerAtom_CalibForRunMode _calibrationTool;
        /// <summary>
        /// Unique per instance; it is part of the constructor's CalibrationSpaceName and is saved
        /// as the ID attribute, so a restored executor keeps its id.
        /// </summary>
        private Guid _id;
        /// <summary>
        /// Element and attribute names shared by Serialize and Deserialize; changing any of them
        /// stops earlier saved XML from being read back.
        /// </summary>
        private const string SegSetting = "Setting";
        private const string SegCalibForRunMode = "CalibForRunMode";
        private const string SegID = "ID";
        private const string SegCalibrationSpaceName = "CalibrationSpaceName";

        /// <summary>
        /// Written only by Calibrate: null after a failed call, otherwise a wrapper around the
        /// calibrated image or the unchanged clone.
        /// </summary>
        public IImage CalibratedImage
        {
            get;
            private set;
        }

        public string CalibrationSpaceName
        {
            get;
            private set;
        }

        public CalibrationExecutor(IAtom atom)
        {
            // The constructor needs an AtomDLSetPin, because _atom.DisplayName is read a few lines
            // below.
            _atom = atom as AtomDLSetPin;
            _setting = atom.Setting as AtomDLSetPinSetting;
            _id = Guid.NewGuid();
            // Keeps the display name only up to its first underscore; for example, a display name
            // of "Pin_3" gives "Calibration-Pin-" followed by the new guid. A name with no
            // underscore is used whole.
            CalibrationSpaceName = string.Format("Calibration-{0}-{1}", _atom.DisplayName.Split(new char[]
            {
                '_'
            })[0], _id);
            // The inner tool is created from the register by the key "CalibForRunMode", the same
            // string used as its XML element name.
            _calibrationTool = (InnerAtom_CalibForRunMode)InnerAtomRegister.CreateInnerAtom(SegCalibForRunMode, null, null);
        }

        public bool Calibrate(IImage image, out string errMessage)
        {
            DateTime now = DateTime.Now;
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.Vision, _atom.Name, _atom.DisplayName, string.Format("CalibrationExecutor(Cog) Calibrate start. NeedCalibration = {0}", _setting.NeedCalibration));
            }
            bool success = true;
            // The result is cleared before any check, so a failed call never leaves the previous
            // call's image visible.
            CalibratedImage = null;
            errMessage = string.Empty;
            IICogImage iicogImage = image as IICogImage;
            // Only an IICogImage whose Control is an ICogImage goes on to calibration; any other
            // IImage falls through to the type-error branch below.
            ICogImage cogImage = iicogImage != null ? iicogImage.Control as ICogImage : null;
            if (cogImage != null)
            {
                // Work is done on a clone, so the tool never touches the caller's image.
                ICogImage clonedImage = CogImageHelper.CloneImage(cogImage, true);
                if (_setting.NeedCalibration)
                {
                    // The clone stays in the tool's Setting.InputImage; ShowAdvanceSetting later
                    // feeds this same image to the editor, so the editor shows the latest
                    // calibrated input.
                    _calibrationTool.Setting.InputImage = clonedImage;
                    if (_calibrationTool.Run(false, false))
                    {
                        success = true;
                        // The calibrated image is fetched from the tool's outputs by the item name
                        // "OutputImage".
                        CalibratedImage = new ICogImageContainer(_calibrationTool.OutputItems.GetItemByName("OutputImage").Value as ICogImage);
                    }
                    else
                    {
                        success = false;
                        errMessage = TranslateHelper.Translate("Atom.DLSetPin.CalibrationExecutor.CalibError", true, false);
                    }
                }
                else
                {
                    success = true;
                    // With calibration off, the cloned image is passed through unchanged and the
                    // call always succeeds.
                    CalibratedImage = new ICogImageContainer(clonedImage);
                }
            }
            else if (image == null)
            {
                // A null image and an image of the wrong type both return false, but each gets its
                // own translated message.
                success = false;
                errMessage = TranslateHelper.Translate("Atom.DLSetPin.CalibrationExecutor.InputImageIsNull", true, false);
            }
            else
            {
                success = false;
                errMessage = TranslateHelper.Translate("Atom.DLSetPin.CalibrationExecutor.InputImageTypeError", true, false);
            }
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.Vision, _atom.Name, _atom.DisplayName, string.Format("CalibrationExecutor(Cog) Calibrate end. TotalMillisends = {0} ms", (DateTime.Now - now).TotalMilliseconds));
            }
            return success;
        }

        public void Deserialize(XElement xml)
        {
            DateTime now = DateTime.Now;
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.Vision, _atom.Name, _atom.DisplayName, "CalibrationExecutor(Cog) deserialize start");
            }
            // Expects the layout Serialize writes: a Setting element with ID and
            // CalibrationSpaceName attributes and a CalibForRunMode child that holds the tool's
            // Atom element.
            XElement xelement = xml.Element(SegSetting);
            // A missing ID gets a new guid; Guid.Parse throws if the stored text is not a valid
            // guid.
            _id = Guid.Parse(XmlHelper.GetAttributeValue<string>(xelement, SegID, Guid.NewGuid().ToString()));
            // A missing space name falls back to "Calibration-" plus the id, without the
            // display-name part the constructor adds.
            CalibrationSpaceName = XmlHelper.GetAttributeValue<string>(xelement, SegCalibrationSpaceName, string.Format("Calibration-{0}", _id));
            _calibrationTool.Deserialize(xml.Element(SegSetting).Element(SegCalibForRunMode).Element("Atom"));
            // Calibration files are reloaded only when calibration is enabled; otherwise the tool
            // stays unloaded until LoadCalibrationFile runs.
            if (_setting.NeedCalibration)
            {
                _calibrationTool.ReloadCalibTool();
            }
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.Vision, _atom.Name, _atom.DisplayName, string.Format("CalibrationExecutor(Cog) deserialize end. TotalMillisends = {0} ms", (DateTime.Now - now).TotalMilliseconds));
            }
        }

        /// <summary>
        /// Makes the named file the tool's only selected calibration file and reloads the tool.
        /// Returns false when the file could not be loaded.
        /// </summary>
        public bool LoadCalibrationFile(string calibrationFileName)
        {
            DateTime now = DateTime.Now;
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.Vision, _atom.Name, _atom.DisplayName, "CalibrationExecutor(Cog) Load calibration file start");
            }
            CalibrationItem calibrationItem = new CalibrationItem();
            calibrationItem.CalibFileName = calibrationFileName;
            calibrationItem.IsSelected = true;
            // Any earlier entry with the same name is removed first so the list holds no
            // duplicates, then all others are deselected. For example, [a (selected), b] loading b
            // becomes [a (not selected), b (selected)].
            _calibrationTool.Setting.CalibFileList.RemoveAll(x => x.CalibFileName == calibrationFileName);
            _calibrationTool.Setting.CalibFileList.ForEach(x => x.IsSelected = false);
            _calibrationTool.Setting.CalibFileList.Add(calibrationItem);
            _calibrationTool.ReloadCalibTool();
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.Vision, _atom.Name, _atom.DisplayName, string.Format("CalibrationExecutor(Cog) Load calibration file end. TotalMillisends = {0} ms", (DateTime.Now - now).TotalMilliseconds));
            }
            // Success means the reload produced either a calibration tool or a calibration tool
            // block.
            return _calibrationTool.CalibTool != null || _calibrationTool.CalibToolBlock != null;
        }

        public XElement Serialize()
        {
            DateTime now = DateTime.Now;
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.Vision, _atom.Name, _atom.DisplayName, "CalibrationExecutor(Cog) serialize start");
            }
            XElement xelement = new XElement(SegSetting);
            xelement.SetAttributeValue(SegID, _id.ToString());
            xelement.SetAttributeValue(SegCalibrationSpaceName, CalibrationSpaceName);
            // The tool's own serialized XML is nested inside a CalibForRunMode element, which
            // Deserialize reads back from.
            xelement.Add(new XElement(SegCalibForRunMode, _calibrationTool.Serialize()));
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.Vision, _atom.Name, _atom.DisplayName, string.Format("CalibrationExecutor(Cog) serialize end. TotalMillisends = {0} ms", (DateTime.Now - now).TotalMilliseconds));
            }
            return xelement;
        }

        public void ShowAdvanceSetting()
        {
            // The editor opens only when a file name is set, the file exists at the path the tool
            // resolves, and a tool was loaded; otherwise an error is shown.
            if (string.IsNullOrEmpty(_setting.CalibrationFileName) || 
                !System.IO.File.Exists(_calibrationTool.GetFullCalibrationFilePath(_setting.CalibrationFileName)) || 
                (_calibrationTool.CalibTool == null && _calibrationTool.CalibToolBlock == null))
            {
                RunningLog.ShowError("0x0045003E", null, null);
                return;
            }

            // When a tool block is loaded it wins over the checkerboard tool, and the method
            // returns after its dialog.
            if (_calibrationTool.CalibToolBlock != null)
            {
                CogToolBlockEditV2 _editor = new CogToolBlockEditV2();
                // The block's InputImage input gets the image left by the last Calibrate, so it is
                // null if Calibrate has not run with calibration on.
                _calibrationTool.CalibToolBlock.Inputs["InputImage"].Value = _calibrationTool.Setting.InputImage;
                InitControl(_editor);
                _editor.Subject = _calibrationTool.CalibToolBlock;

                Form form = new Form()
                {
                    StartPosition = FormStartPosition.CenterScreen,
                    Size = new Size(1000, 650),
                    Text = "Checkerboard"
                };

                var control = (Control)_editor;
                control.Dock = DockStyle.Fill;
                form.AutoScaleDimensions = new SizeF(96F, 96F);
                form.AutoScaleMode = AutoScaleMode.Dpi;
                form.AutoSize = true;
                form.Controls.Add(control);

                // Modal; the cleanup below runs only after the user closes the form.
                form.ShowDialog();

                // Clear control of the form to dispose resources to prevent memory leak.
                form.Controls.Clear();
                // Subject is cleared before disposal so the editor drops its reference to the tool
                // block, which lives on in _calibrationTool.
                _editor.Subject = null;
                form.Dispose();
                _editor.Dispose();

                return;
            }

            if (_calibrationTool.CalibTool != null)
            {
                CogCalibCheckerboardEditV2 editor = new CogCalibCheckerboardEditV2();
                // Same pattern as the block branch, but the image goes to the checkerboard tool's
                // InputImage property.
                _calibrationTool.CalibTool.InputImage = _calibrationTool.Setting.InputImage;
                editor.Subject = _calibrationTool.CalibTool;
                editor.Dock = DockStyle.Fill;
                editor.AutoScroll = true;
                editor.AutoSize = true;
                editor.ForeColor = Color.Black;


                var form = new Form();
                form.StartPosition = FormStartPosition.CenterScreen;
                form.Size = new Size(1000, 650);
                form.Text = "Checkerboard";
                var control = (Control)editor;
                control.Dock = DockStyle.Fill;
                form.AutoScaleDimensions = new SizeF(96F, 96F);
                form.AutoScaleMode = AutoScaleMode.Dpi;
                form.AutoSize = true;
                form.Controls.Add(control);

                form.ShowDialog();

                // Clear control of the form to dispose resources to prevent memory leak.
                form.Controls.Clear();
                editor.Subject = null;
                form.Dispose();
                editor.Dispose();

            }
        }

        public ViewModel CreateSettingVM()
        {            
            // The view model receives the same inner tool instance, so settings changed there act
            // on this executor's tool.
            return new CalibrationExecutorViewModel(_atom, _calibrationTool);
        }

        public void Dispose()
        {
            if (_calibrationTool != null)
            {
                // Errors from stopping or deleting the tool are ignored so Dispose always goes on
                // to clear the fields.
                try
                {
                    _calibrationTool.StopWatching();
                    _calibrationTool.OnDeleted();
                }
                catch { }
                _calibrationTool = null;
            }
            _atom = null;
            _setting = null;
        }

        #region private method

        /// <summary>
        /// Reaches the editor's private toolbar button fields by name through reflection and hides
        /// run, loop, electric, open, save, save-as and reset. If a field name does not exist,
        /// GetField returns null and the line throws.
        /// </summary>
        void InitControl(CogToolBlockEditV2 _editor)
        {
            _editor.BackColor = Color.White;
            _editor.ForeColor = Color.Black;
            (typeof(CogToolBlockEditV2).GetField("tbbRun", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_editor) as ToolBarButton).Visible = false;
            (typeof(CogToolBlockEditV2).GetField("tbbLoop", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_editor) as ToolBarButton).Visible = false;
            (typeof(CogToolBlockEditV2).GetField("tbbElectric", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_editor) as ToolBarButton).Visible = false;

            (typeof(CogToolBlockEditV2).GetField("tbbOpen", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_editor) as ToolBarButton).Visible = false;
            (typeof(CogToolBlockEditV2).GetField("tbbSave", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_editor) as ToolBarButton).Visible = false;
            (typeof(CogToolBlockEditV2).GetField("tbbSaveAs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_editor) as ToolBarButton).Visible = false;
            (typeof(CogToolBlockEditV2).GetField("tbbReset", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_editor) as ToolBarButton).Visible = false;
        }
        #endregion
    }
}
