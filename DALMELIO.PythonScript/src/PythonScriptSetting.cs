/*
 * Holds the settings of a Python script node and moves them to and from XML: the input and output
 * variable lists, the script text and the choice of Python environment. DoSerialize/DoDeserialize
 * and DoExport/DoImport read and write the same child elements, and export and import also pass
 * through the base class. After deserializing, SaveUserCode runs GenerateFullCode. That rewrites
 * two marker-delimited comment regions in the script, environment info first and then variable
 * usage, stores the result back as the script and writes it to a per-node .py file. Text outside
 * the marker regions stays as the user wrote it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.PythonScript
{
    /// <summary>
    /// Both list properties return the backing list itself, so callers edit it in place; the
    /// deserialize and import methods clear and refill those same instances rather than replacing
    /// them.
    /// </summary>
    public class PythonScriptSetting : AtomInputSettingBase
    {
        /// <summary>
        /// Child element names shared by all four XML methods; changing one means settings saved
        /// under the old name are no longer read back.
        /// </summary>
        private  const string SegOutput = "OutputItems";
        private  const string SegInput = "InputItems";
        private  const string SegScriptCode = "ScriptCode";
        private  const string SegIsUseCustomVenv = "IsUseCustomVenv";
        private  const string SegCustomVenvPath = "CustomVenvPath";
        private  const string SegEnvironmentType = "EnvironmentType";

        #region 辅助方法配置常量

        /// <summary>
        /// Start and end markers of the two regions that GenerateFullCode rebuilds; each rebuilt
        /// region begins and ends with its markers again, so later saves can find and replace it
        /// once more.
        /// </summary>
        private  const string ENV_INFO_START = "<!--AUTO_GENERATED_ENV_INFO_START-->";
        private  const string ENV_INFO_END = "<!--AUTO_GENERATED_ENV_INFO_END-->";
        private  const string VARIABLE_DEFINITION_START = "<!--AUTO_GENERATED_VARIABLE_DEFINITION_START-->";
        private  const string VARIABLE_DEFINITION_END = "<!--AUTO_GENERATED_VARIABLE_DEFINITION_END-->";

        #endregion

        #region 变量

        
        private IList<RefInputItem> _inputItems = new List<RefInputItem>();

        /// <summary>
        /// Python脚本所基于的当前输入"变量" 
        /// </summary>
        public  IList<RefInputItem> InputItems => _inputItems;

        private IList<RefInputItem> _outputItems = new List<RefInputItem>();

        /// <summary>
        /// Python脚本的输出"变量" —— V+工具的输出是往上层给的，所以这里从输出出发描述变量
        /// </summary>
        public  IList<RefInputItem> OutputItems => _outputItems;


        /// <summary>
        /// Holds either the code as the user typed it or, after SaveUserCode, the version with
        /// regenerated regions; SaveUserCode writes this field directly rather than through the
        /// property.
        /// </summary>
        private  string _scriptCode = string.Empty;

        /// <summary>
        /// 用户脚本
        /// </summary>
        public  string ScriptCode { get => _scriptCode; set=>_scriptCode = value; }


        /// <summary>
        /// Script folder set by SaveUserCode; until that runs with non-empty code it stays empty,
        /// and the environment header then shows an empty script path.
        /// </summary>
        private string _userScriptsDir = string.Empty;
        private bool _isUseCustomVenv = false;

        /// <summary>
        /// 是否使用自定义虚拟环境
        /// </summary>
        public  bool IsUseCustomVenv { get => _isUseCustomVenv; set => _isUseCustomVenv = value; }

        private  string _customVenvPath = string.Empty;

        /// <summary>
        /// 自定义虚拟环境路径
        /// </summary>
        public  string CustomVenvPath { get => _customVenvPath; set => _customVenvPath = value; }

        /// <summary>
        /// Read from and written to XML; the environment header built by ReplaceEnvironmentInfo
        /// chooses its branch from GlobalEnvironmentManager.CurrentEnvironmentType instead of this
        /// value.
        /// </summary>
        private  PythonEnvironmentType _environmentType = PythonEnvironmentType.Project;

        /// <summary>
        /// Python环境类型
        /// </summary>
        public  PythonEnvironmentType EnvironmentType { get => _environmentType; set => _environmentType = value; }

        /// <summary>
        /// Becomes part of the saved script's file name, UserScript_ plus AtomId plus .py, so two
        /// nodes with the same id write to the same file.
        /// </summary>
        public  string AtomId { get; set; }

        #endregion

        #region 方法

        /// <summary>
        /// The lists are cleared before reading, so missing InputItems or OutputItems elements
        /// leave them empty. A missing script, flag, path or type element instead leaves the
        /// earlier value in place. The method ends by calling SaveUserCode, so every load
        /// regenerates the comment regions and rewrites the script file on disk.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            #region 反序列化变量设置

            //==============================================================
            //原料
            InputItems.Clear();
            // Each child element becomes one item via CreateRefInputItem, keeping document order.
            var inputEle = ele.Element(SegInput);
            if (inputEle != null)
            {
                foreach (XElement ele0 in inputEle.Elements())
                {
                    var r = CreateRefInputItem(ele0);
                    InputItems.Add(r);
                }
            }

            //输出
            OutputItems.Clear();
            var outputEle = ele.Element(SegOutput);
            if (outputEle != null)
            {
                foreach (XElement ele0 in outputEle.Elements())
                {

                    var r = CreateRefInputItem(ele0);
                    OutputItems.Add(r);
                }
            }

            #endregion

            #region 脚本代码

            //==============================================================
            //脚本代码
            var scriptCode = ele.Element(SegScriptCode);
            if (scriptCode != null)
            {
                ScriptCode = scriptCode.Value;
            }
            else
            {
                // Serialization omits this element for empty code, so a setting saved with an
                // empty script also logs this warning when it is read back.
                RunningLog.WriteWarning(VPModule.ATOM_PYTHON_SCRIPT, "PythonTest", "DoDeserialize-Python脚本代码为空");
            }

            #endregion

            #region Python环境设置

            //==============================================================
            //Python环境配置
            var isUseCustomVenvEle = ele.Element(SegIsUseCustomVenv);
            // bool.TryParse accepts "True" and "False" in any letter case, which matches the
            // bool.ToString output written by DoSerialize; an unparsable value keeps the current
            // flag.
            if (isUseCustomVenvEle != null && bool.TryParse(isUseCustomVenvEle.Value, out bool isCustom))
            {
                IsUseCustomVenv = isCustom;
            }

            var customVenvPathEle = ele.Element(SegCustomVenvPath);
            if (customVenvPathEle != null)
            {
                CustomVenvPath = customVenvPathEle.Value;
            }

            var environmentTypeEle = ele.Element(SegEnvironmentType);
            // Enum.TryParse matches the member name written by EnvironmentType.ToString(); an
            // unrecognised name keeps the current type.
            if (environmentTypeEle != null && Enum.TryParse<PythonEnvironmentType>(environmentTypeEle.Value, out PythonEnvironmentType envType))
            {
                EnvironmentType = envType;
            }

            #endregion

            //保存用户脚本
            SaveUserCode(ScriptCode);
        }

        /// <summary>
        /// Produces a "Setting" element with InputItems, OutputItems, an optional ScriptCode and
        /// the three environment elements, which DoDeserialize reads back.
        /// </summary>
        protected override XElement DoSerialize()
        {
            XElement rootEle = new XElement("Setting");

            #region 序列化变量设置

            //==============================================================
            //input
            var inputEle = new XElement(SegInput);
            foreach (RefInputItem t in InputItems)
            {
                inputEle.Add(t.Serialize());
            }
            rootEle.Add(inputEle);
            //output
            var outputEle = new XElement(SegOutput);
            foreach (RefInputItem t in OutputItems)
            {
                outputEle.Add(t.Serialize());
            }
            rootEle.Add(outputEle);

            #endregion

            #region 序列化脚本代码

            //==============================================================
            //脚本代码
            if (!string.IsNullOrEmpty(ScriptCode))
            {
                // Written only when the code is non-empty; an empty script gives no element and a
                // warning instead.
                rootEle.Add(new XElement(SegScriptCode, ScriptCode));
            }
            else
            {
                RunningLog.WriteWarning(VPModule.ATOM_PYTHON_SCRIPT, "PythonTest", "DoSerialize-Python脚本代码为空");
            }

            #endregion

            #region 序列化Python环境设置

            rootEle.Add(new XElement(SegIsUseCustomVenv, IsUseCustomVenv.ToString()));
            // A null path is stored as an empty element, which reads back as an empty string
            // rather than null.
            rootEle.Add(new XElement(SegCustomVenvPath, CustomVenvPath ?? string.Empty));
            rootEle.Add(new XElement(SegEnvironmentType, EnvironmentType.ToString()));

            #endregion

            return rootEle;
        }

        /// <summary>
        /// Same reading steps as DoDeserialize but without the SaveUserCode call, so importing
        /// keeps the script text as given and writes no file; the base class import runs last.
        /// </summary>
        protected override void DoImport(XElement ele)
        {
            #region 导入变量设置

            //==============================================================
            //原料
            InputItems.Clear();
            var inputEle = ele.Element(SegInput);
            if (inputEle != null)
            {
                foreach (XElement ele0 in inputEle.Elements())
                {
                    var r = CreateRefInputItem(ele0);
                    InputItems.Add(r);
                }
            }

            //输出
            OutputItems.Clear();
            var outputEle = ele.Element(SegOutput);
            if (outputEle != null)
            {
                foreach (XElement ele0 in outputEle.Elements())
                {
                    var r = CreateRefInputItem(ele0);
                    OutputItems.Add(r);
                }
            }

            #endregion

            #region 导入脚本代码

            //==============================================================
            //脚本代码
            var scriptCode = ele.Element(SegScriptCode);
            if (scriptCode != null)
            {
                ScriptCode = scriptCode.Value;
            }
            else
            {
                RunningLog.WriteWarning(VPModule.ATOM_PYTHON_SCRIPT, "PythonTest", "DoImport-Python脚本代码为空");
            }

            #endregion

            #region 导入Python环境设置

            //==============================================================
            //Python环境配置
            var isUseCustomVenvEle = ele.Element(SegIsUseCustomVenv);
            if (isUseCustomVenvEle != null && bool.TryParse(isUseCustomVenvEle.Value, out bool isCustom))
            {
                IsUseCustomVenv = isCustom;
            }

            var customVenvPathEle = ele.Element(SegCustomVenvPath);
            if (customVenvPathEle != null)
            {
                CustomVenvPath = customVenvPathEle.Value;
            }

            var environmentTypeEle = ele.Element(SegEnvironmentType);
            if (environmentTypeEle != null && Enum.TryParse<PythonEnvironmentType>(environmentTypeEle.Value, out PythonEnvironmentType envType))
            {
                EnvironmentType = envType;
            }

            #endregion

            base.DoImport(ele);
        }

        protected override XElement DoExport()
        {
            // Starts from the base class export element and appends the same children DoSerialize
            // writes, so DoImport can read its output.
            XElement result = base.DoExport();

            #region 导出变量设置

            //==============================================================
            //input
            var inputEle = new XElement(SegInput);
            foreach (RefInputItem t in InputItems)
            {
                inputEle.Add(t.Serialize());
            }
            result.Add(inputEle);
            //output
            var outputEle = new XElement(SegOutput);
            foreach (RefInputItem t in OutputItems)
            {
                outputEle.Add(t.Serialize());
            }
            result.Add(outputEle);

            #endregion

            #region 导出脚本代码

            //==============================================================
            //脚本代码
            if (!string.IsNullOrEmpty(ScriptCode))
            {
                result.Add(new XElement(SegScriptCode, ScriptCode));
            }
            else
            {
                RunningLog.WriteWarning(VPModule.ATOM_PYTHON_SCRIPT, "PythonTest", "DoExport-Python脚本代码为空");
            }

            #endregion

            #region 导出Python环境设置

            result.Add(new XElement(SegIsUseCustomVenv, IsUseCustomVenv.ToString()));
            result.Add(new XElement(SegCustomVenvPath, CustomVenvPath ?? string.Empty));
            result.Add(new XElement(SegEnvironmentType, EnvironmentType.ToString()));

            #endregion

            return result;
        }

        /// <summary>
        /// 保存用户编辑脚本
        /// </summary>
        public void SaveUserCode(string code)
        {
            // Null or empty code returns at once, so no file is written and the scripts folder
            // stays as it was.
            if (string.IsNullOrEmpty(code))
            {
                return;
            }

            // The folder is ZalnovioFolder\Config\FlowAndTool\PyUser\UserScripts, and it is created on
            // demand.
            string vpPyTemp = Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, @"Config\FlowAndTool\PyUser");
            // Assigned before GenerateFullCode because ReplaceEnvironmentInfo prints this folder
            // as the current script path.
            _userScriptsDir = Path.Combine(vpPyTemp, "UserScripts");

            try
            {
                // Directory.CreateDirectory also creates any missing parent folders along the
                // path.
                if (!Directory.Exists(_userScriptsDir))
                {
                    Directory.CreateDirectory(_userScriptsDir);
                }

                // 保存包含辅助方法的完整代码 确保使用的是虚拟环境为脚本添加的最新变量定义
                var fullCode = GenerateFullCode(code);
                // 更新ScriptCode为完整代码
                _scriptCode = fullCode;
                // 保存到文件
                string pyUserScriptPath = Path.Combine(_userScriptsDir, "UserScript_" + AtomId + ".py");
                // Overwrites any earlier file for the same AtomId; the field above is already
                // updated, so if this write throws, the in-memory script still holds the
                // regenerated regions.
                File.WriteAllText(pyUserScriptPath, fullCode, Encoding.UTF8);

                if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.ATOM_PYTHON_SCRIPT, "PythonScript", "SaveUserCode-Save User script file: " + pyUserScriptPath + ".");
                }
            }
            catch (Exception ex)
            {
                // Any exception from folder creation, code generation or writing is only logged,
                // and the caller receives no exception.
                RunningLog.WriteError(VPModule.ATOM_PYTHON_SCRIPT, "PythonScript", "0x004F004D", "Save user code failed: " + ex.Message + ".");
            }
        }

        /// <summary>
        /// 保存默认代码到Python文件
        /// </summary>
        public void SaveDefaultToCode(string path, string defauleCode)
        {
            // 保存默认代码到文件系统
            File.WriteAllText(path, defauleCode, Encoding.UTF8);

            // The write above has no try block, so a failure reaches the caller and this debug
            // line appears only after a successful write.
            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.ATOM_PYTHON_SCRIPT, "PythonScript", "SaveDefaultToCode-Save default script file: " + path + ".");
            }
        }



        /// <summary>
        /// 生成完整的脚本代码
        /// 注释部分是调用的辅助方法，自动生成，不能修改，内部应该保证是可信的
        /// 1. 根据当前工具使用的Python环境类型，自动化生成脚本注释中的虚拟环境路径和类型
        /// 2. 根据当前的input、output生成注释中的使用说明
        /// </summary>
        public string GenerateFullCode(string userCode)
        {
            try
            {

                // Null, empty or whitespace-only code is returned as is, with no regions
                // generated.
                if (string.IsNullOrWhiteSpace(userCode))
                {
                    return userCode;
                }

                // The environment region is replaced first, then the variables; each step works on
                // the previous result and returns its input unchanged when its markers are
                // missing.
                string result = userCode;

                //更新环境信息
                result = ReplaceEnvironmentInfo(result);

                //更新变量定义
                result = ReplaceVariableDefinitions(result);

                return result;
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.ATOM_PYTHON_SCRIPT, "PythonScript", "Generate full codes failed: " + ex.Message + ".");
                return userCode;
            }
        }

        /// <summary>
        /// 替换环境信息区域
        /// </summary>
        private string ReplaceEnvironmentInfo(string userCode)
        {
            try
            {
                // Only the first occurrence of each marker counts. Example: for "a" + START +
                // "old" + END + "b", startIndex is 1, and everything from START through END,
                // including "old", is dropped and rebuilt between "a" and "b".
                int startIndex = userCode.IndexOf(ENV_INFO_START);
                int endIndex = userCode.IndexOf(ENV_INFO_END);

                // Missing markers, or an end marker placed before the start marker, leave the code
                // unchanged.
                if (startIndex >= 0 && endIndex >= 0 && endIndex > startIndex)
                {
                    #region 生成环境信息

                    // 获取当前环境信息
                    string currentEnvPath;
                    string currentEnvType;

                    // When the environment manager is initialized, its current venv path is used
                    // together with the translated description of the global environment type;
                    // otherwise the global type picks a path below.
                    if (PythonEnvironmentManager.Instance.IsInitialized())
                    {
                        currentEnvPath = PythonEnvironmentManager.Instance.GetCurrentVirtualEnvPath();
                        var displayName = EnumDescriptionHelper.GetTranslaterDescription(GlobalEnvironmentManager.CurrentEnvironmentType);
                        currentEnvType = TranslateHelper.Translate(displayName, true).ToString();
                    }
                    else
                    {
                        // 回退到原来的方式
                        PythonEnvironmentType environmentType = GlobalEnvironmentManager.CurrentEnvironmentType;

                        // Custom uses this setting's CustomVenvPath only when it is non-empty; a
                        // Custom type with an empty path fails the Project check too and ends in
                        // the last branch.
                        if (environmentType == PythonEnvironmentType.Custom && !string.IsNullOrEmpty(CustomVenvPath))
                        {
                            currentEnvPath = CustomVenvPath;
                            currentEnvType = TranslateHelper.Translate("Atom.PythonScript.Custom", true);
                        }
                        else if (environmentType == PythonEnvironmentType.Project)
                        {
                            currentEnvPath = PythonEnvironmentManager.Instance.GetUserVirtualEnvDir();
                            currentEnvType = TranslateHelper.Translate("Atom.PythonScript.Project", true);
                        }
                        else
                        {
                            // A null path concatenates as an empty string, so the header shows a
                            // blank venv path line.
                            currentEnvPath = null;
                            currentEnvType = TranslateHelper.Translate("Atom.PythonScript.BuiltIn", true);
                        }
                    }

                    // Both language sections carry the same paths and type, and each ends with a
                    // DateTime.Now timestamp, so the header changes on every save even when
                    // nothing else did. The block opens with the start marker and closes with "# "
                    // plus the end marker, which keeps the end marker on a Python comment line.
                    string autoGeneratedEnvInfo = ENV_INFO_START + "\n" +
                           "# 中文\n" +
                           "# Python解释器路径: " + PythonEnvironmentManager.Instance.GetDefaultPyInstallPath() + "，项目中所使用的所有虚拟环境都必须由该套解释器创建\n" +
                           "# 虚拟环境路径: " + currentEnvPath + "\n" +
                           "# 虚拟环境类型: " + currentEnvType + "。如需安装python包，请到该目录激活环境并使用pip安装\n" +
                           "# 当前脚本路径: " + _userScriptsDir + "\n" +
                           string.Format("# *系统自动生成，请勿修改。生成时间: {0:yyyy-MM-dd HH:mm:ss}\n", DateTime.Now) + "# \n" +

                    #endregion

                           "# English\n" +
                           "# Python interpreter path: " + PythonEnvironmentManager.Instance.GetDefaultPyInstallPath() + "，All virtual environments used in the project must be created by this interpreter\n" +
                           "# Virtual environment path: " + currentEnvPath + "\n" +
                           "# Virtual environment type: " + currentEnvType + ". To install the Python package, please activate the environment in this directory and use pip to install it\n" +
                            "# Current script path: " + _userScriptsDir + "\n" +
                           string.Format("# *Automatically generated by the system, please do not modify. Generation time: {0:yyyy-MM-dd HH:mm:ss}\n", DateTime.Now) +
                           "# " + ENV_INFO_END;


                    // 替换区域内容
                    string beforeArea = userCode.Substring(0, startIndex);
                    // Skipping the end marker's length drops the old marker, and the rebuilt block
                    // supplies both markers again, so none is duplicated.
                    string afterArea = userCode.Substring(endIndex + ENV_INFO_END.Length);

                    return beforeArea + autoGeneratedEnvInfo + afterArea;
                }

                return userCode;
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.ATOM_PYTHON_SCRIPT, "PythonScript", "Replace enviroment failed: " + ex.Message + ".");
                return userCode;
            }
        }

        /// <summary>
        /// 替换变量定义区域
        /// </summary>
        private string ReplaceVariableDefinitions(string userCode)
        {
            try
            {
                // Uses the same first-occurrence marker search and replacement as the environment
                // region, with the text rebuilt from the current InputItems and OutputItems.
                int startIndex = userCode.IndexOf(VARIABLE_DEFINITION_START);
                int endIndex = userCode.IndexOf(VARIABLE_DEFINITION_END);

                if (startIndex >= 0 && endIndex >= 0 && endIndex > startIndex)
                {
                    // 生成变量定义
                    string autoGeneratedVars = VARIABLE_DEFINITION_START + "\n" +
                           "# 中文\n" +
                           "# *输入变量使用说明 - 系统自动生成,请勿修改\n";

                    // One line per input, in list order. Example: an input named img of type Int32
                    // gives "# img = input_data['img']  # 类型: int".
                    foreach (var input in InputItems)
                    {
                        autoGeneratedVars += "# " + input.Name + " = input_data['" + input.Name +
                          "']  # 类型: " + GetTypeDisplayName(input.Type) + "\n";
                    }

                    autoGeneratedVars += "# *输出变量使用说明 - 系统自动生成,请勿修改\n";
                    foreach (var output in OutputItems)
                    {
                        // Output lines name a variable with a _var suffix. Example: an output
                        // named res of type String gives "# output_data['res'] = res_var   #
                        // 类型/Type: str".
                        autoGeneratedVars += "# output_data['" + output.Name + "'] = " + output.Name +
                           "_var   # 类型/Type: " + GetTypeDisplayName(output.Type) + "\n";
                    }

                    autoGeneratedVars += "\n" +
                   "# tool传入的是包装好的C#工具对象，可借此调用工具内置的方法，tool提供以下方法：\n" +
                   "# arr = tool.ConvertImageToByteArr(obj) 该方法把V+图像对象的图像提取到byte[]数组中，便于python处理\n" +
                   "# path = tool.GetPythonHome() 返回string类型，该方法获取运行当前脚本的python安装路径\n" +
                   "# venv = tool.GetVirtualEnvPath() 返回string类型，该方法获取当前脚本所使用的虚拟环境路径\n" +
                   "# pyexe = tool.GetPythonExePath() 返回string类型，该方法获取当前脚本所使用的python.exe路径\n" +
                   "# \n";

                    autoGeneratedVars += "# English\n" +
                           "# *Instructions for using input variables - automatically generated by the system, do not modify\n";

                    // The English section loops over the same lists again, so each item appears
                    // once per language.
                    foreach (var input in InputItems)
                    {
                        autoGeneratedVars += "# " + input.Name + " = input_data['" + input.Name +
                          "']  # Type: " + GetTypeDisplayName(input.Type) + "\n";
                    }

                    autoGeneratedVars += "# *Instructions for using output variables - automatically generated by the system, do not modify\n";
                    foreach (var output in OutputItems)
                    {
                        autoGeneratedVars += "# output_data['" + output.Name + "'] = " + output.Name +
                           "_var   # Type: " + GetTypeDisplayName(output.Type) + "\n";
                    }

                    autoGeneratedVars += "\n" +
                   "# The tool passes in a packaged C # tool object, which can be used to call the built-in methods of the tool. The tool provides the following methods：\n" +
                   "# arr = tool.ConvertImageToByteArr(obj) This method extracts the image of the V+image object into a byte [] array for easy Python processing\n" +
                   "# path = tool.GetPythonHome() Return string type, this method obtains the Python installation path for running the current script\n" +
                   "# venv = tool.GetVirtualEnvPath() Return string type, this method obtains the virtual environment path used by the current script\n" +
                   "# pyexe = tool.GetPythonExePath() Return string type, this method obtains the virtual environment path used by the current script\n";
                    // Ends on a comment line holding the closing marker, so a later call finds
                    // this region again.
                    autoGeneratedVars += "# " + VARIABLE_DEFINITION_END;


                    // 替换区域内容
                    string beforeArea = userCode.Substring(0, startIndex);
                    string afterArea = userCode.Substring(endIndex + VARIABLE_DEFINITION_END.Length);

                    return beforeArea + autoGeneratedVars + afterArea;
                }

                return userCode;
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.ATOM_PYTHON_SCRIPT, "PythonScript", "Replace variable define failed: " + ex.Message + ".");
                return userCode;
            }
        }

        /// <summary>
        /// 获取类型显示名称
        /// </summary>
        public string GetTypeDisplayName(Type type)
        {
            // A null type is shown as "object"; the exact-type checks below give short names for
            // eight primitive types, and any other type, nullable ones included, falls through to
            // Type.Name.
            if (type == null)
            {
                return "object";
            }

            // 直接使用System.Int32，而不是int
            if (type == typeof(System.Int32)) return "int";
            if (type == typeof(System.Double)) return "double";
            if (type == typeof(System.Single)) return "float";
            if (type == typeof(System.Boolean)) return "bool";
            if (type == typeof(System.String)) return "str";
            if (type == typeof(System.Byte)) return "byte";
            if (type == typeof(System.Int16)) return "short";
            if (type == typeof(System.Int64)) return "long";

            // Type.Name has no namespace and keeps the arity suffix of generic types, so List<int>
            // gives "List`1".
            return type.Name; // 可以使用Type.Name来获取类型的名称
        }

        #endregion
    }
}
