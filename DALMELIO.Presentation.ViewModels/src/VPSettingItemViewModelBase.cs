/*
 * Base for one editable setting row. It holds the item's name, value, value type, choices and
 * numeric range, and the SettingValue setter range-checks float input. Renaming an item or setting
 * its value marks it Changed. Subclasses fill the fields in InitSettingValue, writing
 * _settingValue directly so loading does not count as a change, and then reset Changed. They
 * persist the value in SaveSettingValue, and some call SaveConfigAction from there.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels
{
    /// <summary>
    /// 设置中可设置参数类
    /// </summary>
    public abstract class VPSettingItemViewModelBase : ViewModel
    {
        /// <summary>
        /// 具体持有配置类的Section名称，例如System、Camera等
        /// </summary>
        protected string _sectionName = string.Empty;

        /// <summary>
        /// 配置的名称
        /// </summary>
        protected string _settingItem = string.Empty;

        /// <summary>
        /// 配置的值（对不同类型，分别用double(float) 或 string 表示）
        /// </summary>
        protected object _settingValue = string.Empty;

        /// <summary>
        /// 用于绑定保存每一相关配置的保存方法
        /// </summary>
        public Action SaveConfigAction { get;  set; }

        /// <summary>
        /// 数组类型的可选择项
        /// </summary>
        public List<string> StringMetaValues { get; set; }

        /// <summary>
        /// float类型的可选择项。
        /// </summary>
        public List<float> FloatMetaValues { get; set; }

        /// <summary>
        /// 表示具体持有配置类的Section名称，例如System、Camera等
        /// </summary>
        public string SectionName { get { return _sectionName; } }

        /// <summary>
        /// The range fields are plain backing fields; their properties raise no change
        /// notification.
        /// </summary>
        private float valMax;

        /// <summary>
        /// 最大值
        /// </summary>
        public float ValMax { get => valMax; set => valMax = value; }

        private float valMin;

        /// <summary>
        /// 最小值
        /// </summary>
        public float ValMin { get => valMin; set => valMin = value; }

        private int valStep;

        /// <summary>
        /// 步长
        /// </summary>
        public int ValStep { get => valStep; set => valStep = value; }

        /// <summary>
        /// 是否修改
        /// </summary>
        protected bool _changed = false;

        /// <summary>
        /// Set to true by the SettingItemName and SettingValue setters; the settings view model
        /// checks this flag to decide whether to ask before saving.
        /// </summary>
        public bool Changed
        {
            get => _changed; set
            {
                _changed = value;
                RaisePropertyChanged(nameof(Changed));
            }
        }



        /// <summary>
        /// 配置项的名称
        /// </summary>
        public string SettingItemName
        {
            set { _settingItem = value; RaisePropertyChanged(nameof(SettingItemName)); Changed = true; }
            get { return _settingItem; }
        }

        /// <summary>
        /// 配置项的值
        /// </summary>
        public object SettingValue
        {
            set
            {
                // For float items the new value is parsed from its text; input that does not parse
                // is ignored, leaving the value and Changed as they were.
                if (this.ItemValueType == typeof(float))
                {
                    double newDobule;
                    if (double.TryParse(value.ToString(), out newDobule))
                    {
                        // The range applies only when max, step or min is non-zero, and both
                        // bounds are inclusive. With Min 0 and Max 100, 150 is rejected while 42
                        // is stored as 42.0.
                        if (ValMax != 0 || ValStep != 0 || valMin != 0)
                        {
                            if (newDobule > ValMax || newDobule < ValMin)
                            {
                                return;
                            }
                        }
                        // Stored as double even though ItemValueType is float.
                        _settingValue = newDobule;
                        RaisePropertyChanged(nameof(SettingValue)); Changed = true;
                    }
                }
                else
                {
                    // Values of any other type are stored as given, with no conversion or check.
                    _settingValue = value;
                    RaisePropertyChanged(nameof(SettingValue)); Changed = true;
                }
            }
            get { return _settingValue; }
        }

        /// <summary>
        /// Items whose type is never set are treated as strings.
        /// </summary>
        public Type ItemValueType { get; set; } = typeof(string);

        /// <summary>
        /// 根据具体类型，初始化配置类
        /// </summary>
        /// <param name="content"></param>
        public abstract void InitSettingValue(object content);

        /// <summary>
        /// 根据具体类型，保存配置值
        /// </summary>
        /// <param name="settingValue"></param>
        public abstract void SaveSettingValue(object settingValue);
    }
}
