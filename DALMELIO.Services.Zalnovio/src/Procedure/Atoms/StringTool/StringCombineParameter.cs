/*
 * Holds the settings of a string-joining step: an ordered list of pieces in Parameters, each
 * either a constant string or a convertible item that gets its value through a reference, plus a
 * separate Separator value. Add and Remove keep the pieces' Sequence numbers running 0, 1, 2 in
 * list order. Deserialization and CopyFrom sort incoming pieces by Sequence before filling the
 * list. CloneParammeter rebuilds convertible pieces around new ref items, while CopyFrom carries
 * references across through AtomSetting's GetReference, RemoveReference and SetReference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.DataFormatConversion;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    /// <summary>
    /// 字符串拼接参数
    /// </summary>
    public class StringCombineParameter : StringOperationParameterBase
    {
        /// <summary>
        /// Name of the XML element that wraps the serialized Separator in OnSerialize and
        /// OnDeserialize.
        /// </summary>
        public const string SegSeparator = "Separator";

        /// <summary>    
        /// 分隔符
        /// </summary>
        public static readonly ConstStringValueInfo[] Separators = new ConstStringValueInfo[]
          {
            new ConstStringValueInfo(",", ",", null),
            new ConstStringValueInfo(" ", "Space", null),
            new ConstStringValueInfo("-", "-", null),
            new ConstStringValueInfo("_", "_", null),
            new ConstStringValueInfo("/", "/", null),
            new ConstStringValueInfo(";", ";", null)
          };
        /// <summary>
        /// Fixed constant strings, from the empty string through control characters such as CR, LF,
        /// CRLF and tab, each with a printable label such as CR (\r) in place of the invisible
        /// character.
        /// </summary>
        public static readonly ConstStringValueInfo[] ConstStrings = new ConstStringValueInfo[]
         {
            new ConstStringValueInfo(string.Empty, "StringEmpty", "StringEmpty" ),
            new ConstStringValueInfo("\r", @"CR (\r)", "StringCR" ),
            new ConstStringValueInfo("\n", @"LF (\n)", "StringLF" ),
            new ConstStringValueInfo("\r\n", @"CRLF (\r\n)", "StringCRLF" ),
            new ConstStringValueInfo("\t", @"HT (\t)", "StringHT" ),
            new ConstStringValueInfo("\v", @"VT (\v)", "StringVT" ),
            new ConstStringValueInfo("\b", @"BS (\b)", "StringBS" ),
            new ConstStringValueInfo("\f", @"FF (\f)", "StringFF" )
         };

        /// <summary>
        /// The constructor never adds this to Parameters, so CheckParametersValid, Remove and the
        /// Sequence numbering ignore it, and it is serialized under its own SegSeparator element.
        /// </summary>
        public ParameterItem<string> Separator
        {
            get;
            set;
        }

        public StringCombineParameter(StringToolAtomSetting atomSetting, IStringOperationItem owner) : base(atomSetting, owner)
        {
            // Clone copies this value, but CopyFrom leaves it as it is.
            this.Separator = new ParameterItem<string>
            {
                PropertyName = "Separator",
                Value = string.Empty
            };
        }

        /// <summary>
        /// Does not call the base check. It fails on an empty list, then resolves every piece
        /// through the owner and reports the first one that yields null. For pieces A, B, C where B
        /// resolves to null, the log names position 1, because IndexOf is zero-based.
        /// </summary>
        public override StringOperationResultEnum CheckParametersValid()
        {
            if (this.Parameters.Count == 0)
            {
                RunningLog.WriteDebug(VPModule.Zalnovio, base.AtomSetting.Atom.DisplayName, string.Format("{0} : 没有配置参数", StringOperationResultEnum.ParameterInvalid));
                return StringOperationResultEnum.ParameterInvalid;
            }
            IParameterItem parameterItem = this.Parameters.FirstOrDefault(delegate (IParameterItem p)
            {
                return this.Owner.GetParameterValue(p) == null;
            });
            if (parameterItem != null)
            {
                RunningLog.WriteDebug(VPModule.Zalnovio, base.AtomSetting.Atom.DisplayName, string.Format("{0} : 第 {1} 个", StringOperationResultEnum.ParameterInvalid, this.Parameters.IndexOf(parameterItem)));
                return StringOperationResultEnum.ParameterInvalid;
            }
            return StringOperationResultEnum.OK;
        }

        /// <summary>
        /// The new piece's Sequence is the current count, so with pieces 0 to 2 it becomes 3;
        /// numbering stays contiguous only because Remove renumbers after deletions.
        /// </summary>
        public void Add(string constStringValue)
        {
            this.Parameters.Add(new ConstStringParameter
            {
                Value = constStringValue,
                Sequence = this.Parameters.Count
            });
        }

        /// <summary>
        /// Uses the same numbering as the other overload, but appends a convertible piece bound to
        /// AtomSetting.
        /// </summary>
        public void Add()
        {
            this.Parameters.Add(new ConvertableParameterItem(this.AtomSetting)
            {
                Sequence = this.Parameters.Count
            });
        }

        /// <summary>
        /// An item not in the list is ignored. After a removal every later piece moves down by one:
        /// sequences 0, 1, 2, 3 with 1 removed become 0, 1, 2.
        /// </summary>
        public void Remove(IParameterItem parameterItem)
        {
            if (this.Parameters.Contains(parameterItem))
            {
                using (this.Parameters.LockOnCollectionChanged())
                {
                    this.Parameters.Remove(parameterItem);
                    // The matches are copied into an array first, so the set is fixed before any
                    // Sequence changes.
                    foreach (IParameterItem item in (from x in this.Parameters
                                                    where x.Sequence > parameterItem.Sequence
                                                    select x).ToArray<IParameterItem>())
                    {
                        item.Sequence--;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the separator and clones each piece of the two known types; a piece of any other
        /// type is left out. Unlike CloneParammeter, no new ref items are made through AtomSetting
        /// here.
        /// </summary>
        public StringCombineParameter Clone()
        {
            StringCombineParameter Paramter = new StringCombineParameter(this.AtomSetting, this.Owner);
            Paramter.Separator.Value = this.Separator.Value;
            foreach (IParameterItem parameter in this.Parameters)
            {
                ConvertableParameterItem convertableParameter = parameter as ConvertableParameterItem;
                if (convertableParameter != null)
                {
                    Paramter.Parameters.Add(convertableParameter.Clone());
                }
                else
                {
                    ConstStringParameter constParameter = parameter as ConstStringParameter;
                    if (constParameter != null)
                    {
                        Paramter.Parameters.Add(constParameter.Clone());
                    }
                }
            }
            return Paramter;
        }

        public void CopyFrom(StringCombineParameter other)
        {
            // 保存原有的引用
            System.Collections.Generic.Dictionary<IParameterItem, string> mapOtherProcedureParameter = new System.Collections.Generic.Dictionary<IParameterItem, string>();
            // Records the reference AtomSetting reports for each of other's convertible pieces,
            // keyed by the piece object, and skips null or empty results. This runs before the
            // removal below, so a piece held by both instances can still report its reference.
            foreach (IParameterItem parameter in other.Parameters)
            {
                ConvertableParameterItem convertableParameter = parameter as ConvertableParameterItem;
                if (convertableParameter != null)
                {
                    string refProcedureParameter = this.AtomSetting.GetReference(convertableParameter.RefItem);
                    if (!String.IsNullOrEmpty(refProcedureParameter))
                    {
                        mapOtherProcedureParameter[parameter] = refProcedureParameter;
                    }
                }
            }

            // 清除原有的引用关系
            foreach (IParameterItem parameter in this.Parameters.ToArray())
            {
                ConvertableParameterItem convertableParameter = parameter as ConvertableParameterItem;
                if (convertableParameter != null)
                {
                    // Drops the references of this instance's current convertible pieces before
                    // the list is cleared. The loop walks a ToArray snapshot.
                    this.AtomSetting.RemoveReference(convertableParameter.RefItem);
                }
            }

            this.Parameters.Clear();

            // The same objects from other are added, in Sequence order, so afterwards both
            // instances hold the same piece objects.
            this.Parameters.AddRange(from x in other.Parameters orderby x.Sequence select x);
            // 重新设置引用关系
            foreach (IParameterItem parameter in this.Parameters)
            {
                ConvertableParameterItem convertableParameter = parameter as ConvertableParameterItem;
                if (convertableParameter != null)
                {
                    if (mapOtherProcedureParameter.ContainsKey(parameter))
                    {
                        // FormatContext is cloned before SetReference and assigned back after it,
                        // so the piece keeps its earlier format context whatever SetReference does
                        // to the setting.
                        ITypeConversionFormatContext typeContext = null;
                        if (convertableParameter.Setting.FormatContext != null)
                        {
                            typeContext = convertableParameter.Setting.FormatContext.Clone();
                        }
                        this.AtomSetting.SetReference(convertableParameter.RefItem, mapOtherProcedureParameter[parameter], "");
                        if (typeContext != null)
                        {
                            convertableParameter.Setting.FormatContext = typeContext;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The base serialization runs first, then the separator is added as a child Separator
        /// element.
        /// </summary>
        protected override void OnSerialize(XElement ele)
        {
            base.OnSerialize(ele);

            var eleSep = new XElement(SegSeparator);
            ele.Add(eleSep);
            eleSep.Add(this.Separator.Serialize());
        }

        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);
            var parentEle = ele.Element(SegParameters);
            // If the Separator element or its nested Parameter element is missing, this line
            // throws NullReferenceException.
            var parameterXEle = ele.Element(SegSeparator).Element("Parameter");
            this.Separator.Deserialize(parameterXEle);

            var eles = parentEle.Elements("Parameter");
            List<IParameterItem> parameters = new List<IParameterItem>();
            foreach (var item in eles)
            {
                // Each piece type is chosen by its PropertyName attribute; elements with any other
                // name are skipped.
                string propertyName = XmlHelper.GetAttributeValue(item, "PropertyName", string.Empty);
                if (propertyName == "ConstStringParameter")
                {
                    var parameter = new ConstStringParameter();
                    parameter.Deserialize(item);
                    parameters.Add(parameter);
                }
                else if (propertyName == "ConvertableParameter")
                {
                    var parameter = new ConvertableParameterItem(this.AtomSetting);
                    parameter.Deserialize(item);
                    parameters.Add(parameter);
                }
            }

            // Appends to whatever Parameters already holds; the list is not cleared here.
            this.Parameters.AddRange(from x in parameters orderby x.Sequence select x);
        }

        /// <summary>
        /// The serialize/deserialize round trip supplies the separator. The pieces that
        /// deserialization added are then cleared and rebuilt from this instance: a convertible
        /// piece gets a ref item from AtomSetting.CloneRefItem and keeps its Sequence, and a
        /// constant piece is copied with Clone.
        /// </summary>
        public override IStringOperationParameter CloneParammeter()
        {
            StringCombineParameter parameter = new StringCombineParameter(this.AtomSetting, this.Owner);
            var ele = this.Serialize();
            parameter.Deserialize(ele);
            parameter.Parameters.Clear();
            foreach (var item in this.Parameters)
            {
                if (item is ConvertableParameterItem paraItem)
                {
                    var refItem = this.AtomSetting.CloneRefItem(paraItem.RefItem, true);
                    var tParaItem = new ConvertableParameterItem(this.AtomSetting, refItem);
                    tParaItem.Sequence = paraItem.Sequence;
                    parameter.Parameters.Add(tParaItem);
                }
                else if (item is ConstStringParameter constPara)
                {
                    parameter.Parameters.Add(constPara.Clone());
                }
            }
            return parameter;
        }

        /// <summary>
        /// Uses &amp;= so every reference-capable piece is checked even after an earlier one fails;
        /// the result is true only if the base check and all pieces pass.
        /// </summary>
        public override bool ValidateRefItem()
        {
            bool pass = base.ValidateRefItem();
            foreach (var item in this.Parameters)
            {
                if (item is IRefParameterItem refPara)
                {
                    pass &= base.SettingValidateRefItem(refPara);
                }
            }
            return pass;
        }
    }
}
