using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Cognex.VisionPro.Implementation;
using Xunit;

namespace ELLEVEL.Terminals.Tests
{
    public class DefaultTerminalTests
    {
        // A terminal path such as "Result.Item[0].PointX" names public properties from the tool on;
        // "Name[i]" is an indexed property.
        private static Type Resolve(Type type, string path)
        {
            foreach (string part in path.Split('.'))
            {
                Match m = Regex.Match(part, @"^(\w+)(\[\d+\])?$");
                bool indexed = m.Groups[2].Success;
                PropertyInfo property = Hierarchy(type)
                    .SelectMany(t => t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    .FirstOrDefault(p => p.Name == m.Groups[1].Value && p.GetIndexParameters().Length == (indexed ? 1 : 0));
                if (!m.Success || property == null)
                {
                    return null;
                }
                type = property.PropertyType;
            }
            return type;
        }

        private static IEnumerable<Type> Hierarchy(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                yield return t;
            }
            foreach (Type i in type.GetInterfaces())
            {
                yield return i;
            }
        }

        [Fact]
        public void Every_default_terminal_path_names_a_member_of_its_tool()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            var tools = Directory.GetFiles(dir, "ELLEVEL.*Tool.dll")
                .SelectMany(f => Assembly.LoadFrom(f).GetTypes())
                .Where(t => t.IsDefined(typeof(CogDefaultToolInputTerminalAttribute), false) || t.IsDefined(typeof(CogDefaultToolOutputTerminalAttribute), false))
                .ToList();
            var missing = new List<string>();
            foreach (Type tool in tools)
            {
                var inputs = tool.GetCustomAttributes<CogDefaultToolInputTerminalAttribute>(false).Select(a => a.Path).ToList();
                var paths = inputs.Concat(tool.GetCustomAttributes<CogDefaultToolOutputTerminalAttribute>(false).Select(a => a.Path));
                missing.AddRange(paths.Where(p => Resolve(tool, p) == null).Select(p => tool.FullName + ": " + p));
                // Two input terminals on one member would overwrite each other.
                missing.AddRange(inputs.GroupBy(p => p).Where(g => g.Count() > 1).Select(g => tool.FullName + ": two inputs on " + g.Key));
            }

            Assert.Equal(28, tools.Count);
            Assert.True(missing.Count == 0, string.Join(Environment.NewLine, missing));
        }
    }
}
