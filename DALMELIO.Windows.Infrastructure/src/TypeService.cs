/*
 * Converts between type-name strings and Type objects. A dictionary answers short C#-style names
 * such as List<Int32>; it is seeded with built-in and image or record types plus their
 * one-dimensional arrays and List<T> forms. A name not in the dictionary is tried with
 * Type.GetType, then with a "Namespace.Type, Assembly" lookup among loaded assemblies, then with a
 * brace format that records each type's namespace, assembly name and file location. GetTypeName
 * gives the registered short name when there is one and the brace format otherwise; StringToType
 * parses that format back, loading the assembly from disk if needed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Contexts;
using System.Text.RegularExpressions;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Windows.Infrastructure
{
    public class TypeService : ITypeService
    {
        /// <summary>
        /// Keys are the strings TypeToString produces; for int these are Int32, Int32[] and
        /// List&lt;Int32&gt;.
        /// </summary>
        private Dictionary<string, Type> _typeDic = new Dictionary<string, Type>();

        public TypeService()
        {
            foreach (var type in DefaultTypes)
            {
                InnerRegisterType(type);
            }
        }

        /// <summary>
        /// Each strategy runs only if the previous one gave null; when all fail, the failure is
        /// logged and posted to the messenger service, and null is returned.
        /// </summary>
        public Type GetType(string typeName)
        {
            if (_typeDic.TryGetValue(typeName, out var type))
            {
                return type;
            }

            try
            {
                // Exceptions from a malformed name are swallowed so the remaining strategies still
                // run.
                type = Type.GetType(typeName);
            }
            catch 
            {
            }
            
            if (type == null)
            {
                //获取NameSpace,AssemblyName
                var sections = typeName.Split(',');
                if (sections.Length > 1)
                {
                    // Only assemblies already loaded are searched, matched on the trimmed simple
                    // name after the first comma; for Ns.T, Asm it looks up Ns.T in the loaded
                    // assembly named Asm. Anything after a second comma, such as a version, is
                    // ignored.
                    var res = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().Name == sections[1].Trim());
                    if (res != null)
                    {
                        try
                        {
                            type = res.GetType(sections[0]);
                        }
                        catch 
                        {
                        }
                    }

                }
            }

            if (type == null)
            {
                type = StringToType(typeName);
            }
            
            if (type == null)
            {
                Logger.WriteLineError($"{TranslateHelper.Translate("TypeService")} {TranslateHelper.Translate("LoadTypeFailed")}: {typeName}");
                ServiceManager.Instance.GetService<IMessengerService>().AddMessage(TranslateHelper.Translate("TypeService"), $"{TranslateHelper.Translate("LoadTypeFailed")}: {typeName}", MessageType.Error, SenderType.UI);
            }
            return type;
        }

        public string GetTypeName(Type type)
        {
            
            if (type == null)
            {
                Logger.WriteLineError($"{TranslateHelper.Translate("TypeService")}  GteTypeName failed when type is null");
                return string.Empty;
            }
            //检查内置类型，如int32
            var res = _typeDic.FirstOrDefault(x => x.Value == type);
            // A dictionary miss gives a default pair whose Value is null, which is what this check
            // detects; if several names map to the same type, whichever the enumeration reaches
            // first is returned.
            if (res.Value != null)
            {
                return res.Key;
            }
            
            //检查其它类型，包含Assembly信息
            return TypeToStringWithAssembly(type);

        }

        public void RegisterType(string typeName, Type type)
        {
            // An existing name is overwritten, so the latest registration wins.
            _typeDic[typeName] = type;
        }

        private void InnerRegisterType(Type type)
        {
            var name = TypeToString(type);
            RegisterType(name, type);
            
            var arrayType = type.MakeArrayType();
            var arrayTypeName = TypeToString(arrayType);
            RegisterType(arrayTypeName, arrayType);
            
            var listType = typeof(List<>).MakeGenericType(type);
            var listTypeName = TypeToString(listType);
            RegisterType(listTypeName, listType);
        }

        private static List<Type> DefaultTypes = new List<Type>()
        {
            typeof(int),
            typeof(double),
            typeof(string),
            typeof(bool),
            typeof(char),
            typeof(byte),
            typeof(short),
            typeof(long),
            typeof(float),
            typeof(decimal),
            typeof(uint),
            typeof(ulong),
            typeof(ushort),
            typeof(sbyte),
            typeof(DateTime),
            typeof(TimeSpan),
            typeof(Guid),
            typeof(object),
            typeof(IBitmap),
            typeof(IVPImage),
            typeof(VPImage),
            typeof(VPImage8Gray),
            typeof(VPImage16Gray),
            typeof(VPImage24Color),
            typeof(VPImage32Color),
            typeof(VPImage16Range),
            typeof(IVPRecord),
            typeof(IImage),
            typeof(IRecord),
            typeof(IICogGraphic),
            typeof(IICogRecord),
            typeof(IImage3DData),
            typeof(IZMapData),
            typeof(IConnectorData),
            typeof(IPinData),
            typeof(ISinglePinData),
            typeof(IMergedConnectorData),
        };
        
        /// <summary>
        /// 输出CS格式的类型字符串
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string TypeToString(Type type)
        {
            // Generic names drop the backtick suffix and list their arguments recursively:
            // Dictionary`2 with String and Int32 gives Dictionary<String,Int32>. Namespaces do not
            // appear, only simple names.
            if (type.IsGenericType) // <>
            {
                var typeArgs = type.GenericTypeArguments;
                var sections = type.Name.Split('`');
                var str = sections[0] + "<";
                var count = int.Parse(sections.LastOrDefault());
                for (var i = 0; i < count; i++)
                {
                    str += TypeToString(typeArgs[i]);
                    if (i < count - 1)
                    {
                        str += ",";
                    }
                }

                str += ">";
                return str;
            }

            // Appends one [] per dimension to the element's name, so int[] becomes Int32[].
            if (type.IsArray) // []
            {
                var elementType = type.GetElementType();
                var rank = type.GetArrayRank();
                var elementTypeName = TypeToString(elementType);
                for (var i = 0; i < rank; i++)
                {
                    elementTypeName += "[]";
                }

                return elementTypeName;
            }

            return type.Name;
        }
        
        /// <summary>
        /// 输出带Assembly信息的类型字符串
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string TypeToStringWithAssembly(Type type)
        {
            // The generic definition keeps its backtick name, such as List`1, because that is the
            // name Assembly.GetType needs when CreateType resolves it; each argument is written
            // the same way, recursively.
            if (type.IsGenericType) // <>
            {
                var typeArgs = type.GenericTypeArguments;
                var sections = type.Name.Split('`');
                //{xx.xx.xx.xx$xx.dll}<xxx,xxx>
                var str = "{" + type.Namespace + "." + type.Name + "$" + type.Assembly.GetName().Name + "$" +
                          type.Assembly.Location + "}<";
                var count = int.Parse(sections.LastOrDefault());
                return str + string.Join(",", typeArgs.Take(count).Select(TypeToStringWithAssembly)) + ">";
            }

            if (type.IsArray) // []
            {
                var elementType = type.GetElementType();
                var rank = type.GetArrayRank();
                //{xx.xx.xx.xx$xx.dll}[,,]
                return TypeToStringWithAssembly(elementType) + new string('[', rank) + new string(']', rank);
            }
            // For example, int gives {System.Int32$A$P}, where A is the assembly's simple name and
            // P its file location; CreateType splits on $ to recover these three parts.
            return "{" + type.Namespace + "." + type.Name + "$" + type.Assembly.GetName().Name + "$" + type.Assembly.Location + "}";
        }

        /// <summary>
        /// 将输出的类型文件转化为Type
        /// 输出的格式包含带Assembly信息的情况如：{xx.xx.xx.xx$xx.dll}&lt;xxx,xxx&gt;
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private Type StringToType(string str)
        {
            // Each {...} block is swapped for #index, its position in the original string, so the
            // parsing below can split on <, > and commas without tripping over characters inside
            // assembly names or paths. For example, {X$A$P}<{Y$A$P}> becomes #0<#8>.
            var pattern = @"\{([^{}]*)\}";
            var infos = Regex.Matches(str, pattern).OfType<Match>().ToDictionary(x => $"#{x.Index}", x=>x.Value);

            foreach (var kvp in infos)
            {
                str = str.Replace(kvp.Value, kvp.Key);
            }

            return StringToType(str, infos);
        }

        private Type StringToType(string str, Dictionary<string, string> dic)
        {
            Type type = null;
            int depth = 0;
            // Trailing [] pairs are counted and stripped first, then reapplied with MakeArrayType
            // once the element type is found; #0[][] gives depth 2.
            while (str.EndsWith("[]"))
            {
                depth++;
                str = str.Substring(0, str.Length - 2);
            }

            var genericIndex = str.IndexOf('<');
            if (genericIndex >= 0)
            {
                var genericEndIndex =  str.LastIndexOf('>');
                var typeXIndex = str.Substring(0, genericIndex);
                var typeArgsStr = str.Substring(genericIndex+1, genericEndIndex-genericIndex-1);
                // Splits only on commas that are not followed by a > before the next <, which are
                // the top-level ones: #3,#6<#9,#12> splits into #3 and #6<#9,#12>.
                var typeArgsList = Regex.Split(typeArgsStr, "(?![^<]*>)[,]").ToList();
                // The part before < must be a placeholder for the generic definition; if it or any
                // argument fails to resolve, the whole result is null.
                type = dic.TryGetValue(typeXIndex, out var typeInfo) ? CreateType(typeInfo) : null;
                if (type == null)
                {
                    return null;
                }
                //需要处理泛型，递归
                List<Type> typeArgs = new List<Type>();
                foreach (var t in typeArgsList)
                {
                    typeArgs.Add(StringToType(t, dic));
                }
                if (typeArgs.Contains(null))
                {
                    return null;
                }
                type = type.MakeGenericType(typeArgs.ToArray());
            }
            else
            {
                // A bare name that is not a placeholder yields null here.
                type = dic.TryGetValue(str, out var info) ? CreateType(info) : null;
            }

            for (int i = 0; type != null && i < depth; i++)
            {
                type = type.MakeArrayType();
            }

            return type;
        }

        /// <summary>
        /// Loaded assemblies are searched by simple name first. Otherwise the recorded location is
        /// loaded only if it lies under ServiceManager.RootPath, and failing that a file with the
        /// same name directly in RootPath is tried. Load errors are swallowed, and a missing
        /// assembly or type gives null.
        /// </summary>
        private Type CreateType(string str)
        {
            // Strips the surrounding braces before splitting into type name, assembly name and
            // location.
            str = str.Substring(1, str.Length - 2);
            var infoNeed = str.Split('$');
            var typeName = infoNeed[0];
            var assemblyName= infoNeed[1];

            Assembly curAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().Name == assemblyName);
            if (curAssembly == null)
            {
                if (infoNeed.Length > 2)
                {
                    try
                    {
                        if (IsUnderRootPath(infoNeed[2]))
                        {
                            curAssembly = Assembly.LoadFile(infoNeed[2]);
                        }
                    }
                    catch { }
                    if (curAssembly == null )
                    {
                        try
                        {
                            curAssembly = Assembly.LoadFile($"{ServiceManager.RootPath}\\{Path.GetFileName(infoNeed[2])}");
                        }
                        catch { }
                    }
                }
            }
            if (curAssembly == null)
            {
                return null;
            }
            return curAssembly.GetType(typeName);
        }

        /// <summary>
        /// Both paths are made absolute, which resolves .. segments, and the root gets a trailing
        /// separator so that a root of C:\App does not accept C:\AppData\x.dll. The comparison
        /// ignores case, an empty RootPath means the current directory, and any exception gives
        /// false.
        /// </summary>
        private static bool IsUnderRootPath(string path)
        {
            try
            {
                var rootPath = $"{ServiceManager.RootPath}";
                var root = Path.GetFullPath(string.IsNullOrEmpty(rootPath) ? "." : rootPath)
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                var fullPath = Path.GetFullPath(path);
                return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }
        
    }

    /// <summary>
    /// The C#-style type names of TypeService as an extension of Type, the form the plugins use
    /// when they register their types.
    /// </summary>
    public static class TypeStringExtensions
    {
        public static string TypeToString(this Type type)
        {
            return TypeService.TypeToString(type);
        }
    }
}
