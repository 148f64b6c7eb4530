using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels;
using ThridLibray;
using Xunit;
using IDevice = ThridLibray.IDevice;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace DALMELIO.TalvoDor.Tests
{
    public class StreamingFrameTests
    {
        // While streaming, a frame from a colour camera comes back as a colour image.
        [Fact]
        public void ColourFrameWhileStreaming_IsHandedOnAsColour()
        {
            var image = StreamingDevice(new Bitmap(4, 2, PixelFormat.Format24bppRgb)).GrabImage(100);

            Assert.True(image.IsSuccess);
            Assert.Equal(ImageType.Color, image.Type);
            Assert.Equal(PixelFormat.Format24bppRgb, ((Bitmap)image.Control).PixelFormat);
        }

        // While streaming, a frame that cannot be turned into a bitmap gives a failed image.
        [Fact]
        public void FrameThatCannotBeConvertedWhileStreaming_GivesAFailedImage()
        {
            var image = StreamingDevice(null).GrabImage(100);

            Assert.False(image.IsSuccess);
        }

        // A device that streams the given frame: each wait for a frame gives it at once.
        private static TalvoDorCameraDevice StreamingDevice(Bitmap frame)
        {
            ServiceManager.Instance.RegisterService(typeof(IImageService), new ImageService());
            var device = new TalvoDorCameraDevice(new CameraFeatures(), new TalvoDorCameraInfo(new Fake<IDeviceInfo>().Object));
            var grabbed = new Fake<IGrabbedRawData>(("ToBitmap", args => frame)).Object;
            device._device = new Fake<IDevice>(("WaitForFrameTriggerReady", args => { args[0] = grabbed; return true; })).Object;
            typeof(TalvoDorCameraDevice).GetProperty(nameof(device.IsGrabbing)).SetValue(device, true);
            return device;
        }

        // Answers the calls named in its table and gives every other call its type's default.
        private class Fake<T> : RealProxy
        {
            private readonly Dictionary<string, Func<object[], object>> _calls = new Dictionary<string, Func<object[], object>>();

            public Fake(params (string Name, Func<object[], object> Answer)[] calls) : base(typeof(T))
            {
                foreach (var call in calls)
                    _calls[call.Name] = call.Answer;
            }

            public T Object => (T)GetTransparentProxy();

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var args = call.Args;
                var type = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                object result = _calls.TryGetValue(call.MethodName, out var answer) ? answer(args)
                    : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
        }
    }
}
