/*
 * Holds the text of a C# expression and its named parameters, and turns them into runnable code.
 * CompileCode wraps the expression in a generated class, ExpressionExecute, whose Execute method
 * first declares a typed local for each parameter read from a dictionary and then returns the
 * expression. The code is compiled in memory, the class type is kept in ScriptType, and CodeState
 * records the outcome. At run time GenerateParametersDict supplies the values under the same names
 * the generated locals read.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using Microsoft.CSharp;
using System.Runtime.InteropServices;
using System.Reflection;
using DALMELIO.Core;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomSettingCSExpression : AtomInputSettingBase
    {
        const string SegCSharpCode = "Code";
        const string SegPassword = "Password";
        const string SegCSharpScriptParameterItems = "Parameters";
        const string SegValue = "Value";
        const string SegParamName = "ParamName";
        const string SegParamSource = "ParamSource";

        /// <summary>
        /// Raw expression text without return or a closing semicolon, for example a * 2.
        /// </summary>
        private string _expressionCodeText = "";
        private string _expressionDoingFunctionText = "";
        /// <summary>
        /// Starts as UnCompiled and loading does not change it, so the first run compiles.
        /// </summary>
        private ExpressionTextState _codeState = ExpressionTextState.UnCompiled;
        private List<RefInputItem> _cSExpressionParameterItems;

        /// <summary>
        /// Set only by a successful compile; a failed compile leaves the previous type in place,
        /// and CodeState tells whether it matches the text.
        /// </summary>
        internal Type ScriptType { get; set; }
        /// <summary>
        /// Reset to null at the start of each compile and set only when the generated type is
        /// found.
        /// </summary>
        internal MethodInfo DoMethod { get; set; }

        public List<RefInputItem> CSExpressionParameterItems
        {
            get { return _cSExpressionParameterItems; }
            set { _cSExpressionParameterItems = value; }
        }
        public string ExpressionCodeText
        {
            get { return _expressionCodeText; }
            set { _expressionCodeText = value; }
        }
        public string ExpressionDoingFunctionText
        {
            get { return _expressionDoingFunctionText; }
            set { _expressionDoingFunctionText = value; }
        }
        public ExpressionTextState CodeState
        {
            get { return _codeState; }
            set { _codeState = value; }
        }
        public AtomSettingCSExpression() : base()
        {

            _cSExpressionParameterItems = new List<RefInputItem>();
        }

        protected override void DoDeserialize(XElement ele)
        {
            // Two parameter forms are read. ParamSource elements carry a name, an id and a RefItem
            // whose Type attribute is resolved through ITypeService, while RefInputItem elements
            // are read whole. Other child names are skipped, and parameters are appended to the
            // current list rather than replacing it.
            foreach (var childEle in ele.Elements())
            {
                if (childEle.Name == SegCSharpCode)
                {
                    ExpressionCodeText = childEle.GetAttributeValue<string>(SegValue);
                }
                else if (childEle.Name == SegCSharpScriptParameterItems)
                {
                    foreach (var sub in childEle.Elements())
                    {
                        if (sub.Name == SegParamSource)
                        {
                            var refEle = sub.Element("RefItem");
                            if (refEle != null)
                            {
                                string name = sub.GetAttributeValue<string>(SegParamName);
                                // A RefItem without a Type attribute makes this line throw.
                                Type type =  ServiceManager.Instance.GetService<ITypeService>().GetType(refEle.Attribute("Type").Value);
                                string id = sub.GetAttributeValue<string>("Id");
                                var refInputItem = CreateRefInputItem(id, name, type);
                                RefItemBase refItem = CreateRefItem(refEle);
                                refInputItem.SetRefItem(refItem);
                                CSExpressionParameterItems.Add(refInputItem);

                            }
                        }
                        else if (sub.Name == "RefInputItem")
                        {
                            var refInputEle = sub;
                            var refInputItem = CreateRefInputItem(refInputEle);
                            CSExpressionParameterItems.Add(refInputItem);
                        }

                    }
                }
            }
        }

        protected override XElement DoSerialize()
        {
            // Only the code and the parameters are written; the generated text and compile state
            // are not, so a loaded setting compiles again before it runs.
            var root = new XElement(SegSetting);
            var codeEle = new XElement(SegCSharpCode);
            codeEle.SetAttributeValue(SegValue, ExpressionCodeText);
            root.Add(codeEle);

            var paramsEle = new XElement(SegCSharpScriptParameterItems);
            root.Add(paramsEle);

            foreach (var item in CSExpressionParameterItems)
            {
                paramsEle.Add(item.Serialize());
            }

            return root;
        }

        public bool ParametersExists(string name)
        {
            // Names are matched exactly, so case counts.
            return CSExpressionParameterItems.Find(x => x.Name == name) == null ? false : true;
        }

        /// <summary>
        /// 编译脚本得到有Execute方法的类实例以及函数输入参数类型
        /// </summary>
        /// <param name="complieMessage"></param>
        /// <returns></returns>
        public ExpressionTextState CompileCode(out string complieMessage)
        {
            // Any exception, including a duplicate parameter name in the type dictionary, is
            // reported as CompileError with the exception's message.
            try
            {
                this.DoMethod = null;
                complieMessage = "";
                string binDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                CSharpCodeProvider csc = new CSharpCodeProvider();
                CompilerParameters cps = new CompilerParameters();
                cps.GenerateExecutable = false;
                cps.GenerateInMemory = true;
                // The assembly is built for 64-bit and kept in memory, so no output file is
                // written.
                cps.CompilerOptions = "/platform:x64";
                // Only these assemblies are referenced, so the expression and the parameter types
                // it names must come from them.
                cps.ReferencedAssemblies.Add(@"System.dll");
                cps.ReferencedAssemblies.Add(@"mscorlib.dll");
                cps.ReferencedAssemblies.Add(@"System.Core.dll"); //Linq

                string runtimeDir = RuntimeEnvironment.GetRuntimeDirectory();

                var code = GeneratedCode(ExpressionCodeText);
                CompilerResults cres = csc.CompileAssemblyFromSource(cps, new string[] { code });
                if (cres != null)
                {
                    if (cres.Errors.Count > 0)
                    {
                        foreach (var item in cres.Errors)
                        {
                             var ss = item.GetType();
                            CompilerError ce = (CompilerError)item;
                            // Line numbers are shifted by 9, the line where the return statement
                            // falls when there are no parameters; each parameter line adds one, so
                            // with two parameters that line is reported as 2. Messages are
                            // separated by carriage returns.
                            complieMessage += string.Format("error : ({0} , {1}) : {2} \r", ce.Line - 9, ce.Column, ce.ErrorText);
                        }
                        this.CodeState = ExpressionTextState.CompileError;
                        return CodeState;
                    }
                    else
                    {
                        var assembly = cres.CompiledAssembly;
                        // The full name must match the namespace and class written by
                        // GeneratedCode.
                        ScriptType = assembly.GetType("DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility.ExpressionExecute");
                        if (this.ScriptType != null)
                        {
                            this.DoMethod = ScriptType.GetMethod("Execute");
                        }
                        // Success is reported even if the type was not found; RunExpression then
                        // fails on the null type.
                        complieMessage = "==== Build Success ====";
                        this.CodeState = ExpressionTextState.Normal;
                        return CodeState;
                    }
                }
            }
            catch (Exception ex)
            {
                complieMessage = ex.Message;
                this.CodeState = ExpressionTextState.CompileError;
                return CodeState;
            }
            // Reached only when the compiler returns no results.
            this.CodeState = ExpressionTextState.CompileError;
            return CodeState;
        }

        /// <summary>
        /// 生成CS脚本代码
        /// </summary>
        /// <param name="cSharpCodeText"></param>
        /// <returns></returns>
        private string GeneratedCode(string cSharpCodeText)
        {
            // Example: an int parameter a with the text a * 2 gives the body int @a =
            // (int)parameters["a"]; followed by return a * 2;. The text sits between return and a
            // semicolon, so it must form one expression.
            this.ExpressionDoingFunctionText = GenerateInputParams() + "\nreturn " + cSharpCodeText + ";\n";
            return "using System;\nusing System.Collections.Generic;" + "\nnamespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility\n{\n   public class ExpressionExecute\n   {\n       public object Execute(IDictionary<string, object> parameters)\n       {" + this.ExpressionDoingFunctionText + "       }   }\n}\n";
        }

        /// <summary>
        /// 生成输入参数  float @Fx =Convert.ToSingle(parameters["Fx"]);生成这些东西
        /// </summary>
        /// <returns></returns>
        private string GenerateInputParams()
        {
            // A parameter with a null type gets an untyped object local instead of a cast.
            var pairs = GenerateParameterTypesDict();
            string tmpCode = "";
            foreach (var item in pairs)
            {
                if (item.Value != null)
                {
                    // Each parameter becomes a typed local cast from the dictionary. For example,
                    // a float Fx becomes "float @Fx = (float)parameters["Fx"];".
                    // The @ prefix allows names that are keywords.
                    string typeName = new CSharpCodeProvider().GetTypeOutput(new CodeTypeReference(item.Value));
                    // The cast must match the boxed runtime value: a boxed int cast to double
                    // throws InvalidCastException when Execute runs, and RunExpression reports it.
                    tmpCode += string.Format("{0} @{1} = ({2})parameters[\"{3}\"]; \n", typeName, item.Key, typeName, item.Key);
                }
                else
                {
                    tmpCode += "object @" + item.Key + " = parameters[\"" + item.Key + "\"]; \n";
                }
            } 
            return tmpCode; 
        }

        /// <summary>
        /// 此时已获取所用值
        /// </summary>
        /// <returns></returns>
        public IDictionary<string, object> GenerateParametersDict()
        {
            // Values are read at call time under the same names the generated casts use; a
            // duplicate name throws from Add.
            IDictionary<string, object> parampairs = new Dictionary<string, object>();
            foreach (var refItem in this.CSExpressionParameterItems)
            {
                parampairs.Add(refItem.Name, GetReferencedData(refItem));
            }
            return parampairs;
        }

        public IDictionary<string, Type> GenerateParameterTypesDict()
        {
            IDictionary<string, Type> parampairs = new Dictionary<string, Type>();
            foreach (var refItem in this.CSExpressionParameterItems)
            {
                // Types come from each parameter's reference and may be null, which
                // GenerateInputParams turns into an object local.
                parampairs.Add(refItem.Name, GetReferencedType(refItem));
            }
            return parampairs;
        }
    }
}
