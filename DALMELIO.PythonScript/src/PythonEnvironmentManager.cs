/*
 * Manages one process-wide embedded Python runtime through Python.NET, choosing which interpreter
 * and virtual environment it runs against. The private constructor works out three paths from the
 * application root and a service-provided folder: the bundled interpreter, a default virtual
 * environment and a user virtual-environment folder. The first successful AcquireEnvironment call
 * then checks those paths and copies the user template folder if it is absent. It builds any
 * missing virtual environments with python -m venv, sets process environment variables, starts the
 * engine and points sys and site at the chosen environment. Later acquires switch environments
 * only when the target path changes, and a reference count under one reader-writer lock pairs each
 * successful acquire with ReleaseEnvironment.
 */
using Python.Runtime;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.PythonScript
{
    /// <summary>
    /// Python 环境管理器
    /// </summary>
    public sealed class PythonEnvironmentManager : IDisposable
    {
        /// <summary>
        /// get instance
        /// </summary>
        public static PythonEnvironmentManager Instance
        {
            // Double-checked lazy creation: the unlocked null test skips the lock once the
            // instance exists, and the second test inside the lock stops two racing threads from
            // both constructing one. Once Dispose has run, _disposed stays true, so every later
            // access throws instead of rebuilding.
            get
            {
                if (_disposed)
                    throw new ObjectDisposedException(nameof(PythonEnvironmentManager));

                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new PythonEnvironmentManager();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Guards _referenceCount, _isInitialized and _currentVirtualEnvPath. Acquire and release
        /// take the write lock because they change them, while the count, initialized and
        /// current-path getters take the read lock. It is disposed in Dispose, after which those
        /// locking members throw.
        /// </summary>
        private readonly ReaderWriterLockSlim _rwLock = new ReaderWriterLockSlim();
        

        /// <summary>
        /// Constructor: Initialize environment paths and default configurations
        /// </summary>
        private PythonEnvironmentManager()
        {
            // Only paths are computed here; no interpreter, folder copy or virtual environment is
            // touched until the first AcquireEnvironment. Path errors are logged inside
            // InitializePaths rather than thrown, and EnsurePathsInitialized retries later.
            InitializePaths();
        }

        #region Path and Environment Management

        /// <summary>
        /// Initialize environment paths
        /// </summary>
        private void InitializePaths()
        {
            try
            {
                // All three locations sit two directory levels above the root. For a root of
                // C:\App\bin\x64, GetDirectoryName twice gives C:\App, so the interpreter path
                // becomes C:\App\Enviroment\PythonScript\Python313.
                string baseDir = ServiceManager.RootPath;

                // Python interpreter path
                _defaultPyInstallPath = Path.Combine(
                    Path.GetDirectoryName(Path.GetDirectoryName(baseDir)), "Enviroment", "PythonScript", "Python313");

                // virtual enviroment path
                
                _defaultVirtualEnvPath = Path.Combine(
                    Path.GetDirectoryName(Path.GetDirectoryName(baseDir)), "Enviroment", "PythonScript", "PyUser", ".venv");


                // user virtual enviroment path
                var zalnovioFolder = ServiceManager.Instance.GetService<Models.Base.Specific.IZalnovioService>().ZalnovioFolder;
                // The user folder prefers UserVirtualEnvs under the service folder's
                // Config\FlowAndTool\PyUser. releaseDir, beside the bundled default environment,
                // is used only when creating that preferred folder throws.
                string zalnovioVenvFolder = Path.Combine(Path.Combine(zalnovioFolder, "Config\\FlowAndTool\\PyUser"), "UserVirtualEnvs");
                string releaseDir = Path.Combine(
                    Path.GetDirectoryName(Path.GetDirectoryName(baseDir)), "Enviroment", "PythonScript", "PyUser", "UserVirtualEnvs");
                // When the PyUser parent does not exist yet, the path is recorded without being
                // created, because EnsurePyUserFolderExists later copies the template and creates
                // UserVirtualEnvs itself. Creation is attempted here only when PyUser exists but
                // UserVirtualEnvs does not.
                if (Directory.Exists(zalnovioVenvFolder) || !Directory.Exists(Path.GetDirectoryName(zalnovioVenvFolder)))
                {
                    _userVirtualEnvDir = zalnovioVenvFolder;
                }
                else
                {
                    try
                    {
                        Directory.CreateDirectory(zalnovioVenvFolder);
                        _userVirtualEnvDir = zalnovioVenvFolder;

                        RunningLog.WriteInfo(VPModule.Plugin, "PythonScript", $"Create user virtual enviroment path {zalnovioVenvFolder} success.");
                    }
                    catch (System.Exception ex)
                    {
                        _userVirtualEnvDir = releaseDir;
                        RunningLog.WriteWarning(VPModule.PlugInDll, "PythonScript", $"Create user virtual enviroment failed , use defualt template path: {ex.Message}");
                    }
                }

                if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Plugin, "PythonScript", $"PythonEnvironmentManager path initalize done.");
                    RunningLog.WriteDebug(VPModule.Plugin, "PythonScript", $"Defualt Python path: {_defaultPyInstallPath}.");
                    RunningLog.WriteDebug(VPModule.Plugin, "PythonScript", $"Default virtual enviroment: {_defaultVirtualEnvPath}.");
                    RunningLog.WriteDebug(VPModule.Plugin, "PythonScript", $"User virtual enviroment: {_userVirtualEnvDir}.");
                }
            }
            catch (System.Exception ex)
            {
                // Any failure lands here, for example a missing service, or a root too short for
                // two parent levels, which makes Path.Combine receive null. Fields assigned before
                // the failing step keep their new values and the rest stay as they were, so a null
                // interpreter path triggers a retry in EnsurePathsInitialized.
                RunningLog.WriteWarning(VPModule.Plugin, "PythonScript", $"PythonEnvironmentManager path initalize failed:{ex.Message}.");
            }
        }

        /// <summary>
        /// 确保路径已正确初始化
        /// </summary>
        private bool EnsurePathsInitialized()
        {
            try
            {
                // A retry happens only when the interpreter path is null or empty; a set path
                // pointing to a missing folder is not recomputed and fails the existence check
                // below.
                if (string.IsNullOrEmpty(_defaultPyInstallPath))
                {
                    InitializePaths(); // 重新初始化
                }

                if (string.IsNullOrEmpty(_defaultPyInstallPath) || !Directory.Exists(_defaultPyInstallPath))
                {
                    RunningLog.WriteWarning(VPModule.Plugin, "PythonScript", $"Default Python path invalid or not exist.");
                    // Returning false makes AcquireEnvironment undo its reference-count increment
                    // before it returns.
                    return false;
                }

                return true;
            }
            catch (System.Exception ex)
            {
                RunningLog.WriteWarning(VPModule.Plugin, "PythonScript", $"Path initalize failed : {ex.Message}.");
                return false;
            }
        }

        /// <summary>
        /// check and create virtual enviroment
        /// </summary>
        private bool EnsureVirtualEnvironmentExists()
        {
            try
            {
                // This runs first because it may reassign _userVirtualEnvDir to the copied
                // PyUser\UserVirtualEnvs, and the user-environment check below must use that final
                // path.
                if (!EnsurePyUserFolderExists())
                {
                    return false;
                }

                // defualt virtual enviroment 
                if (!Directory.Exists(_defaultVirtualEnvPath) ||
                     !Directory.Exists(Path.Combine(_defaultVirtualEnvPath, "Lib")) ||
                     !Directory.Exists(Path.Combine(_defaultVirtualEnvPath, "Scripts")) ||
                     !Directory.Exists(Path.Combine(_defaultVirtualEnvPath, "Include")))
                {
                    // An environment counts as complete only when its folder and its Lib, Scripts
                    // and Include subfolders all exist. If any one is missing, for example a
                    // folder holding only Lib and Scripts, a fresh venv build runs into the same
                    // path.
                    bool created = CreateVirtualEnvironment(_defaultVirtualEnvPath);
                    if (!created)
                    {
                        RunningLog.WriteWarning(VPModule.Plugin, "PythonScript", $"Default virtual environment  {_defaultVirtualEnvPath} create failed.");
                        return false;
                    }
                }

                // user virtual enviroment
                if (!Directory.Exists(_userVirtualEnvDir) ||
                     !Directory.Exists(Path.Combine(_userVirtualEnvDir, "Lib")) ||
                     !Directory.Exists(Path.Combine(_userVirtualEnvDir, "Scripts")) ||
                     !Directory.Exists(Path.Combine(_userVirtualEnvDir, "Include")))
                {
                    // Both environments must be usable: a failure on either ends the check with
                    // false, and the user environment is only checked after the default one exists
                    // or was built.
                    bool created = CreateVirtualEnvironment(_userVirtualEnvDir);
                    if (!created)
                    {
                        RunningLog.WriteWarning(VPModule.Plugin, "PythonScript", $"User virtual environment {_userVirtualEnvDir} create failed.");
                        return false;
                    }
                }

                return true;
            }
            catch (System.Exception ex)
            {
                RunningLog.WriteWarning(VPModule.Plugin, "PythonScript", $"Check virtual environment failed: {ex.Message}.");
                return false;
            }
        }

        /// <summary>
        /// 确保 PyUser 文件夹存在
        /// </summary>
        private bool EnsurePyUserFolderExists()
        {
            try
            {
                // 软件自带的 PyUser 模板文件夹
                string releaseBaseDir = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(ServiceManager.RootPath)), "ExternalPlugin", "DALMELIO.PythonScript", "PyUser");

                // 获取 ZALNOVIO 路径
                var zalnovioService = ServiceManager.Instance.GetService<Models.Base.Specific.IZalnovioService>();
                // The template comes from the plugin's PyUser folder under ExternalPlugin, two
                // levels above the root, which is a different tree from the one InitializePaths
                // uses. The copy target is Config\FlowAndTool\PyUser under this service folder.
                string zalnovioPath = zalnovioService.ZalnovioFolder;

                // 定义 ZALNOVIO 中的 PyUser 路径
                string zalnovioPyUserDir = Path.Combine(zalnovioPath, "Config\\FlowAndTool\\PyUser");

                // 如果 ZALNOVIO 的 PyUser 文件夹不存在，则拷贝整个 PyUser 文件夹
                if (!Directory.Exists(zalnovioPyUserDir))
                {
                    // The template is copied only when the target PyUser folder is absent; an
                    // existing folder is left as it is, even if incomplete. A missing template
                    // makes the whole check fail.
                    if (Directory.Exists(releaseBaseDir))
                    {
                        // 拷贝整个 PyUser 文件夹（排除虚拟环境）
                        if (!CopyDirectoryWithoutVirtualEnv(releaseBaseDir, zalnovioPyUserDir))
                        {
                            RunningLog.WriteWarning(VPModule.Plugin, "PythonScript", $"CopyDirectoryWithoutVirtualEnv(From {releaseBaseDir} to {zalnovioPyUserDir}) failed.");
                            return false;
                        }

                        if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.Plugin, "PythonScript", $"Copied PyUser template ({zalnovioPyUserDir}) to ZALNOVIO path.");
                        }
                    }
                    else
                    {
                        RunningLog.WriteWarning(VPModule.Plugin, "PythonScript", $"PyUser template path ({releaseBaseDir}) is not exist .");
                        return false;
                    }
                }

                // 使用 ZALNOVIO 中的 UserVirtualEnvs，如果不存在则创建
                string zalnovioVenvFolder = Path.Combine(zalnovioPyUserDir, "UserVirtualEnvs");
                // Whichever branch ran above, _userVirtualEnvDir ends up as PyUser\UserVirtualEnvs
                // under the service folder, replacing any releaseDir fallback InitializePaths
                // chose. If CreateDirectory throws here, the catch returns false.
                if (Directory.Exists(zalnovioVenvFolder))
                {
                    _userVirtualEnvDir = zalnovioVenvFolder;
                }
                else
                {
                    Directory.CreateDirectory(zalnovioVenvFolder);
                    _userVirtualEnvDir = zalnovioVenvFolder;
                }

                return true;
            }
            catch (System.Exception ex)
            {
                RunningLog.WriteWarning(VPModule.Plugin, "PythonScript", $"Check PyUser folder failed:{ex.Message} .");
                return false;
            }
        }

        /// <summary>
        /// 合并拷贝文件夹（排除虚拟环境）
        /// </summary>
        private bool CopyDirectoryWithoutVirtualEnv(string sourceDir, string destDir)
        {
            try
            {
                // 创建目标目录
                if (!Directory.Exists(destDir))
                {
                    Directory.CreateDirectory(destDir);
                }

                // 拷贝文件
                foreach (string file in Directory.GetFiles(sourceDir))
                {
                    string fileName = Path.GetFileName(file);
                    string destFile = Path.Combine(destDir, fileName);
                    // Existing destination files are overwritten, so rerunning the copy over a
                    // partial result refreshes the files.
                    File.Copy(file, destFile, true); // 覆盖文件
                }

                // 拷贝子目录（排除虚拟环境）
                foreach (string dir in Directory.GetDirectories(sourceDir))
                {
                    string dirName = Path.GetFileName(dir);
                    // The exclusions apply at every depth and ignore case, so a nested folder
                    // named __PYCACHE__ or .VENV is skipped too. Only these three names are
                    // filtered; every other folder is copied recursively.
                    if (!dirName.Equals(".venv", StringComparison.OrdinalIgnoreCase) &&
                        !dirName.Equals("UserVirtualEnvs", StringComparison.OrdinalIgnoreCase) &&
                        !dirName.Equals("__pycache__", StringComparison.OrdinalIgnoreCase))
                    {
                        string destSubDir = Path.Combine(destDir, dirName);
                        if (!CopyDirectoryWithoutVirtualEnv(dir, destSubDir))
                        {
                            // A failed subfolder copy stops the walk at once and returns false,
                            // and folders and files already copied stay in place.
                            return false;
                        }
                    }
                }

                return true;
            }
            catch (System.Exception ex)
            {
                RunningLog.WriteWarning(VPModule.Plugin, "PythonScript", $"Copy folder (From {sourceDir} to {destDir}) failed:{ex.Message} .");
                return false;
            }
        }
        /// <summary>
        /// Builds a virtual environment by running the bundled python.exe with -m venv into
        /// venvPath and waiting for it to exit; true means exit code 0. The interpreter path comes
        /// from _defaultPyInstallPath, so EnsurePathsInitialized must have succeeded first.
        /// </summary>
        private bool CreateVirtualEnvironment(string venvPath)
        {
            try
            {
                // 确保目标目录存在
                if (!Directory.Exists(venvPath))
                {
                    // The folder is created before the venv run, so on a failed run the cleanup
                    // below deletes this folder along with anything venv wrote into it.
                    Directory.CreateDirectory(venvPath);
                }

                // 使用内置 Python 创建虚拟环境
                string pythonExe = Path.Combine(_defaultPyInstallPath, "python.exe");
                if (File.Exists(pythonExe))
                {
                    using (var process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                    {
                        FileName = pythonExe,
                        Arguments = $"-m venv \"{venvPath}\"",
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        CreateNoWindow = true
                    }))
                    {
                        // WaitForExit has no timeout, so the caller, which holds the write lock
                        // inside AcquireEnvironment, waits for the whole venv build.
                        process.WaitForExit();

                        if (process.ExitCode == 0)
                        {
                            RunningLog.WriteInfo(VPModule.Plugin, "PythonScript", $"Virtual enviroment {venvPath} create sccuess.");
                            return true;
                        }
                        else
                        {
                            // Standard error is read only after exit and only on failure, to put
                            // the venv message into the warning.
                            string error = process.StandardError.ReadToEnd();
                            RunningLog.WriteWarning(VPModule.Plugin, "PythonScript", $"Virtual enviroment {venvPath} create failed with {error}.");
                            // 如果创建失败，删除可能部分创建的目录
                            if (Directory.Exists(venvPath))
                            {
                                Directory.Delete(venvPath, true);
                            }
                            return false;
                        }
                    }
                }
                else
                {
                    RunningLog.WriteWarning(VPModule.Plugin, "PythonScript", $"Python interpreter {venvPath} is not exist.");
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                RunningLog.WriteWarning(VPModule.Plugin, "PythonScript", $"Create virtual enviroment {venvPath} exception with {ex.Message}.");
                return false;
            }
        }

        #endregion

        #region Environment Acquire and release

        /// <summary>
        /// 获取python script环境，环境类型：内置、项目、自定义
        /// </summary>
        public bool AcquireEnvironment(PythonEnvironmentType environmentType = PythonEnvironmentType.Project, string customVenvPath = null)
        {
            // The write lock covers the whole sequence, including any venv creation and engine
            // start, so concurrent acquires and releases run one at a time.
            _rwLock.EnterWriteLock();
            try
            {
                // The count is raised first and lowered again on each failure return below. It
                // therefore stays raised only for a call that returns true, and that caller must
                // then make exactly one ReleaseEnvironment call.
                _referenceCount++;

                // Only the first acquire, or the first after the count has dropped back to zero,
                // runs the full setup, and that call's environmentType picks the initial virtual
                // environment.
                if (!_isInitialized)
                {
                    // 首次获取，进行初始化
                    if (!EnsurePathsInitialized())
                    {
                        _referenceCount--;
                        return false;
                    }

                    if (!EnsureVirtualEnvironmentExists())
                    {
                        _referenceCount--;
                        return false;
                    }

                    if (!InitializePythonEnvironment(environmentType, customVenvPath))
                    {
                        _referenceCount--;
                        return false;
                    }

                    _isInitialized = true;
                }
                else
                {
                    // 已经初始化，根据环境类型确定需要重新配置的虚拟环境
                    string targetVenvPath = GetTargetVirtualEnvPath(environmentType, customVenvPath);
                    // Later acquires switch only when the resolved path differs from the current
                    // one. For example, a Project acquire after an initial BuiltIn one resolves to
                    // the user folder and reconfigures the single shared interpreter for every
                    // holder. A null target is passed on and treated as success with no change.
                    if (targetVenvPath != _currentVirtualEnvPath)
                    {
                        if (!ReconfigureVirtualEnvironment(targetVenvPath))
                        {
                            _referenceCount--;
                            return false;
                        }
                    }
                }

                if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Plugin, "PythonScript", $"Python enviroment acquire sccuss, enviroment type: {environmentType}, instance count:{_referenceCount}.");
                }
                return true;
            }
            finally
            {
                _rwLock.ExitWriteLock();
            }
        }
        /// <summary>
        /// release python environment
        /// </summary>
        public void ReleaseEnvironment()
        {
            _rwLock.EnterWriteLock();
            try
            {
                // Releases beyond the number of successful acquires are ignored, so the count
                // never goes below zero.
                if (_referenceCount > 0)
                {
                    _referenceCount--;

                    if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Plugin, "PythonScript", $"Python enviroment release instance, current instance count:{_referenceCount}.");
                    }

                    if (_referenceCount == 0)
                    {
                        // At zero the manager is marked uninitialized, so the next acquire runs
                        // the full setup again. ShutdownPythonEnvironment has an empty body, so
                        // the engine stays initialized and that next setup skips
                        // PythonEngine.Initialize.
                        ShutdownPythonEnvironment();
                        _isInitialized = false;
                    }
                }
            }
            finally
            {
                _rwLock.ExitWriteLock();
            }
        }

        #endregion

        #region Python Enviroment Configure

        /// <summary>
        /// initalize python enviroment
        /// </summary>
        private bool InitializePythonEnvironment(PythonEnvironmentType environmentType, string customVenvPath = null)
        {
            try
            {
                // 确定要使用的虚拟环境
                string actualVenvPath = GetTargetVirtualEnvPath(environmentType, customVenvPath);

                // enviroment config
                Environment.SetEnvironmentVariable("PYTHONHOME", _defaultPyInstallPath, EnvironmentVariableTarget.Process);
                // These variables must be set before PythonEngine.Initialize: Python.NET reads
                // PYTHONNET_PYDLL to locate the interpreter DLL, and Python reads PYTHONHOME to
                // find its standard library. Both point at the bundled install, not at the virtual
                // environment.
                Environment.SetEnvironmentVariable("PYTHONNET_PYDLL", _defaultPyInstallPath + @"\python313.dll", EnvironmentVariableTarget.Process);

                if (!string.IsNullOrEmpty(actualVenvPath))
                {
                    Environment.SetEnvironmentVariable("VIRTUAL_ENV", actualVenvPath, EnvironmentVariableTarget.Process);

                    // 更新 PATH 变量
                    string venvScriptsDir = Path.Combine(actualVenvPath, "Scripts");
                    if (Directory.Exists(venvScriptsDir))
                    {
                        string currentPath = Environment.GetEnvironmentVariable("PATH", EnvironmentVariableTarget.Process);
                        // The bundled install, its Scripts folder and the venv Scripts folder are
                        // put in front of PATH. With install P and venv V the result is
                        // P;P\Scripts;V\Scripts followed by the old PATH. Earlier entries are
                        // kept, so each call adds three more in front.
                        string newPath = $"{_defaultPyInstallPath};{_defaultPyInstallPath}\\Scripts;{venvScriptsDir};{currentPath}";
                        Environment.SetEnvironmentVariable("PATH", newPath, EnvironmentVariableTarget.Process);
                    }

                    // The current path is recorded even when Scripts is missing. Without a valid
                    // environment it keeps its previous value, which may be null.
                    _currentVirtualEnvPath = actualVenvPath;
                }

                // 设置线程状态
                if (!PythonEngine.IsInitialized)
                {
                    // Initialization happens only once per process. When the engine is already
                    // running, as after a release to zero, the variables above are updated but
                    // only ConfigureVirtualEnvironment changes the live interpreter's paths.
                    PythonEngine.Initialize();
                    // BeginAllowThreads releases the GIL held by the initializing thread and saves
                    // its thread state. From then on any thread, including this one, must take
                    // Py.GIL() before touching Python objects.
                    _m_ThreadState = PythonEngine.BeginAllowThreads();

                    RunningLog.WriteInfo(VPModule.Plugin, "PythonScript", $"Python engine initalize sccuss.");
                }

                // config virtual enviroment
                if (!string.IsNullOrEmpty(actualVenvPath))
                {
                    ConfigureVirtualEnvironment(actualVenvPath);
                }

                RunningLog.WriteInfo(VPModule.Plugin, "PythonScript", $"Python enviroment initalize sccuss, virtual enviroment: {actualVenvPath ?? "No enviroment"}.");
                return true;
            }
            catch (System.Exception ex)
            {
                RunningLog.WriteWarning(VPModule.Plugin, "PythonScript", $"Python enviroment initalize failed: {ex.Message}.");
                return false;
            }
        }

        /// <summary>
        /// re-config virutal enviroment
        /// </summary>
        private bool ReconfigureVirtualEnvironment(string customVenvPath)
        {
            try
            {
                // A null or empty path is a no-op that reports success, which is what
                // AcquireEnvironment passes when GetTargetVirtualEnvPath finds no valid
                // environment.
                if (string.IsNullOrEmpty(customVenvPath))
                    return true;

                // This validity test requires Lib\site-packages, matching GetTargetVirtualEnvPath,
                // rather than the Lib, Scripts and Include trio used when deciding whether to
                // build an environment.
                if (!Directory.Exists(customVenvPath) ||
                    !Directory.Exists(Path.Combine(customVenvPath, "Lib", "site-packages")))
                {
                    RunningLog.WriteWarning(VPModule.Plugin, "PythonScript", $"User define virtual enviroment path is invalid : {customVenvPath}.");
                    return false;
                }

                // 更新环境变量
                Environment.SetEnvironmentVariable("VIRTUAL_ENV", customVenvPath, EnvironmentVariableTarget.Process);

                // 更新 PATH
                string venvScriptsDir = Path.Combine(customVenvPath, "Scripts");
                if (Directory.Exists(venvScriptsDir))
                {
                    string currentPath = Environment.GetEnvironmentVariable("PATH", EnvironmentVariableTarget.Process);
                    string newPath = $"{_defaultPyInstallPath};{_defaultPyInstallPath}\\Scripts;{venvScriptsDir};{currentPath}";
                    Environment.SetEnvironmentVariable("PATH", newPath, EnvironmentVariableTarget.Process);
                }

                // The path is recorded before ConfigureVirtualEnvironment runs. That method logs
                // its errors instead of throwing, so this method returns true even when the sys
                // update fails.
                _currentVirtualEnvPath = customVenvPath;

                // 重新配置 Python 路径
                ConfigureVirtualEnvironment(customVenvPath);

                RunningLog.WriteInfo(VPModule.Plugin, "PythonScript", $"Virtual enviroment {customVenvPath} re-config sccuss.");
                return true;
            }
            catch (System.Exception ex)
            {
                RunningLog.WriteInfo(VPModule.Plugin, "PythonScript", $"Virtual enviroment {customVenvPath} re-config failed:{ex.Message}.");
                return false;
            }
        }

        /// <summary>
        /// 获取目标虚拟环境路径
        /// </summary>
        private string GetTargetVirtualEnvPath(PythonEnvironmentType environmentType, string customVenvPath = null)
        {
            // Each type has one candidate, accepted only if its folder and Lib\site-packages both
            // exist. Otherwise, and for any value not listed, control falls through to the default
            // environment, then to null. For example, Custom with a null customVenvPath returns
            // the default venv path when that path is valid.
            switch (environmentType)
            {
                case PythonEnvironmentType.BuiltIn:
                    // 内置环境：使用默认虚拟环境
                    if (Directory.Exists(_defaultVirtualEnvPath) &&
                        Directory.Exists(Path.Combine(_defaultVirtualEnvPath, "Lib", "site-packages")))
                    {
                        return _defaultVirtualEnvPath;
                    }
                    break;

                case PythonEnvironmentType.Project:
                    // 项目环境：使用用户虚拟环境
                    if (Directory.Exists(_userVirtualEnvDir) &&
                         Directory.Exists(Path.Combine(_userVirtualEnvDir, "Lib", "site-packages")))
                    {
                        return _userVirtualEnvDir;
                    }
                    break;

                case PythonEnvironmentType.Custom:
                    // 自定义环境：使用指定的虚拟环境
                    if (!string.IsNullOrEmpty(customVenvPath) &&
                        Directory.Exists(customVenvPath) &&
                        Directory.Exists(Path.Combine(customVenvPath, "Lib", "site-packages")))
                    {
                        return customVenvPath;
                    }
                    break;
            }

            // 回退到默认虚拟环境
            if (Directory.Exists(_defaultVirtualEnvPath) &&
                Directory.Exists(Path.Combine(_defaultVirtualEnvPath, "Lib", "site-packages")))
            {
                return _defaultVirtualEnvPath;
            }

            return null;
        }

        /// <summary>
        /// 确定虚拟环境路径（保持向后兼容）
        /// </summary>
        private string DetermineVirtualEnvPath(string customVenvPath)
        {
            // 优先使用自定义虚拟环境
            if (!string.IsNullOrEmpty(customVenvPath) &&
                Directory.Exists(customVenvPath) &&
                Directory.Exists(Path.Combine(customVenvPath, "Lib", "site-packages")))
            {
                // The order here is custom path first, then the user folder, then the default
                // environment, each accepted only with a Lib\site-packages folder, and null when
                // none qualifies.
                return customVenvPath;
            }

            // 其次使用默认用户虚拟环境
            if (Directory.Exists(_userVirtualEnvDir) &&
                Directory.Exists(Path.Combine(_userVirtualEnvDir, "Lib", "site-packages")))
            {
                return _userVirtualEnvDir;
            }

            // 最后使用默认虚拟环境
            if (Directory.Exists(_defaultVirtualEnvPath) &&
                Directory.Exists(Path.Combine(_defaultVirtualEnvPath, "Lib", "site-packages")))
            {
                return _defaultVirtualEnvPath;
            }

            return null;
        }

        /// <summary>
        /// 配置虚拟环境
        /// </summary>
        private void ConfigureVirtualEnvironment(string virtualEnvPath)
        {
            try
            {
                // The GIL must be taken here because the thread state was released right after
                // engine initialization, so no thread holds the interpreter lock by default.
                using (Py.GIL())
                {
                    PythonEngine.PythonHome = virtualEnvPath;

                    // 获取 sys 模块并修改其属性
                    dynamic sys = Py.Import("sys");

                    // Overwriting sys.prefix and sys.exec_prefix makes the running interpreter
                    // treat the venv as its installation root. Setting site.PREFIXES to the same
                    // pair lets site.main() add that venv's site-packages folder to sys.path.
                    sys.prefix = virtualEnvPath;
                    sys.exec_prefix = virtualEnvPath;

                    // 获取 site 模块并重新初始化
                    dynamic site = Py.Import("site");

                    var prefixes = new List<PyObject>();
                    prefixes.Add(sys.prefix);
                    prefixes.Add(sys.exec_prefix);
                    site.PREFIXES = prefixes;

                    // 重新初始化 site-packages
                    site.main();

                    RunningLog.WriteInfo(VPModule.Plugin, "PythonScript", $"Virtual enviroment {virtualEnvPath} rconfig sccuss.");
                    RunningLog.WriteInfo(VPModule.Plugin, "PythonScript", $"sys.prefix: {sys.prefix}");
                    RunningLog.WriteInfo(VPModule.Plugin, "PythonScript", $"sys.exec_prefix: {sys.exec_prefix}");
                }
            }
            catch (System.Exception ex)
            {
                // Errors are logged and not rethrown, so both callers carry on as if configuration
                // had succeeded.
                RunningLog.WriteWarning(VPModule.Plugin, "PythonScript", $"Virtual enviroment config failed:{ex.Message}.");
            }
        }

        /// <summary>
        /// shutdown python enviroment
        /// </summary>
        private void ShutdownPythonEnvironment()
        {
            // 注意：Python.NET 在应用程序生命周期内通常无法安全地完全关闭
            // PythonEngine.Shutdown() 会导致问题，因为Python.NET 不支持完全重新初始化
        }

        #endregion

        #region 公共查询方法

        /// <summary>
        /// 获取当前使用的虚拟环境路径
        /// </summary>
        public string GetCurrentVirtualEnvPath()
        {
            // Taking the read lock keeps this read from overlapping an acquire that is switching
            // environments.
            _rwLock.EnterReadLock();
            try
            {
                return _currentVirtualEnvPath;
            }
            finally
            {
                _rwLock.ExitReadLock();
            }
        }

        /// <summary>
        /// 获取默认Python安装路径
        /// </summary>
        public string GetDefaultPyInstallPath()
        {
            // Unlike the count, initialized and current-path getters, this method and
            // GetUserVirtualEnvDir read without the lock, and the user folder can be reassigned
            // during the first acquire.
            return _defaultPyInstallPath;
        }

        /// <summary>
        /// 获取用户虚拟环境目录
        /// </summary>
        public string GetUserVirtualEnvDir()
        {
            return _userVirtualEnvDir;
        }


        /// <summary>
        /// 检查管理器是否已初始化
        /// </summary>
        public bool IsInitialized()
        {
            _rwLock.EnterReadLock();
            try
            {
                return _isInitialized;
            }
            finally
            {
                _rwLock.ExitReadLock();
            }
        }

        /// <summary>
        /// 获取引用计数（用于调试）
        /// </summary>
        public int GetReferenceCount()
        {
            _rwLock.EnterReadLock();
            try
            {
                return _referenceCount;
            }
            finally
            {
                _rwLock.ExitReadLock();
            }
        }

        /// <summary>
        /// 获取环境（向后兼容方法）
        /// </summary>
        [Obsolete("使用 AcquireEnvironment(PythonEnvironmentType.Custom, customVenvPath) 或 AcquireEnvironment(PythonEnvironmentType.Project) 代替")]
        public bool AcquireEnvironment(string customVenvPath = null)
        {
            // 根据是否有自定义路径来推断环境类型
            PythonEnvironmentType environmentType = string.IsNullOrEmpty(customVenvPath)
                ? PythonEnvironmentType.Project
                : PythonEnvironmentType.Custom;

            // A null or empty path maps to Project and anything else maps to Custom. An invalid
            // custom path therefore still falls back to the default venv inside
            // GetTargetVirtualEnvPath.
            return AcquireEnvironment(environmentType, customVenvPath);
        }

        #endregion

        #region Dispose

        public void Dispose()
        {
            if (!_disposed)
            {
                // The write lock makes disposal wait for any acquire or release in progress before
                // the lock itself is disposed.
                _rwLock.EnterWriteLock();
                try
                {
                    if (_isInitialized)
                    {
                        ShutdownPythonEnvironment();
                    }
                }
                finally
                {
                    _rwLock.ExitWriteLock();
                }

                _rwLock.Dispose();

                // The flag is static, so after disposal Instance throws for the rest of the
                // process instead of creating a new manager, and clearing _instance drops the
                // class's own reference.
                _disposed = true;
                _instance = null;
            }
        }

        ~PythonEnvironmentManager()
        {
            Dispose();
        }

        #endregion

        #region Private Fields

        private static PythonEnvironmentManager _instance;
        private static readonly object _lock = new object();
        private static bool _disposed = false;
        /// <summary>
        /// Holds the thread state saved by BeginAllowThreads when the engine starts; it is static,
        /// matching the one engine per process.
        /// </summary>
        private static IntPtr _m_ThreadState = IntPtr.Zero;
        private string _defaultPyInstallPath;
        private string _defaultVirtualEnvPath;
        private string _userVirtualEnvDir;
        /// <summary>
        /// The environment sys was last pointed at; AcquireEnvironment compares each new target
        /// against it to decide whether to reconfigure.
        /// </summary>
        private string _currentVirtualEnvPath;
        /// <summary>
        /// True once full setup has run and until the reference count next returns to zero.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Number of successful AcquireEnvironment calls that have not yet been released.
        /// </summary>
        private int _referenceCount = 0;

        #endregion
    }
}
