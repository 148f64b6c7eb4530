/*
 * Collects static UI helpers: shared colors, a text dump of an object's properties driven by
 * DisplayName and TypeConverter attributes, a reflection-based XML round trip of an object's
 * public fields, and outlined text drawing. The writer records for each field its GeneralType,
 * type full name and assembly simple name, plus a Value attribute for enums, primitives and
 * strings, nesting elements for arrays and other objects. The reader checks the root Version and
 * rebuilds the object by resolving those names among assemblies already loaded. Both directions
 * classify types through GetGeneralType, so they depend on its results matching.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.ComponentModel;
using System.Reflection;

namespace EvveLin
{
    public class UIUtils
    {
        #region Global Color
        /// <summary>
        /// These are public static fields rather than constants, so any code can change them and
        /// every later reader sees the new color.
        /// </summary>
        public static Color ColorBrightMain = Color.FromArgb(255, 0, 102, 170);
        public static Color ColorMediumMain = Color.FromArgb(255, 0, 67, 114);

        /// <summary>
        /// ColorExpert and ColorGold hold the same ARGB components.
        /// </summary>
        public static Color ColorExpert = Color.FromArgb(255, 194, 153, 108);
        public static Color ColorMediumGreen = Color.FromArgb(255, 77, 133, 72);
        public static Color ColorMediumRed = Color.FromArgb(255, 176, 28, 58);
        public static Color ColorGold = Color.FromArgb(255, 194, 153, 108);
        #endregion

        #region Structure Display

        /// <summary>
        /// Walks the public properties of Target; an expandable property writes its display name on
        /// its own line, then its nested properties one level deeper with the prefix growing by
        /// "├───". For a property Inner whose value has X = 3, the output is "Inner\n├───X = 3\n".
        /// Target must be non-null, including values of expandable properties, because GetType is
        /// called on it.
        /// </summary>
        public static string GetStructString(object Target, string Suffix = "")
        {
            string Ret = "";
            Type CurType = Target.GetType();
            PropertyInfo[] Props = CurType.GetProperties();
            foreach(PropertyInfo Prop in Props)
            {
                if (IsExpandable(Prop))
                {
                    Ret += Suffix + GetDisplayName(Prop) + "\n";
                    Ret += GetStructString(Prop.GetValue(Target, null), Suffix + "├───");
                }
                else
                {
                    // The value goes through string concatenation, so a null value leaves nothing
                    // after " = ".
                    Ret += Suffix + GetDisplayName(Prop) + " = " + Prop.GetValue(Target, null) + "\n";
                }
            }
            return Ret;
        }

        public static string GetDisplayName(PropertyInfo Prop)
        {
            // inherit is false, so only attributes declared on the property itself count, and the
            // first DisplayNameAttribute found wins.
            object[] Attrs = Prop.GetCustomAttributes(false);
            foreach (var Attr in Attrs)
            {
                if (Attr is DisplayNameAttribute)
                {
                    return ((DisplayNameAttribute)Attr).DisplayName;
                }
            }
            return Prop.Name.ToString();
        }

        public static bool IsExpandable(PropertyInfo Prop)
        {
            object[] Attrs = Prop.GetCustomAttributes(false);
            foreach (var Attr in Attrs)
            {
                if (Attr is TypeConverterAttribute)
                {
                    // Only the first TypeConverterAttribute is examined, and the match is a
                    // substring test on the converter's type name.
                    return ((TypeConverterAttribute)Attr).ConverterTypeName.Contains("ExpandableObjectConverter");
                }
            }
            return false;
        }

        #endregion

        #region Object Serialization
        public enum GeneralType
        {
            PrimitiveTypes,
            EnumTypes,
            InterfaceTypes,
            ClassTypes,
            StructTypes,
            ArrayTypes
        }
        public static GeneralType GetGeneralType(Type TargetType)
        {
            // Order matters: primitives and enums are tested first, interfaces and arrays before
            // IsClass because arrays are classes too, so string lands in ClassTypes and any other
            // value type, such as decimal or a user struct, in StructTypes.
            if (TargetType.IsPrimitive)
            {
                return GeneralType.PrimitiveTypes;
            }
            else if (TargetType.IsEnum)
            {
                return GeneralType.EnumTypes;
            }
            else if (TargetType.IsInterface)
            {
                return GeneralType.InterfaceTypes;
            }
            else if (TargetType.IsArray)
            {
                return GeneralType.ArrayTypes;
            }
            else if (TargetType.IsClass)
            {
                return GeneralType.ClassTypes;
            }
            else
            {
                return GeneralType.StructTypes;
            }
        }

        public static Assembly GetAssemblyFromAssemblyName(string AssemblyName)
        {
            // Matches the simple name against assemblies already loaded; nothing is loaded on
            // demand, so a name with no loaded match returns null.
            foreach(Assembly tAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (tAssembly.GetName().Name == AssemblyName)
                {
                    return tAssembly;
                }
            }
            return null;
        }

        /// <summary>
        /// Primitive types not listed here, such as long, ulong, IntPtr or UIntPtr, return null.
        /// Parse uses the current culture, like the ToString calls in AppendFieldXml, and throws on
        /// malformed text.
        /// </summary>
        private static object GetPrimitiveObject(Type ChildType, string ChildValueStr)
        {
            if (ChildType == typeof(int))
            {
                return int.Parse(ChildValueStr);
            }
            else if (ChildType == typeof(uint))
            {
                return uint.Parse(ChildValueStr);
            }
            else if (ChildType == typeof(short))
            {
                return short.Parse(ChildValueStr);
            }
            else if (ChildType == typeof(ushort))
            {
                return ushort.Parse(ChildValueStr);
            }
            else if (ChildType == typeof(sbyte))
            {
                return sbyte.Parse(ChildValueStr);
            }
            else if (ChildType == typeof(byte))
            {
                return byte.Parse(ChildValueStr);
            }
            else if (ChildType == typeof(char))
            {
                return char.Parse(ChildValueStr);
            }
            else if (ChildType == typeof(bool))
            {
                return bool.Parse(ChildValueStr);
            }
            else if (ChildType == typeof(float))
            {
                return float.Parse(ChildValueStr);
            }
            else if (ChildType == typeof(double))
            {
                return double.Parse(ChildValueStr);
            }
            return null;
        }

        public static object GetObjectFromXmlElement(XmlElement CurElement)
        {
            // The Assembly and Type attributes written by the serializer name the type to build;
            // GetType with throwOnError true throws when the type name is not found in that
            // assembly.
            Assembly CurAssembly = UIUtils.GetAssemblyFromAssemblyName(CurElement.GetAttribute("Assembly"));
            Type CurType = CurAssembly.GetType(CurElement.GetAttribute("Type"), true);
            // Activator.CreateInstance needs a parameterless constructor, which value types always
            // have; fields without a matching child element keep the values that constructor sets.
            object Target = Activator.CreateInstance(CurType);
            // Every child node is cast to XmlElement, so the element is expected to contain only
            // element children.
            for (XmlElement ChildElement = (XmlElement)CurElement.FirstChild; ChildElement != null; ChildElement = (XmlElement)ChildElement.NextSibling)
            {
                if (ChildElement != null)
                {
                    UIUtils.GeneralType ChildGType = (UIUtils.GeneralType)Enum.Parse(typeof(UIUtils.GeneralType), ChildElement.GetAttribute("GeneralType"));
                    Assembly ChildAssembly = UIUtils.GetAssemblyFromAssemblyName(ChildElement.GetAttribute("Assembly"));
                    Type ChildType = ChildAssembly.GetType(ChildElement.GetAttribute("Type"), true);
                    // The child element's name is taken as the field name; GetField finds only
                    // public fields, and an element with no matching field is skipped after its
                    // type has been resolved.
                    FieldInfo ChildField = CurType.GetField(ChildElement.Name);
                    string ChildValueStr = ChildElement.GetAttribute("Value");
                    if (ChildField != null)
                    {
                        // Struct-typed fields are rebuilt recursively; among class-typed fields
                        // only string is restored, so other class fields keep their constructor
                        // value.
                        if (ChildGType == UIUtils.GeneralType.StructTypes)
                        {
                            ChildField.SetValue(Target, UIUtils.GetObjectFromXmlElement(ChildElement));
                        }
                        else if (ChildGType == UIUtils.GeneralType.EnumTypes)
                        {
                            ChildField.SetValue(Target, Enum.Parse(ChildType, ChildValueStr));
                        }
                        else if (ChildGType == UIUtils.GeneralType.PrimitiveTypes)
                        {
                            ChildField.SetValue(Target, UIUtils.GetPrimitiveObject(ChildType, ChildValueStr));
                        }
                        else if (ChildGType == UIUtils.GeneralType.ArrayTypes)
                        {
                            XmlNodeList ItemsList = ChildElement.ChildNodes;
                            if (ItemsList != null && ItemsList.Count > 0)
                            {
                                // The element type comes from the first Item, so all items are
                                // expected to share it; an array element with no items leaves the
                                // field unchanged.
                                Assembly ItemAssembly = UIUtils.GetAssemblyFromAssemblyName((ItemsList[0] as XmlElement).GetAttribute("Assembly"));
                                UIUtils.GeneralType ItemGType = (UIUtils.GeneralType)Enum.Parse(typeof(UIUtils.GeneralType), (ItemsList[0] as XmlElement).GetAttribute("GeneralType"));
                                Type ItemType = ItemAssembly.GetType((ItemsList[0] as XmlElement).GetAttribute("Type"), true);
                                int ItemsLength = ChildElement.ChildNodes.Count;
                                // Three Item children of type System.Int32 with values 1, 2 and 3
                                // yield an int[3] holding 1, 2, 3 in document order.
                                Array ArrayTarget = Array.CreateInstance(ItemType, ItemsLength);
                                for (int i = 0; i < ArrayTarget.Length; i++)
                                {
                                    string ItemValue = (ItemsList[i] as XmlElement).GetAttribute("Value");
                                    if (ItemGType == UIUtils.GeneralType.EnumTypes)
                                    {
                                        ArrayTarget.SetValue(Enum.Parse(ItemType, ItemValue), i);
                                    }
                                    else if (ItemGType == UIUtils.GeneralType.PrimitiveTypes)
                                    {
                                        ArrayTarget.SetValue(UIUtils.GetPrimitiveObject(ItemType, ItemValue), i);
                                    }
                                    else if (ItemType == typeof(string))
                                    {
                                        ArrayTarget.SetValue(ItemValue, i);
                                    }
                                    else
                                    {
                                        // Items that are neither enum, primitive nor string are
                                        // rebuilt from their own Assembly and Type attributes and
                                        // nested field elements.
                                        ArrayTarget.SetValue(GetObjectFromXmlElement(ItemsList[i] as XmlElement), i);
                                    }
                                }
                                ChildField.SetValue(Target, ArrayTarget);
                            }
                        }
                        else if (ChildGType == UIUtils.GeneralType.ClassTypes)
                        {
                            if (ChildType == typeof(string))
                            {
                                ChildField.SetValue(Target, ChildValueStr);
                            }
                        }
                    }
                }
            }
            return Target;
        }

        public static object GetObjectFromXmlDocument(XmlDocument Target, float MaxVersion)
        {
            // The document's first node must be the root element; if it is anything else, such as
            // an XML declaration, this cast throws.
            XmlElement rootElement = (XmlElement)Target.FirstChild;
            float DocVersion = float.Parse(rootElement.GetAttribute("Version"));
            // Documents at or below MaxVersion are accepted; with MaxVersion 1.0 a file marked 1.1
            // shows a message box and returns null.
            if (MaxVersion < DocVersion)
            {
                MessageBox.Show("File version is higher than supported version");
                return null;
            }            
            return UIUtils.GetObjectFromXmlElement(rootElement);
        }

        public static XmlDocument GetXmlDocumentFromObject(object Target, float DocVersion)
        {
            Type TargetType = Target.GetType();
            UIUtils.GeneralType TargetGType = UIUtils.GetGeneralType(TargetType);

            XmlDocument Doc = new XmlDocument();
            XmlElement rootElement = Doc.CreateElement("root");
            // The version is written with ToString and read back with float.Parse, both using the
            // current culture.
            rootElement.SetAttribute("Version", DocVersion.ToString());
            rootElement.SetAttribute("GeneralType", TargetGType.ToString());
            rootElement.SetAttribute("Type", TargetType.FullName);
            // Only the simple assembly name is stored, which GetAssemblyFromAssemblyName later
            // matches against loaded assemblies.
            rootElement.SetAttribute("Assembly", TargetType.Assembly.GetName().Name);
            Doc.AppendChild(rootElement);

            AppendFieldXml(Target, rootElement, Doc);

            return Doc;
        }

        public static void AppendFieldXml(object Target, XmlElement ParentElement, XmlDocument Doc)
        {
            Type TargetType = Target.GetType();
            FieldInfo[] TargetFields = TargetType.GetFields();
            foreach (FieldInfo Field in TargetFields)
            {
                // GetFields without binding flags returns public fields, static ones included, so
                // static fields are skipped here to keep only per-instance values.
                if (Field.IsPrivate || Field.IsStatic)
                {
                    continue;
                }
                UIUtils.GeneralType FDGType = UIUtils.GetGeneralType(Field.FieldType);
                XmlElement CurElement = Doc.CreateElement(Field.Name);
                CurElement.SetAttribute("GeneralType", FDGType.ToString());
                CurElement.SetAttribute("Type", Field.FieldType.FullName);
                CurElement.SetAttribute("Assembly", Field.FieldType.Assembly.GetName().Name);
                
                if (FDGType == UIUtils.GeneralType.EnumTypes || FDGType == UIUtils.GeneralType.PrimitiveTypes)
                {
                    // Enums are written by member name and read back with Enum.Parse; primitives
                    // are written with ToString and read with GetPrimitiveObject.
                    CurElement.SetAttribute("Value", Field.GetValue(Target).ToString());
                }
                else if (Field.FieldType == typeof(string))
                {
                    CurElement.SetAttribute("Value", (string)Field.GetValue(Target));
                }
                else if (FDGType == UIUtils.GeneralType.ArrayTypes)
                {
                    // Arrays are read through IList; a null or empty array writes an element with
                    // type attributes but no items, which the reader leaves alone.
                    IList FDArray = Field.GetValue(Target) as IList;
                    if(FDArray != null && FDArray.Count > 0)
                    {
                        foreach (object CurFDValue in FDArray)
                        {
                            XmlElement ItemCEItt = Doc.CreateElement("Item");
                            // Each item reports its own runtime type, so items must be non-null.
                            Type ItemType = CurFDValue.GetType();
                            UIUtils.GeneralType ItemGType = UIUtils.GetGeneralType(ItemType);
                            ItemCEItt.SetAttribute("GeneralType", UIUtils.GetGeneralType(ItemType).ToString());
                            ItemCEItt.SetAttribute("Type", ItemType.FullName);
                            ItemCEItt.SetAttribute("Assembly", ItemType.Assembly.GetName().Name);
                            if (ItemGType == UIUtils.GeneralType.EnumTypes || ItemGType == UIUtils.GeneralType.PrimitiveTypes|| ItemType == typeof(string))
                            {
                                ItemCEItt.SetAttribute("Value", CurFDValue.ToString());
                            }
                            else
                            {
                                // Other items are written as nested field elements under their
                                // Item element, in the same way as object fields below.
                                UIUtils.AppendFieldXml(CurFDValue, ItemCEItt, Doc);
                            }
                            CurElement.AppendChild(ItemCEItt);
                        }
                    }
                }
                else
                {
                    // A null object-typed field still gets an element carrying its type
                    // attributes, just with no children.
                    if (Field.GetValue(Target) != null)
                    {
                        UIUtils.AppendFieldXml(Field.GetValue(Target), CurElement, Doc);
                    }
                }
                ParentElement.AppendChild(CurElement);
            }
        }

        #endregion
        #region Graphis Utils

        public static void DrawString(Graphics G, string Content, Font StrFont, Color StrColor, Color BackColor, int X, int Y)
        {
            Brush BackBrush = new SolidBrush(BackColor);
            Brush StrBrush = new SolidBrush(StrColor);
            // Drawing the text in BackColor shifted one pixel left, right, up and down forms a
            // halo, and the StrColor pass at the exact position goes last so it sits on top; for X
            // 10, Y 20 the halo passes land at (9,20), (11,20), (10,19) and (10,21).
            G.DrawString(Content, StrFont, BackBrush, new Point(X - 1, Y));
            G.DrawString(Content, StrFont, BackBrush, new Point(X + 1, Y));
            G.DrawString(Content, StrFont, BackBrush, new Point(X, Y - 1));
            G.DrawString(Content, StrFont, BackBrush, new Point(X, Y + 1));
            G.DrawString(Content, StrFont, StrBrush, new Point(X, Y));
        }
        #endregion
    }
}
