using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DALMELIO.Models.Base.ViewModels
{
    /// <summary>
    /// One member of an object shown in the object viewer: its name, its value and, for values
    /// that are objects or collections, the members below it, read when first asked for.
    /// </summary>
    public class ObjectNode
    {
        private List<ObjectNode> _children;

        public ObjectNode(string name, object value)
        {
            Name = name;
            BindingValue = value;
        }

        public string Name { get; }

        /// <summary>The member's value, as the object viewer's value column binds it.</summary>
        public object BindingValue { get; }

        public List<ObjectNode> Children => _children ?? (_children = IsLeaf(BindingValue) ? new List<ObjectNode>() : DecodeObject(BindingValue));

        /// <summary>
        /// Lists the items of a collection as [index] nodes, or else the readable public
        /// properties of the object; a property that throws shows the exception as its value.
        /// </summary>
        public static List<ObjectNode> DecodeObject(object target)
        {
            var nodes = new List<ObjectNode>();
            if (target == null)
            {
                return nodes;
            }

            if (target is IEnumerable items && !(target is string))
            {
                int index = 0;
                foreach (var item in items)
                {
                    nodes.Add(new ObjectNode($"[{index++}]", item));
                }
                return nodes;
            }

            foreach (var property in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                object value;
                try
                {
                    value = property.GetValue(target);
                }
                catch (TargetInvocationException ex)
                {
                    value = ex.InnerException;
                }
                nodes.Add(new ObjectNode(property.Name, value));
            }
            return nodes;
        }

        private static bool IsLeaf(object value)
        {
            return value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum || value is decimal;
        }
    }
}
