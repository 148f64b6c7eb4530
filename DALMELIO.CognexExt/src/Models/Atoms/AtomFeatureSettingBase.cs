/*
 * Holds a feature atom's input, calibration and feature-grabbing settings, and keeps their real
 * content in a separate XML attach file instead of inside the procedure XML. Saving writes that
 * file under the Zalnovio folder and returns an empty Setting element, and loading reads the file
 * back, falling back to the old folder path. Export and import do the same against the real-time
 * interop service's export and import folders, and the element carries only the file name. Both
 * pairs go through InnerExport and InnerImport, which handle the image reference, the calibration
 * inner atom, the calibration flag, the feature package and then the subclass hooks.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Display;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms
{
    public abstract class AtomFeatureSettingBase : AtomInputSettingBase, IDisposable
    {
        /// <summary>
        /// Hides the base constant of the same name; InnerExport and InnerImport both use this
        /// element name, so they must stay in step.
        /// </summary>
        protected new const string SegImage = "Image";

        protected const string SegCalibForRunModeInnerAtom = "CalibForRunModeInnerAtom";

        protected const string SegUseCurrentCalibration = "UseCurrentCalibration";

        protected const string SegExportFileName = "ExportFileName";

        /// <summary>
        /// InnerImport replaces this field outright, so a RefItem obtained from Image before a load
        /// is no longer the one that gets serialized.
        /// </summary>
        private RefItem<ICogImage> _image;

        #region Abstract & Virtual Method & Property
        public abstract string LocalFileName { get; }

        public abstract void Initialize();

        protected abstract InnerAtomStep CreateResultStep(InnerAtomStep preStep, ref InnerAtom_FeatureGrabbingResult resultAtom);

        protected abstract ICogRecord CreateRecord();

        protected abstract string Translate(string key);
        #endregion

        public AtomFeatureSettingBase(AtomFeatureBase atom)
        {
            Atom = atom;
            // Created up front so InnerExport has an image reference to write even if nothing has
            // been loaded.
            _image = base.CreateRefItem<ICogImage>();
            // Built once here; InnerImport deserializes into this same instance rather than
            // replacing it.
            FeatureGrabbingPackge = new InnerAtomPackge_FeatureGrabbing(Atom, false);
        }

        /// <summary>
        /// 所属的原子对象
        /// </summary>
        public AtomFeatureBase Atom { get; }

        /// <summary>
        /// 输入图像
        /// </summary>
        public RefItem<ICogImage> Image
        {
            get { return _image; }
            set { _image = value; }
        }

        /// <summary>
        /// 获取模块文件本地路径
        /// </summary>
        public string LocalFilePath
        {
            get
            {
                var myService = ServiceManager.Instance.GetService<IZalnovioService>();
                // Joined with backslashes, e.g. folder "D:\Z", RelativeFolder "A1" and
                // LocalFileName "f.xml" give "D:\Z\A1\f.xml".
                return myService.ZalnovioFolder + @"\" + Atom.RelativeFolder + @"\" + LocalFileName;
            }
        }
        /// <summary>
        /// 老的配置文件路径
        /// </summary>
        public string OldLocalFilePath
        {
            get
            {
                var myService = ServiceManager.Instance.GetService<IZalnovioService>();
                // Same layout under OldRelativeFolder; DoDeserialize reads it only when the new
                // path has no file, and DoSerialize deletes it after saving.
                return myService.ZalnovioFolder + @"\" + Atom.OldRelativeFolder + @"\" + LocalFileName;
            }
        }

        public InnerAtomPackge_FeatureGrabbing FeatureGrabbingPackge { get; set; }

        /// <summary>
        /// 输入配置的状态
        /// </summary>
        public bool InputSettingStatus { get; set; }

        /// <summary>
        /// 标定是否配置状态
        /// </summary>
        public bool CalibSettingStatus { get; set; }

        /// <summary>
        /// 特征是否配置状态
        /// </summary>
        public bool FeatureSettingStatus { get; set; }

        /// <summary>
        /// 标定转换子原子
        /// </summary>
        public InnerAtom_CalibForRunMode CalibForRunModeInnerAtom { get; set; }

        /// <summary>
        /// 是否使用当前现场的标定
        /// </summary>
        public bool UseCurrentCalibration { get; set; }

        /// <summary>
        /// 检测结果(内部步骤)
        /// </summary>
        public InnerAtomStep ResultStep { get; set; }

        #region Serialize & Deserialize
        protected override void DoDeserialize(XElement ele)
        {
            // The passed element is not read; content comes from the attach file. If neither path
            // exists, XElement.Load throws.
            var file = LocalFilePath;
            if (!File.Exists(file))
                file = OldLocalFilePath;
            var exportRoot = XElement.Load(file);
            InnerImport(exportRoot);
        }

        /// <summary>
        /// Called last in InnerImport, after the base members are restored, so overrides can use
        /// them.
        /// </summary>
        protected virtual void DeserializeFromXml(XElement ele)
        {
        }

        protected override void DoImport(XElement ele)
        {
            // Only a file name is stored in the project XML; it is resolved against the current
            // import folder.
            var exportFile = XmlHelper.GetAttributeValue<string>(ele, SegExportFileName);
            var path = ResolveImportPath(ServiceManager.Instance.GetService<IRealTimeInteropService>().ModuleImportPath, exportFile);
            var exportRoot = XElement.Load(path);
            InnerImport(exportRoot);
        }

        private static string ResolveImportPath(string baseFolder, string fileName)
        {
            // An empty or null base folder means the current directory.
            var root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            var full = Path.GetFullPath(Path.Combine(root, fileName));
            // The trailing separator stops a sibling folder from matching, e.g. root "C:\imp"
            // gives prefix "C:\imp\", so "..\imp2\a.xml" resolving to "C:\imp2\a.xml" is rejected.
            var prefix = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;
            if (!full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException("Export file name is outside the import folder: " + fileName);
            return full;
        }

        private void InnerImport(XElement ele)
        {
            // The element must contain Image/RefItem; if it is missing, the chained Element call
            // throws a NullReferenceException.
            _image = base.CreateRefItem(ele.Element(SegImage).Element("RefItem")) as RefItem<ICogImage>;
            // Created only when absent; an existing calibration inner atom is reused and
            // overwritten by the load.
            if (CalibForRunModeInnerAtom == null)
                CalibForRunModeInnerAtom = (InnerAtom_CalibForRunMode)InnerAtomRegister.CreateInnerAtom("CalibForRunMode");
            // Passes the first child of the wrapper element, or null when it has none.
            CalibForRunModeInnerAtom.Deserialize(ele.Element(SegCalibForRunModeInnerAtom).Elements().FirstOrDefault());
            UseCurrentCalibration = XmlHelper.GetAttributeValue<bool>(ele, SegUseCurrentCalibration);
            FeatureGrabbingPackge.Deserialize(ele.Element("InnerAtomPackge"));
            DeserializeFromXml(ele);
        }

        protected override XElement DoSerialize()
        {
            // The directory must exist before SaveToDisk writes the file.
            var path = Path.GetDirectoryName(LocalFilePath);
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            // The file is rewritten only when the atom asks for it or the file is missing;
            // otherwise the existing file is kept.
            if (Atom.NeedSaveAttachFile || !System.IO.File.Exists(LocalFilePath))
                XmlHelper.SaveToDisk(InnerExport(), LocalFilePath);
            // The old-location file is removed once the new one is in place, and any failure is
            // ignored so saving still returns.
            try
            {
                if (File.Exists(OldLocalFilePath))
                    File.Delete(OldLocalFilePath);
            }
            catch { }
            // Empty on purpose: the settings live in the attach file that DoDeserialize loads.
            return new XElement("Setting");
        }

        protected override XElement DoExport()
        {
            // The file goes to the export folder under LocalFileName, and DoImport later looks up
            // that name through SegExportFileName.
            var file = Path.Combine(ServiceManager.Instance.GetService<IRealTimeInteropService>().ModuleExportPath, LocalFileName);
            XmlHelper.SaveToDisk(InnerExport(), file);
            var ele = new XElement("Setting");
            ele.SetAttributeValue(SegExportFileName, LocalFileName);
            return ele;
        }

        protected virtual void SerializeToXml(XElement ele)
        {
        }

        private XElement InnerExport()
        {
            var ele = new XElement("Setting");
            // The subclass hook writes first; InnerImport finds children by name, so their order
            // is not relied on.
            SerializeToXml(ele);
            ele.Add(new XElement(SegImage, _image.Serialize()));
            // CalibForRunModeInnerAtom must already be set, by InnerImport or by a caller, or this
            // line throws.
            ele.Add(new XElement(SegCalibForRunModeInnerAtom, CalibForRunModeInnerAtom.Serialize()));
            ele.SetAttributeValue(SegUseCurrentCalibration, UseCurrentCalibration);
            // The package adds its own root element; InnerImport reads it back from the child
            // named InnerAtomPackge.
            ele.Add(FeatureGrabbingPackge.Serialize());
            return ele;
        }

        // 更新输入配置状态
        public virtual bool UpdateInputSettingStatus()
        {
            // Input counts as configured if there is either a reference to another atom's output
            // or an image that can be resolved directly.
            string imageReferenceAtomID = GetReference(Image);
            ICogImage image = GetReferencedData<ICogImage>(Image);
            InputSettingStatus = (imageReferenceAtomID != null || image != null);
            return InputSettingStatus;
        }

        // 更新样品的标定配置状态
        public bool UpdataCalibSettingStatus()
        {
            // When the current calibration is not used, this returns true and leaves
            // CalibSettingStatus at its previous value.
            if (!UseCurrentCalibration)
                return true;
            CalibSettingStatus = CalibForRunModeInnerAtom.Validate();
            return CalibSettingStatus;
        }

        // 更新特征配置状态
        public bool UpdateFeatureSettingStatus()
        {
            // Reads the step manager's status, whereas the change handler below asks the package
            // for GetPackgeStatus.
            FeatureSettingStatus = FeatureGrabbingPackge.StepManager.GetSettingStatus();
            return FeatureSettingStatus;
        }

        /// <summary>
        /// The event's bool argument is ignored and the status is re-read from the package; Dispose
        /// detaches this handler.
        /// </summary>
        protected void StepManager_ManagerSettingStatusChanged(object sender, bool e)
        {
            FeatureSettingStatus = FeatureGrabbingPackge.GetPackgeStatus();
        }

        /// <inheritdoc cref="IDisposable" />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing flag is not checked; the method only detaches the status handler and stops
        /// the calibration atom's watching.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (FeatureGrabbingPackge != null)
                FeatureGrabbingPackge.StepManager.ManagerSettingStatusChanged -= StepManager_ManagerSettingStatusChanged;
            CalibForRunModeInnerAtom?.StopWatching();
        }
        #endregion
    }
}
