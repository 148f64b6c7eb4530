/*
 * Compiles and runs a user-written C# script as a time-consuming processing atom. Validate and
 * DoRun both compile the script from the setting, but only when its CodeState is not the default
 * value. DoRun then calls the script's Do method through reflection, passing two dictionaries:
 * inputs resolved from references and the setting's output items. Afterwards it copies each output
 * value onto the atom's own output items. The script instance is cached on the setting and reused
 * across runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CSharpScript.Models.Atoms
{
    public class AtomCSharpScript : AtomTimeConsumingBase, IDisposable, IAtomHasCog
    {
        public override IAtom Clone()
        {
            var newAtom = new AtomCSharpScript();
            // DoClone copies the base state onto the fresh instance, so the clone gets its own
            // setting rather than sharing this one.
            DoClone(newAtom);
            return newAtom;
        }

        protected override void CreateSetting()
        {
            var setting = new AtomCSharpScriptSetting(this);
            Setting = setting;
        }

        public override bool Validate()
        {
            bool result = base.Validate();

            var setting = Setting as AtomCSharpScriptSetting;
            // Compilation is attempted only for a non-default CodeState; a default state is just
            // logged as skipped.
            if(setting.CodeState != default(CodeTextState))
            {
                RunningLog.WriteDebug(VPModule.DataProcess, GetType().Name, DisplayName, $"{DisplayName} ({Id}) : {TranslateHelper.Translate("Atom.CSharpScriptSetting.Validate.Complie")}");
                // Only a CompileError result fails validation; any other returned state counts as
                // success.
                if (setting.CompileCode(out string message) == CodeTextState.CompileError)
                {
                    string msg = string.Format(TranslateHelper.Translate("ErrorList.Build.CSharpScriptComplieError"), DisplayName) + " : " + message;
                    AppendBuildMessage("0x00430005", msg, InfoType.Error);
                    result = false;
                    RunningLog.WriteDebug(VPModule.DataProcess, GetType().Name, DisplayName, $"{DisplayName} ({Id}) : {TranslateHelper.Translate("Atom.CSharpScriptSetting.Validate.ComplieFail")}{message}");
                }
                else
                    RunningLog.WriteDebug(VPModule.DataProcess, GetType().Name, DisplayName, $"{DisplayName} ({Id}) : {TranslateHelper.Translate("Atom.CSharpScriptSetting.Validate.ComplieSuccess")}");
            }
            else
            {
                RunningLog.WriteDebug(VPModule.DataProcess, GetType().Name, DisplayName, $"{DisplayName} ({Id}) : {TranslateHelper.Translate("Atom.CSharpScriptSetting.Validate.IgnoreComplie")}");
            }

            // The loop keeps going after a failure, so every invalid parameter reference gets its
            // own build message.
            foreach (var item in setting.CSharpScriptParameterItems)
            {
                if (!Setting.ValidateRefItem(item.Item))
                {
                    result = false;
                    AppendBuildMessage("0x00430007", $"\"{item.Name}\" {TranslateHelper.Translate("Atom.RefItem.Invalid")}", InfoType.Error);
                }
            }

            return result;
        }

        public override void OnDeleted()
        {
            ((AtomCSharpScriptSetting)Setting).ClearOutputItemNamegChangedEvent();
            // The setting's output-item event is cleared before the base deletion logic runs;
            // OnAdded restores it in the same order.
            base.OnDeleted();
        }

        public override void OnAdded()
        {
            ((AtomCSharpScriptSetting)Setting).RecoverOutputItemNamegChangedEvent();
            base.OnAdded();
        }

        protected override AtomStatus DoRun()
        {
            AtomCSharpScriptSetting setting = Setting as AtomCSharpScriptSetting;
            // Uses the same compile condition as Validate, so a compile error stops the run before
            // the script is touched.
            if (setting.CodeState != default(CodeTextState))
            {
                if (setting.CompileCode(out string message) == CodeTextState.CompileError)
                {
                    SetErrorInfo("0x00430005");
                    return AtomStatus.ERROR;
                }
            }

            var status = RunScript(setting);
            // Outputs are copied whatever status the script returned, including ERROR. An output
            // name not yet on the atom is added on first use with the item's ValuType.
            foreach (var item in setting.CSharpScriptOutputItems)
            {
                var outputItem = OutputItems.GetItemByName(item.Name);
                if (outputItem == null)
                    outputItem = AddOutputItem(item.Name, true, item.ValuType);
                outputItem.SetValue(item.Value);
            }
            
            return status;
        }

        private AtomStatus RunScript(AtomCSharpScriptSetting setting)
        {
            try
            {
                // The instance is created once, which needs a parameterless constructor, and is
                // then reused, so any fields the script keeps survive between runs.
                if(setting.scriptInstance == null)
                {
                    setting.scriptInstance = Activator.CreateInstance(setting.ScriptType);
                }

                // Dictionary.Add throws on a repeated name, so two parameters or outputs sharing a
                // name end in the general catch below with code 0x00430001.
                var inputs = GenerateParametersDict(setting);
                var outputs = GenerateOutputDict(setting);

                // Called through reflection, which wraps what the script throws in a
                // TargetInvocationException (a dynamic call would not).
                setting.ScriptType.GetMethod("Do").Invoke(setting.scriptInstance, new object[] { inputs, outputs });
                string message = setting.scriptInstance.GetErrorMessage();
                // Any message other than an empty string marks the run as failed, even though Do
                // returned normally.
                if (message != string.Empty)
                {
                    SetErrorInfo("0x00430006");
                    return AtomStatus.ERROR;
                }
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                // The first frame of the inner exception is where the script itself threw. File
                // name and line are filled only when debug info is available; otherwise they come
                // back null and 0.
                StackFrame stack = new StackTrace(ex.InnerException, true).GetFrame(0);//获取堆栈信息 
                string file = stack.GetFileName();//异常的文件路径 
                string method = stack.GetMethod().Name;//异常的方法 
                int line = stack.GetFileLineNumber();//异常代码所在文件中的行号
                string exceptionInfo = ex.InnerException.Message + "\n" + 
                    String.Format("error file: {0}, methoud: {1}, line: {2}", file, method, line);
                SetErrorInfo("0x00430002", exceptionInfo);
                return AtomStatus.ERROR;
            }
            catch (Exception ex)
            {
                // This catches failures outside the script body, such as instance creation or
                // building the dictionaries, and records the full exception text.
                SetErrorInfo("0x00430001", ex.ToString());
                return AtomStatus.ERROR;
            }
            

            return AtomStatus.DONE;
        }

        private IDictionary<string, object> GenerateParametersDict(AtomCSharpScriptSetting setting)
        {
            IDictionary<string, object> dict = new Dictionary<string, object>();
            foreach (var item in setting.CSharpScriptParameterItems)
            {
                // Each value is resolved from the parameter's reference at run time, so the script
                // sees the current upstream data.
                dict.Add(item.Name, setting.GetReferencedData(item));
            }
            return dict;
        }

        private IDictionary<string, ScriptOutputItem> GenerateOutputDict(AtomCSharpScriptSetting setting)
        {
            IDictionary<string, ScriptOutputItem> dict = new Dictionary<string, ScriptOutputItem>();
            foreach (var item in setting.CSharpScriptOutputItems)
            {
                // The setting's own output items are handed to the script by name; DoRun reads
                // CSharpScriptOutputItems after the call to publish their values.
                dict.Add(item.Name, item);
            }
            return dict;
        }

        public void Dispose()
        {
            // Disposing runs the same teardown as deletion, including base.OnDeleted.
            OnDeleted();
        }

        public bool HasCog()
        {
            var refSources = Setting.RefSources;
            IReferencedDataService refDataService = ServiceManager.Instance.GetService<IReferencedDataService>();
            ITypeService typeSvr = ServiceManager.Instance.GetService<ITypeService>();

            foreach (var item in refSources)
            {
                var sourceType = refDataService.GetSourceType(item.Value.SourceId);
                if (null != sourceType)
                {
                    var sourceTypeName = typeSvr.GetTypeName(sourceType);
                    // The match is a case-sensitive substring test, and the first matching source
                    // returns true. Sources whose type or type name is null are skipped.
                    if (null != sourceTypeName && sourceTypeName.Contains("Cog"))
                        return true;
                }
            }

            return false;
        }
    }
}
