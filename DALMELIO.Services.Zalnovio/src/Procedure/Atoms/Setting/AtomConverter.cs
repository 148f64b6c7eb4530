/*
 * Converts one referenced input value to a configured target type and publishes it as a single
 * "Result" output. UpdateOutputs keeps the declared type of the Result output in line with the
 * setting's source, target and element types. Validate reports missing types before a run. DoRun
 * does the conversion: to a scalar through Convert.ChangeType, or, when the target is Array, to an
 * array built by splitting a string or by wrapping a single value. DoRun reads the setting fresh
 * on each run, so the declared output type only matches what it writes once UpdateOutputs has run
 * after a type change.
 */
using System;
using System.Linq;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting
{
    public class AtomConverter : AtomBase
    {
        /// <summary>
        /// UpdateOutputs, DoRun and SetDefaultOutputItems all find the single result output by this
        /// name, so they must stay in step with it.
        /// </summary>
        private const string SegOutputResult = "Result";
        private const string SegOutputResultDisplayName = "Result";

        /// <summary>
        /// Builds a fresh converter and lets the base DoClone copy the shared atom state into it.
        /// </summary>
        public override IAtom Clone()
        {
            var clone = new AtomConverter();
            DoClone(clone);
            return clone;
        }

        /// <summary>
        /// Works out the Result output's type from the setting, then either retypes the existing
        /// output or adds it. It returns without changes while either the source or the target type
        /// is unset.
        /// </summary>
        public void UpdateOutputs()
        {
            var setting = Setting as AtomConverterSetting;

            if (setting.TargetType == null || setting.SourceType == null)
            {
                return;
            }

            Type type = setting.TargetType;
            // Array is treated as a marker rather than the real output type. Source int with
            // target Array gives int[]. Source string with element type double gives double[].
            // Source string with no element type leaves the type as System.Array itself, which
            // Validate reports.
            if (setting.TargetType == typeof(Array))
            {
                if (setting.SourceType == typeof(string))
                {
                    if (setting.ElementType != null)
                    {
                        type = setting.ElementType.MakeArrayType();
                    }
                }
                else
                {
                    type = setting.SourceType.MakeArrayType();
                }
            }

            // If no output named Result exists, one is added with the computed type instead of
            // being retyped.
            var output = OutputItems.Items.FirstOrDefault(i => i.Name.Equals(SegOutputResult));
            if (output != null)
            {
                // Retypes only when the type differs, so repeated calls with unchanged settings
                // leave the output untouched.
                if (!type.Equals(output.Type))
                {
                    ChangeOutputItemType(output.Id, type);
                }
            }
            else
            {
                AddOutputItem(SegOutputResult, true, type);
            }
        }

        /// <summary>
        /// Runs base validation first, then adds one build message per problem. It keeps checking
        /// after a failure so all problems are reported together. The element-type check is reached
        /// only when a target type is set.
        /// </summary>
        public override bool Validate()
        {
            var rvl = base.Validate();

            var setting = Setting as AtomConverterSetting;

            if (setting.SourceType == null)
            {
                rvl = false;
                AppendBuildMessage("0x00430753", "\"" + TranslateHelper.Translate("Atom.Converter.SourceType") + "\" " + TranslateHelper.Translate("Atom.RefItem.Invalid"));
            }

            if (setting.TargetType == null)
            {
                rvl = false;
                AppendBuildMessage("0x00430754", "\"" + TranslateHelper.Translate("Atom.Converter.TargetType") + "\" " + TranslateHelper.Translate("Atom.RefItem.Invalid"));
            }
            else if (setting.TargetType == typeof(Array) && setting.SourceType == typeof(string) && setting.ElementType == null)
            {
                // Splitting a string into an array needs an element type, and this is the case
                // where UpdateOutputs would leave the output as plain Array.
                rvl = false;
                AppendBuildMessage("0x00430752", "\"" + TranslateHelper.Translate("Atom.Converter.ArrayType") + "\" " + TranslateHelper.Translate("Atom.RefItem.Invalid"));
            }

            return rvl;
        }

        /// <summary>
        /// Fetches the referenced source value, coerces it to SourceType, then converts it to the
        /// target. Any exception during conversion is caught; its message is recorded, and control
        /// falls through to the shared error code and FATAL_ERROR.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            var setting = Setting as AtomConverterSetting;

            var sourceData = setting.GetReferencedData(setting.Source);

            // A null source stops the run before any conversion, with a translated message.
            if (sourceData == null)
            {
                CommonResultItems.SetValueByName(SegErrorMessage, TranslateHelper.GetTranslation("Atom.Converter.Source.IsNull"));
                CommonResultItems.SetValueByName(SegErrorCode, (int)E_AtomRunningErrorCode.ImageIsNull);
                return AtomStatus.FATAL_ERROR;
            }

            try
            {
                // Normalizes the raw referenced data to the declared source type first, so the
                // later branches can cast srcValue directly, for example to DateTime or double.
                var srcValue = Convert.ChangeType(sourceData, setting.SourceType);

                if (setting.TargetType == typeof(Array))        // 用于数组操作
                {
                    if (setting.SourceType == typeof(string))
                    {
                        var strValue = srcValue.ToString();
                        // A trailing separator is stripped so it does not produce an empty last
                        // piece: "1,2,3," with separator "," becomes "1,2,3" and splits into three
                        // items. A leading or doubled separator still yields empty pieces, which
                        // Convert.ChangeType cannot turn into a number. With a null or empty
                        // Separator, Split falls back to splitting on whitespace.
                        if (!string.IsNullOrEmpty(setting.Separator) && strValue.EndsWith(setting.Separator))
                        {
                            strValue = HslCommunication.HslExtension.RemoveLast(strValue, setting.Separator.Length);
                        }

                        var strArr = strValue.Split(new string[] { setting.Separator }, StringSplitOptions.None);

                        // Creates an array of the element type sized to the piece count and fills
                        // it through IList, so one code path serves any element type. Each piece
                        // goes through Convert.ChangeType.
                        var arr = Activator.CreateInstance(setting.ElementType.MakeArrayType(), strArr.Length) as System.Collections.IList;
                        for (int i = 0; i < arr.Count; i++)
                        {
                            arr[i] = Convert.ChangeType(strArr[i], setting.ElementType);
                        }

                        OutputItems.SetValueByName(SegOutputResult, arr);
                    }
                    else
                    {
                        // A non-string source with an Array target wraps the single value in a
                        // one-element array of the source type, so 5 becomes int[] { 5 }.
                        var arr = Activator.CreateInstance(setting.SourceType.MakeArrayType(), 1) as System.Collections.IList;
                        arr[0] = Convert.ChangeType(srcValue, setting.SourceType);
                        OutputItems.SetValueByName(SegOutputResult, arr);
                    }
                }
                else
                {
                    object target = null;
                    // Only DateTime to string, double to string and string to double get special
                    // formatting; every other pair falls to plain Convert.ChangeType.
                    if (setting.SourceType == typeof(DateTime) && setting.TargetType == typeof(string))
                    {
                        target = ((DateTime)srcValue).ToString(setting.FormatTime);
                    }
                    else if (setting.SourceType == typeof(double) && setting.TargetType == typeof(string))
                    {
                        if (setting.SaveDecimalDigit)
                        {
                            // Uses a fixed-point format string: DecimalDigit 2 turns 3.14159 into
                            // "3.14".
                            target = ((double)srcValue).ToString($"f{setting.DecimalDigit}");
                        }
                        else
                        {
                            target = Convert.ChangeType(srcValue, setting.TargetType);
                        }


                    }
                    else if (setting.SourceType == typeof(string) && setting.TargetType == typeof(double))
                    {
                        if (setting.SaveDecimalDigit)
                        {
                            // Rounds the parsed number, so "2.3456" with DecimalDigit 2 gives
                            // 2.35. Math.Round throws for a digit count outside 0 to 15, and the
                            // catch below records that.
                            target = Math.Round(Convert.ToDouble(srcValue), setting.DecimalDigit);
                        }
                        else
                        {
                            target = Convert.ChangeType(srcValue, setting.TargetType);
                        }
                    }
                    else
                    {
                        target = Convert.ChangeType(srcValue, setting.TargetType);
                    }

                    OutputItems.SetValueByName(SegOutputResult, target);
                }

                // The success path returns here, before the shared error code below is set.
                return AtomStatus.COMPLETED;
            }
            catch (Exception e)
            {
                CommonResultItems.SetValueByName(SegErrorMessage, e.Message);
            }

            // Reached only after a caught exception; a null source has already returned above.
            CommonResultItems.SetValueByName(SegErrorCode, (int)E_AtomRunningErrorCode.ImageIsNull);
            return AtomStatus.FATAL_ERROR;
        }

        protected override void CreateSetting()
        {
            Setting = new AtomConverterSetting(this);
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            // Result starts as a string-typed output until UpdateOutputs retypes it.
            AddOutputItem(SegOutputResult, true, typeof(string), SegOutputResultDisplayName);
        }
    }
}
