/*
 * Runs a list of named conversions in one step. Each ConverterItem from the setting reads a
 * referenced value, coerces it to its source type, converts that to its target type and writes the
 * result to the output item that carries the converter's name. The setting calls UpdateOutput and
 * RemoveOutput as converters are added, cloned, removed or loaded, which keeps the output items in
 * step with the converters. A failing converter does not stop the others; the run keeps the first
 * error message and then reports Fail with error code -1.
 */
using HslCommunication;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting.MultiConverter
{
    public class AtomMultiConverter : AtomBase
    {
        public override IAtom Clone()
        {
            AtomMultiConverter newAtom = new();
            DoClone(newAtom);
            return newAtom;
        }

        protected override void CreateSetting()
        {
            Setting = new AtomMultiConverterSetting(this);
        }

        protected override AtomStatus DoRun()
        {
            // Holds only the first failure, whether a null source or an exception, and any
            // converter that fails leaves its output unset for this run.
            string? errorMsg = string.Empty;
            var setting = Setting as AtomMultiConverterSetting;
            foreach (ConverterItem converter in setting.Converters)
            {
                object? sourceData = setting.GetReferencedData(converter.Source);
                if (sourceData == null)
                {
                    if (string.IsNullOrEmpty(errorMsg))
                    {
                        errorMsg = converter.Name + TranslateHelper.GetTranslation("Atom.MultiConverter.Source.IsNull");
                    }
                    continue;
                }

                try
                {
                    // Every path first coerces the raw data to the declared source type, so data
                    // that does not fit throws here and ends up in the catch block.
                    object value = Convert.ChangeType(sourceData, converter.SourceType);
                    // An Array target splits a string source on the separator into ElementType
                    // items, while any other source type is wrapped as a one-element array of that
                    // type.
                    if (converter.TargetType == typeof(Array))
                    {
                        if (converter.SourceType == typeof(string))
                        {
                            string text = value.ToString();
                            // A trailing separator is stripped so that it does not produce an
                            // empty last item: "1;2;3;" with separator ";" becomes "1;2;3", which
                            // splits into three items and gives an int[] of 1, 2, 3 when
                            // ElementType is int.
                            if (text.EndsWith(converter.Separator))
                            {
                                text = text.RemoveLast(converter.Separator.Length);
                            }
                            string[] items = text.Split([converter.Separator], StringSplitOptions.None);
                            // The array has one slot per split item, so list.Count equals
                            // items.Length, and each item is converted to the element type in
                            // place.
                            IList list = Activator.CreateInstance(converter.ElementType.MakeArrayType(), items.Length) as IList;
                            for (int i = 0; i < list.Count; i++)
                            {
                                list[i] = Convert.ChangeType(items[i], converter.ElementType);
                            }
                            OutputItems.SetValueByName(converter.Name, list);
                        }
                        else
                        {
                            IList list = Activator.CreateInstance(converter.SourceType.MakeArrayType(), 1) as IList;
                            list[0] = Convert.ChangeType(value, converter.SourceType);
                            OutputItems.SetValueByName(converter.Name, list);
                        }
                        continue;
                    }

                    object outputValue = null;
                    if (converter.SourceType == typeof(DateTime) && converter.TargetType == typeof(string))
                    {
                        outputValue = ((DateTime)value).ToString(converter.TimeFormat);
                    }
                    else if (converter.SourceType == typeof(double) && converter.TargetType == typeof(string))
                    {
                        //double
                        string format = string.Empty;
                        if (converter.DecimalFormat == DecimalFormat.Percentage)
                        {
                            // For a percentage, the value is scaled by 100 and two fewer digits
                            // are kept, never fewer than 0. For example, 0.5 with DecimalDigit 3
                            // becomes 50, formatted as f1 to "50.0" and then "50.0%".
                            value = (double)value * 100;
                        }
                        if (converter.SaveDecimalDigit)
                        {
                            int decimalDigit = converter.DecimalFormat == DecimalFormat.Percentage ? Math.Max(0, converter.DecimalDigit - 2) : Math.Max(0, converter.DecimalDigit);
                            format = string.Format("f{0}", decimalDigit);
                        }
                        if (!string.IsNullOrEmpty(format))
                        {
                            outputValue = ((double)value).ToString(format);
                        }
                        else
                        {
                            outputValue = Convert.ChangeType(value, converter.TargetType);
                        }
                        // The percent sign is added whether or not a digit format was applied.
                        if (converter.DecimalFormat == DecimalFormat.Percentage)
                        {
                            outputValue = $"{outputValue}%";
                        }
                    }
                    else if (converter.SourceType == typeof(string) && converter.TargetType == typeof(double))
                    {
                        //double
                        if (converter.SaveDecimalDigit)
                        {
                            // Rounding example: "3.14159" with DecimalDigit 2 gives 3.14.
                            // Math.Round throws when the digit count is outside 0 to 15, and the
                            // catch records that error.
                            outputValue = Math.Round(Convert.ToDouble(value), converter.DecimalDigit);
                        }
                        else
                        {
                            outputValue = Convert.ChangeType(value, converter.TargetType);
                        }
                    }
                    else if (converter.SourceType == typeof(bool) && converter.TargetType == typeof(string))
                    {
                        outputValue = Convert.ChangeType(value, converter.TargetType);
                        // A bool converts to "True" or "False", and that text is then replaced by
                        // the converter's TrueText or FalseText.
                        if (outputValue?.ToString() == "True")
                        {
                            outputValue = converter.TrueText;
                        }
                        else if (outputValue?.ToString() == "False")
                        {
                            outputValue = converter.FalseText;
                        }
                    }
                    else
                    {
                        outputValue = Convert.ChangeType(value, converter.TargetType);
                    }
                    OutputItems.SetValueByName(converter.Name, outputValue);
                }
                catch (Exception ex)
                {
                    // The full exception text goes to SetErrorInfo under a fixed code, while the
                    // short message feeds the first-error summary.
                    SetErrorInfo("0x00430731", ex.ToString());
                    if (string.IsNullOrEmpty(errorMsg))
                    {
                        errorMsg = ex.Message;
                    }
                }
            }
            if (!string.IsNullOrEmpty(errorMsg))
            {
                CommonResultItems.SetValueByName(SegErrorMessage, errorMsg);
                CommonResultItems.SetValueByName(SegErrorCode, -1);
                return AtomStatus.Fail;
            }
            return AtomStatus.Pass;
        }

        public override bool Validate()
        {
            var setting = Setting as AtomMultiConverterSetting;
            // An empty converter list counts as valid, since All returns true when there are no
            // items.
            return setting.Converters.All(c => c.Validate());
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            var setting = Setting as AtomMultiConverterSetting;
            foreach (var converter in setting.Converters)
            {
                UpdateOutput(converter);
            }
        }

        public void RemoveOutput(ConverterItem converter)
        {
            // Outputs are matched to converters by name, so this must run while the converter
            // still has the name its output was created with.
            var outputItem = OutputItems.Items.FirstOrDefault(i => i.Name.Equals(converter.Name));
            if (outputItem != null)
            {
                RemoveOutputItem(outputItem.Id);
            }
        }

        /// <summary>
        /// Works out the type the run will write. That is the target type, except that an Array
        /// target becomes ElementType[] for a string source (or stays Array if no element type is
        /// set) and SourceType[] for any other source. An existing output with a different type is
        /// retyped and its value reset, a missing output is added, and nothing happens until both
        /// types are set.
        /// </summary>
        public void UpdateOutput(ConverterItem converter)
        {
            if (converter.TargetType != null && converter.SourceType != null)
            {
                Type type = converter.TargetType;
                if (converter.TargetType == typeof(Array))
                {
                    if (converter.SourceType == typeof(string))
                    {
                        if (converter.ElementType != null)
                        {
                            type = converter.ElementType.MakeArrayType();
                        }
                    }
                    else
                    {
                        type = converter.SourceType.MakeArrayType();
                    }
                }
                var outputItem = OutputItems.Items.FirstOrDefault(i => i.Name.Equals(converter.Name));
                if (outputItem != null)
                {
                    if (type != outputItem.Type)
                    {
                        ChangeOutputItemType(outputItem.Id, type);
                        outputItem.ResetValue();
                    }
                }
                else
                {
                    AddOutputItem(converter.Name, true, type);
                }
            }
        }
    }
}
