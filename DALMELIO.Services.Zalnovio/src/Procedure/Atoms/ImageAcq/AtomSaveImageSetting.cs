/*
 * Holds the settings for a step that saves an image: which image to save, whether to save results
 * marked OK or NG, the folders and file name for each case, and the file format and compression.
 * It also holds the timestamp format, how a record is turned into a bitmap, the output size, a 3D
 * display style and a colour range. The constructor builds every reference item with its working
 * defaults. DoSerialize writes the settings as child elements and attributes of one XML element,
 * and DoDeserialize reads them back under the same names. The image types the Image reference
 * accepts are built from the services registered in ServiceManager, once at construction and again
 * at load.
 */
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    using DALMELIO.Core;
    using DALMELIO.Core.Serialization;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Services.Zalnovio.Procedure;

    /// <summary>
    ///     保存图像参数。
    /// </summary>
    public class AtomSaveImageSetting : AtomInputSettingBase
    {
        #region Constants and Fields

        /// <summary>
        /// These constants are the XML element and attribute names used by both DoSerialize and
        /// DoDeserialize, so changing one makes stored settings written under the old name
        /// unreadable.
        /// </summary>
        private const string SegSaveAll = "SaveAll";

        private const string SegResult = "Result";

        private const string SegSaveOK = "SaveOK";

        private const string SegSaveNG = "SaveNG";

        private const string SegAllFolder = "AllFolder";

        private const string SegOKFolder = "OKFolder";

        private const string SegNGFolder = "NGFolder";

        private const string SegFileName = "FileName";

        private const string SegFormat = "Format";

        private const string SegCompressionRatio = "CompressionRatio";

        private const string SegFileNameMode = "FileNameMode";

        public const string SegBmpExtension = ".bmp";

        public const string SegJpgExtension = ".jpg";

        public const string SegIDBExtension = ".idb";

        protected const string SegImage = "Image";

        private const string SegDateFormat = "DateFormat";

        /// <summary>
        /// The attribute name is literally "SegStorageModeType", so that exact string is what
        /// appears in stored XML.
        /// </summary>
        private const string SegStorageModeType = "SegStorageModeType";

        private const string SegConvertMode = "Mode";

        private const string SegWidth = "Width";

        private const string SegHeight = "Height";

        private RefItemBase _image;

        /// <summary>
        /// Defaults to the bitmap extension. DoDeserialize overwrites it with whatever the Format
        /// attribute holds.
        /// </summary>
        private string _format = AtomSaveImageSetting.SegBmpExtension;

        private int _compressionRatio = 80;

        /// <summary>
        /// This pattern produces a 17-digit timestamp down to milliseconds, so two saves in the
        /// same second still get different strings.
        /// </summary>
        private string _dateFormat = "yyyyMMddHHmmssfff";

        private RecordToBitmapMode _mode = RecordToBitmapMode.MagentaBlack;

        private SaveMode _saveMode;

        private RefItem<bool> _result;

        private RefItem<bool> _saveOK;

        private RefItem<bool> _saveNG;

        private RefItem<string> _allFolder;

        private RefItem<string> _okFolder;

        private RefItem<string> _ngFolder;

        private RefItem<string> _fileName;

        private FileNameMode _fileNameMode;

        private int _width = 800;

        private int _height = 600;

        private StorageModeType _storageModeType;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Each reference item is created through the base factory here, so a fresh instance can be
        /// serialized without loading first. Saving OK and NG is switched on by default, with
        /// relative folders "Images", "Images\OK" and "Images\NG". The colour range starts at 0 to
        /// 65535, the full range of an unsigned 16-bit value. CreateImageRefItem is virtual, so an
        /// override in a subclass runs before that subclass's own constructor body.
        /// </summary>
        public AtomSaveImageSetting()
        {
            this._image = this.CreateImageRefItem();
            this._result = this.CreateRefItem<bool>();
            this._saveOK = this.CreateRefItem<bool>();
            this._saveOK.CustomValue = true;
            this._saveNG = this.CreateRefItem<bool>();
            this._saveNG.CustomValue = true;
            this._allFolder = this.CreateRefItem<string>();
            this._allFolder.CustomValue = "Images";
            this._okFolder = this.CreateRefItem<string>();
            this._okFolder.CustomValue = "Images\\OK";
            this._ngFolder = this.CreateRefItem<string>();
            this._ngFolder.CustomValue = "Images\\NG";
            this._fileName = this.CreateRefItem<string>();
            // The colour range items are created from a runtime type rather than the generic
            // overload, which is why the properties are typed as RefItemBase.
            this.ColorRangeMaxValue = this.CreateRefItem(typeof(int));
            this.ColorRangeMaxValue.CustomValue = 65535;
            this.ColorRangeMinValue = this.CreateRefItem(typeof(int));
            this.ColorRangeMinValue.CustomValue = 0;
        }

        #endregion

        #region Public Properties

        public StorageModeType StorageModeType
        {
            get
            {
                return this._storageModeType;
            }

            set
            {
                this._storageModeType = value;
            }
        }

        public RefItemBase Image
        {
            get
            {
                return this._image;
            }

            set
            {
                this._image = value;
            }
        }

        /// <summary>
        /// 创建一个ColorRange自适应类型的枚举，默认为OnlyFirst。
        /// </summary>
        public ColorRangeSelfAdaptionMode AdaptionMode { get; set; } = ColorRangeSelfAdaptionMode.OnlyFirst;

        /// <summary>
        ///     All保存模式。
        /// </summary>
        public SaveMode SaveMode
        {
            get
            {
                return this._saveMode;
            }

            set
            {
                this._saveMode = value;
            }
        }

        public RefItem<bool> Result
        {
            get
            {
                return this._result;
            }

            set
            {
                this._result = value;
            }
        }

        public RefItem<bool> SaveOK
        {
            get
            {
                return this._saveOK;
            }

            set
            {
                this._saveOK = value;
            }
        }

        public RefItem<bool> SaveNG
        {
            get
            {
                return this._saveNG;
            }

            set
            {
                this._saveNG = value;
            }
        }

        /// <summary>
        ///     All保存路径
        /// </summary>
        public RefItem<string> AllFolder
        {
            get
            {
                return this._allFolder;
            }

            set
            {
                this._allFolder = value;
            }
        }

        /// <summary>
        ///     OK保存路径
        /// </summary>
        public RefItem<string> OKFolder
        {
            get
            {
                return this._okFolder;
            }

            set
            {
                this._okFolder = value;
            }
        }

        /// <summary>
        ///     NG保存路径
        /// </summary>
        public RefItem<string> NGFolder
        {
            get
            {
                return this._ngFolder;
            }

            set
            {
                this._ngFolder = value;
            }
        }

        /// <summary>
        ///     文件名
        /// </summary>
        public RefItem<string> FileName
        {
            get
            {
                return this._fileName;
            }

            set
            {
                this._fileName = value;
            }
        }

        public string Format
        {
            get
            {
                return this._format;
            }

            set
            {
                this._format = value;
            }
        }

        public int CompressionRatio
        {
            get
            {
                return this._compressionRatio;
            }

            set
            {
                this._compressionRatio = value;
            }
        }

        public FileNameMode FileNameMode
        {
            get
            {
                return this._fileNameMode;
            }

            set
            {
                this._fileNameMode = value;
            }
        }

        /// <summary>
        ///     日期格式化字符串。
        /// </summary>
        public string DateFormat
        {
            get
            {
                return this._dateFormat;
            }

            set
            {
                this._dateFormat = value;
            }
        }

        /// <summary>
        ///     转换成位图类型。
        /// </summary>
        public RecordToBitmapMode Mode
        {
            get
            {
                return this._mode;
            }

            set
            {
                this._mode = value;
            }
        }

        public int Width
        {
            get
            {
                return this._width;
            }

            set
            {
                this._width = value;
            }
        }

        public int Height
        {
            get
            {
                return this._height;
            }

            set
            {
                this._height = value;
            }
        }

        public bool Is3DStyleSettingEnabled { get; set; }

        public ThreeDDisplayStyleMode DisplyStyleMode { get; set; }

        public RefItemBase ColorRangeMaxValue { get; set; }

        public RefItemBase ColorRangeMinValue { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Every required child (Image, Result, SaveOK, SaveNG, AllFolder, OKFolder, NGFolder,
        /// FileName) must contain a RefItem element. If one is missing, Element returns null and
        /// the chained Element call throws NullReferenceException. These items are replaced with
        /// new objects, not filled in place. Some fallback values differ from the constructor
        /// defaults, so a missing attribute does not restore the constructor value.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            this._image = this.CreateRefItem(ele.Element(SegImage).Element("RefItem"));
            // The accepted image types are recomputed from the services registered at load time,
            // so they follow the current runtime, not the one that saved the XML.
            this._image.CompatibleTypes = this.GetImageCompatibleTypes();
            // The "as" cast gives null if the stored item is not of the expected generic type.
            this._result = this.CreateRefItem(ele.Element(SegResult).Element("RefItem")) as RefItem<bool>;
            this._saveOK = this.CreateRefItem(ele.Element(SegSaveOK).Element("RefItem")) as RefItem<bool>;
            this._saveNG = this.CreateRefItem(ele.Element(SegSaveNG).Element("RefItem")) as RefItem<bool>;
            this._allFolder = this.CreateRefItem(ele.Element(SegAllFolder).Element("RefItem")) as RefItem<string>;
            this._okFolder = this.CreateRefItem(ele.Element(SegOKFolder).Element("RefItem")) as RefItem<string>;
            this._ngFolder = this.CreateRefItem(ele.Element(SegNGFolder).Element("RefItem")) as RefItem<string>;
            this._fileName = this.CreateRefItem(ele.Element(SegFileName).Element("RefItem")) as RefItem<string>;
            // The save mode is stored under the "SaveAll" attribute name, with All passed as the
            // fallback.
            this._saveMode = XmlHelper.GetAttributeValue(ele, SegSaveAll, DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq.SaveMode.All);
            this._storageModeType = XmlHelper.GetAttributeValue(ele, SegStorageModeType, DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq.StorageModeType.Sync);
            // Format and DateFormat are read without a fallback argument, unlike the enum and
            // number attributes around them.
            this._format = XmlHelper.GetAttributeValue<string>(ele, SegFormat);
            // The fallback is 0, not the constructor's 80, so an element without this attribute
            // loads a compression ratio of 0.
            this._compressionRatio = XmlHelper.GetAttributeValue(ele, SegCompressionRatio, 0);
            this._fileNameMode = XmlHelper.GetAttributeValue(ele, SegFileNameMode, DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq.FileNameMode.Manual);
            this._dateFormat = XmlHelper.GetAttributeValue<string>(ele, SegDateFormat);
            // The fallback is Gray, while a freshly constructed instance uses MagentaBlack.
            this._mode = XmlHelper.GetAttributeValue(ele, SegConvertMode, RecordToBitmapMode.Gray);
            // Width and Height both fall back to 0, not the constructor's 800 and 600.
            this._width = XmlHelper.GetAttributeValue(ele, SegWidth, 0);
            this._height = XmlHelper.GetAttributeValue(ele, SegHeight, 0);
            this.Is3DStyleSettingEnabled = XmlHelper.GetAttributeValue<bool>(ele, nameof(Is3DStyleSettingEnabled));
            this.DisplyStyleMode = XmlHelper.GetAttributeValue(ele, nameof(DisplyStyleMode), ThreeDDisplayStyleMode.HeightMap);
            // The fallback is Manual, while the property initializer uses OnlyFirst.
            this.AdaptionMode = XmlHelper.GetAttributeValue(ele, nameof(AdaptionMode), ColorRangeSelfAdaptionMode.Manual);

            // The colour range elements are optional: the null-conditional lookup yields null when
            // either is absent. The existing items then keep their constructor values of 0 and
            // 65535. Unlike the items above, these are deserialized into the existing objects
            // instead of being replaced.
            XElement colorRangeMaxValue = ele.Element(nameof(ColorRangeMaxValue))?.Element("RefItem");
            XElement colorRangeMinValue = ele.Element(nameof(ColorRangeMinValue))?.Element("RefItem");
            if (colorRangeMaxValue != null)
            {
                this.ColorRangeMaxValue.Deserialize(colorRangeMaxValue);
            }

            if (colorRangeMinValue != null)
            {
                this.ColorRangeMinValue.Deserialize(colorRangeMinValue);
            }
        }

        /// <summary>
        /// This mirrors DoDeserialize name for name. Reference items become child elements wrapping
        /// each item's own serialized form, and scalar settings become attributes of the SegSetting
        /// element named by the base class.
        /// </summary>
        protected override XElement DoSerialize()
        {
            XElement ele = new XElement(SegSetting);
            // DoDeserialize looks for a RefItem element under each of these children, so each
            // item's Serialize output must be that element.
            ele.Add(new XElement(SegImage, this._image.Serialize()));
            ele.Add(new XElement(SegResult, this._result.Serialize()));
            ele.Add(new XElement(SegSaveOK, this._saveOK.Serialize()));
            ele.Add(new XElement(SegSaveNG, this._saveNG.Serialize()));
            ele.Add(new XElement(SegAllFolder, this._allFolder.Serialize()));
            ele.Add(new XElement(SegOKFolder, this._okFolder.Serialize()));
            ele.Add(new XElement(SegNGFolder, this._ngFolder.Serialize()));
            ele.Add(new XElement(SegFileName, this._fileName.Serialize()));
            // SaveMode is written under "SaveAll" so that DoDeserialize finds it under the same
            // name.
            ele.SetAttributeValue(SegSaveAll, this._saveMode);
            ele.SetAttributeValue(SegFormat, this._format);
            ele.SetAttributeValue(SegCompressionRatio, this._compressionRatio);
            ele.SetAttributeValue(SegFileNameMode, this._fileNameMode);
            ele.SetAttributeValue(SegDateFormat, this._dateFormat);
            ele.SetAttributeValue(SegStorageModeType, this._storageModeType);
            // Mode is written by its enum name, which is what DoDeserialize reads back with Gray
            // as its fallback.
            ele.SetAttributeValue(SegConvertMode, this._mode.ToString());
            ele.SetAttributeValue(SegWidth, this._width);
            ele.SetAttributeValue(SegHeight, this._height);
            ele.SetAttributeValue(nameof(this.Is3DStyleSettingEnabled), this.Is3DStyleSettingEnabled);
            ele.SetAttributeValue(nameof(this.DisplyStyleMode), this.DisplyStyleMode);
            ele.SetAttributeValue(nameof(this.AdaptionMode), this.AdaptionMode);
            // The colour range items are written as children even though DoDeserialize treats them
            // as optional, so a round trip always restores them.
            ele.Add(new XElement(nameof(this.ColorRangeMaxValue), this.ColorRangeMaxValue.Serialize()));
            ele.Add(new XElement(nameof(this.ColorRangeMinValue), this.ColorRangeMinValue.Serialize()));
            return ele;
        }

        /// <summary>
        /// This is virtual so a subclass can replace the image reference. The default accepts
        /// values typed as object and limits them through the compatible-type list.
        /// </summary>
        protected virtual RefItemBase CreateImageRefItem()
        {
            return this.CreateRefItem<object>(compatibleTypes: GetImageCompatibleTypes());
        }

        /// <summary>
        /// The list always starts with IBitmap. The VP image and record types are added only when
        /// an IVPAlgorithmService is registered. Any types the ICogService reports for saving are
        /// added only when that service is registered. With neither service present, the result
        /// holds just IBitmap.
        /// </summary>
        protected virtual List<Type> GetImageCompatibleTypes()
        {
            var result = new List<Type>
                         {
                             typeof(IBitmap)
                         };
            // GetService can return null here, and the check below relies on that to tell whether
            // the algorithm service is installed.
            var service = ServiceManager.Instance.GetService<IVPAlgorithmService>();
            if (service != null)
            {
                result.AddRange(
                    new List<Type>
                    {
                        typeof(IVPImage), typeof(Core.Image.VPImage), typeof(Core.Image.VPImage8Gray),
                        typeof(Core.Image.VPImage24Color), typeof(Core.Image.VPImage16Gray), typeof(IVPRecord),
                        typeof(Algorithm.Wrapper.Record.VPRecord)
                    });
            }

            // The types contributed by this service come from the service itself, so they can vary
            // with what it reports at the time of the call.
            var cogService = ServiceManager.Instance.GetService<ICogService>();

            if (cogService != null)
            {
                result.AddRange(
                    cogService
                        .GetSaveImageCompatibleTypes());
            }

            return result;
        }

        #endregion
    }
}
