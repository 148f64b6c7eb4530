/*
 * Buffers images from a hardware-triggered camera in a fixed ring of numbered slots. Update writes
 * each new image into the next slot in round-robin order and returns that slot number. GetImage
 * hands a slot's image to one caller and empties the slot, waiting on the slot's event when it is
 * still empty. Set changes how many slots are in use, and ClearCache empties every slot and
 * restarts the ring. One lock guards the slot count and the write position, while each slot pairs
 * its image with a ManualResetEvent.
 */
using System.Collections.Concurrent;
using System.Threading;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.Camera
{
    public class HardTriggerImageManager
    {
        private readonly object _lock = new object();
        public int ImageNum { get; private set; }
        /// <summary>
        /// Starts at -1 so the first GetNextImageIndex call returns slot 0.
        /// </summary>
        private int _imageIndex = -1;
        public int ImageIndex { 
            get
            {
                lock ( _lock )
                {
                    return _imageIndex;
                }
            }
        }
        private ConcurrentDictionary< int, HardImageData> _cache = null;

        public HardTriggerImageManager()
        {
            _cache = new ConcurrentDictionary<int, HardImageData>();
            // Since ImageNum starts at 0, this call builds slots 0 to 9.
            this.Set(10);
        }


        public void Set( int imageNum )
        {
            lock ( _lock )
            {
                if ( imageNum != ImageNum )
                {
                    // Shrinking keeps the slot objects but resets them, and growing builds new
                    // ones. For example, Set(4) after 10 resets slots 4 to 9, and a later Set(6)
                    // creates new objects for slots 4 and 5.
                    if ( imageNum < ImageNum )
                    {
                        for ( var i = imageNum; i < ImageNum; i++ )
                        {
                            _cache[ i ].Reset();
                        }
                    }
                    else
                    {
                        for ( var i = ImageNum; i < imageNum; i++ )
                        {
                            _cache[ i ] = new HardImageData( i );
                        }
                    }
                }
                ImageNum = imageNum; //没有Lock前导致判断异常

                RunningLog.WriteInfo( VPModule.Camera
                    , "HardTriggerImage"
                    , $"Set HardTriggerImage={imageNum}" );
            }
        }

        /// <summary>
        /// 同一个Index只能采集一次，如果要获取同一个Index的图片，需要重新采集
        /// </summary>
        public IImageData GetImage( int index, int timeout = -1)
        {
            // ImageNum is read here without taking the lock.
            if ( index < 0 || index >= ImageNum )
            {
                RunningLog.WriteError( VPModule.Camera, "Camera", "0x00700013", $" Index out of range" );
                return new ImageDataImpl( "IndexOutOfRange" );
            }
            if ( timeout < 0 )
            {
                // The default of -1, or any negative value, becomes an 8000 ms wait.
                timeout = 8000;
            }
            var cache = _cache[ index ];
            //保障同一个index，只会被获取一次，数据全部释放，以下面判断为基准
            var data = cache.ImageData;
            if ( data != null )
            {
                // Emptying the slot means a second call with the same index waits for the next
                // image written there.
                cache.Update( null );
                if ( InstanceLogBase.IsDebugEnable )
                {
                    RunningLog.WriteDebug( VPModule.Camera, nameof(HardTriggerImageManager), $"Get image ({index}) done" );
                }
                return data;
            }
            cache.ManualResetEvent.Reset(); 
            // Reset just before waiting drops any earlier signal, so only an Update or Reset after
            // this point wakes the wait; an image stored between the null check and this Reset
            // is picked up by the second check before waiting.
            if ( cache.ImageData != null || cache.ManualResetEvent.WaitOne( timeout ) )
            {
                data = cache.ImageData;
                if ( data != null )
                {
                    cache.Update( null );
                    return data;
                }
                // This is reached when the event was signalled by a slot Reset, from Set shrinking
                // or from ClearCache, and not by a new image.
                RunningLog.WriteError( VPModule.Camera, "Camera", "0x00700013", $" image is null." );
                return new ImageDataImpl( "GetImageFailed" );
            }
            RunningLog.WriteError( VPModule.Camera, "Camera", "0x00700013", $" timeout." );
            return new ImageDataImpl( "GetImageFailed Timout" );
        }

        public int Update( IImageData imageData )
        {
            // Writes overwrite any image still in the slot, so a consumer that falls a full ring
            // behind loses images.
            var index = GetNextImageIndex();
            _cache[ index ].Update( imageData );
            if ( InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug( VPModule.Camera, nameof(HardTriggerImageManager), $"Update hard trigger image cache" );
            }
            return index;
        }

        private int GetNextImageIndex()
        {
            lock ( _lock )
            {
                _imageIndex += 1;
                // The check uses >= rather than ==, so after Set shrinks the count below the
                // current position the next write starts again at 0. With ImageNum 3, the writes
                // go to 0, 1, 2, 0 and so on.
                if ( _imageIndex >= ImageNum )
                {
                    _imageIndex = 0;
                }
                return _imageIndex;
            }
        }

        /// <summary>
        /// 切换电视机后需要清除掉之前采集的图片信息
        /// </summary>
        public void ClearCache()
        {
            lock ( _lock )
            {
                foreach ( var imageData in _cache )
                {
                    imageData.Value.Reset();
                }
                // Resetting to -1 makes the next Update write slot 0.
                _imageIndex = -1;
            }
        }
    }

    /// <summary>
    /// One ring slot. Nothing here ever clears the event; GetImage does that before it waits.
    /// </summary>
    public class HardImageData
    {
        public int Index { get; }
        public IImageData ImageData { get; private set; } = null;
        public ManualResetEvent ManualResetEvent { get; } = new ManualResetEvent(false);

        public HardImageData( int index )
        {
            Index = index;
        }

        public void Reset()
        {
            ImageData = null;
            ManualResetEvent.Set();
        }

        public void Update( IImageData imageData )
        {
            ImageData = imageData;
            // Update(null), used by GetImage to consume an image, leaves the event unchanged.
            if ( imageData != null )
            {
                ManualResetEvent.Set();
            }
        }
    }
}
