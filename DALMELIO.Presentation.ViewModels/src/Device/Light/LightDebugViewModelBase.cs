/*
 * Runs a repeated brightness test on a light controller and mirrors each value it sends into the
 * channel list of the owning light view model. Two check boxes choose the test modes, and CanTest
 * refuses to start until at least one is ticked. When a test starts, OnTest runs on a worker
 * thread and calls Test once per round until the round count is reached or IsTesting turns false.
 * Each round writes random brightness to the device and then updates the matching UI items through
 * the main dispatcher.
 */
using System;
using System.Linq;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Threads;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Presentation.ViewModels.Device.Light
{
    /// <summary>
    /// Test page for light devices; Device is expected to implement ILightController, since
    /// LightDevice casts it directly.
    /// </summary>
    public class LightDebugViewModelBase : DeviceDebugViewModelBase
    {
        public CheckBoxHeaderViewModel SingleChannel { get; }
        public CheckBoxHeaderViewModel MultiChannles { get; }
        public DALMELIO.Models.Base.Specific.ILightController LightDevice => (DALMELIO.Models.Base.Specific.ILightController)Device;
        public LightViewModelBase LightVm { get; }

        public LightDebugViewModelBase(LightViewModelBase deviceViewModel) : base(deviceViewModel)
        {
            LightVm = deviceViewModel;
            // The check boxes read and write the two private flags through their getter and setter
            // lambdas, so the flags always reflect the UI state.
            SingleChannel = new CheckBoxHeaderViewModel("Light.Test.SingleChannel", x => _singleChannel = x, () => _singleChannel);
            MultiChannles = new CheckBoxHeaderViewModel("Light.Test.MultiChannles", x => _multiChannel = x, () => _multiChannel);
            Items.Add(SingleChannel);
            Items.Add(MultiChannles);
        }
        bool _singleChannel;
        bool _multiChannel;

        /// <summary>
        /// Base checks run first; only if they pass does the mode selection matter, and then a
        /// missing selection shows a tip and blocks the test.
        /// </summary>
        protected override bool CanTest()
        {
            var canTest = base.CanTest();
            if(canTest)
            {
                canTest = _singleChannel || _multiChannel;
                if(!canTest)
                {
                    MessageBoxService.ShowMessageBox("Tips", "DeviceTest.TestItemNotSelected", "DeviceManagerWindow");
                    return false;
                }
            }
            return canTest;
        }
        System.Threading.Thread _thread;
        protected override void OnTestStarted()
        {
            // OnTest is handed to ThreadManager.Create so that the test loop and its sleeps stay
            // off the UI thread.
            _thread = ThreadManager.Create($"{Device.DisplayName} Test Started", OnTest);
        }
        uint OnTest(object arg)
        {
            // A Times of 0 is run as one round, and -1 loops until the test is stopped; for
            // example, Times = 3 gives three calls to Test with 20 ms pauses between them.
            int testTimes = Times == 0 ? 1 : Times;
            int cur = 0;
            while (true)
            {
                if (!IsTesting) break;
                Test();
                cur++;
                if (testTimes != -1 && cur >= testTimes) break;
                Thread.Sleep(20);
            }
            // StopTest is called only when the round count ended the loop; if the test was already
            // stopped from outside, it is not stopped again.
            if (IsTesting) StopTest();
            return 0;
        }
        void Test()
        {
            // The channel list is copied once so that both modes use the same snapshot for this
            // round.
            LampChannelInfo[] channels = LightDevice.Channels.ToArray();
            if (_singleChannel)
            {
                foreach (var channel in channels)
                {
                    // Random.Next with an upper bound of 256 gives values from 0 to 255, the full
                    // byte range.
                    byte brightness = (byte)Random.Next(0, 256);
                    LightDevice.SetChannel(channel, brightness);
                    // Invoke waits for the UI update, so each channel is shown before the next one
                    // is sent; items are matched by ChannelIndex, and channels with no UI item are
                    // skipped.
                    ServiceManager.MainDispatcher.Invoke(() => 
                    {
                        var model = LightVm.Channels.Items.FirstOrDefault(x => x.ChannelIndex == channel.ChannelIndex);
                        if(model != null)
                        {
                            model.Value = brightness;
                        }
                    });
                    Thread.Sleep(20);
                }
            }
            // When both modes are ticked, a round runs the per-channel pass first and then this
            // single bulk write.
            if (_multiChannel)
            {
                byte[] bytes = new byte[channels.Length];
                for (int i = 0; i < bytes.Length; i++)
                {
                    bytes[i] = (byte)Random.Next(0, 256);
                }
                LightDevice.SetChannels(channels, bytes);
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    var items = LightVm.Channels.Items.ToArray();
                    // UI items are matched by position, and the loop stops at the shorter of the
                    // item list and the byte array.
                    for (int i = 0; i < items.Length && i < bytes.Length; i++)
                    {
                        items[i].Value = bytes[i];
                    }
                });
            }
        }

    }
}
