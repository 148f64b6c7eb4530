/*
 * Holds the configuration of an image-snap step: the image source (camera, single file, folder or
 * IDB file), camera parameters with a set-flag for each, folder listing order and filter, and
 * watermark options. Paths, timeout, index and camera parameters are RefItem objects created
 * through the base class and stored as nested elements, while the rest are plain values.
 * DoSerialize writes each RefItem as a child element and every other value as an attribute on one
 * root element. DoDeserialize reads back the same names in the same shape.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Common.Attributes;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.DB;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    public class AtomSnapSetting : AtomInputSettingBase, IHaveDeviceSetting
    {
        /// <summary>
        /// These names are used as both XML element and attribute names by DoSerialize and
        /// DoDeserialize, so renaming one changes the stored format for that value on both sides.
        /// </summary>
        private const string SegFilePath = "FilePath";
        private const string SegFolder = "Folder";
        private const string SegIDBFilePath = "IDBFilePath";

        private const string SegSnapMode = "SnapMode";
        private const string SegCameraId = "CameraId";
        private const string SegTimeout = "Timeout";
        private const string SegSnapIndex = "SnapIndex";

        private const string SegNeedSetExposure = "NeedSetExposure";
        private const string SegNeedSetGain = "NeedSetGain";
        private const string SegNeedSetGamma = "NeedSetGamma";

        private const string SegExposure = "Exposure";
        private const string SegGain = "Gain";
        private const string SegGamma = "Gamma";

        private const string SegSortMode = "SortMode";
        private const string SegSearchPattern = "SearchPattern";

        private const string SegNeedWaterMark = "NeedWaterMark";
        private const string SegWaterMarkRatio = "WaterMarkRatio";

        private const string SegImageFormat = "ImageFormat";


        /// <summary>
        /// Path inputs, kept as RefItem objects so each can be written as a nested element rather
        /// than a plain attribute.
        /// </summary>
        private RefItem<string> _filePath;
        private RefItem<string> _folder;
        private RefItem<string> _idbFilePath;

        /// <summary>
        /// A new instance starts with true and 0.2. DoDeserialize passes 0.2 as the default
        /// argument for the ratio but passes no default for the flag.
        /// </summary>
        public bool NeedWaterMark { get; set; } = true;
        public double WaterMarkRatio { get; set; } = 0.2;

        protected SnapMode _snapMode;
        protected string _cameraId = string.Empty;
        protected RefItem<int> _timeout;
        private RefItem<int> _snapIndex;

        /// <summary>
        /// These flags are stored as attributes apart from the Exposure, Gain and Gamma values, so
        /// a value can hold a number while its flag stays false.
        /// </summary>
        private bool _needSetExposure;
        private bool _needSetGain;
        private bool _needSetGamma;

        protected RefItem<double> _exposure;
        protected RefItem<double> _gain;
        protected RefItem<double> _gamma;

        /// <summary>
        /// The listing order and wildcard filter start as ascending by file name and "*", and keep
        /// those values only until DoDeserialize overwrites them from attributes.
        /// </summary>
        private FileSortMode _sortMode = FileSortMode.FileNameAscending;
        private string _searchPattern = "*";

       

        /// <summary>
        /// Creates every RefItem so that no property is null on a fresh instance, then seeds the
        /// defaults: timeout 2000, snap index 0, exposure 30, gain 0 and gamma 0. The camera
        /// parameters get the same double/int type list that DoDeserialize passes, so new and
        /// reloaded items are built alike.
        /// </summary>
        public AtomSnapSetting()
        {
            _filePath = this.CreateRefItem<string>();
            _folder = this.CreateRefItem<string>();
            _idbFilePath = this.CreateRefItem<string>();

            _timeout = this.CreateRefItem<int>();
            _timeout.CustomValue = 2000;

            _snapIndex = this.CreateRefItem<int>(); ;
            _snapIndex.CustomValue = 0;

            _exposure = this.CreateRefItem<double>(new List<Type> { typeof(double), typeof(int) });
            _exposure.CustomValue = 30;

            _gain = this.CreateRefItem<double>(new List<Type> { typeof(double), typeof(int) });
            _gain.CustomValue = 0;

            _gamma = this.CreateRefItem<double>(new List<Type> { typeof(double), typeof(int) });
            _gamma.CustomValue = 0;

        }

        [EnvironmentVariableSupport]
        public RefItem<string> FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        [EnvironmentVariableSupport]
        public RefItem<string> Folder
        {
            get { return _folder; }
            set { _folder = value; }
        }

        [EnvironmentVariableSupport]
        public RefItem<string> IDBFilePath
        {
            get { return _idbFilePath; }
            set { _idbFilePath = value; }
        }

        public SnapMode SnapMode
        {
            get { return _snapMode; }
            set { _snapMode = value; }
        }

        public string CameraId
        {
            get { return _cameraId; }
            set { _cameraId = value; }
        }

        public RefItem<int> Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        public RefItem<int> SnapIndex
        {
            get { return _snapIndex; }
            set { _snapIndex = value; }
        }

        public bool NeedSetExposure
        {
            get { return _needSetExposure; }
            set { _needSetExposure = value; }
        }

        public bool NeedSetGain
        {
            get { return _needSetGain; }
            set { _needSetGain = value; }
        }

        public bool NeedSetGamma
        {
            get { return _needSetGamma; }
            set { _needSetGamma = value; }
        }

        public RefItem<double> Exposure
        {
            get { return _exposure; }
            set { _exposure = value; }
        }

        public RefItem<double> Gain
        {
            get { return _gain; }
            set { _gain = value; }
        }

        public RefItem<double> Gamma
        {
            get { return _gamma; }
            set { _gamma = value; }
        }

        public FileSortMode SortMode
        {
            get { return _sortMode; }
            set { _sortMode = value; }
        }

        public string SearchPattern
        {
            get { return _searchPattern; }
            set { _searchPattern = value; }
        }

        /// <summary>
        /// Satisfies IHaveDeviceSetting by returning CameraId, read afresh on each access.
        /// </summary>
        public string DeviceID => this.CameraId;


        /// <summary>
        /// Rebuilds each RefItem from the RefItem child of its named element. The first five
        /// lookups are chained without null checks, so XML lacking any of those elements throws
        /// NullReferenceException. Exposure, Gain and Gamma are optional: when absent they keep
        /// their current values, which on a fresh instance are the constructor's 30, 0 and 0. The
        /// as casts leave a field null if the rebuilt item has another type.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            _filePath = CreateRefItem(ele.Element(SegFilePath).Element("RefItem")) as RefItem<string>;
            _folder = CreateRefItem(ele.Element(SegFolder).Element("RefItem")) as RefItem<string>;
            _idbFilePath = CreateRefItem(ele.Element(SegIDBFilePath).Element("RefItem")) as RefItem<string>;
            _timeout = CreateRefItem(ele.Element(SegTimeout).Element("RefItem"), new List<Type> { typeof(double), typeof(int) }) as RefItem<int>;
            _snapIndex = CreateRefItem(ele.Element(SegSnapIndex).Element("RefItem")) as RefItem<int>;

            var exposureEle = ele.Element(SegExposure)?.Element("RefItem");
            if (exposureEle != null)
                _exposure = CreateRefItem(exposureEle, new List<Type> { typeof(double), typeof(int) }) as RefItem<double>;
            var gainEle = ele.Element(SegGain)?.Element("RefItem");
            if (gainEle != null)
                _gain = CreateRefItem(gainEle, new List<Type> { typeof(double), typeof(int) }) as RefItem<double>;
            var gammaEle = ele.Element(SegGamma)?.Element("RefItem");
            if (gammaEle != null)
                _gamma = CreateRefItem(gammaEle, new List<Type> { typeof(double), typeof(int) }) as RefItem<double>;

            // Scalar settings come from attributes. SnapMode passes Camera as its default argument
            // and WaterMarkRatio passes 0.2, while the others rely on the helper's own default.
            _snapMode = XmlHelper.GetAttributeValue<SnapMode>(ele, SegSnapMode, SnapMode.Camera);
            _cameraId = XmlHelper.GetAttributeValue<string>(ele, SegCameraId);
            _needSetExposure = XmlHelper.GetAttributeValue<bool>(ele, SegNeedSetExposure);
            _needSetGain = XmlHelper.GetAttributeValue<bool>(ele, SegNeedSetGain);
            _needSetGamma = XmlHelper.GetAttributeValue<bool>(ele, SegNeedSetGamma);

            _sortMode = XmlHelper.GetAttributeValue<FileSortMode>(ele, SegSortMode);
            _searchPattern = XmlHelper.GetAttributeValue<string>(ele, SegSearchPattern);

            NeedWaterMark = XmlHelper.GetAttributeValue<bool>(ele, SegNeedWaterMark);
            WaterMarkRatio = XmlHelper.GetAttributeValue<double>(ele, SegWaterMarkRatio, 0.2);
        }

        /// <summary>
        /// Builds the element that DoDeserialize reads, with its root named by the inherited
        /// SegSetting. Each RefItem goes inside a child element named by its constant. All eight
        /// are always written, so a saved setting always carries Exposure, Gain and Gamma.
        /// </summary>
        protected override XElement DoSerialize()
        {

            XElement ele = new XElement(SegSetting);
            ele.Add(new XElement(SegFilePath, _filePath.Serialize()));
            ele.Add(new XElement(SegFolder, _folder.Serialize()));
            ele.Add(new XElement(SegIDBFilePath, _idbFilePath.Serialize()));
            ele.Add(new XElement(SegTimeout, _timeout.Serialize()));
            ele.Add(new XElement(SegSnapIndex, _snapIndex.Serialize()));

            ele.Add(new XElement(SegExposure, _exposure.Serialize()));
            ele.Add(new XElement(SegGain, _gain.Serialize()));
            ele.Add(new XElement(SegGamma, _gamma.Serialize()));

            // SetAttributeValue stores enums and bools in string form, and DoDeserialize parses
            // them back by type. A null value, such as a null camera id, removes the attribute
            // instead of writing it.
            ele.SetAttributeValue(SegSnapMode, _snapMode);
            ele.SetAttributeValue(SegCameraId, _cameraId);
            ele.SetAttributeValue(SegNeedSetExposure, _needSetExposure);
            ele.SetAttributeValue(SegNeedSetGain, _needSetGain);
            ele.SetAttributeValue(SegNeedSetGamma, _needSetGamma);

            ele.SetAttributeValue(SegSortMode, _sortMode);
            ele.SetAttributeValue(SegSearchPattern, _searchPattern);

            ele.SetAttributeValue(SegNeedWaterMark, NeedWaterMark);
            ele.SetAttributeValue(SegWaterMarkRatio, WaterMarkRatio);
            return ele;
        }

    }
}
