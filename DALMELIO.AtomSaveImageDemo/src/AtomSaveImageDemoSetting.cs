/*
 * Holds the input settings of the save-image demo atom and converts them to and from XML. The
 * constructor builds each reference item with its starting values. DoSerialize writes the
 * reference items as child elements of a Setting element and the scalar options as attributes.
 * DoDeserialize reads the same names back, replacing the reference items with newly created ones.
 * Both the constructor and DoDeserialize take the image item's accepted types from
 * GetImageCompatibleTypes, so that list depends on which services the service manager holds at
 * that moment.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.AtomSaveImageDemo
{
    /// <summary>
    /// SaveImagePlugin 设置
    /// </summary>
    public class AtomSaveImageDemoSetting : AtomInputSettingBase
    {
        #region private const fields

        //保存图像配置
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
        /// <summary>
        /// These are the two file extensions Format can hold, and a new setting starts with the
        /// .bmp one.
        /// </summary>
        public const string SegBmpExtension = ".bmp";
        public const string SegJpgExtension = ".jpg";

        protected const string SegImage = "Image";
        private string _format = SegBmpExtension;
        private int _compressionRatio = 80;//JPEG质量 1~100
        private const string SegDateFormat = "DateFormat";
        /// <summary>
        /// The XML attribute name is the literal "SegStorageModeType", prefix included, so changing
        /// this text stops previously saved settings from supplying a storage mode.
        /// </summary>
        private const string SegStorageModeType = "SegStorageModeType";
        /// <summary>
        /// This produces 17 digits: four for the year, two each for month, day, hour, minute and
        /// second, and three for milliseconds.
        /// </summary>
        private string _dateFormat = "yyyyMMddHHmmssfff";//日期格式

        #region VPRecord 转 VPImage8Color

        /// <summary>
        /// The conversion mode is stored under the short name Mode, which is distinct from
        /// SaveMode; SaveMode is stored under SaveAll.
        /// </summary>
        private const string SegConvertMode = "Mode";
        private const string SegWidth = "Width";
        private const string SegHeight = "Height";

        /// <summary>
        /// The mode starts as Invalid until it is set or loaded, while DoDeserialize passes the
        /// enum's zero value as the default for a missing Mode.
        /// </summary>
        private RecordToBitmapMode _mode = RecordToBitmapMode.Invalid;
        /// <summary>
        /// These sizes start at 800 by 600 here, but DoDeserialize passes 0 as the default for both
        /// Width and Height.
        /// </summary>
        private int _width = 800;
        private int _height = 600;

        #endregion

        #region 分离局部变量

        //图片
        private RefItemBase _image;
        /// <summary>
        /// This field has no initializer, so a new setting holds the enum's zero value;
        /// DoDeserialize passes SaveMode.All as its default.
        /// </summary>
        private SaveMode _saveMode;

        //判定结果
        private RefItem<bool> _result;

        //保存OK图片
        private RefItem<bool> _saveOK;

        //保存NG图片
        private RefItem<bool> _saveNG;

        //所有文件夹
        private RefItem<string> _allFolder;

        //OK图片文件夹
        private RefItem<string> _okFolder;

        //NG图片文件夹
        private RefItem<string> _ngFolder;

        //图片文件名
        private RefItem<string> _fileName;
        /// <summary>
        /// Both this field and the storage mode start at the enum's zero value. DoDeserialize
        /// passes Manual and Sync as their defaults.
        /// </summary>
        private FileNameMode _fileNameMode;
        private StorageModeType _storageModeType;


        #endregion

        #endregion
        /// <summary>
        /// 自适应色域模式
        /// </summary>
        public ColorRangeSelfAdaptionMode AdaptionMode { get; set; } = ColorRangeSelfAdaptionMode.OnlyFirst;

        #region ctors

        /// <summary>
        /// 构造函数
        /// </summary>
        public AtomSaveImageDemoSetting()
        {
            //图片
            _image = CreateImageRefItem();

            //判定结果
            _result = CreateRefItem<bool>();

            #region 保存OK图片

            //保存OK图片
            _saveOK = CreateRefItem<bool>();
            // A new setting saves both OK and NG images.
            _saveOK.CustomValue = true;

            #endregion

            #region 保存NG图片

            //保存NG图片
            _saveNG = CreateRefItem<bool>();
            _saveNG.CustomValue = true;

            #endregion

            #region 文件夹

            //所有文件夹
            _allFolder = CreateRefItem<string>();
            // These are relative folder paths, with the OK and NG folders nested under the
            // all-images folder.
            _allFolder.CustomValue = "Images";

            //OK图片文件夹
            _okFolder = CreateRefItem<string>();
            _okFolder.CustomValue = @"Images\OK";

            //NG图片文件夹
            _ngFolder = CreateRefItem<string>();
            _ngFolder.CustomValue = @"Images\NG";

            //图片文件名
            _fileName = CreateRefItem<string>();

            #endregion

            // The gray-stretch bounds start at 0 and 65535 and are created through the non-generic
            // CreateRefItem. DoDeserialize overwrites them only when their XML sections exist, so
            // otherwise these values survive a load.
            ColorRangeMaxValue = CreateRefItem(typeof(int));
            ColorRangeMaxValue.CustomValue = 65535;

            ColorRangeMinValue = CreateRefItem(typeof(int));
            ColorRangeMinValue.CustomValue = 0;
        }
        #endregion
        public StorageModeType StorageModeType
        {
            get { return _storageModeType; }
            set { _storageModeType = value; }
        }
        #region Properties

        #region 分离局部属性

        //图片
        public RefItemBase Image
        {
            get { return _image; }
            set { _image = value; }
        }

        //保存模式
        public SaveMode SaveMode
        {
            get { return _saveMode; }
            set { _saveMode = value; }
        }

        //判定结果
        public RefItem<bool> Result
        {
            get { return _result; }
            set { _result = value; }
        }

        //保存OK图片
        public RefItem<bool> SaveOK
        {
            get { return _saveOK; }
            set { _saveOK = value; }
        }

        //保存NG图片
        public RefItem<bool> SaveNG
        {
            get { return _saveNG; }
            set { _saveNG = value; }
        }

        //所有文件夹
        public RefItem<string> AllFolder
        {
            get { return _allFolder; }
            set { _allFolder = value; }
        }

        //OK图片文件夹
        public RefItem<string> OKFolder
        {
            get { return _okFolder; }
            set { _okFolder = value; }
        }

        //NG图片文件夹
        public RefItem<string> NGFolder
        {
            get { return _ngFolder; }
            set { _ngFolder = value; }
        }

        //图片文件名
        public RefItem<string> FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        #endregion

        //保存图像格式
        public string Format
        {
            get { return _format; }
            set { _format = value; }
        }

        //JPEG图像压缩的质量（1-100）
        public int CompressionRatio
        {
            get { return _compressionRatio; }
            set { _compressionRatio = value; }
        }

        /// <summary>
        /// 图像文件名模式
        /// </summary>
        public FileNameMode FileNameMode
        {
            get { return _fileNameMode; }
            set { _fileNameMode = value; }
        }

        /// <summary>
        /// 图像文件名日期格式（默认格式：年月日+时分秒+毫秒精度3(千分之一秒)）
        /// </summary>
        public string DateFormat
        {
            get { return _dateFormat; }
            set { _dateFormat = value; }
        }

        #region VPRecord转VPImage8Color

        /// <summary>
        /// VPRecord转VPImage8Color模式
        /// </summary>
        public RecordToBitmapMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        /// <summary>
        /// VPRecord转VPImage8Color后的宽度
        /// </summary>
        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// VPRecord转VPImage8Color后的高度
        /// </summary>
        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// 是否启用3D样式配置
        /// </summary>
        public bool Is3DStyleSettingEnabled { get; set; }

        /// <summary>
        /// 3D构图模式 
        /// </summary>
        public ThreeDDisplayStyleMode DisplyStyleMode { get; set; }

        /// <summary>
        /// 最大值(非自适应模式下用来保存灰度拉伸参数，供UI绑定)
        /// </summary>
        public RefItemBase ColorRangeMaxValue { get; set; }

        /// <summary>
        /// 最小值(非自适应模式下用来保存灰度拉伸参数，供UI绑定)
        /// </summary>
        public RefItemBase ColorRangeMinValue { get; set; }

        #endregion

        #endregion

        #region Implementation

        /// <summary>
        /// Each reference-item section must exist with a RefItem child, because the Element results
        /// are dereferenced without checks. These fields are replaced with newly created items
        /// rather than updated in place.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            _image = CreateRefItem(ele.Element(SegImage).Element("RefItem"));
            // The accepted types are recomputed from the services registered at load time. The
            // same XML can therefore yield a narrower list in a process without the algorithm
            // services.
            _image.CompatibleTypes = GetImageCompatibleTypes();

            // The as cast leaves a field null instead of throwing when the created item is not of
            // the expected generic type.
            _result = CreateRefItem(ele.Element(SegResult).Element("RefItem")) as RefItem<bool>;
            _saveOK = CreateRefItem(ele.Element(SegSaveOK).Element("RefItem")) as RefItem<bool>;
            _saveNG = CreateRefItem(ele.Element(SegSaveNG).Element("RefItem")) as RefItem<bool>;
            _allFolder = CreateRefItem(ele.Element(SegAllFolder).Element("RefItem")) as RefItem<string>;
            _okFolder = CreateRefItem(ele.Element(SegOKFolder).Element("RefItem")) as RefItem<string>;
            _ngFolder = CreateRefItem(ele.Element(SegNGFolder).Element("RefItem")) as RefItem<string>;
            _fileName = CreateRefItem(ele.Element(SegFileName).Element("RefItem")) as RefItem<string>;

            // The scalar options are attributes of the same element, and most of these calls pass
            // an explicit default as the last argument.
            _saveMode = XmlHelper.GetAttributeValue(ele, SegSaveAll, SaveMode.All);
            _storageModeType = XmlHelper.GetAttributeValue(ele, SegStorageModeType, StorageModeType.Sync);
            // Format, CompressionRatio and DateFormat are read with the overload that takes no
            // default argument, unlike the other attributes.
            _format = XmlHelper.GetAttributeValue<string>(ele, SegFormat);
            _compressionRatio = XmlHelper.GetAttributeValue<int>(ele, SegCompressionRatio);
            _fileNameMode = XmlHelper.GetAttributeValue(ele, SegFileNameMode, FileNameMode.Manual);
            _dateFormat = XmlHelper.GetAttributeValue<string>(ele, SegDateFormat);
            // This reads the enum name that DoSerialize writes via ToString, passing the enum's
            // zero value as the default.
            _mode = XmlHelper.GetAttributeValue(ele, SegConvertMode, default(RecordToBitmapMode));
            _width = XmlHelper.GetAttributeValue(ele, SegWidth, 0);
            _height = XmlHelper.GetAttributeValue(ele, SegHeight, 0);
            this.Is3DStyleSettingEnabled = XmlHelper.GetAttributeValue(ele, "Is3DStyleSettingEnabled", false);
            this.DisplyStyleMode = XmlHelper.GetAttributeValue(ele, "DisplyStyleMode", ThreeDDisplayStyleMode.HeightMap);
            // DoDeserialize passes Manual as the default here, while a freshly constructed setting
            // starts at OnlyFirst.
            this.AdaptionMode = XmlHelper.GetAttributeValue(ele, "AdaptionMode", ColorRangeSelfAdaptionMode.Manual);

            // The null-conditional chain makes these two sections optional, unlike the reference
            // items above. The existing items are deserialized in place, so the constructor's
            // bounds remain when a section is absent.
            var maxValueRefItemXML = ele.Element("ColorRangeMaxValue")?.Element("RefItem");
            var minValueRefItemXML = ele.Element("ColorRangeMinValue")?.Element("RefItem");
            if (maxValueRefItemXML != null) { this.ColorRangeMaxValue.Deserialize(maxValueRefItemXML); }
            if (minValueRefItemXML != null) { this.ColorRangeMinValue.Deserialize(minValueRefItemXML); }
        }

        /// <summary>
        /// This writes every name DoDeserialize reads. Reference items become child elements
        /// wrapping their own serialized XML, and scalars become attributes, with enums written as
        /// their names.
        /// </summary>
        protected override XElement DoSerialize()
        {
            XElement ele = new XElement("Setting");


            // Each reference item is serialized without a null check, so none of these fields may
            // be null when saving, including one left null by a failed cast during loading.
            ele.Add(new XElement(SegImage, _image.Serialize()));
            ele.Add(new XElement(SegResult, _result.Serialize()));
            ele.Add(new XElement(SegSaveOK, _saveOK.Serialize()));
            ele.Add(new XElement(SegSaveNG, _saveNG.Serialize()));
            ele.Add(new XElement(SegAllFolder, _allFolder.Serialize()));
            ele.Add(new XElement(SegOKFolder, _okFolder.Serialize()));
            ele.Add(new XElement(SegNGFolder, _ngFolder.Serialize()));
            ele.Add(new XElement(SegFileName, _fileName.Serialize()));
            ele.SetAttributeValue(SegSaveAll, _saveMode);
            ele.SetAttributeValue(SegFormat, _format);
            ele.SetAttributeValue(SegCompressionRatio, _compressionRatio);
            ele.SetAttributeValue(SegFileNameMode, _fileNameMode);
            ele.SetAttributeValue(SegDateFormat, _dateFormat);
            ele.SetAttributeValue(SegStorageModeType, _storageModeType);
            // ToString gives the same enum name text that SetAttributeValue produces for the other
            // enum attributes.
            ele.SetAttributeValue(SegConvertMode, _mode.ToString());
            ele.SetAttributeValue(SegWidth, _width);
            ele.SetAttributeValue(SegHeight, _height);
            ele.SetAttributeValue("Is3DStyleSettingEnabled", this.Is3DStyleSettingEnabled);
            ele.SetAttributeValue("DisplyStyleMode", this.DisplyStyleMode);
            ele.SetAttributeValue("AdaptionMode", this.AdaptionMode);
            // The color-range bounds are always written, even though DoDeserialize treats their
            // sections as optional.
            ele.Add(new XElement("ColorRangeMaxValue", this.ColorRangeMaxValue.Serialize()));
            ele.Add(new XElement("ColorRangeMinValue", this.ColorRangeMinValue.Serialize()));

            return ele;
        }

        /// <summary>
        /// This method is virtual and called from the constructor, so an override runs before any
        /// derived constructor body.
        /// </summary>
        protected virtual RefItemBase CreateImageRefItem()
        {
            // The item is created with object as its type argument, and the list of accepted image
            // types is passed along.
            return CreateRefItem<object>(GetImageCompatibleTypes());
        }

        protected virtual List<Type> GetImageCompatibleTypes()
        {
            //兼容类型
            List<Type> types = new List<Type> { typeof(IBitmap) };

            // IBitmap is always accepted, and the algorithm image and record types are added only
            // when an IVPAlgorithmService is registered. For example, with only that service
            // present, the list holds 8 types: IBitmap plus the 7 below.
            var service = ServiceManager.Instance.GetService<IVPAlgorithmService>();
            if (service != null)
            {
                types.AddRange(new List<Type>
                {
                    typeof(IVPImage),
                    typeof(VPImage),
                    typeof(VPImage8Gray),
                    typeof(VPImage24Color),
                    typeof(VPImage16Gray),
                    typeof(IVPRecord),
                    typeof(Algorithm.Wrapper.Record.VPRecord),
                });
            }

            // ICogService adds its own types after those. With both services present, the list
            // holds 8 types plus however many it returns, and duplicates are not removed.
            var cogService = ServiceManager.Instance.GetService<ICogService>();
            if (cogService != null)
            {
                types.AddRange(cogService.GetSaveImageCompatibleTypes());
            }

            // A new list is built on each call, so callers get their own copy to modify.
            return types;
        }

        #endregion
    }
}
