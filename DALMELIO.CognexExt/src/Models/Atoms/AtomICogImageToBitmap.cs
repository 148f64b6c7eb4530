/*
 * Turns a referenced ICogImage into an IBitmap published under the "Image" output. DoRun lets the
 * base run first, then resolves the input, clones it with CogImageHelper, wraps the clone in an
 * ICogImageContainer and calls ToBitmap. It fails with 0x0046000B for a missing input and
 * 0x00460008 when no bitmap is produced. When the FactoryDebug IsSnapCacheImage value is "1", each
 * bitmap also goes to a fixed-length queue built with ReturnImage as its callback, which disposes
 * it, and Dispose drains the queue.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using System;
using DALMELIO.Core;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using System.Collections.Generic;

namespace DALMELIO.CognexExt.Models.Atoms
{
    /// <summary>
    /// ICogImage转换为bitmap的Atom。
    /// </summary>
    internal class AtomICogImageToBitmap : AtomBase, IAtomCog, IDisposable
    {
        #region 成员变量
        /// <summary>
        /// "图像"输出项名称。
        /// </summary>
        private const string SegImage = "Image";
        /// <summary>
        /// 图像格式不正确
        /// </summary>
        private const string SegImageFormatIncorrect = "ImageFormatIncorrect";

        /// <summary>
        /// 默认图像输出项的显示名称。
        /// </summary>
        private const string SegImageDisplayName = "Image";
        /// <summary>
        /// Null unless caching is on; every use is guarded by _isSnapCacheImage.
        /// </summary>
        protected ImageQueueFixedLength _images;
        protected bool _isSnapCacheImage;
        /// <summary>
        /// 缓存个数
        /// </summary>
        private int _snapMaxCacheImages;
        #endregion

        /// <summary>
        /// 构造函数。
        /// </summary>
        public AtomICogImageToBitmap()
        {
            // Only the exact string "1" enables caching.
            _isSnapCacheImage = ResourceManager.AppSettings("FactoryDebug", "IsSnapCacheImage", "0") == "1";
            // Three bitmaps are cached when no SnapMaxCacheImages value is configured.
            _snapMaxCacheImages = ResourceManager.GetValue("FactoryDebug", "SnapMaxCacheImages", 3);
            if (_isSnapCacheImage)
                _images = new ImageQueueFixedLength(_snapMaxCacheImages, ReturnImage);
        }

        #region 重写方法

        /// <summary>
        /// 创建<see cref="AtomBase.Setting"/>对象。
        /// </summary>
        protected override void CreateSetting()
        {
            this.Setting = new AtomICogImageToBitmapSetting();
        }

        /// <summary>
        /// 设置默认输出项。
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            // Declares the output as IBitmap, the type DoRun stores under "Image".
            this.AddOutputItem(SegImage, true, typeof(IBitmap), SegImageDisplayName);
        }

        /// <summary>
        /// 主要处理操作。
        /// </summary>
        /// <returns></returns>
        protected override AtomStatus DoRun()
        {
            //使用者需要检查输入参数，并给出最终状态值。
            //使用者需要填充输出。
            //输出状态值考虑：1、初始化失败，2、硬件连接后的初始化失败、3、输入不满足要求、4、输入满足要求，但算法匹配不成功、5、成功。

            //在AtomBase中的方法，如果要修改状态，设置了错误信息，一般情况下都会直接返回Error状态，因此如果调用了，就直接Return调用的返回结果，不再判断状态是否已经成功。
            AtomStatus result = base.DoRun();
            // A non-success base status is returned unchanged, keeping whatever error info the
            // base set.
            if (result != AtomStatus.Succeeded)
            {
                return result;
            }
            AtomICogImageToBitmapSetting settingData = this.Setting as AtomICogImageToBitmapSetting;

            ICogImage imageTemp = settingData.GetReferencedData<ICogImage>(settingData.Image);

            // A missing input sets 0x0046000B with no message text and stops before any
            // conversion.
            if (imageTemp == null)
            {
                string msg = this.Translate("InputDataIsNull");
                this.SetErrorInfo("0x0046000B", null);
                return AtomStatus.Failed;
            }
            // The conversion works on the clone, not on the referenced image object.
            imageTemp = CogImageHelper.CloneImage(imageTemp, true);
            ICogImageContainer iImage   = new ICogImageContainer(imageTemp);
            // ToBitmap may return null, and that case is reported below as a format error.
            IBitmap bitmap = iImage.ToBitmap();
            if (bitmap == null)
            {
                string msg = this.Translate(SegImageFormatIncorrect);
                this.SetErrorInfo("0x00460008", null);
                return AtomStatus.Failed;
            }
            // With caching on, the bitmap published here is the same instance that goes into the
            // queue.
            this.OutputItems.SetValueByName(SegImage, bitmap);

            if (_isSnapCacheImage)
                _images.Enqueue(bitmap);

            return AtomStatus.Succeeded;
        }

        /// <summary>
        /// 深度拷贝，本Atom完全拷贝所有信息。
        /// </summary>
        /// <returns></returns>
        public override IAtom Clone()
        {
            // The constructor re-reads the caching settings for the copy before DoClone copies the
            // atom state.
            AtomICogImageToBitmap result = new AtomICogImageToBitmap();
            this.DoClone(result);
            return result;
        }

        /// <summary>
        /// 验证。
        /// </summary>
        /// <returns></returns>
        public override bool Validate()
        {
            bool result = base.Validate();
            AtomICogImageToBitmapSetting settingData = this.Setting as AtomICogImageToBitmapSetting;

            // An unset Image reference fails validation with 0x00460009.
            if (!settingData.ContainsReference(settingData.Image))
            {
                string info = string.Format(this.Translate("ImageNotConfig"), this.DisplayName);
                this.AppendBuildMessage("0x00460009", null, InfoType.Error);
                result = false;
            }
            return result;
        }
        #endregion
        #region 内存管理
        /// <summary>
        /// Queue callback: it disposes the item when it is an IBitmap and ignores anything else.
        /// </summary>
        protected void ReturnImage(IImage image)
        {
            IBitmap iImage = image as IBitmap;
            if (iImage!= null)
            {
                if (iImage != null)
                    iImage.Dispose();
            }
        }
        /// <summary>
        /// Drains only when caching is on, because _images is null otherwise.
        /// </summary>
        public void Dispose()
        {
            if (_isSnapCacheImage)
                _images.DequeueAll();
        }
        #endregion
    }
}
