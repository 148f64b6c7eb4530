/*
 * Adapts one system ParameterBase into an editable setting row. InitSettingValue copies the
 * parameter's name, value type and choices from its Meta into the base fields. SaveSettingValue
 * later writes the edited value back into the parameter of the same name held by an
 * ISystemSettingManager, but only for an item whose Changed flag is set. Float values are held as
 * double in between and parsed back from text on save.
 */
using System.Collections.Generic;

using DALMELIO.Core;
using DALMELIO.Models.Base.Parameters;
using DALMELIO.Models.Base.ParamMetas;
using DALMELIO.Services.SystemServices;

namespace DALMELIO.Presentation.ViewModels
{
    /// <summary>
    /// 系统中可设置参数类
    /// </summary>
    public class SystemSettingItemViewModel : VPSettingItemViewModelBase
    {
        public SystemSettingItemViewModel()
        {

        }

        public override void InitSettingValue(object content)
        {
            // Content that is not a ParameterBase leaves every field untouched, yet Changed is
            // still reset below.
            ParameterBase param = content as ParameterBase;
            if (param!=null)
            {
                SettingItemName = param.Name;

                #region 配置项
                // Values go into _settingValue directly, bypassing the SettingValue setter, so no
                // range check, change flag or notification happens during loading. Other parameter
                // types keep the string type and the empty-string value from the base.
                if (param is StringParameter)
                {
                    ItemValueType = typeof(string);
                    _settingValue = ((StringParameter)param).Value;
                }
                else if (param is BoolParameter)
                {
                    ItemValueType = typeof(bool);
                    _settingValue = ((BoolParameter)param).Value;
                }
                else if (param is FloatParameter)
                {
                    ItemValueType = typeof(float);
                    // A float is stored as double, the same form the SettingValue setter stores
                    // for float items.
                    _settingValue = (double)((FloatParameter)param).Value;
                }
                #endregion

                #region 可选项
                // An EnumMeta gives string choices and an ArrayMeta or LinearMeta gives float
                // choices. A RangeMeta gives an empty float list plus the bounds and step that the
                // SettingValue setter checks.
                if (param.Meta is EnumMeta)
                {
                    StringMetaValues = new List<string>();
                    StringMetaValues.AddRange(((EnumMeta)(param.Meta)).Values);
                }
                else if (param.Meta is ArrayMeta)
                {
                    FloatMetaValues = new List<float>();
                    FloatMetaValues.AddRange(((ArrayMeta)param.Meta).Values);
                }
                else if (param.Meta is LinearMeta)
                {
                    FloatMetaValues = new List<float>();
                    FloatMetaValues.AddRange(((LinearMeta)param.Meta).Values);
                }
                else if (param.Meta is RangeMeta)
                {
                    FloatMetaValues = new List<float>();
                    ValMax = ((RangeMeta)param.Meta).Max;
                    ValMin = ((RangeMeta)param.Meta).Min;
                    ValStep = ((RangeMeta)param.Meta).Steps;
                }
                #endregion

            }
            // Needed because setting SettingItemName above marks the item as changed.
            Changed = false;
        }

        public override void SaveSettingValue(object content)
        {
            ISystemSettingManager system = content as ISystemSettingManager;
            if (system != null)
            {
                if (Changed)
                {
                    string settingValue = this.SettingValue.ToString();
                    // The parameter is found by SettingItemName, which InitSettingValue took from
                    // the parameter's Name.
                    ParameterBase param = system.Parameters.GetItem<ParameterBase>(this.SettingItemName);
                    if (!string.IsNullOrEmpty(settingValue))
                    {
                        #region 具体配置项
                        if (param is StringParameter)
                        {
                            ((StringParameter)param).Value = SettingValue.ToString();
                        }
                        else if (param is BoolParameter)
                        {
                            ((BoolParameter)param).Value = (bool)SettingValue;
                        }
                        else if (param is FloatParameter)
                        {
                            float paramVal;
                            // The double held in SettingValue is parsed back from its text, so
                            // 12.5 becomes 12.5f; text that does not parse leaves the parameter
                            // unchanged.
                            if (float.TryParse(settingValue, out paramVal))
                            {
                                ((FloatParameter)param).Value = paramVal;
                            }
                        }
                        #endregion
                    }
                }

            }
        }
    }
}
