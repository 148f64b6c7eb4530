/*
 * Runs a Cognex checkerboard calibration on the setting's input image and keeps the resulting
 * CogCalibCheckerboardTool in a per-atom file under the procedure folder. InitCogTool supplies the
 * tool lazily: it loads it from that file once per instance or creates a new one, and both
 * DoRunCogTool and UpdateRecord rely on it. A run copies the setting's finder, fiducial, timeout
 * and tile sizes onto the tool, calibrates, and saves the whole tool back to the file. It then
 * pushes the calibration-image record to RecordChanged listeners on the main dispatcher. The
 * setting class holds those parameters and serializes all of them except the image and the file
 * name.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.CalibFix;
using System;
using System.IO;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Core;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Core.Serialization;
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific;
using System.Windows;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    public class InnerAtom_CheckBordCalibration : InnerAtomBase
    {
        public const string CreatorName = "CheckBordCalibration";
        /// <summary>
        /// Calibration files live under the procedure folder's ZalnovioFolder; the file name comes from
        /// the setting, so each atom instance gets its own file.
        /// </summary>
        private const string CALIB_PATH = @"Config\FlowAndTool\Calibration\";
        private const string OLD_CALIB_PATH = @"Config\Calibration\";

        /// <summary>
        /// Held for the life of the atom; once it is non-null, InitCogTool never reloads it from
        /// disk, so this instance does not pick up later changes to the file.
        /// </summary>
        public CogCalibCheckerboardTool CalibTool { get; set; }

        /// <summary>
        /// Built on each access from the Zalnovio folder, then CALIB_PATH, then the setting's file
        /// name, so it follows any change to the folder or the file name.
        /// </summary>
        private string ToolPath => ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder + @"\" + CALIB_PATH + Setting.CalibrationFileName;

        private string OldToolPath => ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder + @"\" + OLD_CALIB_PATH + Setting.CalibrationFileName;
        public new InnerAtomSetting_CheckBordCalibration Setting => base.Setting as InnerAtomSetting_CheckBordCalibration;

        public override IAtom Clone()
        {
            InnerAtom_CheckBordCalibration innerClone = new InnerAtom_CheckBordCalibration();
            DoClone(innerClone);
            return innerClone;
        }
        public override bool GetSettingValidState()
        {
            return true;
        }

        /// <summary>
        /// Receives the tool's "CalibrationImage" sub-record; when raised from a run, handlers
        /// execute on the main dispatcher.
        /// </summary>
        public event EventHandler<ICogRecord> RecordChanged;


        protected override AtomStatus DoRun()
        {
            // The int from RunCogTool is cast straight to AtomStatus; DoRunCogTool below only ever
            // produces Done or Error.
            return (AtomStatus)RunCogTool();
        }

        public void InitCogTool()
        {
            if (!Directory.Exists(Path.GetDirectoryName(ToolPath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(ToolPath));
            }

            if (CalibTool == null)
            {
                // A missing file, or a file holding something other than this tool type, yields
                // null and falls through to a new, uncalibrated tool. A file that fails to
                // deserialize throws from LoadTask instead; DoRunCogTool reports that as
                // 0x004F0023, but UpdateRecord lets it propagate.
                CalibTool = LoadTask<CogCalibCheckerboardTool>(ToolPath);
                if (CalibTool == null)
                {
                    CalibTool = new CogCalibCheckerboardTool();
                }
            }
        }

        protected override int DoRunCogTool()
        {
            int result = (int)AtomStatus.Done;
            try
            {
                InitCogTool();
                // Setting values are pushed onto the tool on every run, so a saved file carries
                // the parameters its calibration was computed with.
                CalibTool.Calibration.FeatureFinder = Setting.FeatureFinder;
                CalibTool.Calibration.FiducialMark = Setting.FiducialMark;
                // The timeout properties are reached by reflection: if the CogCalibCheckerboard
                // type has no such property, the step is skipped. A value is written only when it
                // differs from the current one.
                var propertyInfo = typeof(CogCalibCheckerboard).GetProperty("DataMatrixTimeoutEnabled");
                if (propertyInfo != null && (bool)propertyInfo.GetValue(CalibTool.Calibration) != Setting.NeedTimeout)
                {
                    propertyInfo.SetValue(CalibTool.Calibration, Setting.NeedTimeout);
                }
                propertyInfo = typeof(CogCalibCheckerboard).GetProperty("DataMatrixTimeout");
                if (propertyInfo != null && (double)propertyInfo.GetValue(CalibTool.Calibration) != Setting.Timeout)
                {
                    propertyInfo.SetValue(CalibTool.Calibration, Setting.Timeout);
                }
                ICogImage image = Setting.InputImage;
                // A null image ends the run with error 0x004F0021 before the tool's images are
                // touched, so nothing is saved and no record is raised.
                if (image == null)
                {
                    result = (int)AtomStatus.Error;
                    string message = TranslateHelper.Translate("InnerAtom.CheckeBordCalibration.InputImageIsNull");
                    SetErrorInfo("0x004F0021", message);
                }
                else
                {
                    CalibTool.InputImage = image;
                    // The same image serves as the run input and as the calibration image. Any
                    // exception from Calibrate lands in the catch below as 0x004F0023 and skips
                    // the save.
                    CalibTool.Calibration.CalibrationImage = image;
                    CalibTool.Calibration.PhysicalTileSizeX = Setting.X;
                    CalibTool.Calibration.PhysicalTileSizeY = Setting.Y;
                    CalibTool.Calibration.Calibrate();

                    string errMsg;
                    // The whole tool, including its new calibration, is written to ToolPath. A
                    // failed save marks the run Error with 0x004F0022, but the record update below
                    // still happens.
                    if (!SaveTask(CalibTool, ToolPath, out errMsg))
                    {
                        string message = TranslateHelper.Translate("InnerAtom.CheckeBordCalibration.FailToSaveCalibFile");
                        SetErrorInfo("0x004F0022", message);
                        result = (int)AtomStatus.Error;
                    }
                    if (RecordChanged != null)
                    {
                        // The record is built only when there is a subscriber, and both building
                        // it and raising the event happen on the main dispatcher.
                        ServiceManager.MainDispatcher.Invoke(() =>
                        {
                            UpdateRecord();
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                TranslateHelper.Translate("ExceptionOccurred");
                SetErrorInfo("0x004F0023", ex.Message);
                result = (int)AtomStatus.Error;
            }
            return result;
        }

        public void UpdateRecord()
        {
            InitCogTool();
            // Listeners receive only the "CalibrationImage" sub-record; if the current record has
            // no such key, no event is raised.
            ICogRecord record = CalibTool.CreateCurrentRecord();
            if (record.SubRecords.ContainsKey("CalibrationImage"))
            {
                RecordChanged?.Invoke(this, record.SubRecords["CalibrationImage"]);
            }
        }

        /// <summary>
        /// Load evrinex file to CogTool
        /// </summary>
        /// <typeparam name="T">CogTool</typeparam>
        /// <param name="evrinexFilename">evrinex file path</param>
        /// <returns>CogTool</returns>
        private T LoadTask<T>(string evrinexFilename) where T : class
        {
            try
            {
                // Only a failure inside the load itself becomes an exception, rethrown with its
                // message prefixed; a missing file returns null without throwing.
                if (File.Exists(evrinexFilename))
                {
                    return CogSerializerHelper.LoadObjectFromFile(evrinexFilename) as T;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Settings::LoadTask:{ex.Message}");
            }
        }

        /// <summary>
        /// Save CogTool to evrinex. If directory doesn't exist, create directory in advance
        /// </summary>
        /// <param name="obj">CogTool</param>
        /// <param name="evrinexFilename">evrinex file path</param>
        /// <param name="errMsg">error message if save failure</param>
        /// <returns>Whether the evrinex file was successfully saved.</returns>
        private bool SaveTask(object obj, string evrinexFilename, out string errMsg)
        {
            bool result = true;
            errMsg = string.Empty;
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(evrinexFilename)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(evrinexFilename));
                }
                // Failures here, including directory creation, become a false result with the full
                // exception text in errMsg rather than being thrown.
                CogSerializerHelper.SaveObjectToFile(obj, evrinexFilename, false);
                if (DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable)
                {
                    RunningLog.WriteInfo(DALMELIO.Core.Enums.VPModule.CogToolChecker, GetType().Name, Owner, $"Succeed to save calibration file. {evrinexFilename}");
                }
            }
            catch (Exception ex)
            {
                result = false;
                errMsg = ex.ToString();
                if (DALMELIO.Core.Log.InstanceLogBase.IsErrorEnable)
                {
                    RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.CogToolChecker, GetType().Name, Owner, "0x004F0024", errMsg);
                }
            }
            return result;
        }

        protected override void CreateSetting()
        {
            base.Setting = new InnerAtomSetting_CheckBordCalibration(this);
        }
    }

    public class InnerAtomSetting_CheckBordCalibration : InnerAtomInputSettingBase
    {
        private InnerAtom_CheckBordCalibration _atom;

        public string CalibrationFileName { get; set; }

        public double X { get; set; } = 1;
        public double Y { get; set; } = 1;

        public CogCalibCheckerboardFeatureFinderConstants FeatureFinder { get; set; } = CogCalibCheckerboardFeatureFinderConstants.DataMatrix;

        public ICogImage InputImage { get; set; }

        public bool NeedTimeout { get; set; } = true;

        public double Timeout { get; set; } = 30000;

        public CogCalibCheckerboardFiducialConstants FiducialMark { get; set; }

        public InnerAtomSetting_CheckBordCalibration(InnerAtomBase atom) : base(atom)
        {
            // The atom passed in must be an InnerAtom_CheckBordCalibration; otherwise _atom is
            // null and building the file name below throws a NullReferenceException.
            _atom = atom as InnerAtom_CheckBordCalibration;

            FiducialMark = CogCalibCheckerboardFiducialConstants.CircleFiducialSearchModerate;
            // The file name embeds the atom Id, for example "<translated name>_5.evrinex". It is not
            // serialized, so it is rebuilt from the current language and Id every time.
            CalibrationFileName = $"{TranslateHelper.Translate("InnerAtom.CheckBordCalibration.FileName")}_{_atom.Id}.evrinex";
        }

        protected override void DoDeserialize(XElement ele)
        {
            // Missing attributes fall back to values that differ from the property initializers: X
            // and Y become 3.0 rather than 1, FeatureFinder becomes Quick rather than DataMatrix,
            // and NeedTimeout becomes false rather than true.
            XElement root = ele.Element("CheckBordCalibration");
            X = XmlHelper.GetAttributeValue(root, "X", 3.0);
            Y = XmlHelper.GetAttributeValue(root, "Y", 3.0);
            FeatureFinder = XmlHelper.GetAttributeValue(root, "FeatureFinder", CogCalibCheckerboardFeatureFinderConstants.Quick);
            FiducialMark = XmlHelper.GetAttributeValue(root, "FiducialMark", CogCalibCheckerboardFiducialConstants.CircleFiducialSearchAuto);
            NeedTimeout = XmlHelper.GetAttributeValue(root, "NeedTimeout", false);
            Timeout = XmlHelper.GetAttributeValue(root, "Timeout", 30000);
        }

        protected override XElement DoSerialize()
        {
            // Only the calibration parameters are written; InputImage and CalibrationFileName are
            // left out. The CheckBordCalibration element name must match the one DoDeserialize
            // reads.
            XElement ele = new XElement("Setting");
            XElement root = new XElement("CheckBordCalibration");
            root.SetAttributeValue("X", X);
            root.SetAttributeValue("Y", Y);
            root.SetAttributeValue("FeatureFinder", FeatureFinder);
            root.SetAttributeValue("FiducialMark", FiducialMark);
            root.SetAttributeValue("NeedTimeout", NeedTimeout);
            root.SetAttributeValue("Timeout", Timeout);
            ele.Add(root);
            return ele;
        }
    }
}
