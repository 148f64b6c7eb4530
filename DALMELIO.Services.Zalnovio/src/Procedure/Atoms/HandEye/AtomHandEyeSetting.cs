/*
 * Keeps the input references and calibration manager of a hand-eye atom, and stores them in a
 * separate XML file rather than inside the procedure's own XML. Serializing writes the full
 * settings to LocalFilePath and returns only an empty setting element. Deserializing ignores the
 * element it is given and reads the external file instead, falling back to older locations when
 * the current one is missing. Export/import and serialize/deserialize share one write path and one
 * read path, so every one of these files has the same layout. CalibManager is created from the
 * atom on first access, using whatever VisionLibMode holds at that moment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.HandEye;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye
{
    public class AtomHandEyeSetting : AtomInputSettingBase
    {
        private const string SegCommand = "Command";
        private const string SegIsLoadFromFile = "IsLoadFromFile";
        private const string SegLastIndex = "LastIndex";
        private const string SegExportFileName = "ExportFileName";
        private const string SegVisionLibMode = "VisionLibMode";
        private const string SegIndex = "Index";
        private const string SegX = "X";
        private const string SegY = "Y";
        private const string SegR = "R";
        private RefItem<string> _command;
        private CalibManager _calibManager;
        private AtomHandEye _atom;
        public AtomHandEyeSetting(AtomHandEye atom, VisionLibMode visionLibMode)
        {
            VisionLibMode = visionLibMode;
            this._atom = atom;
            // Command gets no type list, unlike Index, X, Y and R below.
            this._command = CreateRefItem<string>(null);
            // Index accepts only integral types, while X, Y and R also accept float and double;
            // InnerImport passes these same lists again when it rebuilds the references, so both
            // places must be changed together.
            this.Index = CreateRefItem<int>(new List<Type>() { typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong) });
            this.X = CreateRefItem<double>(new List<Type> { typeof(byte), typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) });
            this.Y = CreateRefItem<double>(new List<Type> { typeof(byte), typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) });
            this.R = CreateRefItem<double>(new List<Type> { typeof(byte), typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) });
        }
        
        public AtomHandEye Atom
        {
            get
            {
                return _atom;
            }
        }

        public RefItem<string> Command
        {
            get
            {
                return _command;
            }
            set
            {
                _command = value;
            }
        }

        public RefItem<int> Index { get; set; }

        public RefItem<double> X { get; set; }

        public RefItem<double> Y { get; set; }

        public RefItem<double> R { get; set; }

        /// <summary>
        /// Created lazily, so VisionLibMode must already be set before the first read, including
        /// the indirect read through LocalFileName; the internal setter lets other code in the
        /// assembly swap in a manager.
        /// </summary>
        public CalibManager CalibManager
        {
            get
            {
                if (_calibManager == null)
                {
                    _calibManager = this.Atom.CreateCalibManager(VisionLibMode);
                }
                return _calibManager;
            }
            internal set
            {
                _calibManager = value;
            }
        }

        /// <summary>
        /// Differs from LocalFilePath only in the subfolder; it is read as a fallback and deleted
        /// after a successful save.
        /// </summary>
        public string OldLocalFilePath => ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder + @"\Config\Guide\" + LocalFileName;

        public string LocalFilePath => ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder + @"\Config\FlowAndTool\ModuleTool\GuideTool\" + LocalFileName;

        /// <summary>
        /// Takes the display name up to its first underscore plus the calibration service's
        /// extension, so "Guide1_Main" and "Guide1_Aux" map to the same file; reading it may create
        /// CalibManager.
        /// </summary>
        public string LocalFileName
        {
            get
            {
                return this._atom.DisplayName.Split('_')[0] + this.CalibManager.CalibrationService.GetConfigFileExtension();
            }
        }

        public bool IsLoadFromFile
        {
            get; set;
        }

        public int LastIndex
        {
            get; set;
        }

        public VisionLibMode VisionLibMode
        {
            get;
            set;
        }

        public bool IsFromOldFolder
        {
            get;
            private set;
        }

        /// <summary>
        /// XElement.Load throws on a missing or malformed file, and nothing here catches that;
        /// errors while reading the loaded content are handled inside InnerImport.
        /// </summary>
        public void LoadFromFile(string filePath)
        {
            var ele = XElement.Load(filePath);
            DoImport(ele);
        }

        public void ExportToFile(string filePath)
        {
            // The folder is created first so SaveToDisk can write to a path that does not exist
            // yet.
            var directory = Path.GetDirectoryName(filePath);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            XmlHelper.SaveToDisk(DoExport(), filePath);
        }

        protected override void DoDeserialize(XElement ele)
        {
            // Lookup order is the current folder, then the old folder, then a ".calib" file with
            // the same base name in the old folder; the passed element is never read.
            string path = this.LocalFilePath;
            if (!File.Exists(path))
            {
                path = this.OldLocalFilePath;
                if (!File.Exists(path))
                {
                    string dir = Path.GetDirectoryName(this.OldLocalFilePath);
                    string filename = Path.GetFileNameWithoutExtension(this.OldLocalFilePath);
                    path = Path.Combine(dir, filename + ".calib");
                }
            }
            // If no candidate exists, the path falls back to LocalFilePath, and the Load below
            // throws because it sits outside InnerImport's try block.
            if (!File.Exists(path))
            {
                path = this.LocalFilePath;
            }
            else
            {
                this.IsFromOldFolder = true;
            }

            XElement externalEle;
            externalEle = XElement.Load(path);
            InnerImport(externalEle);
        }

        protected override XElement DoSerialize()
        {
            // Nothing is written unless the atom asks for it, but the empty setting element is
            // still returned.
            if (this._atom.NeedSaveAttachFile)
            {
                string dir = Path.GetDirectoryName(LocalFilePath);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                XmlHelper.SaveToDisk(InnerExport(), LocalFilePath);
                // Deletes the old-folder file, and a ".calib" file with the old base name in the
                // directory just written to, so the fallbacks in DoDeserialize do not load stale
                // data; any deletion error is swallowed, so the save still counts.
                try
                {
                    if (File.Exists(OldLocalFilePath))
                    {
                        File.Delete(OldLocalFilePath);
                    }
                    string filename = Path.GetFileNameWithoutExtension(this.OldLocalFilePath);
                    string path = Path.Combine(dir, filename + ".calib");
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                catch
                {
                }
            }
            // Only an empty element goes into the procedure XML; all content lives in the external
            // file.
            return new XElement(SegSetting);
        }

        protected override XElement DoExport()
        {
            return InnerExport();
        }

        private XElement InnerExport()
        {
            // Element names must match the ones InnerImport reads; LastIndex is stored as an
            // attribute, not as a child element.
            var ele = new XElement(SegSetting);
            ele.Add(new XElement(SegCommand, Command.Serialize()));
            ele.Add(new XElement(SegIndex, Index.Serialize()));
            ele.Add(new XElement(SegX, X.Serialize()));
            ele.Add(new XElement(SegY, Y.Serialize()));
            ele.Add(new XElement(SegR, R.Serialize()));
            ele.Add(this.CalibManager.Serialize());
            ele.SetAttributeValue(SegLastIndex, LastIndex);
            return ele;
        }

        protected override void DoImport(XElement ele)
        {
            InnerImport(ele);
        }

        private void InnerImport(XElement ele)
        {
            try
            {
                // The Command element is required: if it is missing, Element returns null and the
                // NullReferenceException goes to the catch below; Index, X, Y and R are optional
                // and keep their current references when absent, and an "as" cast that does not
                // match leaves null.
                _command = CreateRefItem(ele.Element(SegCommand).Element("RefItem"), null) as RefItem<string>;
                var eleInput = ele.Element(SegIndex);
                if (eleInput != null)
                {
                    Index = CreateRefItem(eleInput.Element("RefItem"), new List<Type>() { typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong) }) as RefItem<int>;
                }

                eleInput = ele.Element(SegX);
                if (eleInput != null)
                {
                    X = CreateRefItem(eleInput.Element("RefItem"), new List<Type> { typeof(byte), typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) }) as RefItem<double>;
                }

                eleInput = ele.Element(SegY);
                if (eleInput != null)
                {
                    Y = CreateRefItem(eleInput.Element("RefItem"), new List<Type> { typeof(byte), typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) }) as RefItem<double>;
                }

                eleInput = ele.Element(SegR);
                if (eleInput != null)
                {
                    R = CreateRefItem(eleInput.Element("RefItem"), new List<Type> { typeof(byte), typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) }) as RefItem<double>;
                }

                //加载配置文件
                this.CalibManager.Deserialize(ele.Element("CalibManager"));

                // Defaults to 0 when the attribute is missing.
                LastIndex = XmlHelper.GetAttributeValue(ele, SegLastIndex, 0);
            }
            catch (Exception ex)
            {
                // Any failure while importing is turned into a failed-atom record, cleared
                // references, a build error carrying the exception message and an optional error
                // log entry, so the exception never reaches the caller.
                ServiceManager.Instance.GetService<ICognexInfoService>()?.AddFailedCogAtom(this._atom.DisplayName);
                this.ClearAllReferences();
                ServiceManager.Instance.GetService<IBuildResultService>().Add(this._atom, InfoType.Error, ex.Message);
                if (Core.Log.InstanceLogBase.IsErrorEnable)
                {
                    RunningLog.WriteError(Core.Enums.VPModule.AtomStep, this.GetType().Name, this._atom.Owner, "0x00410305", ex.ToString());
                }
            }
        }
    }
}
