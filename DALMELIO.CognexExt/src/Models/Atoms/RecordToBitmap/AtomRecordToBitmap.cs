/*
 * Converts a referenced record into a GDI bitmap on each run and publishes it as the single
 * "Image" output. The setting class holds the record reference, conversion mode and output size,
 * and writes them as attributes plus a nested Record element. DoRun reads the reference through
 * the setting, clones the record, converts it with a converter kept for the atom's lifetime and
 * wraps the result in a container. When debug caching is on, each output container is also queued,
 * and the queue is given ReturnImage as its callback to dispose bitmaps. Dispose releases the
 * converter.
 */
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Windows.Infrastructure;
using System;
using Cognex.VisionPro;
using System.Collections.Generic;

namespace DALMELIO.CognexExt.Models.Atoms.RecordToBitmap
{
    public class AtomRecordToBitmap : AtomBase, IAtomCog, IDisposable
    {
        private const string SegImage = "Image";
        private const string SegImageDisplayName = "Image";
        /// <summary>
        /// This queue is created only when caching is enabled and stays null otherwise, so every
        /// use of it must sit behind the same flag check as in DoRun.
        /// </summary>
        protected ImageQueueFixedLength _images;
        protected bool _isSnapCacheImage;
        private int _snapMaxCacheImages;
        /// <summary>
        /// One converter instance is reused by every run of this atom and is released only in
        /// Dispose.
        /// </summary>
        CogRecord2GDI _record2GDI = new CogRecord2GDI();

        public AtomRecordToBitmap() 
        {
            // Caching is enabled only when the FactoryDebug flag is "1". The queue then keeps up
            // to SnapMaxCacheImages bitmaps, 3 by default.
            _isSnapCacheImage = DALMELIO.Core.ResourceManager.AppSettings("FactoryDebug", "IsSnapCacheImage", "0") == "1";
            // The cache size is read even when caching is off, but it is used only to build the
            // queue when the flag is set.
            _snapMaxCacheImages = DALMELIO.Core.ResourceManager.GetValue<int>("FactoryDebug", "SnapMaxCacheImages", 3);

            if (_isSnapCacheImage)
                _images = new ImageQueueFixedLength(_snapMaxCacheImages, ReturnImage);
        }
        protected override void CreateSetting()
        {
            Setting = new AtomRecordToBitmapSetting();
        }

        protected override void SetDefaultOutputItems()
        {
            AddOutputItem(SegImage, true, typeof(IBitmap), SegImageDisplayName, false);
        }

        protected override AtomStatus DoRun()
        {
            //必须优先调用基类的DoRun方法，否则会影响工具信息的记录
            base.DoRun();
            var setting = Setting as AtomRecordToBitmapSetting;
            // A null result ends the run with an error status before SetValueByName, so the Image
            // output is not updated by a failed run.
            var record = setting.GetReferencedData(setting.Record);
            if (record==null)
            {
                var errMsg = Translate("InputDataIsNull") ?? "";
                SetErrorInfo("0x00460007", errMsg);
                return AtomStatus.Error;
            }

            // The record is cloned before conversion, so rendering does not touch the referenced
            // record.
            var rec = CogImageHelper.CloneRecord(record, true);

            // The output bitmap has the configured size, 800×600 by default.
            var gdiImage = _record2GDI.Convert(rec, setting.Mode, setting.Width, setting.Height, false, 0, 65535);
            var cachedImage = new BitmapContainer(gdiImage);

            OutputItems.SetValueByName(SegImage, cachedImage);
            // The container is enqueued after it has been published as the output, so the queue
            // and the output both refer to the same object.
            if (_isSnapCacheImage)
                _images.Enqueue(cachedImage);
            return AtomStatus.Success;
        }

        public override IAtom Clone()
        {
            //最好能够优先使用基类的DoClone方法，
            //    如果不能，也请查看基类的实现，具体实现了什么东西？
            var atom = new AtomRecordToBitmap();
            // The new atom runs its own constructor, so it re-reads the caching settings and gets
            // its own queue and converter, while DoClone copies the base state.
            DoClone(atom);
            return atom;
        }

        public override bool Validate()
        {
            //优先调用基类的验证算法，基类只验证了输入参数；
            //在此基础上继续衍生验证其它部分的参数
            var result = base.Validate();
            var setting = Setting as AtomRecordToBitmapSetting;

            // A record reference that is not configured fails validation, even when the base
            // validation of the inputs passes.
            if (!setting.ContainsReference(setting.Record))
            {
                var message = string.Format(Translate("RecordNotConfig"), DisplayName);
                AppendBuildMessage("0x0046000C", null, InfoType.Error);
                result = false;
            }

            return result;
        }
        public void Dispose()
        {
            _record2GDI.Dispose();
        }
        protected void ReturnImage(IImage image)
        {
            // Only IBitmap images are disposed, and any other image type handed to this callback
            // is left as it is.
            if (image is IBitmap)
            {
                var bmp = image as IBitmap;
                if (bmp != null)
                {
                    bmp.Dispose();
                }
            }
        }
    }

    public class AtomRecordToBitmapSetting : AtomInputSettingBase
    {
        private const string SegRecord = "Record";
        private const string SegConvertMode = "Mode";
        private const string SegWidth = "Width";
        private const string SegHeight = "Height";
        private RefItem<ICogRecord> _record;
        private RecordToBitmapMode _mode = RecordToBitmapMode.RecodToDefault;
        private int _width = 800;
        private int _height = 600;

        public AtomRecordToBitmapSetting()
        {
            // Creating the reference here gives DoSerialize an item to write even for a setting
            // that was never loaded.
            _record = CreateRefItem<ICogRecord>();
        }

        public RecordToBitmapMode Mode
        {
            get => _mode;
            set => _mode = value;
        }

        public RefItem<ICogRecord> Record
        {
            get => _record;
            set => _record = value;
        }

        public int Width
        {
            get => _width;
            set => _width = value;
        }

        public int Height
        {
            get => _height;
            set => _height = value;
        }

        protected override void DoDeserialize(System.Xml.Linq.XElement ele)
        {
            // Attributes that are missing read as type defaults, so the 800×600 defaults do not
            // apply to a loaded setting.
            _mode = XmlHelper.GetAttributeValue<RecordToBitmapMode>(ele, SegConvertMode);
            _width = XmlHelper.GetAttributeValue<int>(ele, SegWidth);
            _height = XmlHelper.GetAttributeValue<int>(ele, SegHeight);

            // This expects a Record element that wraps a RefItem, which is the shape DoSerialize
            // writes.
            _record = CreateRefItem(ele.Element(SegRecord).Element("RefItem")) as RefItem<ICogRecord>;
        }

        protected override System.Xml.Linq.XElement DoSerialize()
        {
            var ele = new System.Xml.Linq.XElement("Setting");
            // The mode is written by its enum name, and DoDeserialize reads it back through the
            // generic attribute helper.
            ele.SetAttributeValue(SegConvertMode, _mode.ToString());
            ele.SetAttributeValue(SegWidth, _width);
            ele.SetAttributeValue(SegHeight, _height);
            ele.Add(new System.Xml.Linq.XElement(SegRecord, _record.Serialize()));
            return ele;
        }
    }
}
