using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Serilogger;
using Moq;
using Xunit;
using CoreAlgorithmLog = DALMELIO.Core.Log.AlgorithmLog;
using CoreRunningLog = DALMELIO.Models.Base.Specific.Log.RunningLog;

namespace DALMELIO.Serilogger.Tests
{
    // Core's static log facades keep the first registered logger service, so one service serves
    // the whole class; each test starts it on a fresh project folder through Load.
    public class LoggerServiceTests : IDisposable
    {
        private static readonly Mock<IZalnovioService> Zalnovio = new Mock<IZalnovioService>();
        private static readonly LoggerService Service = Register();
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "serilogger-" + Guid.NewGuid().ToString("N"));
        private readonly string _day = DateTime.Now.ToString("yyyyMMdd");

        private static LoggerService Register()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var account = Mock.Of<IVPAccount>(a => a.Name == "admin");
            var accounts = Mock.Of<IAccountAuthorityService>(a => a.CurrentAccount == account);
            ServiceManager.Instance.RegisterService(typeof(IZalnovioService), Zalnovio.Object);
            ServiceManager.Instance.RegisterService(typeof(IAccountAuthorityService), accounts);
            var service = new LoggerService();
            ServiceManager.Instance.RegisterService(typeof(ILoggerService), service);
            return service;
        }

        public LoggerServiceTests()
        {
            Directory.CreateDirectory(_folder);
            Zalnovio.Setup(z => z.ZalnovioFolder).Returns(_folder);
            Service.Load(_folder, null);
        }

        public void Dispose()
        {
            Service.Reset();
            Service.Dispose();
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }

        private static string Read(string path)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        private static string WaitFor(string path, string text)
        {
            for (int i = 0; i < 100; i++)
            {
                if (File.Exists(path) && Read(path).Contains(text))
                    break;
                Thread.Sleep(50);
            }
            return File.Exists(path) ? Read(path) : string.Empty;
        }

        [Fact]
        public void RunningLogFacadeWritesQueuedEntriesAtOrAboveTheLevel()
        {
            CoreRunningLog.WriteDebug(VPModule.Device, "Cam1", "hidden");
            CoreRunningLog.WriteInfo(VPModule.Device, "Cam1", "opened");

            var text = WaitFor(Path.Combine(_folder, "Logs", "RunningLog", _day, "log.log"), "opened");

            Assert.Contains("Info Device.Cam1", text);
            Assert.DoesNotContain("hidden", text);
        }

        [Fact]
        public void AlgorithmErrorsGoToTheAlgorithmLogWithTheirCode()
        {
            CoreAlgorithmLog.WriteError(VPModule.Atom, "Blob", "E100", "no blob");

            var text = WaitFor(Path.Combine(_folder, "Logs", "AlgorithmLog", _day, "log.log"), "no blob");

            Assert.Contains("Error Atom.Blob   E100 ", text);
        }

        [Fact]
        public void DayFoldersPastTheRetentionLimitAreRemovedWhenTheLogsStart()
        {
            var old = Path.Combine(_folder, "Logs", "RunningLog", DateTime.Today.AddDays(-31).ToString("yyyyMMdd"));
            var today = Path.Combine(_folder, "Logs", "RunningLog", _day);
            Directory.CreateDirectory(old);
            Directory.CreateDirectory(today);

            Service.Load(_folder, null);

            Assert.False(Directory.Exists(old));
            Assert.True(Directory.Exists(today));
        }

        [Fact]
        public void OperationLogRecordsWhoChangedWhatWithOldAndNewValues()
        {
            var log = Service.OperationLog;
            log.WriteLog("Recipe", "Edit", "Exposure", 10, null);

            var path = ((OperationLog)log).FullPath;
            Service.Reset();

            Assert.Matches(@"admin  Recipe-Edit  Exposure,[^,]*:10,[^,]*:null", Read(path));
            Assert.Equal("Exposure", log.LogTabItems.Single().Message.Split(',')[0]);
        }

        [Fact]
        public void OnScreenListKeepsOnlyTheLatestDisplayCountEntries()
        {
            Service.LogConfig.DisplayCount = 2;
            var log = Service.OperationLog;
            log.WriteOperationLog("M", "Op", "one");
            log.WriteOperationLog("M", "Op", "two");
            log.WriteOperationLog("M", "Op", "three");

            Assert.Equal(new[] { "two", "three" }, log.LogTabItems.Select(i => i.Message));
        }

        [Fact]
        public void UserLogsWriteWithTheirLevelAndComeBackFromASavedProject()
        {
            var log = Service.CreateUserLog();
            log.DisplayName = "Left";
            Service.LogConfig.Level = LogLevel.Warning;
            log.WriteLog("Warning", "NG", "Cam1", "Shot3");
            Assert.Equal("Warning", log.LogTabItems.Single().LogLevel);

            var path = ((UserLog)log).FullPath;
            // Save puts this element on disk through a Windows-only call, so it is written here.
            Service.Serialize().Save(Path.Combine(_folder, "ZalnovioLog.zalnovioLog"));
            Service.Load(_folder, new XElement("LogService", new XAttribute("SubFolder", "")));

            Assert.Contains("Warning  Cam1  Shot3  NG", Read(path));
            var loaded = Service.UserLogs.Single();
            Assert.Equal(log.ID, loaded.ID);
            Assert.Equal("Left", loaded.DisplayName);
            Assert.Equal(LogLevel.Warning, Service.LogConfig.Level);
        }

        [Fact]
        public void RenamingAUserLogWritesOnUnderTheNewNameAndUnknownLogsAreRefused()
        {
            var log = Service.CreateUserLog();
            log.DisplayName = "Old";
            var other = new UserLog(new SeriloggerConfig(null)) { ID = "nope" };

            Assert.True(Service.RenameLog(log, "New", "Old"));
            Assert.False(Service.RenameLog(other, "X", "Y"));
            log.WriteLog("after rename", "t1", "t2");
            var path = ((UserLog)log).FullPath;
            Service.Reset();

            Assert.EndsWith("New.log", path);
            Assert.Contains("after rename", Read(path));
        }
    }
}
