/*
 * Decides whether the Cognex VisionPro frame-grabber stack can be used and, if so, lists the
 * attached grabbers, logging each step through RunningLog instead of throwing. GetCameraInfos
 * reads HasDriver, then CheckLicenseStatus, and only then refreshes and walks CogFrameGrabbers.
 * When it finds no camera or hits an exception, it logs hints from CheckForOtherVendorCameras or
 * DiagnoseCognexIssues. Both checks cache their outcome in static nullable flags and share
 * _lastErrorMessage, so the first result holds for the life of the process and the latest failure
 * text feeds later logs and GetSystemInfo.
 */
using System;
using System.Collections.Generic;
using Cognex.VisionPro;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Enums;
using DALMELIO.Core;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace DALMELIO.CognexExt.Models.Devices.Camera
{
    /// <summary>
    /// Immutable pairing of a feature name with its access flags; the constructor's isWriteable
    /// argument becomes IsWritable.
    /// </summary>
    internal class FeatureItem
    {
        public FeatureItem(string name, bool isReadable, bool isWriteable, bool isReserved)
        {
            Name = name;
            IsReadable = isReadable;
            IsWritable = isWriteable;
            IsReserved = isReserved;
        }
        public string Name { get; }
        public bool IsReadable { get; }
        public bool IsWritable { get; }
        public bool IsReserved { get; }
    }

    internal class CognexCameraHelper
    {
        /// <summary>
        /// Null means the check has not run yet. These flags are only ever set to true or false
        /// here and never cleared, so a driver installed later is not seen until the process
        /// restarts.
        /// </summary>
        private static bool? _hasValidDriver = null;
        private static bool? _hasValidLicense = null;
        /// <summary>
        /// Written by HasDriver, CheckLicenseStatus and the enumeration catch; each failure
        /// overwrites the previous text, so only the most recent failure is kept.
        /// </summary>
        private static string _lastErrorMessage = string.Empty;

        /// <summary>
        /// Both values are read once, when the type is first initialized, from the Camera section,
        /// with 3000 and 1000 passed as defaults.
        /// </summary>
        public static int CognexHeartBeatTimeout { get; } = ResourceManager.GetValue<int>("Camera", "2DCameraHeartBeatTimeout", 3000);
        public static int CognexHeartBeatInterval { get; } = ResourceManager.GetValue<int>("Camera", "2DCameraHeartBeatInterval", 1000);

        /// <summary>
        /// Returns a list, never null. After a failed check or an exception it holds the grabbers
        /// gathered so far, which is empty unless the failure came partway through the loop.
        /// </summary>
        public static IEnumerable<Cognex .VisionPro.ICogFrameGrabber> GetCameraInfos()
        {
            var cameras = new List<Cognex .VisionPro.ICogFrameGrabber>();
            
            // 1. 检查驱动是否可用
            if (!HasDriver)
            {
                RunningLog.WriteWarning(
                    VPModule.FrmServer,
                    "Camera",
                    "Cognex",
                    $"康耐视驱动未正确安装或许可证无效: {_lastErrorMessage}"
                );
                return cameras;
            }

            try
            {
                // 2. 检查许可证状态
                if (!CheckLicenseStatus())
                {
                    RunningLog.WriteWarning(
                        VPModule.FrmServer,
                        "Camera",
                        "Cognex",
                        "康耐视VisionPro许可证无效或已过期"
                    );
                    return cameras;
                }

                // 3. 枚举相机
                RunningLog.WriteInfo(
                    VPModule.FrmServer,
                    "Camera",
                    "Cognex",
                    "开始刷新康耐视相机列表..."
                );

                // Refresh runs before the collection is built so the new CogFrameGrabbers instance
                // reflects the current devices.
                CogFrameGrabbers.Refresh();
                
                var grabbers = new CogFrameGrabbers();
                int count = grabbers.Count;
                
                RunningLog.WriteInfo(
                    VPModule.FrmServer,
                    "Camera",
                    "Cognex",
                    $"康耐视SDK发现 {count} 个相机"
                );

                foreach (ICogFrameGrabber grabber in grabbers)
                {
                    // If describing, logging or adding one grabber fails, that grabber is logged
                    // as a warning and skipped, and the rest are still listed.
                    try
                    {
                        string cameraInfo = GetGrabberInfo(grabber);
                        RunningLog.WriteInfo(
                            VPModule.FrmServer,
                            "Camera",
                            "Cognex",
                            $"发现相机: {cameraInfo}"
                        );
                        
                        cameras.Add(grabber);
                    }
                    catch (Exception ex)
                    {
                        RunningLog.WriteWarning(
                            VPModule.FrmServer,
                            "Camera",
                            "Cognex",
                            $"处理相机时发生错误: {ex.Message}"
                        );
                    }
                }

                // 4. 如果没有发现相机，检查其他品牌相机
                if (cameras.Count == 0)
                {
                    // Reached only when no grabber was added. The check only writes hints to the
                    // log and leaves the returned list unchanged.
                    CheckForOtherVendorCameras();
                }
            }
            catch (Exception ex)
            {
                // Storing the message makes it visible to GetSystemInfo. The full exception is
                // logged before its message is scanned for known causes.
                _lastErrorMessage = ex.Message;
                RunningLog.WriteError(
                    VPModule.FrmServer,
                    "Camera",
                    "Cognex",
                    "0x00700033",
                    $"康耐视相机枚举失败: {ex}"
                );

                // 诊断具体问题
                DiagnoseCognexIssues(ex);
            }

            return cameras;
        }

        /// <summary>
        /// A null grabber gives "Name: Unknown, Type: Unknown", and any exception falls back to
        /// "Unknown Camera", so describing a grabber never throws.
        /// </summary>
        private static string GetGrabberInfo(ICogFrameGrabber grabber)
        {
            try
            {
                return $"Name: {grabber?.Name ?? "Unknown"}, " +
                       $"Type: {grabber?.GetType().Name ?? "Unknown"}";
            }
            catch
            {
                return "Unknown Camera";
            }
        }

        /// <summary>
        /// Judges the license by whether a CogFrameGrabbers instance can be constructed and
        /// disposed. Success caches true; any exception caches false and records the message. This
        /// result is cached separately from HasDriver.
        /// </summary>
        private static bool CheckLicenseStatus()
        {
            // 缓存许可证检查结果
            if (_hasValidLicense.HasValue)
                return _hasValidLicense.Value;

            try
            {
                // 方法1: 尝试创建CogFrameGrabbers，如果许可证无效会抛出异常
                using (var test = new CogFrameGrabbers())
                {
                    _hasValidLicense = true;
                    return true;
                }
            }
            catch (Exception ex)
            {
                _hasValidLicense = false;
                _lastErrorMessage = $"许可证检查失败: {ex.Message}";
                return false;
            }
        }

        /// <summary>
        /// Infers other vendors only from running process names or fixed install folders; the first
        /// check looks at processes alone. Nothing is logged when no vendor matches.
        /// </summary>
        private static void CheckForOtherVendorCameras()
        {
            var otherVendors = new List<string>();
            
            // 检查常见的其他相机品牌软件是否安装
            if (IsProcessRunning("MVViewer") || IsProcessRunning("MVS"))
            {
                otherVendors.Add("检测到海康威视相机软件，相机可能是海康威视厂商");
            }
            
            if (IsProcessRunning("OptCameraViewer") || Directory.Exists(@"C:\Program Files\Opt"))
            {
                otherVendors.Add("检测到OPT相机软件，相机可能是OPT厂商");
            }

            if (IsProcessRunning("BaslerPylon") || Directory.Exists(@"C:\Program Files\Basler"))
            {
                otherVendors.Add("检测到Basler相机软件，相机可能是Basler厂商");
            }

            // 如果检测到其他品牌相机但康耐视SDK未发现
            if (otherVendors.Count > 0)
            {
                string message = $"康耐视SDK未发现相机，但检测到其他厂商软件：\n" +
                               string.Join("\n", otherVendors);
                
                message += "\n建议：使用对应厂商的SDK或通用GigE Vision/USB3 Vision协议";
                
                RunningLog.WriteWarning(
                    VPModule.FrmServer,
                    "Camera",
                    "Cognex",
                    message
                );
            }
        }

        private static bool IsProcessRunning(string processName)
        {
            try
            {
                // GetProcessesByName expects names without the .exe extension, and any exception
                // is treated as not running.
                return Process.GetProcessesByName(processName).Length > 0;
            }
            catch
            {
                return false;
            }
        }

        private static void DiagnoseCognexIssues(Exception ex)
        {
            // The keyword checks use case-sensitive Contains, so a message reading "Access denied"
            // does not match "access". The install-folder check runs whatever the message says,
            // and the list is logged as info only when at least one issue is found.
            var issues = new List<string>();

            // 检查常见问题
            if (ex.Message.Contains("license") || ex.Message.Contains("授权"))
            {
                issues.Add("许可证问题：请检查康耐视VisionPro许可证是否有效");
            }

            if (ex.Message.Contains("driver") || ex.Message.Contains("驱动"))
            {
                issues.Add("驱动问题：请确保安装了康耐视相机驱动程序");
            }

            if (ex.Message.Contains("access") || ex.Message.Contains("权限"))
            {
                issues.Add("权限问题：请以管理员身份运行程序");
            }

            // 检查康耐视软件是否安装
            if (!Directory.Exists(@"C:\Program Files\Cognex"))
            {
                issues.Add("康耐视软件未安装：请安装康耐视VisionPro软件");
            }

            if (issues.Count > 0)
            {
                string message = "康耐视问题诊断：\n" + string.Join("\n", issues);
                RunningLog.WriteInfo(
                    VPModule.FrmServer,
                    "Camera",
                    "Cognex",
                    message
                );
            }
        }

        /// <summary>
        /// The checks run in order and stop at the first failure: the type's assembly, then the
        /// Cognex install folder, then constructing CogFrameGrabbers. Each outcome is cached, so
        /// later reads return at once without logging again.
        /// </summary>
        public static bool HasDriver
        {
            get
            {
                if (_hasValidDriver.HasValue)
                    return _hasValidDriver.Value;

                try
                {
                    // 方法1: 检查程序集是否存在
                    if (typeof(CogFrameGrabbers).Assembly == null)
                    {
                        _hasValidDriver = false;
                        _lastErrorMessage = "康耐视程序集未找到";
                        return false;
                    }

                    // 方法2: 尝试检查安装目录
                    if (!Directory.Exists(@"C:\Program Files\Cognex"))
                    {
                        _hasValidDriver = false;
                        _lastErrorMessage = "康耐视软件安装目录未找到";
                        return false;
                    }

                    // 方法3: 尝试实际创建CogFrameGrabbers
                    using (var test = new CogFrameGrabbers())
                    {
                        _hasValidDriver = true;
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    // Only this path logs the failure; the earlier false results just record their
                    // reason in _lastErrorMessage.
                    _hasValidDriver = false;
                    _lastErrorMessage = ex.Message;
                    
                    RunningLog.WriteWarning(
                        VPModule.FrmServer,
                        "Camera",
                        "Cognex",
                        $"康耐视驱动检查失败: {ex.Message}"
                    );
                    
                    return false;
                }
            }
        }

        // 获取支持的品牌列表
        public static IEnumerable<string> GetSupportedVendors()
        {
            // Each call returns a new array, so a caller that changes its copy does not affect
            // other callers.
            return new string[]
            {
                "Cognex",
                "Allied Vision",
                "Basler",
                "FLIR/Point Grey",
                "IDS",
                "Matrix Vision"
            };
        }

        // 检查是否支持某个品牌
        public static bool IsVendorSupported(string vendor)
        {
            // The argument is searched for inside each entry, ignoring case. "point grey" matches
            // "FLIR/Point Grey", and an empty string matches every entry and returns true.
            return GetSupportedVendors().Any(v => 
                v.IndexOf(vendor, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        // 获取详细的系统信息
        public static string GetSystemInfo()
        {
            // Reading HasDriver here runs and caches the driver check if it has not run yet, and
            // that check can write a warning to the log.
            var info = new StringBuilder();
            
            try
            {
                info.AppendLine($"康耐视驱动状态: {HasDriver}");
                info.AppendLine($"最后错误信息: {_lastErrorMessage}");
                
                // 检查相关目录
                var cognexDir = @"C:\Program Files\Cognex";
                if (Directory.Exists(cognexDir))
                {
                    var subDirs = Directory.GetDirectories(cognexDir);
                    info.AppendLine($"康耐视安装目录: {string.Join(", ", subDirs.Select(Path.GetFileName))}");
                }

                // 检查相关进程
                var runningProcesses = Process.GetProcesses()
                    .Where(p => p.ProcessName.ToLower().Contains("cognex"))
                    .Select(p => p.ProcessName);
                
                // Names are lowercased before the substring test, so any casing of "cognex"
                // counts. The line is left out when no process matches.
                if (runningProcesses.Any())
                {
                    info.AppendLine($"康耐视相关进程: {string.Join(", ", runningProcesses)}");
                }
            }
            catch (Exception ex)
            {
                // Errors are appended to the report rather than thrown, so the caller always gets
                // text back.
                info.AppendLine($"获取系统信息时发生错误: {ex.Message}");
            }

            return info.ToString();
        }
    }
}
