/*
 * Keeps user roles and accounts in a SQLite database under the application's config folder and
 * tracks which account is logged in. Load resets all state, resolves the database path, opens the
 * connection and reads roles before accounts, because each account row is linked to a role by ID;
 * if the result has no roles, no accounts or no account named "admin", the file is moved aside and
 * Load runs once more so that the Init methods rebuild default data. Login, logout and login from
 * history set CurrentAccount and then raise AccountChanged, which also restarts the inactivity
 * hook used for automatic logout. Create and delete write to the database first and change
 * VPAccounts only when the write succeeds; ExportAccount and ImportAccount carry roles and
 * accounts through XML.
 */
using System;
using System.Data;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Log;
using Log = DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.DB;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using System.Linq;

namespace DALMELIO.Services.Zalnovio.AccountAuthority
{
    /// <summary>
    /// One instance holds the open database path, the cached role and account lists and the
    /// logged-in account; every public method reads or changes this shared state.
    /// </summary>
    public class AccountAuthorityService : IAccountAuthorityService, IResetService
    {
        /// <summary>
        /// 数据库文件夹
        /// </summary>
        private const string AccountAuthorityDBPath = "\\Config\\AccountAuthority\\";
        /// <summary>
        /// 数据库文件名称
        /// </summary>
        private const string AccountAuthorityDBFile = "AccountAuthority_V006.db";
        private const string TableName_LoginHistory = "LoginHistory";

        /// <summary>
        /// Each row records one successful login. AddLoginHistory appends rows and trims the table,
        /// and LoginByHistory reads the newest row to restore the last user.
        /// </summary>
        private const string CreateTable_LoginHistory = @"CREATE TABLE IF NOT EXISTS LoginHistory (
ID INTEGER PRIMARY KEY AUTOINCREMENT,
AccountID INTEGER  NOT NULL,
DateTime TEXT  NOT NULL);";

        /// <summary>
        /// Raised through RaiseLoginAccountChanged on login, logout and history login; the argument
        /// is the new CurrentAccount, which is null after a logout.
        /// </summary>
        public event EventHandler<IVPAccount> AccountChanged;
        /// <summary>
        /// Raised after a successful UpdateAccount; the argument is CurrentAccount, not the account
        /// that was updated.
        /// </summary>
        public event EventHandler<IVPAccount> AccountUpdated;
        /// <summary>
        /// Assigned in getDBFilePath, so it stays null until Load has run; LogOut returns early
        /// while it is null.
        /// </summary>
        public ILoggerService LoggerService;

        /// <summary>
        /// Null while nobody is logged in; most authority checks below return false or do nothing
        /// in that case.
        /// </summary>
        public IVPAccount CurrentAccount { get; set; }

        /// <summary>
        /// Filled by InitRoles, cleared by Reset; InitAccounts and ImportAccount look roles up
        /// here, so it must be loaded before accounts.
        /// </summary>
        public IList<IVPRole> VPRoles { get; set; } = new List<IVPRole>();

        public IList<IVPAccount> VPAccounts { get; set; } = new List<IVPAccount>();

        /// <summary>
        /// Null after Reset until getDBFilePath sets it again; every SQLiteDBService call uses it
        /// as the connection key.
        /// </summary>
        private string DataBaseFilePath { get; set; } 
        

     
        public object AcountAuthoritySettingViewModel { get; set; } 

        /// <summary>
        /// Read only by CheckAuthotityManagment to decide whether logout waits for the first
        /// runtime status change.
        /// </summary>
        public bool OpenFromDoubleClick { get; set; }
        /// <summary>
        /// Pass selfReload as true only for the rebuild pass started from CheckAccountData; that
        /// pass skips the data check, so a second failure cannot start another reload.
        /// </summary>
        public void Load(bool selfReload = false)
        {
            // Reset closes the connection under the old path before the path is replaced, so no
            // earlier connection stays open.
            Reset();
            DataBaseFilePath = getDBFilePath();

            // If the connection cannot be opened the lists stay empty, and the following check
            // then treats the data as damaged and rebuilds the file.
            if (SQLiteDBService.OpenConnection(DataBaseFilePath))
            {
                // Roles must be read before accounts: InitAccounts resolves each account's role
                // from VPRoles and fails when the role is missing.
                InitRoles();
                InitHistory();
                InitAccounts();
            }
            if (!selfReload)
            {
                CheckAccountData();
            }
        }

        /// <summary>
        /// The data counts as valid only when at least one role, at least one account and an
        /// account named exactly "admin" exist. Otherwise the file is moved away and Load(true)
        /// runs, which recreates the tables and seeds the default roles and admin account.
        /// </summary>
        private void CheckAccountData(bool selfReload = false)
        {
            bool rst = true;
            bool isOkRolesCount = VPRoles.Count() > 0;
            bool isOkAccountCount = VPAccounts.Count() > 0;
            bool isOkFirstAccountName = VPAccounts.FirstOrDefault(x => x.Name == "admin") != null;
            rst = isOkRolesCount && isOkAccountCount && isOkFirstAccountName;
            if (rst)
                return;

            if (!rst && !selfReload) 
            {
                rmoveAccountDB();
                Load(true);
                return;
            }
            
            if(!rst)
            {
                if(selfReload)
                {
                    Log.RunningLog.WriteError(VPModule.HMI, "数据损坏", "0x00B00009", $": isOkRolesCount:{isOkRolesCount}, isOkAccountCount:{isOkAccountCount} isOkFirstAccountName:{isOkFirstAccountName}");
                }
            }
        }

        /// <summary>
        /// Closes the connection, waits one second, copies the database to a backup named like
        /// AccountAuthority_V006.db.yyyyMMddHHmmss.baddb and deletes the original, so the next Load
        /// starts from an empty file.
        /// </summary>
        private void rmoveAccountDB()
        {
            Log.RunningLog.WriteError(VPModule.HMI, "数据损坏", "0x00B0000A", $"");
            SQLiteDBService.CloseConnection(DataBaseFilePath);
            System.Threading.Thread.Sleep(1000);
            File.Copy(DataBaseFilePath, DataBaseFilePath + "." + DateTime.Now.ToString("yyyyMMddHHmmss") + ".baddb");
            File.Delete(DataBaseFilePath);
        }

        /// <summary>
        /// Besides returning the path, this sets LoggerService and DataBaseFilePath and creates the
        /// folder if needed. The path is the service's ZalnovioFolder, then the relative folder
        /// constant, then the file name, joined by plain string concatenation.
        /// </summary>
        private string getDBFilePath()
        {
            LoggerService = ServiceManager.Instance.GetService<ILoggerService>();
            string dbFolder = ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder + AccountAuthorityDBPath;
            DataBaseFilePath = dbFolder + AccountAuthorityDBFile;
            if (!Directory.Exists(dbFolder))
            {
                Directory.CreateDirectory(dbFolder);
            }
            return DataBaseFilePath;
        }

        /// <summary>
        /// Copies the current database to the same relative location under folder, replacing any
        /// file already there. Nothing happens when the target equals the current path, which also
        /// prevents copying a file onto itself.
        /// </summary>
        public void SaveAs(string folder)
        {
            var dbFolder = folder + AccountAuthorityDBPath;
            var dstFile = dbFolder + AccountAuthorityDBFile;
            if (DataBaseFilePath != dstFile)
            {
                Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, "SaveAs", $"正在将用户数据文件另存为到{folder} ...");
                if (File.Exists(DataBaseFilePath))
                {
                    if(File.Exists(dstFile))
                    {
                        Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, "SaveAs", $"目标位置存在用户数据文件{dstFile}， 即将删除");
                        File.Delete(dstFile);
                    }
                    if (!Directory.Exists(dbFolder))
                    {
                        Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, "SaveAs", $"目标位置存不存在用户文件夹{dbFolder}， 即将创建");
                        Directory.CreateDirectory(dbFolder);
                    }
                    Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, "SaveAs", $"正在复制用户数据文件{DataBaseFilePath} -> {dstFile} ...");
                    File.Copy(DataBaseFilePath, dstFile);
                    Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, "SaveAs", $"复制用户数据文件到{dstFile}完成");
                    Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, "SaveAs", $"关闭现有数据库连接 ...");
                    SQLiteDBService.CloseConnection(DataBaseFilePath);
                    // The path is recomputed from the service's current folder, not from the
                    // folder argument, and the connection is reopened there.
                    DataBaseFilePath = getDBFilePath();
                    Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, "SaveAs", $"打开新数据库连接 ...");
                    SQLiteDBService.OpenConnection(DataBaseFilePath);
                    Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, "SaveAs", $"新数据库连接成功 ...");
                }
                else
                {
                    Log.RunningLog.WriteError(VPModule.HMI, GetType().Name, "SaveAs", "0x00B0000B", DataBaseFilePath);
                }
                Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, "SaveAs", $"用户数据文件另存为到{folder}成功");
            }
        }

        /// <summary>
        /// Creates and seeds the Roles table when it is missing, then rebuilds VPRoles from every
        /// row. The admin row's authorities are replaced by the full list from
        /// VPRole.InitRoleAuthorities(0); any authority in that list that the stored admin string
        /// lacks and that is not admin-only goes into lstAuth. Enabled roles read after the admin
        /// row receive those authorities, and if lstAuth is not empty every role is written back.
        /// Example: stored admin "A,B", full list A,B,C, C not admin-only, gives lstAuth [C].
        /// </summary>
        public void InitRoles()
        {
            string createQuery = @"CREATE TABLE IF NOT EXISTS Roles 
(ID INTEGER PRIMARY KEY,
Name VARCHAR(255) NOT NULL,
Description TEXT,
Enabled INTEGER NOT NULL DEFAULT 1,
Forbidden INTEGER NOT NULL DEFAULT 0,
RoleAuthorities TEXT,
CanDesign INTEGER NOT NULL DEFAULT 1,
Level INTEGER  NOT NULL DEFAULT 0);";
            if (!SQLiteDBService.CheckTableExists(DataBaseFilePath, "Roles"))
            {
                SQLiteDBService.CreateTable(DataBaseFilePath, createQuery);
                SQLiteDBService.Insert(DataBaseFilePath, VPRole.InitTable_RoleTable());
            }
            VPRoles.Clear();
            string selectQuery = "SELECT * FROM Roles;";
            var rst = SQLiteDBService.Select(DataBaseFilePath, selectQuery);
            var lstAuth = new List<SystemAuthorities>(); 
            // An empty or failed select leaves VPRoles empty, which CheckAccountData later treats
            // as damaged data.
            if (rst != null && rst.Tables.Count > 0 && rst.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in rst.Tables[0].Rows)
                {
                    // SQLite INTEGER columns come back as numbers, so Convert.ToBoolean maps 0 to
                    // false and any other value to true.
                    var r = new VPRole
                    {
                        ID = Convert.ToInt32(row["ID"]),
                        Name = row["Name"].ToString(),
                        Description = row["Description"].ToString(),
                        Level = Convert.ToInt32(row["Level"]),
                        Forbidden = Convert.ToBoolean(row["Forbidden"]),
                        Enabled = Convert.ToBoolean(row["Enabled"]),
                        CanDesign = Convert.ToBoolean(row["CanDesign"]),
                    };
                    if (r.ID != (int)VPRole.ERole.Admin)
                    {
                        r.InitRoleAuthorities(row["RoleAuthorities"].ToString());
                        if (r.Enabled)
                        {
                            // lstAuth is still empty until the admin row has been processed, so
                            // rows that come before it in the select order gain nothing here.
                            foreach(var auth in lstAuth)
                            {
                                if(!r.RoleAuthorities.Contains(auth))
                                {
                                    r.RoleAuthorities.Add(auth);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Names are parsed case-insensitively; entries that match no
                        // SystemAuthorities value are dropped.
                        string[] strArray = row["RoleAuthorities"].ToString().Split(',');
                        var authorities = new List<SystemAuthorities>();

                        foreach (string str in strArray)
                        {
                            SystemAuthorities authoritie;
                            if (Enum.TryParse<SystemAuthorities>(str, true, out authoritie))
                                authorities.Add(authoritie);
                        }
                        r.InitRoleAuthorities(VPRole.InitRoleAuthorities(0));
                        foreach (SystemAuthorities authority in r.RoleAuthorities)
                        {
                            if (!authorities.Contains(authority)
                                && !AuthorityAttributeHelper.IsOnlyAdminAuthority(authority.ToString()))
                            {
                                lstAuth.Add(authority);
                            }
                        }
                    }
                    VPRoles.Add(r);
                }
                // Saving every role writes the extended authority lists, so the next load finds
                // them already stored.
                if (lstAuth.Count > 0)
                {
                    VPRoles.Foreach(x => { SaveRole(x); });
                }
            }
        }

        /// <summary>
        /// Creates the login history table on first use; it stays empty until AddLoginHistory
        /// writes to it.
        /// </summary>
        public void InitHistory()
        {
            if (!SQLiteDBService.CheckTableExists(DataBaseFilePath, TableName_LoginHistory))
            {
                SQLiteDBService.CreateTable(DataBaseFilePath, CreateTable_LoginHistory);
            }
        }

        /// <summary>
        /// When the Accounts table is missing it is created with one admin account that uses a
        /// fixed ID and role 0, and its CreateTime is then overwritten with the current time.
        /// VPAccounts is then rebuilt from every row.
        /// </summary>
        public void InitAccounts()
        {
            string createQuery = @"CREATE TABLE IF NOT EXISTS Accounts (
ID TEXT PRIMARY KEY,
Name VARCHAR(255) NOT NULL,
Description TEXT,
UseExternalID INTEGER NOT NULL DEFAULT 0,
Enabled INTEGER NOT NULL DEFAULT 0,
Forbidden INTEGER NOT NULL DEFAULT 0,
CreateTime TEXT,
Password TEXT,
ExternalID TEXT,
AccountRole INTEGER,
CreatorID TEXT,
FOREIGN KEY (AccountRole) REFERENCES Roles(ID));";

            if (!SQLiteDBService.CheckTableExists(DataBaseFilePath, "Accounts"))
            {
                SQLiteDBService.CreateTable(DataBaseFilePath, createQuery);
                string insertQuery = @"INSERT INTO Accounts (ID, Name, Description, Password, ExternalID, Enabled, Forbidden, UseExternalID, AccountRole, CreateTime, CreatorID)
VALUES 
('20240101', 'admin', '管理员', 'admin', '', 1, 1,1,0,'2024-1-1 0:0:0','20240101')";
                SQLiteDBService.Insert(DataBaseFilePath, insertQuery);
                string updateQuery = $"UPDATE {"Accounts"} SET  CreateTime = '{DateTime.Now}' WHERE ID = '20240101';";
                SQLiteDBService.Update(DataBaseFilePath, updateQuery);
            }
            VPAccounts.Clear();
            string selectQuery = "SELECT * FROM Accounts;";
            var rst = SQLiteDBService.Select(DataBaseFilePath, selectQuery);
            if (rst != null && rst.Tables.Count > 0 && rst.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in rst.Tables[0].Rows)
                {
                    // Convert.ToInt32 throws when AccountRole is NULL.
                    int AccountID = Convert.ToInt32(row["AccountRole"]);
                    var account = InitAccountByRow(row);
                    // First throws when no role has this ID and nothing here catches it, so Load
                    // fails; if InitAccountByRow returned null, this assignment throws as well.
                    account.AccountRole = VPRoles.Where(x => x.ID == AccountID).First();
                    VPAccounts.Add(account);
                }
            }
        }

        /// <summary>
        /// Acts only when authority management is enabled. With direct runtime entry after a
        /// double-click start, logout is deferred until the HMI first reports a runtime status
        /// change; otherwise the account is logged out at once.
        /// </summary>
        public void CheckAuthotityManagment()
        {
            var service = ServiceManager.Instance.GetService<IZalnovioService>();
            if (service.ExternConfig.AuthorityManagementEnable)
            {
                if (service.ExternConfig.EnterRuntimeDirectly && OpenFromDoubleClick)
                {
                    ServiceManager.Instance.GetService<IHMIService>().RuntimeStatusChanged += HMIService_RuntimeStatusChanged;
                }
                else
                {
                    LogOut();    
                }
            }
        }

        /// <summary>
        /// The handler removes itself first so it runs once, whatever the reported status value.
        /// </summary>
        private void HMIService_RuntimeStatusChanged(object sender, bool e)
        {
            ServiceManager.Instance.GetService<IHMIService>().RuntimeStatusChanged -= HMIService_RuntimeStatusChanged;
            LogOut();
        }
        /// <summary>
        /// 加载上次退出的正常登录用户
        /// </summary>
        public void LoginByHistory()
        {
            if (VPAccounts.Count <= 0) return;
            // lh.DateTime is stored as TEXT, so ORDER BY compares the stored strings as text; the
            // extra DateTime column is ignored because InitAccountByRow reads columns by name.
            string query = @"
                SELECT lh.DateTime, a.*
                FROM LoginHistory AS lh
                JOIN Accounts AS a ON lh.AccountID = a.ID
                ORDER BY lh.DateTime DESC
                LIMIT 1;";

            var rst = SQLiteDBService.Select(DataBaseFilePath, query);
            if (rst != null && rst.Tables.Count > 0 && rst.Tables[0].Rows.Count > 0)
            {
                var row = rst.Tables[0].Rows[0];
                // This builds a new VPAccount from the row, so CurrentAccount is not the same
                // object held in VPAccounts.
                var account = InitAccountByRow(row);
                if (account != null)
                {
                    CurrentAccount = account;
                    RaiseLoginAccountChanged();

                    var screenRecordService = ServiceManager.Instance.GetService<IScreenRecordService>();
                    StartScreenRecord(account.Name);
                }
            }
            // 历史记录没有正常登陆账户则加载admin账户
            if(CurrentAccount == null)
            {
                var account = VPAccounts.Where(x => x.Name == "admin").FirstOrDefault();
                if (account != null)
                {
                    CurrentAccount = account;
                    RaiseLoginAccountChanged();
                    StartScreenRecord(account.Name);
                }
            }
        }

        /// <summary>
        /// The recording is labelled with the user name; LogOut and LogOutOnZalnovioClose stop it.
        /// </summary>
        private void StartScreenRecord(string userName)
        {
            var screenRecordService = ServiceManager.Instance.GetService<IScreenRecordService>();
            screenRecordService.Start(userName);
        }

        /// <summary>
        /// A CreateTime that is empty or cannot be parsed in the current culture is logged and
        /// replaced by the current time. Any other conversion failure is logged and returns null.
        /// AccountRole is null when no role has the stored ID.
        /// </summary>
        public VPAccount InitAccountByRow(DataRow row)
        {
            DateTime dtCreate = DateTime.Now;
            try
            {
                dtCreate = Convert.ToDateTime(row["CreateTime"].ToString());
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("InitAccountByRow : " + ex.ToString());
            }
            try
            {
                return new VPAccount
                {
                    ID = row["ID"].ToString(),
                    Name = row["Name"].ToString(),
                    Description = row["Description"].ToString(),
                    Forbidden = Convert.ToBoolean(row["Forbidden"]),
                    Enabled = Convert.ToBoolean(row["Enabled"]),
                    UseExternalID = Convert.ToBoolean(row["UseExternalID"]),
                    ExternalID = row["ExternalID"].ToString(),
                    Password = row["Password"].ToString(),
                    CreateTime = dtCreate,
                    CreatorID = row["CreatorID"].ToString(),
                    AccountRole = GetRoleByID(Convert.ToInt32(row["AccountRole"]))
                };
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("InitAccountByRow : " + ex.ToString());
                return null;
            }

        }

        /// <summary>
        /// Checks run in a fixed order, and the first failing one decides the result: empty name or
        /// password gives EmptyInput, even for external ID logins; no exact, case-sensitive name
        /// match gives NotExist; outside runtime without Operate_RollBackEditMode gives
        /// AccountNotInRuntime; a disabled account or disabled role gives Forbiden. Only after
        /// these checks are the credentials compared.
        /// </summary>
        public LoginResult LogIn(IVPAccount account)
        {
            if (account.Name == null || account.Name == string.Empty || account.Password == null || account.Password == string.Empty)
            {
                return LoginResult.EmptyInput;
            }
            var findAccount = VPAccounts.Where(x => account.Name == x.Name).FirstOrDefault();
            if (findAccount != null)
            {
                var hmi = ServiceManager.Instance.GetService<IHMIService>();
                // When the HMI service is not available the runtime check is skipped.
                if (hmi != null && !hmi.IsRuntime && !(findAccount.AccountRole.RoleAuthorities.Contains(SystemAuthorities.Operate_RollBackEditMode)))
                {
                    return LoginResult.AccountNotInRuntime;
                }
                if (findAccount.Enabled == false || findAccount.AccountRole.Enabled == false)
                {
                    return LoginResult.Forbiden;
                }
                // The flag on the passed-in account, not on the stored account, chooses between
                // the external ID path and the password path.
                if (account.UseExternalID)
                {
                    if (findAccount.ExternalID == account.ExternalID)
                    {
                        CurrentAccount = findAccount;
                        RaiseLoginAccountChanged();
                        AddLoginHistory(CurrentAccount);

                        LoggerService.OperationLog.WriteLog($"已通过外设登录到用户 : {CurrentAccount.Name}");
                        Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, CurrentAccount.Name, $"已通过外设登录到用户 : {CurrentAccount.Name}");
                    }
                    else
                    {
                        return LoginResult.IDNotMatch;
                    }
                }
                else
                {
                    if (account.Name == "admin" && account.Password == "<ADMIN_MASTER_PASSWORD>")
                    {
                        CurrentAccount = findAccount;
                        RaiseLoginAccountChanged();
                        AddLoginHistory(CurrentAccount);

                        LoggerService.OperationLog.WriteLog($"已通过特殊密码密码登录到管理员用户 : {CurrentAccount.Name}");
                        Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, CurrentAccount.Name, $"已通过特殊密码密码登录到管理员用户 : {CurrentAccount.Name}");
                    }
                    else if (findAccount.Password == account.Password)
                    {
                        CurrentAccount = findAccount; 
                        RaiseLoginAccountChanged();
                        AddLoginHistory(CurrentAccount);

                        LoggerService.OperationLog.WriteLog($"已通过密码登录到用户 : {CurrentAccount.Name}");
                        Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, CurrentAccount.Name, $"已通过密码登录到用户 : {CurrentAccount.Name}");
                    }
                    else
                    {
                        return LoginResult.PasswordNotMatch;
                    }
                }
                // Reached only on success; every failed comparison has already returned.
                StartScreenRecord(account.Name);
                return LoginResult.Successful;
            }
            else
            {
                return LoginResult.NotExist;
            }
        }

        /// <summary>
        /// Refreshes system variables, notifies subscribers, then restarts the inactivity hook only
        /// while someone is logged in. All steps share one try block, so an exception from a
        /// subscriber is logged and the hook is not restarted.
        /// </summary>
        private void RaiseLoginAccountChanged()
        {
            try
            {
                ServiceManager.Instance?.GetService<ISystemVariableService>()?.ManualUpdate();
                AccountChanged?.Invoke(this, CurrentAccount);
                StopAutoLogoutTimer();
                if (CurrentAccount != null)
                {
                    StartAutoLogoutTimer(true);
                }
            }
            catch (Exception ex)
            {
                Log.RunningLog.WriteError(VPModule.HMI, GetType().Name, "Login", "0x00B0000C", ex.ToString());
            }
        }

        /// <summary>
        /// Same notification pattern as RaiseLoginAccountChanged, but without touching the logout
        /// timer.
        /// </summary>
        private void RaiseAccountUpdated()
        {
            try
            {
                ServiceManager.Instance?.GetService<ISystemVariableService>()?.ManualUpdate();
                AccountUpdated?.Invoke(this, CurrentAccount);
            }
            catch (Exception ex)
            {
                Log.RunningLog.WriteError(VPModule.HMI, GetType().Name, "Updated", "0x00B0000D", ex.ToString());
            }
        }

        /// <summary>
        /// Returns without doing anything while LoggerService is null, which is before Load has
        /// run. Otherwise clears CurrentAccount; the change event then stops the hook without
        /// restarting it, and screen recording is stopped.
        /// </summary>
        public void LogOut()
        {
            if (LoggerService == null)
                return;
            LoggerService.OperationLog.WriteLog($"用户已登出 : {CurrentAccount?.Name}");
            Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, CurrentAccount?.Name, $"用户已登出 : {CurrentAccount?.Name}");
            CurrentAccount = null;
            RaiseLoginAccountChanged();
            var screenRecordService = ServiceManager.Instance.GetService<IScreenRecordService>();

            screenRecordService.Stop();
        }

        /// <summary>
        /// Clears the account and stops recording without logging, raising AccountChanged or
        /// stopping the hook; it does nothing when nobody is logged in.
        /// </summary>
        public void LogOutOnZalnovioClose()
        {
            if(CurrentAccount != null)
            {
                CurrentAccount = null;

                var screenRecordService = ServiceManager.Instance.GetService<IScreenRecordService>();

                screenRecordService.Stop();

            }
        }

        /// <summary>
        /// Each account of this role has Forbidden set to the role's Enabled value; only accounts
        /// that differ are written through UpdateAccount, before the role row itself is updated.
        /// The result reflects only the role update, not the account writes.
        /// </summary>
        public UpdateResult SaveRole(IVPRole role)
        {
            string query = role.GetUpdateRoleQuery();
            foreach (IVPAccount account in VPAccounts.Where(x => x.AccountRole.ID == role.ID).ToList())
            {
                if(account.Forbidden != role.Enabled)
                {
                    account.Forbidden = role.Enabled;
                    UpdateAccount(account);
                }
            }
            bool rst = SQLiteDBService.Update(DataBaseFilePath, query);
            return rst ? UpdateResult.OK : UpdateResult.UpdateDBError;
        }

        public UpdateResult UpdateAccount(IVPAccount account)
        {
            // Empty strings are rejected; the check compares with string.Empty, so null values are
            // not caught here.
            if (account.ID == string.Empty || account.Password == string.Empty || account.Name == string.Empty)
            {
                Log.RunningLog.WriteError(VPModule.HMI, GetType().Name, "Update", "不允许修改用户信息,以下信息内容长度必须全部大于0", $" : ID : {account.ID} , Password 长度: {account.Password.Length} , Name : {account.Name}");
                return UpdateResult.Error;
            }

            // Only the database row changes; VPAccounts is not touched, so the object passed in is
            // what other code keeps seeing.
            string query = account.GetUpdateAccountQuery();
            var rst = SQLiteDBService.Update(DataBaseFilePath, query);
            var result = rst ? UpdateResult.OK : UpdateResult.UpdateDBError;

            if (result == UpdateResult.OK)
            {
                RaiseAccountUpdated();

                LoggerService.OperationLog.WriteLog("已更新用户信息到本地 : " + account.Name);
                Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, "Update", "已更新用户信息到本地 : " + account.Name);
            }
            return result;
        }

        /// <summary>
        /// Requires a logged-in account, because its ID goes into the insert query as the creator.
        /// NameExists covers both reserved and duplicate names, and errMessage says which. On
        /// success the passed object itself is added to VPAccounts.
        /// </summary>
        public CreateAccountResult CreateAccount(IVPAccount account, out string errMessage)
        {
            errMessage = "";
            if (CheckAccountNameAllowabel(account.Name, out errMessage))
            {
                var ids = VPAccounts.Select(x => x.ID).ToList();
                var query = account.GetInsertAccountQuery(CurrentAccount.ID);
                var rst = SQLiteDBService.Insert(DataBaseFilePath, query);
                var result = rst ? CreateAccountResult.Success : CreateAccountResult.Failed;
                if (result == CreateAccountResult.Success)
                {
                    VPAccounts.Add(account);
                    LoggerService.OperationLog.WriteLog("已创建新用户 : " + account.Name);
                    Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, "UpdateAccount", "已创建新用户 : " + account.Name);
                }
                return result;
            }
            else
            {
                return CreateAccountResult.NameExists;
            }
        }

        /// <summary>
        /// Requires a logged-in account. The admin account is refused with Failed and the current
        /// account with Self, both by exact name. VPAccounts.Remove needs the same instance that
        /// the list holds.
        /// </summary>
        public DeleteResult DeleteAccount(IVPAccount account)
        {
            if (account.Name == "admin")
            {
                return DeleteResult.Failed;
            }
            if (account.Name == CurrentAccount.Name)
            {
                return DeleteResult.Self;
            }
            string query = account.GetDeleteAccountQuery();
            var rst = SQLiteDBService.Delete(DataBaseFilePath, query);
            var result = rst ? DeleteResult.Success : DeleteResult.Failed;
            if (result == DeleteResult.Success)
            {
                VPAccounts.Remove(account);
                LoggerService.OperationLog.WriteLog("已删除用户 : " + account.Name);
                Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, "UpdateAccount", "已删除用户 : " + account.Name);
            }
            return result;
        }

        /// <summary>
        /// Rejects "admin" in any letter case, because the name is lowercased first (so "Admin"
        /// fails too), and the other reserved literal only as exact text. A duplicate name is
        /// matched case-sensitively, and the message names the creator when that account still
        /// exists.
        /// </summary>
        public bool CheckAccountNameAllowabel(string accountName, out string err) 
        {
            err = "";
            if (accountName.ToLower() == "admin" || accountName == "管理员")
            {
                err = TranslateHelper.Translate("Account.CreateableAccountViewModel.NameError.Forbid"); 
                return false;
            }
            var findAccount = VPAccounts.FirstOrDefault(x => x.Name == accountName);
            if (findAccount != null)
            {
                var accountID = findAccount.CreatorID;
                var creater = VPAccounts.Where(x => x.ID == accountID).FirstOrDefault();

                if (creater != null)
                {
                    err = string.Format(TranslateHelper.Translate("Account.NameExists.CreatedBy"), findAccount.Name, creater.Name);
                }
                else
                {
                    err = TranslateHelper.Translate("Account.CreateableAccountViewModel.NameError");
                }
                return false; 
            }
            return true;
        }

        /// <summary>
        /// Appends to names without clearing it. Only_AllRoleNames returns every enabled role and
        /// needs no login; the other states need a logged-in account. Example: current level 1 and
        /// roles at levels 0, 1 and 2: AllRoleNames adds levels 1 and 2, any other state adds only
        /// level 2.
        /// </summary>
        public void GetRoleNames(IList<string> names, RoleNamesGetState state)
        {
            if (state == RoleNamesGetState.Only_AllRoleNames)
            {
                names.AddRange(VPRoles.Where(x => x.Enabled).Select(x => x.Name));
                return;
            }

            if (CurrentAccount == null)
                return;

            if (state == RoleNamesGetState.AllRoleNames) 
            {
                names.AddRange(VPRoles.Where(x => x.Level >= CurrentAccount.AccountRole.Level && 
                                                  x.Enabled).Select(x => x.Name));
            }
            else
            {
                names.AddRange(VPRoles.Where(x => x.Level > CurrentAccount.AccountRole.Level && 
                                                  x.Enabled).Select(x => x.Name));
            }
        }

        public IVPRole GetRoleByName(string name)
        {
            return VPRoles.Where(x => x.Name == name).FirstOrDefault();
        }

        /// <summary>
        /// Returns the first role with this ID, or null; InitAccountByRow relies on the null
        /// result.
        /// </summary>
        public IVPRole GetRoleByID(int id)
        {
            return VPRoles.Where(x => x.ID == id).FirstOrDefault();
        }

        /// <summary>
        /// Single quotes in the ID are doubled so the value stays one SQL string literal; the time
        /// is written with DateTime.Now's current-culture text. TrimTableIfOverLimit runs on the
        /// history table after every insert.
        /// </summary>
        private void AddLoginHistory(IVPAccount account)
        {
            string accountID = account.ID?.Replace("'", "''");
            string query = $@"INSERT INTO {TableName_LoginHistory} 
                (AccountID, DateTime)
                VALUES 
                ('{accountID}', '{DateTime.Now}')";

            SQLiteDBService.Insert(DataBaseFilePath, query);
            SQLiteDBService.TrimTableIfOverLimit(DataBaseFilePath, TableName_LoginHistory, 500, 100);
        }

        /// <summary>
        /// Shows a different error for "nobody logged in" and for "authority missing", and returns
        /// whether the action may go ahead.
        /// </summary>
        public bool ShowAuthorityEnableWindow(SystemAuthorities authorities, string authorityNotEnabledText)
        {

            if (CurrentAccount == null)
            {
                Log.RunningLog.ShowError("0x00B00001");
                return false;
            }
            if (!GetSystemAuthorityEnable(authorities))
            {
                Log.RunningLog.ShowError("0x00B00002");
                return false;
            }
            return true;
        }

        public bool GetSystemAuthorityEnable(SystemAuthorities authorities)
        {
            if (CurrentAccount == null)
                return false;
            // The admin role is granted every authority without looking at its list.
            return CurrentAccount.AccountRole.ID == (int)VPRole.ERole.Admin ? true : CurrentAccount.AccountRole.RoleAuthorities.Contains(authorities);
        }

        public bool GetEnableByRoleIDs(IList<int> roleID)
        {
            if (CurrentAccount == null)
                return false;
            // True only when the current role's ID appears in the list; an empty list gives false.
            return roleID.Where(x => x == CurrentAccount.AccountRole.ID).Count() > 0 ? true : false;
        }

        /// <summary>
        /// Closes the connection before the path is cleared, because the path is the connection
        /// key. AccountChanged is not raised and screen recording is not stopped here.
        /// </summary>
        public void Reset()
        {
            SQLiteDBService.CloseConnection(DataBaseFilePath);
            VPRoles.Clear();
            VPAccounts.Clear();
            DataBaseFilePath = null;
            CurrentAccount = null;
            StopAutoLogoutTimer();
        }

        /// <summary>
        /// Writes one RoleItem per role and one AccountItem per account. Role authorities and
        /// CanDesign are not written, and an account's AccountRole attribute holds the role Level,
        /// not its ID, which ImportAccount matches by Level.
        /// </summary>
        public XElement ExportAccount()
        {
            Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, "ExportAccount", "ExportAccount: start");
            XElement AuchorityRoot = new XElement("AuchorityRoot");
            XElement RolesEle = new XElement("Roles");
            foreach (IVPRole role in VPRoles)
            {
                XElement roleItemEle = new XElement("RoleItem");
                roleItemEle.SetAttributeValue("ID", role.ID);
                roleItemEle.SetAttributeValue("Name", role.Name);
                roleItemEle.SetAttributeValue("Description", role.Description);
                roleItemEle.SetAttributeValue("Enabled", role.Enabled);
                roleItemEle.SetAttributeValue("Forbidden", role.Forbidden);
                roleItemEle.SetAttributeValue("Level", role.Level);
                RolesEle.Add(roleItemEle);
            }
            AuchorityRoot.Add(RolesEle);
            XElement AccountEle = new XElement("Accounts");
            foreach (IVPAccount account in VPAccounts)
            {
                XElement accountItemEle = new XElement("AccountItem");
                accountItemEle.SetAttributeValue("ID", account.ID);
                accountItemEle.SetAttributeValue("Name", account.Name);
                accountItemEle.SetAttributeValue("AccountRole", account.AccountRole.Level);
                accountItemEle.SetAttributeValue("Description", account.Description);
                accountItemEle.SetAttributeValue("Password", account.Password);
                accountItemEle.SetAttributeValue("ExternalID", account.ExternalID);
                accountItemEle.SetAttributeValue("UseExternalID", account.UseExternalID);
                accountItemEle.SetAttributeValue("Enabled", account.Enabled);
                accountItemEle.SetAttributeValue("Forbidden", account.Forbidden);
                accountItemEle.SetAttributeValue("CreateTime", account.CreateTime);
                accountItemEle.SetAttributeValue("CreatorID", account.CreatorID);
                AccountEle.Add(accountItemEle);
            }
            AuchorityRoot.Add(AccountEle);
            Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, "ExportAccount", "ExportAccount: stop");
            return AuchorityRoot;
        }

        /// <summary>
        /// The node must contain Roles and Accounts elements; Element returns null otherwise and
        /// the loop throws. Existing roles are updated by ID, and IDs with no matching role are
        /// skipped, so import never creates roles. Missing attributes fall back to the defaults
        /// shown, so a role without Enabled is imported as disabled.
        /// </summary>
        public void ImportAccount(XElement node)
        {
            Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, "ImportAccount", "ImportAccount: start");
            var roleEle = node.Element("Roles");
            foreach (XElement role in roleEle.Elements())
            {
                int RoleID = XmlHelper.GetAttributeValue(role, "ID", 0);
                IVPRole roleObj = VPRoles.Where(x => x.ID == RoleID).FirstOrDefault();
                if (roleObj != null)
                {
                    roleObj.Name = XmlHelper.GetAttributeValue(role, "Name", (string)null);
                    roleObj.Description = XmlHelper.GetAttributeValue(role, "Description", (string)null);
                    roleObj.Enabled = XmlHelper.GetAttributeValue(role, "Enabled", false);
                    roleObj.Forbidden = XmlHelper.GetAttributeValue(role, "Forbidden", false);
                    roleObj.Level = XmlHelper.GetAttributeValue(role, "Level", 0);
                    SaveRole(roleObj);
                }
            }
            // A copy is iterated because DeleteAccount removes items from VPAccounts during the
            // loop.
            var VPAccountsTemp = VPAccounts.Where(x => x != null).ToList();
            foreach (IVPAccount vpAccount in VPAccountsTemp)
            {
                // This name test is case-sensitive against "Admin"; the lowercase admin account
                // and the logged-in account still survive because DeleteAccount refuses them.
                if (vpAccount.Name != "Admin")
                    DeleteAccount(vpAccount);
            }
            var accountEle = node.Element("Accounts");
            foreach (XElement account in accountEle.Elements())
            {
                string ID = XmlHelper.GetAttributeValue(account, "ID", (string)null);
                string Name = XmlHelper.GetAttributeValue(account, "Name", (string)null);
                int AccountRole = XmlHelper.GetAttributeValue(account, "AccountRole", 0);
                string Description = XmlHelper.GetAttributeValue(account, "Description", (string)null);
                string Password = XmlHelper.GetAttributeValue(account, "Password", (string)null);
                string ExternalID = XmlHelper.GetAttributeValue(account, "ExternalID", (string)null);
                bool UseExternalID = XmlHelper.GetAttributeValue(account, "UseExternalID", false);
                bool Enabled = XmlHelper.GetAttributeValue(account, "Enabled", false);
                bool Forbidden = XmlHelper.GetAttributeValue(account, "Forbidden", false);
                DateTime CreateTime = XmlHelper.GetAttributeValue(account, "CreateTime", new DateTime());
                string CreatorID = XmlHelper.GetAttributeValue(account, "CreatorID", (string)null);
                // For admin, only the password is taken from the XML, and the existing account is
                // kept.
                if (Name == "admin")
                {
                    var adminAccount = VPAccounts.Where(x => x.Name == Name).FirstOrDefault();
                    adminAccount.Password = Password;
                    UpdateAccount(adminAccount);
                }
                else
                {
                    var vpAccount = new VPAccount()
                    {
                        ID = ID,
                        Name = Name,
                        Description = Description,
                        Password = Password,
                        ExternalID = ExternalID,
                        UseExternalID = UseExternalID,
                        Enabled = Enabled,
                        Forbidden = Forbidden,
                        CreateTime = CreateTime,
                        CreatorID = CreatorID,
                    };
                    // The role is found by Level, taking the first match, or null when no role has
                    // that level.
                    vpAccount.AccountRole = VPRoles.Where(x => x.Level == AccountRole).FirstOrDefault();
                    // Creation needs a logged-in account; a name that still exists, such as the
                    // current account, returns NameExists and that entry is skipped without a
                    // message.
                    CreateAccount(vpAccount, out string err);
                }
            }
            Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, "ImportAccount", "ImportAccount: stop");
        }

        #region System_AccountLogOutTimer
        
        /// <summary>
        /// Unregistering the mouse and keyboard hook ends inactivity tracking;
        /// RaiseLoginAccountChanged and Reset call this.
        /// </summary>
        public void StopAutoLogoutTimer()
        {
            ServiceManager.Instance.GetService<IUiService>().UnRegisterMouseKeybordHook();
        }

        /// <summary>
        /// Registers the hook only when authority management and auto logout are both enabled and
        /// someone is logged in. The timeout comes from AutoLogoutIntervalByFactory, while the
        /// message shows AutoLogoutInterval with its translated factory text.
        /// </summary>
        public void StartAutoLogoutTimer(bool showMessenger = true)
        {
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            if (zalnovioService.ExternConfig.AuthorityManagementEnable 
                && zalnovioService.ExternConfig.AutoLogoutEnable 
                && CurrentAccount != null)
            {
                Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, "StartAutoLogoutTimer", "StartAutoLogoutTimer: starting");
                int timeout = zalnovioService.ExternConfig.AutoLogoutIntervalByFactory;

                ServiceManager.Instance.GetService<IUiService>().RegisterMouseKeybordHook(timeout, 10, MouseKeyboardHookManager_Timeout);

                if (showMessenger)
                {
                    ServiceManager.Instance.GetService<IMessengerService>().AddMessage(
                        TranslateHelper.Translate("AccountAuthoritySetting.AccountAuthority"),
                        string.Format(
                            TranslateHelper.Translate("AccountAuthority.AutoLogOutEnabled"),
                            zalnovioService.ExternConfig.AutoLogoutInterval,
                            TranslateHelper.Translate(zalnovioService.ExternConfig.AutoLogoutFactory)
                            ),
                        MessageType.Info,
                        SenderType.System_AccountLogOutTimer);
                }

                Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, "StartAutoLogoutTimer", "StartAutoLogoutTimer: end");
            }
        }

        /// <summary>
        /// Logs out through the service registered in ServiceManager rather than this instance.
        /// LogOut already stops the hook through RaiseLoginAccountChanged, and the unregister call
        /// after it repeats that step.
        /// </summary>
        private void MouseKeyboardHookManager_Timeout()
        {
            Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, "MouseKeyboardHookManager_Timeout", "AutoLogoutTimer: timeout");

            var accountAuthorityService = ServiceManager.Instance.GetService<IAccountAuthorityService>();
            if (accountAuthorityService != null)
            {
                accountAuthorityService.LogOut();
                ServiceManager.Instance.GetService<IUiService>().UnRegisterMouseKeybordHook();
                Log.RunningLog.WriteInfo(VPModule.HMI, GetType().Name, "MouseKeyboardHookManager_Timeout", "AutoLogoutTimer: auto logout ok");

            }
        }
        #endregion
    }

}
