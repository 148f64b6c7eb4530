/*
 * Defines a fixed set of system variables, each computing its value through a delegate: date and
 * time parts, current user and role, ZALNOVIO folder and path, and online status. The constructor
 * registers them all with the referenced-data service. Date and time items are auto items, and a
 * background thread calls GetValue on them between Start and Stop at a configured interval. The
 * rest are manual items, updated only when ManualUpdate or ManualUpdateGroup is called. Items
 * exposes both lists as one cached list, with auto items first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.DataManager;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Threads;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.GlobalSignal;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Services.Zalnovio.SytemVariable;

namespace DALMELIO.Services.Zalnovio
{
    public class SytemVariableService : ISystemVariableService
    {
        /// <summary>
        /// Name handed to ThreadManager.Create for the update thread.
        /// </summary>
        private const string TypeOfService = "SystemVariableService";

        /// <summary> MB为单位 </summary>
        public const double MemoryScal = 1048576;

        /// <summary>
        /// Built lazily by Items and set back to null by Initialize, so a rebuilt item set is
        /// picked up on the next read.
        /// </summary>
        private VPList<ISystemVariableItem> _items;

        /// <summary>
        /// Date and time items, the only ones the update thread touches.
        /// </summary>
        private VPList<ISystemVariableItem> _autoItems = new VPList<ISystemVariableItem>();

        /// <summary>
        /// User, folder, path and online items, updated only on demand.
        /// </summary>
        private VPList<ISystemVariableItem> _manualItems = new VPList<ISystemVariableItem>();
        public IReadOnlyList<ISystemVariableItem> Items
        {
            get
            {
                // Built on first access from the current auto and manual lists. Later changes to
                // those lists are not reflected until _items is nulled again.
                if (_items == null)
                {
                    _items = new VPList<ISystemVariableItem>();
                    _items.AddRange(_autoItems);
                    _items.AddRange(_manualItems);
                }
                return _items;
            }
        }
        
        /// <summary>
        /// Lets Stop cut short the update thread's wait between passes instead of waiting out the
        /// full interval.
        /// </summary>
        private AutoResetEvent _autoReset = new AutoResetEvent(false);

        private const string SystemVar_MemoryTotal = "Memory_Total";
        private const string SystemVar_MemoryUsed = "Memory_Used";
        private const string SystemVar_MemoryAvailable = "Memory_Available";
        private const string SystemVar_MemoryCurrent = "Memory_Current";
        private const string SystemVar_CPUTotalUsage = "Total_Usage"; 
        private const string SystemVar_CPUCore = "Core";              
        private const string SystemVar_CPUUsage = "Usage";

        private const string SystemVar_DateTime_Year = "Year";
        private const string SystemVar_DateTime_Month = "Month";
        private const string SystemVar_DateTime_Day = "Day";
        private const string SystemVar_DateTime_Hour = "Hour";
        private const string SystemVar_DateTime_Minute = "Minute";
        private const string SystemVar_DateTime_Second = "Second";
        private const string SystemVar_DateTime_Millisecond = "Millisecond";
        private const string SystemVar_DateTime_DateTime = "DateTime";

        private const string SystemVar_User_Name = "UserName";
        private const string SystemVar_User_Role = "UserRole";

        private const string SystemVar_ZALNOVIO_Folder = "ZALNOVIOFolder";
        private const string SystemVar_ZALNOVIO_Path = "ZALNOVIOPath";

        private const string SystemVar_IsRunAsOnline = "IsOnline";


        /// <summary>
        /// Milliseconds between update passes. Start replaces the default of 1000 only with a
        /// configured value from 500 to 10000.
        /// </summary>
        private int _SytemVariableUpdareInterval = 1000;
        private bool _isRunning;
        private Thread systemVarThread;

        public SytemVariableService()
        {
            // The constructor builds and registers every item, so IReferencedDataService must
            // already be obtainable from ServiceManager when this service is created.
            Initialize();
        }


        private void Initialize()
        {
            // Clearing and nulling _items lets Initialize run again without leaving a stale
            // combined list.
            _autoItems.Clear();
            _manualItems.Clear();
            _items?.Clear();
            _items = null;

            var watch = Stopwatch.StartNew();
            #region  自动变量
            #region 时间
            // Each item gets a fixed id and a translated display name, which is empty if the
            // translation is null. It also gets its value type, a group and a delegate that
            // computes the current value.
            var dateTime = new SytemVariableItem(
                "SYSVAR_DateTime", TranslateHelper.Translate(SystemVar_DateTime_DateTime) ?? "", typeof(DateTime), 
                SystemVariableItemGroup.DateTime,
                () => DateTime.Now);

            var year = new SytemVariableItem(
                "SYSVAR_Year", TranslateHelper.Translate(SystemVar_DateTime_Year) ?? "", typeof(int),
                SystemVariableItemGroup.DateTime, 
                () => DateTime.Now.Year);

            var month = new SytemVariableItem(
                "SYSVAR_Month", TranslateHelper.Translate(SystemVar_DateTime_Month) ?? "", typeof(int),
                SystemVariableItemGroup.DateTime,
                () => DateTime.Now.Month);

            var day = new SytemVariableItem(
                "SYSVAR_Day", TranslateHelper.Translate(SystemVar_DateTime_Day) ?? "", typeof(int),
                SystemVariableItemGroup.DateTime,
                () => DateTime.Now.Day);

            var hour = new SytemVariableItem(
                "SYSVAR_Hour", TranslateHelper.Translate(SystemVar_DateTime_Hour) ?? "", typeof(int),
                SystemVariableItemGroup.DateTime,
                () => DateTime.Now.Hour);

            var minute = new SytemVariableItem(
                "SYSVAR_Minute", TranslateHelper.Translate(SystemVar_DateTime_Minute) ?? "", typeof(int),
                SystemVariableItemGroup.DateTime,
                () => DateTime.Now.Minute);

            var second = new SytemVariableItem(
                "SYSVAR_Second", TranslateHelper.Translate(SystemVar_DateTime_Second) ?? "", typeof(int),
                SystemVariableItemGroup.DateTime,
                () => DateTime.Now.Second);

            var millisecond = new SytemVariableItem(
                "SYSVAR_Millisecond", TranslateHelper.Translate(SystemVar_DateTime_Millisecond) ?? "", typeof(int),
                SystemVariableItemGroup.DateTime,
                () => DateTime.Now.Millisecond);

            _autoItems.Add(dateTime);
            _autoItems.Add(year);
            _autoItems.Add(month);
            _autoItems.Add(day);
            _autoItems.Add(hour);
            _autoItems.Add(minute);
            _autoItems.Add(second);
            _autoItems.Add(millisecond);
            #endregion
            #endregion

            #region 手动变量         
            // The null-conditional chain yields null when ServiceManager, the account service or
            // the current account is missing.
            var UserName = new SytemVariableItem(
              "SYSVAR_UserName", TranslateHelper.Translate(SystemVar_User_Name) ?? "", typeof(string),
              SystemVariableItemGroup.User,
              () => Core.ServiceManager.Instance?.GetService<IAccountAuthorityService>()?.CurrentAccount?.Name);

            // With no current account the concatenation still gives "()", because a null string
            // joins as empty.
            var UserRole = new SytemVariableItem(
                "SYSVAR_UserRole", TranslateHelper.Translate(SystemVar_User_Role) ?? "", typeof(string),
                SystemVariableItemGroup.User,
                () => "(" + Core.ServiceManager.Instance?.GetService<IAccountAuthorityService>()?.CurrentAccount?.AccountRole.Name + ")");

            _manualItems.Add(UserName);
            _manualItems.Add(UserRole);

            var zalnovioFolder = new SytemVariableItem(
              "SYSVAR_ZALNOVIOFolder", TranslateHelper.Translate(SystemVar_ZALNOVIO_Folder) ?? "", typeof(string),
              SystemVariableItemGroup.ZALNOVIO,
              () => Core.ServiceManager.Instance?.GetService<IZalnovioService>()?.ZalnovioFolder);

            var zalnovioPath = new SytemVariableItem(
                "SYSVAR_ZALNOVIOPath", TranslateHelper.Translate(SystemVar_ZALNOVIO_Path) ?? "", typeof(string),
                SystemVariableItemGroup.ZALNOVIO,
                () => Core.ServiceManager.Instance?.GetService<IZalnovioService>()?.ZalnovioFilePath);

            _manualItems.Add(zalnovioFolder);
            _manualItems.Add(zalnovioPath);

            // False whenever the global signal service is unavailable, because a null status never
            // equals Online.
            var IsOnline = new SytemVariableItem(
              "SYSVAR_IsOnline", TranslateHelper.Translate(SystemVar_IsRunAsOnline) ?? "", typeof(bool),
              SystemVariableItemGroup.VP,
              () => ServiceManager.Instance?.GetService<IGlobalSignalService>()?.OnLineStatus == OnLineStatus.Online);

            _manualItems.Add(IsOnline);
            #endregion
            // Registers the items just built; reading Items here rebuilds the combined list from
            // the fresh lists.
            Load();
            watch.Stop();
            Logger.ForceWriteLine($"[{DateTime.Now.ToString("HH:mm:ss,fff")}]({Thread.CurrentThread.ManagedThreadId})-Service " + $"Initialize() TimeUsed : {watch.ElapsedMilliseconds.ToString()}");
        }

        private uint UpdateSystemVariables(object arg)
        {
            try
            {
                // Native CPU setup runs on the update thread before the loop starts.
                NativeCPU.Init();
                Logger.ForceWriteLine($"[{DateTime.Now.ToString("HH:mm:ss,fff")}]({Thread.CurrentThread.ManagedThreadId})-Service " + $"UpdateSystemVariables() 系统常量循环开始");
                while (_isRunning)
                {
                    // Each pass calls GetValue on every auto item and leaves manual items alone.
                    foreach (var dataItem in _autoItems)
                    {
                        dataItem.GetValue();
                    }

                    // Waits up to the interval but returns early when Stop signals, so the loop
                    // sees _isRunning is false without a full delay. Example: with 1000 ms and
                    // Stop called 200 ms into the wait, the thread leaves about 800 ms sooner.
                    _autoReset.WaitOne(_SytemVariableUpdareInterval);
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the loop for good. It is logged, and the thread does not
                // restart itself.
                Logger.WriteLineError($"[{DateTime.Now.ToString("HH:mm:ss,fff")}]({Thread.CurrentThread.ManagedThreadId})-Service " + $"UpdateSystemVariables() " + ex.Message);
            }
            finally
            {
                Logger.ForceWriteLine($"[{DateTime.Now.ToString("HH:mm:ss,fff")}]({Thread.CurrentThread.ManagedThreadId})-Service " + $"UpdateSystemVariables() 系统常量循环结束");
            }
            // The return value does not signal success; 0 is returned after an exception too.
            return 0;
        }

        public ISystemVariableItem GetItemById(string id)
        {
            // Linear scan over both lists that returns null when no id matches.
            return Items.Where(x => x.Id == id).FirstOrDefault();
        }

        public void Load()
        {
            IReferencedDataService dataSourceService =
                    ServiceManager.Instance.GetService<IReferencedDataService>();

            foreach (ISystemVariableItem systemVariableItem in Items)
            {
                dataSourceService.AddItem(systemVariableItem);
            }
        }

        public void Start()
        {
            // Restarting first signals any previous thread to stop, then creates a new one.
            if (systemVarThread != null) Stop();

            // When the setting is anything other than "1", no thread is created.
            if (ResourceManager.AppSettings("SystemVariables", "OpenUpdateSystemVariables", "1") == "1")
            {
                _isRunning = true;
                // Non-numeric or out-of-range values keep the current interval. Example: "200" or
                // "abc" leaves it at 1000, while "2500" sets it to 2500.
                if (int.TryParse(ResourceManager.AppSettings("SystemVariables", "IntervalUpdateSystemVariables", "1000"), out int interval)
                    && interval >= 500 && interval <= 10000)
                {
                    _SytemVariableUpdareInterval = interval;
                }
                // The thread delegate is passed a null argument.
                systemVarThread = ThreadManager.Create(TypeOfService, arg => UpdateSystemVariables(arg), null);
            }
        }

        public void Stop()
        {
            // The flag is cleared before the event is set, so a woken thread sees false at its
            // loop check.
            _isRunning = false;
            _autoReset.Set();
            // Reset clears a signal that no waiting thread consumed, so a later Start's first wait
            // is not cut short.
            _autoReset.Reset();
            // Stop does not wait for the worker to finish; it only drops the reference after
            // signalling.
            systemVarThread = null;
            Logger.ForceWriteLine($"[{DateTime.Now.ToString("HH:mm:ss,fff")}]({Thread.CurrentThread.ManagedThreadId})-Service " + $"Stop() 触发系统常量循环结束");
        }

        public void ManualUpdate()
        {
            // Calls GetValue on every manual item on the caller's thread.
            foreach (var dataItem in _manualItems)
            {
                dataItem.GetValue();
            }
        }

        public void ManualUpdateGroup(SystemVariableItemGroup group)
        {
            // Only manual items are filtered, so passing the DateTime group updates nothing.
            _manualItems.Where(x => x.Group == group).ToList().ForEach(x => x.GetValue());
        }
    }
}
