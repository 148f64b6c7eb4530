/*
 * Debug panel for PLC load tests. It builds a read group and a write group, each with an enable
 * checkbox, an interval in milliseconds (10 to 60000) and a thread count (1 to 60), all backed by
 * private fields. CanTest requires at least one address and at least one enabled test. Starting a
 * test creates the configured number of read and write threads. Each thread repeatedly reads, or
 * writes a random value to, one address chosen by its index, sleeping the interval between passes.
 * A thread that reaches its pass count while the test still runs waits a second and stops the
 * whole test.
 */
using System.Linq;
using System.Threading;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Threads;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Presentation.ViewModels.Device.PLC
{
    public class PlcDebugViewModelBase : DeviceDebugViewModelBase
    {
        public CheckBoxHeaderViewModel IsReadTest { get; }
        public CheckBoxHeaderViewModel IsWriteTest { get; }
        public IntTextBoxHeaderViewModel ReadInterval { get; }
        public IntTextBoxHeaderViewModel WriteInterval { get; }
        public IntTextBoxHeaderViewModel ReadThreads { get; }
        public IntTextBoxHeaderViewModel WriteThreads { get; }
        private int _readInterval = 50;
        private int _writeInterval = 50;
        private int _readThreads = 1;
        private int _writeThreads = 1;
        public GroupHeaderControlViewModel ReadGroup { get; }
        public GroupHeaderControlViewModel Writeroup { get; }
        private bool _isReadTest;
        private bool _isWriteTest;
        public IPLC PLCDevice => (IPLC)Device;
        public PlcDeviceAbstractViewModelBase PlcDeviceVm { get; }
        public PlcDebugViewModelBase(PlcDeviceAbstractViewModelBase deviceViewModel) : base(deviceViewModel)
        {
            PlcDeviceVm = deviceViewModel;
            // Both checkboxes use the same label; the enclosing groups tell read and write apart.
            IsReadTest = new CheckBoxHeaderViewModel("PLC.Test.Enabel", x => { _isReadTest = x; }, () => { return _isReadTest; });
            IsWriteTest = new CheckBoxHeaderViewModel("PLC.Test.Enabel", x => { _isWriteTest = x; }, () => { return _isWriteTest; });
            ReadInterval = new IntTextBoxHeaderViewModel("PLC.Test.Interval", x => { _readInterval = x; }, () => { return _readInterval; })
            {
                InputControl = NumbericInputControlEnum.NumbericInput,
                MinValue = 10,
                MaxValue = 60000
            };
            WriteInterval = new IntTextBoxHeaderViewModel("PLC.Test.Interval", x => { _writeInterval = x; }, () => { return _writeInterval; })
            {
                InputControl = NumbericInputControlEnum.NumbericInput,
                MinValue = 10,
                MaxValue = 60000
            };
            ReadThreads = new IntTextBoxHeaderViewModel("PLC.Test.Threads", x => { _readThreads = x; }, () => { return _readThreads; })
            {
                InputControl = NumbericInputControlEnum.NumbericInput,
                MinValue = 1,
                MaxValue = 60
            };
            WriteThreads = new IntTextBoxHeaderViewModel("PLC.Test.Threads", x => { _writeThreads = x; }, () => { return _writeThreads; })
            {
                InputControl = NumbericInputControlEnum.NumbericInput,
                MinValue = 1,
                MaxValue = 60
            };
            ReadGroup = new GroupHeaderControlViewModel("PLC.Test.ReadTest");
            Writeroup = new GroupHeaderControlViewModel("PLC.Test.WriteTest");
            ReadGroup.Add(IsReadTest);
            ReadGroup.Add(ReadInterval);
            ReadGroup.Add(ReadThreads);

            Writeroup.Add(IsWriteTest);
            Writeroup.Add(WriteInterval);
            Writeroup.Add(WriteThreads);
            Items.Add(ReadGroup);
            Items.Add(Writeroup);
        }

        public override void UpdateControlState()
        {
            base.UpdateControlState();
        }

        protected override bool CanTest()
        {
            bool baseValue = base.CanTest();
            if (baseValue)
            {
                // Only checked when the base allows testing; a PLC with no addresses shows a tip
                // and refuses.
                if (PLCDevice.AddressInfos.Count == 0)
                {
                    MessageBoxService.ShowMessageBox("Tips", "PLC.Test.AddressInfosZero", "DeviceManagerWindow", MessageBoxButtonEnum.OK, true);
                    return false;
                }

                // At least one of the read and write tests must be enabled.
                baseValue = _isReadTest || _isWriteTest;
                if (!baseValue)
                {
                    MessageBoxService.ShowMessageBox("Tips", "DeviceTest.TestItemNotSelected", "DeviceManagerWindow", MessageBoxButtonEnum.OK, true);
                    return false;
                }
            }

            return baseValue;
        }

        protected override void OnTestStarted()
        {
            // Read and write tests can run at the same time, each on its own threads.
            if (_isReadTest)
            {
                StartReadTest();
            }

            if (_isWriteTest)
            {
                StartWriteTest();
            }
        }

        private void StartReadTest()
        {
            // The thread count is read once, so changing it during a test does not add or remove
            // threads.
            var threading = _readThreads;
            for (var i = 0; i < threading; i++)
            {
                PlcTestThreadContextInfo testContextInfo = new PlcTestThreadContextInfo { ThreadIndex = i };
                ThreadManager.Create(string.Format("Plc {0} Test Read {1}", PLCDevice.DisplayName, i), OnTestPlcRead, testContextInfo);
            }
        }
        /// <summary>
        /// Carries the thread index into the thread entry point, which receives a single object
        /// argument.
        /// </summary>
        private class PlcTestThreadContextInfo
        {
            public int ThreadIndex { get; set; }
        }

        private uint OnTestPlcRead(object arg)
        {
            var testArg = (PlcTestThreadContextInfo)arg;
            // A Times of 0 runs one pass and -1 runs until the test stops. For example, Times 5
            // gives five reads, then the thread exits.
            var execCount = Times == 0 ? 1 : Times;
            var readCount = 0;
            while (true)
            {
                // The address list is read on every pass, so changes during the test are picked up
                // and an empty list ends the loop.
                var addressInfos = PLCDevice.AddressInfos;
                if (IsTesting == false || addressInfos.Count == 0)
                {
                    break;
                }

                // With 3 threads and 2 addresses, threads 0, 1 and 2 use addresses 0, 1 and 0.
                // Each thread stays on one address while the count is unchanged.
                var current = testArg.ThreadIndex % addressInfos.Count;
                var addressInfo = addressInfos.ElementAt(current);
                PLCDevice.Read(addressInfo);

                readCount++;
                if (execCount != -1)
                {
                    if (readCount >= execCount)
                    {
                        break;
                    }
                }

                // Pause for the configured read interval.
                Thread.Sleep(_readInterval);
            }

            // When more than one thread runs, the first to finish its count while the test is
            // still running stops the test. The other threads then see IsTesting false and exit at
            // their next check.
            if (IsTesting)
            {
                Thread.Sleep(1000);
                StopTest();
            }

            return 0;
        }

        private void StartWriteTest()
        {
            // Read once, as in StartReadTest.
            var threading = _writeThreads;
            for (var i = 0; i < threading; i++)
            {
                var testContextInfo = new PlcTestThreadContextInfo { ThreadIndex = i };
                ThreadManager.Create(string.Format("Plc {0} Test Write {1}", PLCDevice.DisplayName, i), OnTestPlcWrite, testContextInfo);
            }
        }
        private uint OnTestPlcWrite(object arg)
        {
            var testArg = (PlcTestThreadContextInfo)arg;
            // Same pass count rules as OnTestPlcRead.
            var execCount = Times == 0 ? 1 : Times;
            var writeCount = 0;
            while (true)
            {
                var addressInfos = PLCDevice.AddressInfos;
                if (IsTesting == false || addressInfos.Count == 0)
                {
                    break;
                }

                // Same index-to-address mapping as the read threads.
                var current = testArg.ThreadIndex % addressInfos.Count;
                var addressInfo = addressInfos.ElementAt(current);

                // A new random value is made on each pass, matching the entry's data type and
                // length.
                var writeValue = PLCHelper.GetRandomTestValue(addressInfo.DataType, addressInfo.Length);
                PLCDevice.Write(addressInfo, writeValue);

                writeCount++;
                if (execCount != -1)
                {
                    if (writeCount >= execCount)
                    {
                        break;
                    }
                }

                // The interval field is read on every pass, so editing it takes effect during a
                // running test.
                Thread.Sleep(_writeInterval);
            }

            // Same shutdown as the read threads.
            if (IsTesting)
            {
                Thread.Sleep(1000);
                StopTest();
            }

            return 0;
        }

    }
}
