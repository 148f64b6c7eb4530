/*
 * Runs a user-written Python function as one step of a flow, through Python.NET. The constructor
 * resolves a shared template path and a per-atom script folder and acquires a Python environment;
 * CreateSetting then fills AtomSetting.ScriptCode from the per-atom file, the template file or a
 * built-in template. At run time DoRun copies referenced input data into InputDataSet and seeds
 * OutputDataSet with the configured output names. It writes the script to disk when the file
 * differs, loads it as a module under the GIL, and calls its DoProcess with both dictionaries and
 * a wrapper around this atom. It then converts Python values back to .NET ones, reconciles output
 * items on the main dispatcher, and publishes the values. The script file is named after the atom
 * Id, so Clone copies it under the new atom's Id and OnDeleted deletes it and releases the
 * environment.
 */
using Microsoft.Win32;
using Python.Runtime;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Image;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using IBitmap = DALMELIO.Core.IBitmap;
using Path = System.IO.Path;
using PixelFormat = DALMELIO.Core.PixelFormat;


namespace DALMELIO.PythonScript
{
    /// <summary>
    /// Flow atom whose work is done by a DoProcess function in a Python script stored per atom in
    /// UserScriptsDir, with the same text mirrored in AtomSetting.ScriptCode.
    /// </summary>
    public class PythonScript : AtomBase
    {
        /// <summary>
        /// Rebuilt from scratch on every DoRun, with one entry per configured input item keyed by
        /// its Name. It is handed to the script as the first DoProcess argument.
        /// </summary>
        private Dictionary<string, object> _inputDataSet = new Dictionary<string, object>();
        /// <summary>
        /// Cleared on every DoRun and seeded with null under each configured output name before the
        /// script runs. Afterwards its Python values are replaced in place by .NET values, and each
        /// entry is published to the output item of the same name.
        /// </summary>
        private Dictionary<string, object> _outputDataSet = new Dictionary<string, object>();
        /// <summary>
        /// Declared .NET type for each configured output name, filled alongside OutputDataSet in
        /// DoRun. ConvertPythonTypesToCSharp uses it as the target of its last-resort
        /// Convert.ChangeType.
        /// </summary>
        private Dictionary<string, Type> _outputType = new Dictionary<string, Type>();

        /// <summary>
        /// Shared template copied into a new atom's script file when none exists yet; set to an
        /// empty string if the constructor fails.
        /// </summary>
        private string DefaultScriptFilePath;
        /// <summary>
        /// Folder that holds one UserScript_&lt;Id&gt;.py per atom; set to an empty string if the
        /// constructor fails.
        /// </summary>
        private string UserScriptsDir;
        /// <summary>
        /// Paired markers that fence generated sections in a script. RemoveEnvironmentInfo and
        /// RemoveVariableDefinitions cut from the first start marker through the end of the first
        /// end marker.
        /// </summary>
        private const string ENV_INFO_START = "<!--AUTO_GENERATED_ENV_INFO_START-->";
        private const string ENV_INFO_END = "<!--AUTO_GENERATED_ENV_INFO_END-->";
        private const string VARIABLE_DEFINITION_START = "<!--AUTO_GENERATED_VARIABLE_DEFINITION_START-->";
        private const string VARIABLE_DEFINITION_END = "<!--AUTO_GENERATED_VARIABLE_DEFINITION_END-->";
        /// <summary>
        /// Text returned by DoProcess on the last run; reset to empty before each run and published
        /// as the PythonLog output.
        /// </summary>
        private string PythonLog;

        /// <summary>
        /// Forwards straight to AtomSetting without a null check, so it needs CreateSetting (or a
        /// loaded setting) to have assigned AtomSetting first.
        /// </summary>
        public string ScriptCode
        {
            get { return AtomSetting.ScriptCode; }
            set { AtomSetting.ScriptCode = value; }
        }



        /// <summary>
        /// Derived on every read from UserScriptsDir and Id. For an Id of 7 it is
        /// UserScriptsDir\UserScript_7.py. When UserScriptsDir is empty after a failed constructor,
        /// it is just the bare file name, which resolves against the process's current directory.
        /// </summary>
        private string UserScriptFilePath => System.IO.Path.Combine(UserScriptsDir, $"UserScript_{Id}.py");

        /// <summary>
        /// Public access to the per-atom script path, for callers that open or show the file.
        /// </summary>
        public string GetUserScriptFilePath()
        {
            return UserScriptFilePath;
        }

        public Dictionary<string, object> InputDataSet => _inputDataSet;

        /// <summary>
        /// The setter swaps the whole dictionary, whereas DoRun only clears and refills whichever
        /// instance is current.
        /// </summary>
        public Dictionary<string, object> OutputDataSet
        {
            get => this._outputDataSet;
            set => _outputDataSet = value;
        }

        public Dictionary<string, Type> OutputType
        {
            get => this._outputType;
            set => _outputType = value;
        }

        /// <summary>
        /// 触发外部支脚代码刷新
        /// </summary>
        public event Action<string> CodeUpdated;

        /// <summary>
        /// 配置
        /// </summary>
        public PythonScriptSetting AtomSetting { get; set; }

        /// <summary>
        /// Order matters here: the template path and the user config root are worked out first,
        /// then TryInitPython(true) runs, and only after that is UserScriptsDir assigned. Any
        /// failure in this block leaves both paths as empty strings instead of throwing, so the
        /// atom can still be created.
        /// </summary>
        public PythonScript()
        {
            try
            {
                string rootPath = DALMELIO.Core.ServiceManager.RootPath;
                // Climbs two GetDirectoryName steps from RootPath: for D:\App\bin\Release this
                // gives D:\App\Enviroment\PythonScript\PyUser\DefaultTemplate.py. A RootPath
                // ending in a separator climbs one level less, because the first step only strips
                // that separator.
                DefaultScriptFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(rootPath)), "Enviroment", "PythonScript", "PyUser", "DefaultTemplate.py");

                // 用户脚本在当前vps文件的Config/FlowAndTool/PyUser下面
                string userConfigRoot = System.IO.Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, "Config\\FlowAndTool\\PyUser");
                // 尝试获取或初始化公共python
                TryInitPython(true);

                // Resolves to <ZalnovioFolder>\Config\FlowAndTool\PyUser\UserScripts, so the
                // scripts travel with the project folder rather than the install folder.
                UserScriptsDir = System.IO.Path.Combine(userConfigRoot, "UserScripts");

                RunningLog.WriteInfo(VPModule.Flow, "PythonScript", $"Python script initalize done.Default scirpt file: {DefaultScriptFilePath}, User script file: {UserScriptFilePath}.");
            }
            catch (Exception ex)
            {
                // With both paths emptied, LoadDefaultTemplate later fails on CreateDirectory("")
                // and ends in CreateBuiltinDefaultTemplate, so the atom still gets a usable script
                // in memory.
                RunningLog.WriteWarning(VPModule.Flow, "PythonScript", $"Python script path initalize failed: {ex.Message}.");
                DefaultScriptFilePath = "";
                UserScriptsDir = "";
            }


        }

        /// <summary>
        /// 递归复制目录
        /// </summary>
        /// <param name="sourceDir">源目录</param>
        /// <param name="destDir">目标目录</param>
        private void CopyDirectory(string sourceDir, string destDir)
        {
            // A single try wraps this level, so the first failing file or listing stops the rest
            // of this folder and leaves a partial copy, logged only at info level. Each recursive
            // call has its own try, so a failure inside one subfolder does not stop its siblings.
            try
            {
                // 创建目标目录
                if (!Directory.Exists(destDir))
                {
                    Directory.CreateDirectory(destDir);
                }

                // 复制当前目录下的所有文件
                foreach (string file in Directory.GetFiles(sourceDir))
                {
                    string fileName = Path.GetFileName(file);
                    string destFile = Path.Combine(destDir, fileName);
                    // Passing true overwrites an existing destination file instead of throwing.
                    File.Copy(file, destFile, true); // 覆盖同名文件
                }

                // 递归复制子目录
                foreach (string subDir in Directory.GetDirectories(sourceDir))
                {
                    string dirName = Path.GetFileName(subDir);
                    string destSubDir = Path.Combine(destDir, dirName);
                    CopyDirectory(subDir, destSubDir); // 递归调用
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteInfo(VPModule.Flow, "PythonScript", $"Copy fodler (From {sourceDir} to {destDir}) failed: {ex.Message}.");
            }
        }

        /// <summary>
        /// PythonLog is registered before the base defaults and is the one output DoRun never
        /// removes when it prunes outputs that are no longer configured.
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            AddOutputItem("PythonLog", true, typeof(string), null, false);
            base.SetDefaultOutputItems();
        }

        /// <summary>
        /// The new atom runs the full constructor, and with it its own environment acquisition. The
        /// script is then copied from this atom's file on disk, not from ScriptCode, and saved
        /// through the new atom so it lands under the new atom's Id. The two steps have separate
        /// try blocks, so a failed file copy does not skip the environment acquisition.
        /// </summary>
        public override IAtom Clone()
        {
            var atom = new PythonScript();

            DoClone(atom);

            // 用户脚本拷贝
            try
            {
                // 复制用户脚本
                if (System.IO.File.Exists(UserScriptFilePath))
                {
                    var code = System.IO.File.ReadAllText(UserScriptFilePath, Encoding.UTF8);
                    // ScriptCode is set before SaveUserCode, because SaveUserCode raises
                    // CodeUpdated with ScriptCode rather than with the code it was given.
                    atom.ScriptCode = code;
                    atom.SaveUserCode(code);
                    RunningLog.WriteInfo(VPModule.Flow, "PythonScript", $"Copied python script from {UserScriptFilePath} to {atom.UserScriptFilePath}.");
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.Flow, "PythonScript", $"Copy python script from {UserScriptFilePath} to {atom.UserScriptFilePath} failed: {ex.Message}.");
            }

            try
            {
                // 获取Python引擎
                PythonEnvironmentType envType = PythonEnvironmentType.Project;
                string customPath = null;
                if (AtomSetting != null)
                {
                    envType = AtomSetting.EnvironmentType;
                    if (envType == PythonEnvironmentType.Custom && !string.IsNullOrEmpty(AtomSetting.CustomVenvPath))
                    {
                        customPath = AtomSetting.CustomVenvPath;
                    }
                }

                // The environment is acquired with this source atom's settings, not the clone's.
                // OnDeleted is where an atom calls ReleaseEnvironment.
                if (PythonEnvironmentManager.Instance.AcquireEnvironment(envType, customPath))
                {
                    RunningLog.WriteInfo(VPModule.Flow, "PythonScript",
                        $"Copied iinstance enviroment success, enviroment type: {envType}.");
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.Flow, "PythonScript", $"Copied instance python enviroment failed : {ex.Message}.");
            }

            return atom;
        }

        /// <summary>
        /// LoadDefaultTemplate finds the script file through Id via UserScriptFilePath, and AtomId
        /// is copied into the setting only after that load.
        /// </summary>
        protected override void CreateSetting()
        {
            AtomSetting = new PythonScriptSetting();
            Setting = AtomSetting;
            LoadDefaultTemplate();

            AtomSetting.AtomId = Id;
        }

        // A loaded atom takes back its saved id: its script file is named after that id.
        protected override void OnSetId()
        {
            AtomSetting.AtomId = Id;
        }


        // 加载默认模板
        private void LoadDefaultTemplate()
        {
            try
            {

                // 确保目录存在
                if (!System.IO.Directory.Exists(UserScriptsDir))
                {
                    System.IO.Directory.CreateDirectory(UserScriptsDir);
                }

                // 如果执行脚本不存在，使用公共模板文件构建
                if (!System.IO.File.Exists(UserScriptFilePath))
                {
                    if (System.IO.File.Exists(DefaultScriptFilePath))
                    {
                        // File.Copy without overwrite is only reached when the target is missing.
                        // The code is then read back from the copy, so ScriptCode matches the file
                        // exactly.
                        System.IO.File.Copy(DefaultScriptFilePath, UserScriptFilePath);
                        ScriptCode = System.IO.File.ReadAllText(UserScriptFilePath, Encoding.UTF8);
                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.Flow, "PythonTest", $"Use default code from {DefaultScriptFilePath}.");
                        }

                    }
                    else
                    {
                        // 创建内置默认模板
                        CreateBuiltinDefaultTemplate();
                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.Flow, "PythonTest", $"Create default template code .");
                        }
                    }
                }
                else
                {
                    // Unlike LoadUserCode, this keeps the whole file, marker sections included.
                    ScriptCode = System.IO.File.ReadAllText(UserScriptFilePath, Encoding.UTF8);
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Flow, "PythonTest", $"Loaded user code from {UserScriptFilePath}.");
                    }
                }
            }
            catch (Exception ex)
            {
                // 如果加载失败，使用内置默认模板
                CreateBuiltinDefaultTemplate();
                RunningLog.WriteWarning(VPModule.Flow, "PythonScript", $"Load default code file failed:{ex.Message}, create default template.");
            }
        }

        /// <summary>
        /// 创建内置默认模板
        /// </summary>
        private void CreateBuiltinDefaultTemplate()
        {
            // 创建带模板信息的代码
            ScriptCode = $@"# {ENV_INFO_START}
# 环境信息
# Enviroment Information
#{ENV_INFO_END}

def DoProcess(input_data, output_data, python_log):
    try:
        # {VARIABLE_DEFINITION_START}
        # 系统会自动在这里插入变量定义
        # System will automatically insert variable definitions here
        # {VARIABLE_DEFINITION_END}
        
        print('输入数据:', input_data)
        print('Input Data:', input_data)
        
        # 记录日志信息
        # Record log information
        log_messages = []
        log_messages.append('开始处理数据')
        log_messages.append('Start porcess data')
        
        output_data['status'] = 'success'
        output_data['message'] = '处理完成'
        output_data['message'] = 'Process done'
        
        # 记录处理结果
        # Record process result
        log_messages.append(f'处理完成，状态: {{output_data[""status""]}}')
        log_messages.append(f'Processing completed, status: {{output_data[""status""]}}')
        
        # 将日志列表转换为字符串
        # Convert the log list to a string
        python_log = '\n'.join(log_messages)
        
        print('输出数据:', output_data)
        print('Output Data:', output_data)
        print('日志信息:', python_log)
        print('Log Information:', python_log)
        return python_log
    except Exception as e:
        output_data['status'] = 'error'
        output_data['message'] = f'处理失败: {{str(e)}}'
        output_data['message'] = f'Process failed: {{str(e)}}'
        print(f'错误: {{e}}')
        print(f'Error: {{e}}')";
        // ScriptCode now holds the template from the verbatim interpolated string above. The
        // marker constants are inserted; doubled braces become the single braces the Python
        // f-strings need, and doubled quotes become single ones, so the saved line reads f'...
        // {output_data["status"]}'. Its DoProcess fills output_data['status'] and
        // output_data['message'] and returns the joined log text, which DoRun stores as PythonLog.
        if (InstanceLogBase.IsDebugEnable)
        {
            RunningLog.WriteDebug(VPModule.Flow, "PythonTest", $"CreateBuiltinDefaultTemplate default code to {UserScriptFilePath}.");
        }
        // 保存到用户脚本
        try
        {
            // A failed save is only logged. ScriptCode still holds the template in memory, and
            // DoRun rewrites the file on the next run because the file is then missing or
            // different.
            AtomSetting.SaveDefaultToCode(UserScriptFilePath, ScriptCode);
        }
        catch (Exception ex2)
        {
            RunningLog.WriteWarning(VPModule.Flow, "PythonScript", $"Save internal template failed : {ex2.Message}.");
        }
    }

    /// <summary>
    /// 保存用户代码到对应的文件中
    /// </summary>
    /// <param name="code"></param>
    public void SaveUserCode(string code)
    {
        // Saving is delegated to AtomSetting, then subscribers are told. A failure is logged as an
        // error and also shown to the user through IMessageBoxService, so callers get no exception
        // to handle.
        try
        {
            AtomSetting.SaveUserCode(code);
            // Passes ScriptCode, not the code parameter, so callers that want the editor to show
            // the new text set ScriptCode first, as Clone does.
            CodeUpdated?.Invoke(ScriptCode);
            RunningLog.WriteInfo(VPModule.Flow, "PythonScript", $"Saved user code to: {UserScriptFilePath}.");
        }
        catch (Exception ex)
        {
            RunningLog.WriteError(VPModule.Flow, "PythonScript", "0x004F004D", $"Save user code failed: {ex.Message}.");
            ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Error",
                string.Format(TranslateHelper.Translate("Atom.PythonScript.SaveCodeFailed", true), ex.Message), MessageBoxButtonEnum.OK, true);
        }
    }

    /// <summary>
    /// 获取类型显示名称
    /// </summary>
    /// <param name="type">类型</param>
    /// <returns>显示名称</returns>
    private string GetTypeDisplayName(Type type)
    {
        // Forwards to the setting's own naming of types.
        return AtomSetting.GetTypeDisplayName(type);
    }

    /// <summary>
    /// 尝试从用户脚本中加载代码
    /// </summary>
    public void LoadUserCode()
    {
        // Unlike LoadDefaultTemplate, this strips both marker sections before storing. A missing
        // file leaves ScriptCode unchanged and only logs a warning.
        try
        {
            if (System.IO.File.Exists(UserScriptFilePath))
            {
                var fullCode = System.IO.File.ReadAllText(UserScriptFilePath, Encoding.UTF8);
                ScriptCode = ExtractUserCode(fullCode);
                RunningLog.WriteInfo(VPModule.Flow, "PythonScript", $"Load user code from file : {UserScriptFilePath} done.");
            }
            else
            {
                RunningLog.WriteWarning(VPModule.Flow, "PythonScript", $"User code file not exist: {UserScriptFilePath}.");
            }
        }
        catch (Exception ex)
        {
            RunningLog.WriteWarning(VPModule.Flow, "PythonScript", $"User code file Load failed: {ex.Message}.");
        }
    }

    /// <summary>
    /// 完整代码中提取用户部分
    /// </summary>
    /// <param name="fullCode">完整代码</param>
    /// <returns>提取用户部分</returns>
    private string ExtractUserCode(string fullCode)
    {
        try
        {
            // Null, empty or whitespace-only input comes back unchanged, so the index searches
            // below never see null.
            if (string.IsNullOrWhiteSpace(fullCode))
            {
                return fullCode;
            }
            // Environment info is cut first and variable definitions second. Each step returns its
            // input unchanged if its markers are absent, and any exception here returns the
            // original text.
            string userCode = fullCode;
            // 去除环境部分
            userCode = RemoveEnvironmentInfo(userCode);

            // 去除变量定义
            userCode = RemoveVariableDefinitions(userCode);
            return userCode;
        }
        catch (Exception ex)
        {
            RunningLog.WriteWarning(VPModule.Flow, "PythonScript", $"Acuire user code failed: {ex.Message}.");
            return fullCode;
        }
    }

    /// <summary>
    /// 去除环境信息部分
    /// </summary>
    /// <param name="fullCode">完整代码</param>
    /// <returns>去除环境信息之后的用户输入部分</returns>
    private string RemoveEnvironmentInfo(string fullCode)
    {
        try
        {
            // Only the first start and first end marker are used. A missing marker, or an end that
            // comes before the start, returns the code unchanged.
            var startIndex = fullCode.IndexOf(ENV_INFO_START);
            var endIndex = fullCode.IndexOf(ENV_INFO_END);

            if (startIndex >= 0 && endIndex >= 0 && endIndex > startIndex)
            {
                // The cut begins at the marker itself, so text before it on the same line stays.
                // In the built-in template the header "# <start>...#<end>" followed by two
                // newlines becomes "# " followed by two newlines before def DoProcess.
                var beforeEnv = fullCode.Substring(0, startIndex);
                var afterEnv = fullCode.Substring(endIndex + ENV_INFO_END.Length);

                // 清理可能多余的空行
                var result = beforeEnv + afterEnv;
                // Runs of three or more line breaks, with only whitespace between them, shrink to
                // one blank line across the whole script, not just at the join. A carriage return
                // counts as whitespace, so CRLF runs also shrink and leave LF breaks.
                return System.Text.RegularExpressions.Regex.Replace(result, @"\n\s*\n\s*\n", "\n\n");
            }
            return fullCode;
        }
        catch (Exception ex)
        {
            RunningLog.WriteWarning(VPModule.Flow, "PythonScript", $"Remove enviroment information failed: {ex.Message}.");
            return fullCode;
        }
    }

    /// <summary>
    /// 去除上下文变量定义部分
    /// </summary>
    /// <param name="fullCode">完整代码代码</param>
    /// <returns>去除变量定义之后的用户输入部分</returns>
    private string RemoveVariableDefinitions(string fullCode)
    {
        try
        {
            // Same first-occurrence rule and ordering check as RemoveEnvironmentInfo, applied to
            // the variable-definition markers.
            var startIndex = fullCode.IndexOf(VARIABLE_DEFINITION_START);
            var endIndex = fullCode.IndexOf(VARIABLE_DEFINITION_END);

            if (startIndex >= 0 && endIndex >= 0 && endIndex > startIndex)
            {
                // In the built-in template these markers sit inside DoProcess's try block. Cutting
                // them leaves "        # " followed by a newline and a whitespace-only line, which
                // has only two line breaks and so survives the regex. The try body keeps a bare
                // comment line at the same indentation.
                var beforeEnv = fullCode.Substring(0, startIndex);
                var afterEnv = fullCode.Substring(endIndex + VARIABLE_DEFINITION_END.Length);

                // 清理可能多余的空行
                var result = beforeEnv + afterEnv;
                return System.Text.RegularExpressions.Regex.Replace(result, @"\n\s*\n\s*\n", "\n\n");
            }
            return fullCode;
        }
        catch (Exception ex)
        {
            RunningLog.WriteWarning(VPModule.Flow, "PythonScript", $"Remove variable define failed: {ex.Message}.");
            return fullCode;
        }
    }

    /// <summary>
    /// 刷新代码编辑区
    /// </summary>
    public void RefreshCodeInterface()
    {
        // CodeUpdated runs its handlers synchronously, so a throwing subscriber lands in the catch
        // here and is logged instead of reaching the caller.
        try
        {
            CodeUpdated?.Invoke(ScriptCode);
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Flow, "PythonScript", $"Code page update is triggered.");
            }
        }
        catch (Exception ex)
        {
            RunningLog.WriteWarning(VPModule.Flow, "PythonScript", $"Tigger code page update failed: {ex.Message}.");
        }
    }

    /// <summary>
    /// 获取或初始化公共Python环境
    /// </summary>
    /// <param name="init">是否为初始化阶段</param>
    private bool TryInitPython(bool init = false)
    {
        try
        {
            // Project is used unless a setting exists. CustomVenvPath is passed only for Custom
            // with a non-empty path; otherwise customPath stays null.
            PythonEnvironmentType envType = PythonEnvironmentType.Project;
            string customPath = null;
            if (AtomSetting != null)
            {
                envType = AtomSetting.EnvironmentType;
                if (envType == PythonEnvironmentType.Custom && !string.IsNullOrEmpty(AtomSetting.CustomVenvPath))
                {
                    customPath = AtomSetting.CustomVenvPath;
                }
                // Only during construction is the setting's code written out, via SaveUserCode,
                // before the environment is acquired; that also raises CodeUpdated.
                if (init)
                {
                    SaveUserCode(AtomSetting.ScriptCode);
                }
            }

            // A false result and an exception both set error code 0x004F004E and return false, so
            // DoRun can just stop. The error text differs by phase: the constructor path logs
            // under the name "PythonScript" and the run path under DisplayName.
            if (!PythonEnvironmentManager.Instance.AcquireEnvironment(envType, customPath))
            {
                SetErrorInfo("0x004F004E", init
                    ? TranslateHelper.Translate("Atom.PythonScript.PythonEngineInitFailed", true)
                    : Translate("PythonEngineInitFailed") + ": " + TranslateHelper.Translate("Atom.PythonScript.CannotAcquirePythonEnv", true));
                RunningLog.WriteError(VPModule.Flow, Owner, "0x004F004E", (init ? "PythonScript" : DisplayName) + ":" + Translate("PythonEngineInitFailed") + ": " + TranslateHelper.Translate("Atom.PythonScript.CannotAcquirePythonEnv", true));
                return false;
            }

            RunningLog.WriteInfo(VPModule.Flow, "PythonScript", $"Python enviroment intialize sccuss: {envType}, current virtual enviroment: {PythonEnvironmentManager.Instance.GetCurrentVirtualEnvPath()}.");
            return true;
        }
        catch (Exception ex)
        {
            SetErrorInfo("0x004F004E", Translate("PythonEngineInitFailed") + ": " + ex.Message);
            RunningLog.WriteError(VPModule.Flow, Owner, "0x004F004E", (init ? "PythonScript" : DisplayName) + ":" + Translate("PythonEngineInitFailed") + ": " + ex.Message);
            return false;
        }
    }

    /// <summary>
    /// 校验输入项配置
    /// </summary>
    public override bool Validate()
    {
        // Both checks add a warning build message instead of stopping at the first problem, so
        // every invalid reference is reported in one pass.
        bool result = base.Validate();

        // 对所有输入项检查，查看引用是否正常
        if (AtomSetting.InputItems.Count == 0)
        {
            AppendBuildMessage("0x004F004F", string.Empty, InfoType.Warning);
            result = false;
        }

        foreach (RefInputItem inputItem in AtomSetting.InputItems)
        {
            if (!AtomSetting.ValidateRefItem(inputItem.Item))
            {
                result = false;
                AppendBuildMessage("0x004F004F", $"\"{inputItem.Name}\" {TranslateHelper.Translate("Atom.RefItem.Invalid", true)}", InfoType.Warning);
            }
        }

        return result;
    }

    protected override Models.Base.Specific.Enums.AtomStatus DoRun()
    {
        // Repeats Validate's empty-input check, because a run may start without a prior
        // validation.
        if (AtomSetting.InputItems.Count == 0)
        {
            SetErrorInfo("0x004F004F", string.Empty);
            RunningLog.WriteError(VPModule.Flow, Owner, "0x004F004F", DisplayName + ":" + Translate("0x004F004F"));
            return Models.Base.Specific.Enums.AtomStatus.Failed;
        }

        if (string.IsNullOrWhiteSpace(ScriptCode))
        {
            SetErrorInfo("0x004F0050", string.Empty);
            RunningLog.WriteError(VPModule.Flow, Owner, "0x004F0050", DisplayName + ":" + Translate("0x004F0050"));
            return Models.Base.Specific.Enums.AtomStatus.Failed;
        }

        // 激活当前原子环境
        if (!TryInitPython())
        {
            return Models.Base.Specific.Enums.AtomStatus.Failed;
        }

        // Two input items with the same Name make Add throw ArgumentException here, outside the
        // try blocks below, so it leaves DoRun as an exception rather than a Failed status.
        InputDataSet.Clear();
        foreach (RefInputItem inputItem in AtomSetting.InputItems)
        {
            var data = AtomSetting.GetReferencedData(inputItem.Item);
            InputDataSet.Add(inputItem.Name, data);
        }

        // Output names are seeded with null so the script finds every configured key already
        // present. For a repeated name the entry is added once, and the last item's Type wins in
        // OutputType.
        OutputDataSet.Clear();
        OutputType.Clear();

        // 添加配置的用户输出项
        foreach (RefInputItem outputItem in AtomSetting.OutputItems)
        {
            if (!OutputDataSet.ContainsKey(outputItem.Name))
            {
                OutputDataSet.Add(outputItem.Name, null);//变量核实后，值再更改
            }

            if (OutputType.ContainsKey(outputItem.Name))
            {
                OutputType[outputItem.Name] = outputItem.Type;
            }
            else
            {
                OutputType.Add(outputItem.Name, outputItem.Type);
            }
        }

        PythonLog = string.Empty;

        // Every Python call, module creation and Python-object conversion below happens while
        // holding the GIL. The using releases it on every path, including the early returns in the
        // catches.
        using (Py.GIL())
        {
            try
            {
                var testFilePath = UserScriptFilePath;
                // The file is rewritten only when it is missing or its text differs from
                // ScriptCode. The module is then built from what was read back from disk.
                if (!System.IO.File.Exists(testFilePath) || System.IO.File.ReadAllText(testFilePath, Encoding.UTF8) != ScriptCode)
                {
                    SaveUserCode(ScriptCode);
                }
                var testScripts = System.IO.File.ReadAllText(testFilePath, Encoding.UTF8);
                // A fresh module named user_script is created from the text on each run, so the
                // script's top-level code runs again every time and no module state carries over
                // between runs.
                dynamic module = PyModule.FromString("user_script", testScripts);
                if (module != null)
                {
                    // 导入内置模块
                    Py.Import("builtins");
                    // 创建C#封装对象的Python包装器
                    dynamic csharpWrapper = PyModule.FromString("csharp_wrapper", @"
import clr
clr.AddReference('System')
clr.AddReference('System.Core')

class CSharpWrapper:
    def __init__(self, csharp_obj):
        self._csharp_obj = csharp_obj
    
    def ConvertImageToByteArr(self, img):
        return self._csharp_obj.ConvertImageToByteArr(img)
    
    def GetType(self):
        return self._csharp_obj.GetType()
    
    def GetPythonEnvironment(self):
        try:
            # 获取主进程的Python环境信息
            # Acquire Python enviroment information of main process 
            python_home = self._csharp_obj.GetPythonHome()
            virtual_env = self._csharp_obj.GetVirtualEnvPath()
            python_exe = self._csharp_obj.GetPythonExePath()
            
            return {
                'python_home': python_home,
                'virtual_env': virtual_env,
                'python_exe': python_exe
            }
        except Exception as e:
            return {
                'python_home': None,
                'virtual_env': None,
                'python_exe': None,
                'error': str(e)
            }
");

                    // 将 C# 对象转换为 Python 包装器
                    var pythonWrapper = csharpWrapper.CSharpWrapper(this);
                    // Stored as a module attribute, so the script can reach the same wrapper as
                    // the global csharp_wrapper, as well as through the third DoProcess argument.
                    module.csharp_wrapper = pythonWrapper;

                    // DoProcess receives InputDataSet, OutputDataSet and the wrapper as its three
                    // arguments, in that order. Whatever it returns becomes PythonLog, and
                    // whatever it writes into output_data is read back from OutputDataSet.
                    PythonLog = module.DoProcess(InputDataSet, OutputDataSet, pythonWrapper);
                    ConvertPythonTypesToCSharp(OutputDataSet, OutputType);
                }

            }
            catch (PythonException pEx)
            {
                // Errors raised by Python are reported as 0x004F0051. Any other failure, including
                // file access and conversion setup, is reported as 0x004F0052.
                SetErrorInfo("0x004F0051", pEx.Message);
                RunningLog.WriteError(VPModule.Flow, Owner, "0x004F0051", DisplayName + ":" + Translate("0x004F0051") + ": " + pEx.Message);
                return DALMELIO.Models.Base.Specific.Enums.AtomStatus.Failed;
            }
            catch (Exception ex)
            {
                SetErrorInfo("0x004F0052", ex.Message);
                RunningLog.WriteError(VPModule.Flow, Owner, "0x004F0052", DisplayName + ":" + Translate("0x004F0052") + ": " + ex.Message);
                return DALMELIO.Models.Base.Specific.Enums.AtomStatus.Failed;
            }
        }

        // Output items are changed on the main dispatcher thread. New names are added and changed
        // types updated first; then every current item whose name is no longer configured is
        // removed, except PythonLog.
        ServiceManager.MainDispatcher.Invoke(() =>
        {
            // 先添加新输出项
            foreach (RefInputItem odItem in AtomSetting.OutputItems)
            {
                if (!OutputItems.ContainsByName(odItem.Name))
                {
                    AddOutputItem(odItem.Name, true, odItem.Type);
                }
                else if (odItem.Type != OutputItems.GetItemByName(odItem.Name).Type)
                {
                    ChangeOutputItemTypeByName(odItem.Name, odItem.Type);
                }
            }

            //再删除旧输出项
            var currentOutputItemNames = new List<string>();
            var targetItemNames = new List<string>();
            for (int i = 0; i < OutputItems.Items.Count; i++)
            {
                var outputItem = OutputItems.Items[i];
                if (outputItem != null && !string.IsNullOrEmpty(outputItem.Name))
                {
                    currentOutputItemNames.Add(outputItem.Name);
                }
            }

            foreach (var outputItem in AtomSetting.OutputItems)
            {
                if (outputItem != null && !string.IsNullOrEmpty(outputItem.Name))
                {
                    targetItemNames.Add(outputItem.Name);
                }
            }

            foreach (var currentItem in currentOutputItemNames)
            {
                if (currentItem != "PythonLog" && !targetItemNames.Contains(currentItem))
                {
                    RemoveOutputItemByName(currentItem);
                }
            }
        });

        // 输出结果
        ChangeOutputValueByName("PythonLog", PythonLog);

        // Items are published in configuration order, so items before a mismatch keep their new
        // values when the run fails. A null value skips the check and is published as null.
        foreach (RefInputItem outItem in AtomSetting.OutputItems)
        {
            var value = OutputDataSet.ContainsKey(outItem.Name) ? OutputDataSet[outItem.Name] : null;
            if (value != null)
            {
                var valueType = value.GetType();
                // Types must match exactly unless the declared type is object. For example, a
                // script that writes 3.0 to an item declared int yields a double and fails with
                // 0x004F0052, and a List<object> fails against any other declared list type.
                if (outItem.Type != typeof(object) && valueType != outItem.Type)
                {
                    SetErrorInfo("0x004F0052", $"{outItem.Name} data type is not correct.");
                    RunningLog.WriteError(VPModule.Flow, Owner, "0x004F0052", DisplayName + ":" + Translate("0x004F0052") + ": " + outItem.Name + $" Data type is not correct.");
                    return Models.Base.Specific.Enums.AtomStatus.Failed;
                }
            }
            ChangeOutputValueByName(outItem.Name, value);
        }

        return base.DoRun();
    }

    /// <summary>
    /// 当原子从工具箱中删除后需要执行的操作（内存中引用，模型文件内）
    /// </summary>
    public override void OnDeleted()
    {
        // 删除用户脚本中的文件（相当于脚本内容）
        try
        {
            // The script file is removed first, then the environment is released. Each step has
            // its own try, so one failing does not skip the other or base.OnDeleted.
            if (System.IO.File.Exists(UserScriptFilePath))
            {
                System.IO.File.Delete(UserScriptFilePath);
                RunningLog.WriteInfo(VPModule.Flow, Owner, $"Deleted user script file: {UserScriptFilePath}");
            }
        }
        catch (Exception ex)
        {
            RunningLog.WriteWarning(VPModule.Flow, Owner, $"Deleted user script file: {UserScriptFilePath}, exception：{ex.Message}");
        }

        // 释放当前环境的py python环境
        try
        {
            PythonEnvironmentManager.Instance.ReleaseEnvironment();
            RunningLog.WriteInfo(VPModule.Flow, Owner, $"Python used enviroment is released.");
        }
        catch (Exception ex)
        {
            RunningLog.WriteWarning(VPModule.Flow, Owner, $"Released Python used enviroment error: {ex.Message}");
        }

        // 调用基类处理
        base.OnDeleted();
    }




    private void ConvertPythonTypesToCSharp(Dictionary<string, object> dataSet, Dictionary<string, Type> dataType)
    {
        // Keys are copied to a list so that assigning dataSet[key] does not disturb an enumeration
        // of Keys. Only values whose .NET type name starts with "Py" are touched; plain .NET
        // values the script stored stay as they are.
        foreach (var key in dataSet.Keys.ToList())
        {
            var value = dataSet[key];
            if (value != null && value.GetType().Name.StartsWith("Py"))
            {
                try
                {
                    dynamic pyValue = value;
                    // Checks run in a fixed order: int, float, a .NET type name containing "Bool",
                    // string, list, dict, then a fallback. A failure in any branch, for example an
                    // int outside the Int32 range or a dict key that will not cast to string, is
                    // logged and leaves the original Python value in place.
                    if (pyValue is PyInt)
                    {
                        dataSet[key] = (int)pyValue;
                    }
                    else if (pyValue is PyFloat)
                    {
                        dataSet[key] = (double)pyValue;
                    }
                    else if (pyValue is PyObject && pyValue.GetType().Name.Contains("Bool"))
                    {
                        dataSet[key] = (bool)pyValue;
                    }
                    else if (pyValue is PyString)
                    {
                        dataSet[key] = (string)pyValue;
                    }
                    else if (pyValue is PyList)
                    {
                        // Each element goes through ConvertPythonObjectToCSharp, so one element
                        // that fails to convert stays a Python object while the rest are
                        // converted.
                        var list = new List<object>();
                        foreach (var item in pyValue)
                        {
                            list.Add(ConvertPythonObjectToCSharp(item));
                        }
                        dataSet[key] = list;
                    }
                    else if (pyValue is PyDict)
                    {
                        var dict = new Dictionary<string, object>();
                        foreach (var item in pyValue.items())
                        {
                            // Keys are cast to string, and a later key that converts to the same
                            // string overwrites an earlier one.
                            string itemkey = (string)item[0];
                            var itemValue = ConvertPythonObjectToCSharp(item[1]);
                            dict[itemkey] = itemValue;
                        }
                        dataSet[key] = dict;
                    }
                    else
                    {
                        // dataType[key] throws KeyNotFoundException for a key the script added
                        // itself, since only configured names are in OutputType. The catch then
                        // keeps the Python value.
                        dataSet[key] = Convert.ChangeType(pyValue, dataType[key]);
                    }
                }
                catch (Exception ex)
                {
                    RunningLog.WriteWarning(VPModule.Flow, Owner, $"Type convert failed: {key}: {ex.Message}");
                }
            }
        }
    }

    private object ConvertPythonObjectToCSharp(dynamic pyObj)
    {
        try
        {
            // Same branch order as ConvertPythonTypesToCSharp, recursing into lists and dicts. Any
            // exception returns the input object itself, so a failed conversion never loses the
            // value.
            if (pyObj == null)
            {
                return null;
            }
            if (pyObj is PyInt)
            {
                return (int)pyObj;
            }
            if (pyObj is PyFloat)
            {
                return (double)pyObj;
            }
            if (pyObj is PyObject && pyObj.GetType().Name.Contains("Bool"))
            {
                return (bool)pyObj;
            }
            if (pyObj is PyString)
            {
                return (string)pyObj;
            }
            if (pyObj is PyList)
            {
                var list = new List<object>();
                foreach (var item in pyObj)
                {
                    list.Add(ConvertPythonObjectToCSharp(item));
                }
                return list;
            }
            if (pyObj is PyDict)
            {
                var dict = new Dictionary<string, object>();
                foreach (var item in pyObj.items())
                {
                    string itemkey = (string)item[0];
                    dict[itemkey] = ConvertPythonObjectToCSharp(item[1]);
                }
                return dict;
            }
            // Convert.ChangeType to object either hands the value back or throws, and the catch
            // then returns pyObj, so unmatched Python values come back as the original object.
            return Convert.ChangeType(pyObj, typeof(object));
        }
        catch
        {
            return pyObj;
        }
    }

    /// <summary>
    /// Called from Python through the wrapper. It returns raw pixel bytes, or null for null input,
    /// unsupported types or formats, and failures; warnings are logged for everything except null
    /// input.
    /// </summary>
    public byte[] ConvertImageToByteArr(object img)
    {
        // 根据图像类型转换为字节数组
        if (img == null)
        {
            return null;
        }
        if (img is VPImage8Gray vpImg8)
        {
            // Copies exactly Width*Height*bytes-per-pixel bytes starting at DataPtr, so the result
            // matches the image only when rows are stored without padding. A 640x480 VPImage16Gray
            // gives 614400 bytes in memory order.
            byte[] byteArr = new byte[vpImg8.Width * vpImg8.Height];
            unsafe
            {
                byte* pPtr = (byte*)vpImg8.DataPtr;
                System.Runtime.InteropServices.Marshal.Copy((IntPtr)pPtr, byteArr, 0, byteArr.Length);
            }
            return byteArr;
        }
        else if (img is VPImage16Gray vpImg16)
        {
            byte[] byteArr = new byte[vpImg16.Width * vpImg16.Height * 2];
            unsafe
            {
                ushort* pPtr = (ushort*)vpImg16.DataPtr;
                System.Runtime.InteropServices.Marshal.Copy((IntPtr)pPtr, byteArr, 0, byteArr.Length);
            }
            return byteArr;
        }
        else if (img is VPImage24Color vpimgColor)
        {
            byte[] byteArr = new byte[vpimgColor.Width * vpimgColor.Height * 3];
            unsafe
            {
                byte* pPtr = (byte*)vpimgColor.DataPtr;
                System.Runtime.InteropServices.Marshal.Copy((IntPtr)pPtr, byteArr, 0, byteArr.Length);
            }
            return byteArr;
        }
        else if (img is VPImage32Color vpimgColor32)
        {
            byte[] byteArr = new byte[vpimgColor32.Width * vpimgColor32.Height * 4];
            unsafe
            {
                byte* pPtr = (byte*)vpimgColor32.DataPtr;
                System.Runtime.InteropServices.Marshal.Copy((IntPtr)pPtr, byteArr, 0, byteArr.Length);
            }
            return byteArr;
        }
        // 如果是 Bitmap 对象
        else if (img is IBitmap bitmap)
        {
            // Only a System.Drawing.Bitmap behind IBitmap.Control is handled; any other control
            // object gives null.
            var netBitmap = bitmap.Control as Bitmap;
            if (netBitmap == null)
            {
                return null;
            }

            Rectangle rectangle = new Rectangle(0, 0, netBitmap.Width, netBitmap.Height);
            BitmapData bitmapData = null;

            try
            {
                try
                {
                    // 第一优先级：使用 LockBits 获取像素数据（更快也更稳定）
                    bitmapData = netBitmap.LockBits(rectangle, ImageLockMode.ReadOnly, netBitmap.PixelFormat);

                    switch (bitmap.Format)
                    {
                        case PixelFormat.Gray:
                            int width = netBitmap.Width;
                            int height = netBitmap.Height;
                            byte[] grayData = new byte[width * height];

                            unsafe
                            {
                                byte* pixelPtr = (byte*)bitmapData.Scan0;
                                int stride = bitmapData.Stride;

                                // 处理每一行（可能包含填充）
                                for (int y = 0; y < height; y++)
                                {
                                    for (int x = 0; x < width; x++)
                                    {
                                        // Stride can exceed the width because of row padding, so
                                        // rows are read at y*stride and written packed at y*width.
                                        // With width 10 and stride 12, pixel (0,1) is read from
                                        // byte 12 and written to index 10.
                                        int pixelIndex = y * stride + x;
                                        int arrayIndex = y * width + x;
                                        grayData[arrayIndex] = pixelPtr[pixelIndex];
                                    }
                                }
                            }
                            return grayData;

                        case PixelFormat.Gray16:
                            {
                                int w = netBitmap.Width;
                                int h = netBitmap.Height;
                                byte[] gray16Data = new byte[w * h * 2];

                                unsafe
                                {
                                    byte* pixelPtr = (byte*)bitmapData.Scan0;
                                    int stride = bitmapData.Stride;

                                    for (int y = 0; y < h; y++)
                                    {
                                        for (int x = 0; x < w; x++)
                                        {
                                            int pixelIndex = y * stride + x * 2; // Gray16占2字节
                                            // Rebuilds each little-endian 16-bit sample and writes
                                            // it back low byte first, so the output keeps the
                                            // source byte order, with padding dropped.
                                            ushort grayValue = (ushort)(pixelPtr[pixelIndex] | (pixelPtr[pixelIndex + 1] << 8));
                                            int arrayIndex = (y * w + x) * 2;
                                            gray16Data[arrayIndex] = (byte)(grayValue & 0xFF);        // 低字节
                                            gray16Data[arrayIndex + 1] = (byte)((grayValue >> 8) & 0xFF); // 高字节
                                        }
                                    }
                                }
                                return gray16Data;
                            }

                        case PixelFormat.BGR:
                            {
                                // BGR转RGB的特殊处理
                                int w = netBitmap.Width;
                                int h = netBitmap.Height;
                                byte[] bgrData = new byte[w * h * 3];

                                unsafe
                                {
                                    byte* pixelPtr = (byte*)bitmapData.Scan0;
                                    int stride = bitmapData.Stride;

                                    for (int y = 0; y < h; y++)
                                    {
                                        for (int x = 0; x < w; x++)
                                        {
                                            int pixelIndex = y * stride + x * 3;
                                            int arrayIndex = (y * w + x) * 3;

                                            // BGR转RGB：交换R和B通道
                                            bgrData[arrayIndex] = pixelPtr[pixelIndex + 2];     // R
                                            bgrData[arrayIndex + 1] = pixelPtr[pixelIndex + 1]; // G 保持不变
                                            bgrData[arrayIndex + 2] = pixelPtr[pixelIndex];     // B
                                        }
                                    }
                                }
                                return bgrData;
                            }
                        case PixelFormat.BGRA:
                            {
                                // BGRA转ARGB：反转通道顺序
                                int w = netBitmap.Width;
                                int h = netBitmap.Height;
                                byte[] bgraData = new byte[w * h * 4];

                                unsafe
                                {
                                    byte* pixelPtr = (byte*)bitmapData.Scan0;
                                    int stride = bitmapData.Stride;

                                    for (int y = 0; y < h; y++)
                                    {
                                        for (int x = 0; x < w; x++)
                                        {
                                            int pixelIndex = y * stride + x * 4;
                                            int arrayIndex = (y * w + x) * 4;

                                            // Output is packed A,R,G,B: source bytes B=1, G=2,
                                            // R=3, A=4 come out as 4, 3, 2, 1.
                                            bgraData[arrayIndex] = pixelPtr[pixelIndex + 3];     // A
                                            bgraData[arrayIndex + 1] = pixelPtr[pixelIndex + 2]; // R
                                            bgraData[arrayIndex + 2] = pixelPtr[pixelIndex + 1]; // G
                                            bgraData[arrayIndex + 3] = pixelPtr[pixelIndex];     // B
                                        }
                                    }
                                }
                                return bgraData;
                            }
                        // Unsupported formats return null here and do not reach the GetPixel
                        // fallback, which only runs after an InvalidOperationException.
                        default:
                            RunningLog.WriteWarning(VPModule.Flow, base.Owner, $"Not support Bitmap image format: {bitmap.Format}.");
                            return null;
                    }
                }
                finally
                {
                    if (bitmapData != null)
                    {
                        netBitmap.UnlockBits(bitmapData);
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                RunningLog.WriteWarning(VPModule.Flow, base.Owner, $"Bitmap handle exception: {ex.Message}.");
                // LockBits失败时，退回到备用方案
                try
                {
                    switch (bitmap.Format)
                    {
                        case PixelFormat.Gray:
                            {
                                int width = netBitmap.Width;
                                int height = netBitmap.Height;
                                byte[] grayData = new byte[width * height];

                                for (int y = 0; y < height; y++)
                                {
                                    for (int x = 0; x < width; x++)
                                    {
                                        // GetPixel returns 8-bit channels, so gray output takes
                                        // the red channel of each pixel.
                                        Color pixel = netBitmap.GetPixel(x, y);
                                        grayData[y * width + x] = pixel.R;
                                    }
                                }
                                return grayData;
                            }

                        case PixelFormat.Gray16:
                            {
                                int width = netBitmap.Width;
                                int height = netBitmap.Height;
                                byte[] gray16Data = new byte[width * height * 2];

                                for (int y = 0; y < height; y++)
                                {
                                    for (int x = 0; x < width; x++)
                                    {
                                        Color pixel = netBitmap.GetPixel(x, y);
                                        // Here each 16-bit sample is the 8-bit red value: low byte
                                        // 0 to 255, high byte always 0, unlike the full 16-bit
                                        // values from the LockBits path.
                                        int grayValue = pixel.R;

                                        int index = (y * width + x) * 2;
                                        gray16Data[index] = (byte)(grayValue & 0xFF);        // 低字节
                                        gray16Data[index + 1] = (byte)((grayValue >> 8) & 0xFF); // 高字节
                                    }
                                }
                                return gray16Data;
                            }
                        case PixelFormat.BGR:
                            {
                                int width = netBitmap.Width;
                                int height = netBitmap.Height;
                                byte[] bgrData = new byte[width * height * 3];

                                for (int y = 0; y < height; y++)
                                {
                                    for (int x = 0; x < width; x++)
                                    {
                                        Color pixel = netBitmap.GetPixel(x, y);
                                        int index = (y * width + x) * 3;
                                        // Same packed R,G,B order as the LockBits path, built from
                                        // GetPixel's channel values.
                                        bgrData[index] = pixel.R;         // R
                                        bgrData[index + 1] = pixel.G;     // G
                                        bgrData[index + 2] = pixel.B;     // B
                                    }
                                }
                                return bgrData;
                            }

                        case PixelFormat.BGRA:
                            {
                                int width = netBitmap.Width;
                                int height = netBitmap.Height;
                                byte[] bgraData = new byte[width * height * 4];

                                for (int y = 0; y < height; y++)
                                {
                                    for (int x = 0; x < width; x++)
                                    {
                                        Color pixel = netBitmap.GetPixel(x, y);
                                        int index = (y * width + x) * 4;
                                        // Same packed A,R,G,B order as the LockBits path.
                                        bgraData[index] = pixel.A;         // A
                                        bgraData[index + 1] = pixel.R;     // R
                                        bgraData[index + 2] = pixel.G;     // G
                                        bgraData[index + 3] = pixel.B;     // B
                                    }
                                }
                                return bgraData;
                            }
                        default:
                            RunningLog.WriteWarning(VPModule.Flow, base.Owner, $"Not support Bitmap image format: {bitmap.Format}.");
                            return null;
                    }
                }
                catch (Exception getPixelEx)
                {
                    RunningLog.WriteWarning(VPModule.Flow, base.Owner, $"GetPixel failed: {getPixelEx.Message}.");
                    return null;
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.Flow, base.Owner, $"ConvertImageToByteArr exception: {bitmap.Format}, ex:{ex.Message}.");
                return null;
            }
        }
        RunningLog.WriteWarning(VPModule.Flow, base.Owner, $"Not support data type: {img.GetType().Name}.");
        return null;
    }

    public string GetPythonHome()
    {
        // Exposed to Python through GetPythonEnvironment as python_home.
        return PythonEnvironmentManager.Instance.GetDefaultPyInstallPath();
    }

    /// <summary>
    /// Prefers whatever virtual environment the manager reports as current. Failing that, it falls
    /// back on the global environment type, not this atom's EnvironmentType: Custom gives this
    /// atom's CustomVenvPath, Project gives the user venv folder, and anything else gives null,
    /// which Python sees as None.
    /// </summary>
    public string GetVirtualEnvPath()
    {
        // 优先从环境管理器获取
        var envVenv = PythonEnvironmentManager.Instance.GetCurrentVirtualEnvPath();
        if (!string.IsNullOrEmpty(envVenv))
        {
            return envVenv;
        }

        // 回退到按环境类型获取
        var envType = GlobalEnvironmentManager.CurrentEnvironmentType;

        if (envType == PythonEnvironmentType.Custom &&
            AtomSetting != null &&
            !string.IsNullOrEmpty(AtomSetting.CustomVenvPath))
        {
            return AtomSetting.CustomVenvPath;
        }

        if (envType == PythonEnvironmentType.Project)
        {
            return PythonEnvironmentManager.Instance.GetUserVirtualEnvDir();
        }

        return null;
    }

    public string GetPythonExePath()
    {
        // Returns an empty string, never null, when no default install path is known; otherwise
        // python.exe inside that folder.
        var defaultHome = PythonEnvironmentManager.Instance.GetDefaultPyInstallPath();
        if (!string.IsNullOrEmpty(defaultHome))
        {
            return Path.Combine(defaultHome, "python.exe");
        }

        return string.Empty;
    }

    /// <summary>
    /// 获取信息词典
    /// </summary>
    protected override string Translate(string content)
    {
        // Builds a per-atom resource key: for a Name of PythonScript and content 0x004F004F the
        // key is Atom.PythonScript.0x004F004F.
        return TranslateHelper.Translate("Atom." + Name + "." + content, true);
    }
}
}
