/*
 * Wraps a referenced IBitmap in an ICogImageContainer and publishes the container's Control, as an
 * ICogImage, under the "Image" output. DoRun first lets the base run and returns its status
 * unchanged on failure. It then reads the bitmap through the setting's RefItem and fails with an
 * error code when the bitmap, its Control or the container's Control is null. When the
 * FactoryDebug IsSnapCacheImage value is "1", each container is also handed to a fixed-length
 * queue built with ReturnImage as its callback, which disposes what it receives, and Dispose
 * drains that queue. UpdateCommonResultStatus also forwards the TimeUsed result to the analysis
 * service while that service reports Valid.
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
    /// 将第三方图像格式转换为ICogImage的Atom。
    /// </summary>
    public class AtomBitmapToICogImage : AtomBase, IAtomSnap, ITimeConsuming, IDisposable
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
        /// "图像"输出项显示名称。
        /// </summary>
        private const string SegImageDisplayName = "Image";
        /// <summary>
        /// Created only in the constructor and only when snap caching is on, so it stays null
        /// otherwise; every use below is guarded by _isSnapCacheImage for that reason.
        /// </summary>
        protected ImageQueueFixedLength _images;
        protected bool _isSnapCacheImage;
        /// <summary>
        /// Read with Boolean.Parse, so a configured value other than "true" or "false"
        /// (case-insensitive) throws FormatException while the atom is being constructed.
        /// </summary>
        protected bool _useMemoryPool;
        /// <summary>
        /// Resolved once, when the instance is initialized. Its Valid flag is checked before any
        /// time is submitted.
        /// </summary>
        private ICTAnalysisService _analysisService = ServiceManager.Instance.GetService<ICTAnalysisService>();
        /// <summary>
        /// 缓存个数
        /// </summary>
        private int _snapMaxCacheImages;

        #endregion

        /// <summary>
        /// 构造函数。
        /// </summary>
        public AtomBitmapToICogImage()
        {
            // Only the exact string "1" turns caching on; a value such as "true" or "yes" leaves
            // it off.
            _isSnapCacheImage = ResourceManager.AppSettings("FactoryDebug", "IsSnapCacheImage", "0") == "1";
            _useMemoryPool = System.Boolean.Parse(ResourceManager.AppSettings("ImageMemoryPool", "UseMemoryPool", "false"));
            // Falls back to 3 cached images when the FactoryDebug section has no
            // SnapMaxCacheImages entry.
            _snapMaxCacheImages = ResourceManager.GetValue("FactoryDebug", "SnapMaxCacheImages", 3);
            // The queue is built after both settings are read because its length comes from
            // _snapMaxCacheImages, and ReturnImage is the callback it is given for disposing
            // images.
            if (_isSnapCacheImage)
                _images = new ImageQueueFixedLength(_snapMaxCacheImages, ReturnImage);
        }

        #region 重写方法

        /// <summary>
        /// 创建<see cref="AtomBase.Setting"/>对象。
        /// </summary>
        protected override void CreateSetting()
        {
            this.Setting = new AtomBitmapToICogImageSetting();
        }

        /// <summary>
        /// 设置默认输出项。
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            this.AddOutputItem(SegImage, true, typeof(ICogImage), SegImageDisplayName);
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
            // Any non-success status from the base run is returned as is, so the error info it set
            // is kept.
            if (result != AtomStatus.Succeeded)
            {
                return result;
            }
            AtomBitmapToICogImageSetting settingData = this.Setting as AtomBitmapToICogImageSetting;
            // The result is null-checked below rather than trusted, because the reference may
            // yield nothing.
            IBitmap bitmap = settingData.GetReferencedData<IBitmap>(settingData.Image);

            // A missing bitmap and a bitmap with no Control are treated alike and report
            // 0x0046000B. Translate may return null, so an empty message is used instead.
            if (bitmap == null || bitmap.Control == null)
            {
                string msg = this.Translate("InputDataIsNull") ?? "";
                this.SetErrorInfo("0x0046000B", msg);
                return AtomStatus.Failed;
            }
            IICogImage outputImage = null;
            // The container is built from the whole bitmap object. Whether a usable Cognex image
            // came out is judged only by its Control below.
            outputImage = new ICogImageContainer(bitmap);

            // A container without a Control reports 0x00460008 under the ImageFormatIncorrect
            // text.
            if (outputImage == null || outputImage.Control == null)
            {
                string msg = this.Translate(SegImageFormatIncorrect) ?? "";
                this.SetErrorInfo("0x00460008", msg);
                return AtomStatus.Failed;
            }
            // Only the Control, cast to ICogImage, is published. The container itself is kept only
            // by the cache.
            this.OutputItems.SetValueByName(SegImage, outputImage.Control as ICogImage);

            // With caching on, the container is queued, and the queue's ReturnImage callback
            // disposes it.
            if (_isSnapCacheImage)
                _images.Enqueue(outputImage);
            return AtomStatus.Succeeded;
        }

        /// <summary>
        /// 深度拷贝，本Atom完全拷贝所有信息。
        /// </summary>
        /// <returns></returns>
        public override IAtom Clone()
        {
            // Building through the constructor re-reads the FactoryDebug and memory-pool settings
            // for the copy. DoClone then copies the remaining atom state.
            AtomBitmapToICogImage result = new AtomBitmapToICogImage();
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
            AtomBitmapToICogImageSetting settingData = this.Setting as AtomBitmapToICogImageSetting;

            // Validation fails when the Image reference has not been set up; error 0x00460009 is
            // appended to the build messages.
            if (!settingData.ContainsReference(settingData.Image))
            {
                string info = string.Format(this.Translate("ImageNotConfig"), this.DisplayName);
                this.AppendBuildMessage("0x00460009", null, InfoType.Error);
                result = false;
            }
            return result;
        }
        #endregion

        #region 性能统计

        protected override void UpdateCommonResultStatus(bool runResult, DateTime startTime, DateTime endTime)
        {
            base.UpdateCommonResultStatus(runResult, startTime, endTime);

            // When the service is not Valid, nothing is submitted and the base status update alone
            // applies.
            if (_analysisService.Valid)
            {
                object value = this.CommonResultItems.GetValueByName("TimeUsed");
                // Only a boxed double is forwarded. For example, a TimeUsed of 12.5 is submitted
                // under this atom's DisplayName, while a missing or non-double value is skipped.
                if (value is double)
                {
                    SubmitTimeUsed(this.DisplayName, (double)value);
                }
            }
        }
        public void SubmitTimeUsed(string name, double timeUsed)
        {
            _analysisService.Add(name, timeUsed);
        }
        #endregion
        #region 内存管理
        /// <summary>
        /// Callback passed to the cache queue. Anything that is not an IICogImage is ignored, and
        /// an IICogImage is disposed.
        /// </summary>
        protected void ReturnImage(IImage image)
        {
            IICogImage iImage = image as IICogImage;
            if (iImage != null)
            {
                if (iImage != null)
                    iImage.Dispose();
            }
        }
        /// <summary>
        /// Draining applies only when caching is on, since _images is null otherwise.
        /// </summary>
        public void Dispose()
        {
            if (_isSnapCacheImage)
                _images.DequeueAll();
        }
        #endregion
    }
}
