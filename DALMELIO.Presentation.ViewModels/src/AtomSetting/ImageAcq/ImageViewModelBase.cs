/*
 * Base for a preview image that produces two renderable sources on demand: a full-size one and a
 * small thumbnail. Neither source is held strongly. Each getter returns the weakly referenced
 * source if it is still alive; otherwise it returns null and queues a background load. That load
 * later assigns the source, raising PropertyChanged, so a binding reads the property again and
 * finds the result. The status properties go from Loading to Ready or Error, and the Cancel
 * methods stop a queued load. Subclasses supply the actual conversions and pixel lookup, and
 * LoadImageThreadPool is the process-wide pair of task factories the loads run on.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    public abstract class ImageViewModelBase : ViewModel
    {
        #region 字段
        private ImageStatus _originalStatus = ImageStatus.Loading;
        private ImageStatus _thumbnailStatus = ImageStatus.Loading;
        /// <summary>
        /// Weak so the large source can be garbage-collected once nothing displays it; the getter
        /// then loads it again.
        /// </summary>
        private WeakReference<IImageSource> _originalImageSource;
        private WeakReference<IImageSource> _thumbnailImageSource;

        private string _sn;
        private int _counterCurrentValue;
        private bool _isCurrent;
        private bool _isNext;

        /// <summary>
        /// Replaced each time a load starts, and disposed and nulled by the load when it finishes.
        /// </summary>
        private CancellationTokenSource _thumbnailCancelTokenSource;
        private CancellationTokenSource _originalCancelTokenSource;

        /// <summary>
        /// Held by a running load; subclasses take them too, so memory is not freed while a source
        /// is being built.
        /// </summary>
        protected object _lockOriginalImageSource = new object();
        protected object _lockThumbnailImageSource = new object();
        #endregion

        public abstract string Info { get; }

        public abstract PictureColor Color { get; }

        protected ImageViewModelBase()
        {
        }

        protected abstract void InnerFreeMemory();
        public abstract object GetRawData();
        public abstract VPColor GetPixelInfo(int x, int y, double displayWidth, double displayHeight, out int actualX, out int actualY);
        protected abstract IImageSource CreateOriginalImageSource();//Alg Thread
        protected abstract IImageSource CreateThumbnailImageSource();//Alg Thread

        public string SN
        {
            get
            {
                return _sn;
            }

            set
            {
                if (_sn != value)
                {
                    _sn = value;
                    RaisePropertyChanged(nameof(SN));
                }
            }
        }

        public bool IsCurrent
        {
            get
            {
                return _isCurrent;
            }

            set
            {
                if (_isCurrent != value)
                {
                    _isCurrent = value;
                    RaisePropertyChanged(nameof(IsCurrent));
                }
            }
        }

        public bool IsNext
        {
            get
            {
                return _isNext;
            }

            set
            {
                if (_isNext != value)
                {
                    _isNext = value;
                    RaisePropertyChanged(nameof(IsNext));
                }
            }
        }

        public IImageSource OriginalImageSource
        {
            get
            {
                IImageSource imageSrc = null;
                // Starts a load on first access and whenever the earlier source has been
                // collected. Each such read queues another load and itself returns null.
                if (_originalImageSource?.TryGetTarget(out imageSrc) != true)//硬引用已经被释放
                {
                    LoadOriginalImageSourceAsync();
                }
                return imageSrc;
            }
            set
            {
                // Every assignment replaces the weak reference and notifies, which is how a
                // finished background load reaches the view.
                _originalImageSource = new WeakReference<IImageSource>(value);
                RaisePropertyChanged(nameof(OriginalImageSource));
            }
        }

        public IImageSource ThumbnailImageSource
        {
            get
            {
                IImageSource imageSrc = null;
                if (_thumbnailImageSource?.TryGetTarget(out imageSrc) != true)//硬引用已经被释放
                {
                    LoadThumbnailImageSourceAsync();
                }
                return imageSrc;
            }
            set
            {
                _thumbnailImageSource = new WeakReference<IImageSource>(value);
                RaisePropertyChanged(nameof(ThumbnailImageSource));
            }
        }

        public ImageStatus OriginalImageStatus
        {
            get { return _originalStatus; }
            private set
            {
                if (_originalStatus != value)
                {
                    _originalStatus = value;
                    RaisePropertyChanged(nameof(OriginalImageStatus));
                }
            }
        }

        public ImageStatus ThumbnailStatus
        {
            get { return _thumbnailStatus; }
            private set
            {
                if(_thumbnailStatus != value)
                {
                    _thumbnailStatus = value;
                    RaisePropertyChanged(nameof(ThumbnailStatus));
                }
            }
        }

        public int CounterCurrentValue
        {
            get
            {
                return _counterCurrentValue;
            }

            set
            {
                if (_counterCurrentValue != value)
                {
                    _counterCurrentValue = value;
                    RaisePropertyChanged(nameof(CounterCurrentValue));
                }
            }
        }

        public void FreeMemory()
        {
            InnerFreeMemory();
        }

        private void LoadOriginalImageSourceAsync()
        {
            // Status becomes Loading on the calling thread before the work is queued.
            OriginalImageStatus = ImageStatus.Loading;
            _originalCancelTokenSource = new CancellationTokenSource();
            // The token is also passed to the task factory, so a load cancelled before it starts
            // never runs.
            LoadImageThreadPool.Instance.OriginalStartNew(() =>
            {
                // If another load of the same image holds the lock, this task exits without
                // touching status and the running load settles it.
                if (System.Threading.Monitor.TryEnter(_lockOriginalImageSource))
                {
                    try
                    {
                        // Cancellation after queuing ends the task with the status still Loading.
                        _originalCancelTokenSource?.Token.ThrowIfCancellationRequested();

                        var imageSrc = CreateOriginalImageSource();
                        if (imageSrc == null)
                        {
                            // A subclass returning null, for instance when no bitmap is available,
                            // marks the image as failed; any exception does the same.
                            OriginalImageStatus = ImageStatus.Error;
                        }
                        else
                        {
                            OriginalImageSource = imageSrc;//内部触发RaisePropertyChanged
                            OriginalImageStatus = ImageStatus.Ready;
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        return; 
                    }
                    catch (Exception)
                    {
                        OriginalImageStatus = ImageStatus.Error;
                    }
                    finally
                    {
                        System.Threading.Monitor.Exit(_lockOriginalImageSource);
                        _originalCancelTokenSource?.Dispose();
                        _originalCancelTokenSource = null;
                    }
                }
            }, _originalCancelTokenSource.Token);
        }

        private void LoadThumbnailImageSourceAsync()
        {
            // Same sequence as the original load, using the thumbnail lock, token and scheduler.
            ThumbnailStatus = ImageStatus.Loading;
            _thumbnailCancelTokenSource = new CancellationTokenSource();
            LoadImageThreadPool.Instance.ThumbnailStartNew(() =>
            {
                if (System.Threading.Monitor.TryEnter(_lockThumbnailImageSource))
                {
                    try
                    {
                        _thumbnailCancelTokenSource?.Token.ThrowIfCancellationRequested();

                        var imageSrc = CreateThumbnailImageSource();
                        if (imageSrc == null)
                        {
                            ThumbnailStatus = ImageStatus.Error;
                        }
                        else
                        {
                            ThumbnailImageSource = imageSrc;//内部触发RaisePropertyChanged
                            ThumbnailStatus = ImageStatus.Ready;
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        return;
                    }
                    catch (Exception)
                    {
                        ThumbnailStatus = ImageStatus.Error;
                    }
                    finally
                    {
                        System.Threading.Monitor.Exit(_lockThumbnailImageSource);
                        _thumbnailCancelTokenSource?.Dispose();
                        _thumbnailCancelTokenSource = null;
                    }
                }
            }, _thumbnailCancelTokenSource.Token);
        }

        public void CancelLoadOriginal()
        {
            try
            {
                // Cancel on a source already disposed by a finished load throws
                // ObjectDisposedException; that, like any other exception, is swallowed here.
                _originalCancelTokenSource?.Cancel();
            }
            catch(Exception)
            {
                //eat
            }
        }

        public void CancelLoadThumbnail()
        {
            try
            {
                _thumbnailCancelTokenSource?.Cancel();
            }
            catch (Exception)
            {
                //eat
            }
        }

        protected IImageSource ImageToBitmapImage(IBitmap img)
        {
            var imageService = ServiceManager.Instance.GetService<IImageService>();
            var bitmapImage = imageService.ImageToBitmapImage(img);
            // Frozen so that a source created on a loader thread can be used on the UI thread.
            bitmapImage.Freeze();
            return bitmapImage;
        }

        //永远小于100，60
        protected void CalcScale(IBitmap image, out int width, out int height)
        {
            width = height = 0;
            // A null image yields 0 by 0.
            if (image == null) return;

            // Fits the image into a 100 by 60 box while keeping its aspect ratio. A 1000x400 image
            // scales by 0.1 to 100x40. A 400x1000 image fails the height test and becomes 24x60
            // using the 0.06 height scale.
            var widthScale = 100.0f / image.Width;
            var heightScale = 60.0f / image.Height;
            if (60 >= image.Height * widthScale)
            {
                width = 100;
                height = (int)(image.Height * widthScale);
            }
            else
            {
                height = 60;
                width = (int)(image.Width * heightScale);
            }
        }



        /// <summary>
        /// This base version keeps nothing alive; subclasses may return an object that the caller
        /// holds to stop weakly referenced data from being collected.
        /// </summary>
        public virtual object HoldOn()
        {
            return null;
        }

        protected override void OnClean()
        {
            base.OnClean();

            //提前释放大内存，处理CurrentImage == Image的情况
            FreeMemory();
        }
    }

    /// <summary>
    /// Lazily created singleton holding two task factories, one for full-size loads and one for
    /// thumbnails, so the two kinds of work are queued separately.
    /// </summary>
    public class LoadImageThreadPool
    {
        public static LoadImageThreadPool Instance => mInstance.Value;
        private static Lazy<LoadImageThreadPool> mInstance = new Lazy<LoadImageThreadPool>(()=> { return new LoadImageThreadPool(); });

        private TaskFactory mOriginalTaskFactory;
        private TaskFactory mThubnailTaskFactory;
        private LoadImageThreadPool()
        {
            // Full-size loads use a scheduler built with level 2, and thumbnails use one built
            // with level 10.
            mOriginalTaskFactory = new TaskFactory(new LimitedConcurrencyLevelTaskScheduler(2));
            mThubnailTaskFactory = new TaskFactory(new LimitedConcurrencyLevelTaskScheduler(10));
        }

        public Task OriginalStartNew(Action action, CancellationToken cancelToken)
        {
            return mOriginalTaskFactory.StartNew(action, cancelToken);
        }

        public Task ThumbnailStartNew(Action action, CancellationToken cancelToken)
        {
            return mThubnailTaskFactory.StartNew(action, cancelToken);
        }
    }
}
