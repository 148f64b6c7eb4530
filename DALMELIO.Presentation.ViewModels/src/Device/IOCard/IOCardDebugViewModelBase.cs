/*
 * Adds a read/write test to the I/O card debug view, where two check boxes choose which parts run.
 * Starting the test runs a loop on a named thread that writes random values to every output and
 * reads every input. Each value read is pushed into the card's input list on the main dispatcher.
 * The loop ends after the requested number of passes or when IsTesting turns false, and it calls
 * StopTest only if testing is still on.
 */
using System;
using System.Linq;
using System.Threading;
using DALMELIO.Core.Threads;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Core;

namespace DALMELIO.Presentation.ViewModels.Device.IOCard
{
    public class IOCardDebugViewModelBase : DeviceDebugViewModelBase
    {
        bool _isReadTest;
        bool _isWriteTest;
        private Thread _thread;

        public CheckBoxHeaderViewModel IsReadTest { get; }

        public CheckBoxHeaderViewModel IsWriteTest { get; }

        public IOCardViewModelBase IOCardVm { get; }

        public IIO IODevice { get { return (IIO)Device; } }

        public IOCardDebugViewModelBase(IOCardViewModelBase deviceViewModel) : base(deviceViewModel)
        {
            IOCardVm = deviceViewModel;
            IsReadTest = new CheckBoxHeaderViewModel("IOCard.Test.ReadTestEnabel", (x) => _isReadTest = x, () => _isReadTest);
            IsWriteTest = new CheckBoxHeaderViewModel("IOCard.Test.WriteTestEnabel", (x) => _isWriteTest = x, () => _isWriteTest);
            Items.Add(IsReadTest);
            Items.Add(IsWriteTest);
        }

        /// <summary>
        /// Adds one check to the base one: at least one of the two tests must be ticked; otherwise
        /// a tip appears in the device manager window and the test does not start.
        /// </summary>
        protected override bool CanTest()
        {
            bool result = base.CanTest();
            if (result)
            {
                result = _isReadTest || _isWriteTest;
                if (!result)
                {
                    MessageBoxService.ShowMessageBox("Tips", "DeviceTest.TestItemNotSelected", "DeviceManagerWindow");
                    return false;
                }
            }
            return result;
        }

        protected override void OnTestStarted()
        {
            _thread = ThreadManager.Create(Device.DisplayName + " Test Started", OnTest);
        }

        uint OnTest(object arg)
        {
            // A Times of 0 runs once and -1 runs until stopped; for example, Times = 3 gives three
            // passes with 20 ms pauses between them.
            int times = Times == 0 ? 1 : Times;
            int currentTimes = 0;
            while (true)
            {
                if (!IsTesting)
                {
                    break;
                }
                Test();
                currentTimes++;
                if (times != -1 && currentTimes >= times)
                {
                    break;
                }
                Thread.Sleep(20);
            }
            // Stops only when the loop ended by count; when it was stopped from outside, IsTesting
            // is already false.
            if (IsTesting)
            {
                StopTest();
            }
            return 0;
        }

        void Test()
        {
            if (_isWriteTest)
            {
                // Outputs are copied to an array before looping, and each output gets a random
                // true or false, with a 10 ms pause between writes.
                var objs = IODevice.Outputs.ToArray();
                if (objs.Length != 0)
                {
                    foreach (var item in objs)
                    {
                        IODevice.WriteIO(item, Random.Next(0, 1000000) % 2 == 1);
                        Thread.Sleep(10);
                    }
                }
            }
            if (_isReadTest)
            {
                var objs = IODevice.Inputs.ToArray();
                if (objs.Length != 0)
                {
                    foreach (var item in objs)
                    {
                        var input = item;
                        var value = IODevice.ReadIO(input);
                        // The read happens on the test thread, but the bit item is updated on the
                        // main dispatcher. It passes false for callback, unlike the
                        // BitValueChanged path, which passes true.
                        ServiceManager.MainDispatcher.Invoke(new Action(() =>
                        {
                            IOCardVm.InputsVm.UpdateBitValue(input.BitIndex, value, false);
                        }));
                        Thread.Sleep(10);
                    }
                }
            }
        }
    }
}
