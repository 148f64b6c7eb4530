using System;
using System.Collections.Generic;

namespace LanlaZa.Framework
{
    /// <summary>
    /// Marks a property for the settings panel, including how it is shown, saved and range-checked.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class SettingAttribute : Attribute
    {
        /// <summary>
        /// type should specified only when the property is primary data member
        /// valid type is Int, Bool, Double, String, Enum, File
        /// </summary>
        public SettingType Type { get; set; }
        /// <summary>
        /// type should specified only when the property is created by a contained data
        /// </summary>
        public SettingType[] CombinedFeatureDataTypes { get; set; }
        /// <summary>
        /// if the SettingType is List, specify which property to be treated as selection list
        /// </summary>
        public string ListProperty { get; set; }
        /// <summary>
        /// if the SettingType is List, specify which property of the data member of list to be displayed
        /// </summary>
        public string ListDisplayMember { get; set; }
        /// <summary>
        /// if more than one item could be set in UI
        /// </summary>
        public bool IsCollection { get; set; }
        public bool SetFilter { get; set; }
        public string FilterProperty { get; set; }
        public string DisplayTitle { get; set; }
        public string TitleTooltip { get; set; }
        /// <summary>
        /// hide the setting control in UI
        /// Such as Hidden Index of DataGrid 
        /// </summary>
        public bool Hidden { get; set; }
        /// <summary>
        /// When Save is Conditional, the property named in SaveConditionalProperty decides whether
        /// the value is saved.
        /// </summary>
        public SaveType Save { get; set; }
        /// <summary>
        /// 保存条件是通过属性 FolderInstead = "Camera"，取前后*进行保存的判断条件
        /// </summary>
        public string SaveConditionalProperty { get; set; }

       
        public SettingOrderEnum Order { get; set; }

        /// <summary>
        /// 设置显示禁用的控制绑定框，可视化修改属性的可视化编辑状态
        /// </summary>
        public bool BindingVisible { get; set; }

        public string VisibleProperty { get; set; }

        /// <summary>
        /// MaxValue and MinValue apply only when their Check flag is set. The EqualValid flags
        /// decide whether the bound value itself is accepted.
        /// </summary>
        public bool MaxCheck { get; set; }
        public bool MaxEqualValid { get; set; }
        public double MaxValue { get; set; }
        public bool MinCheck { get; set; }
        public bool MinEqualValid { get; set; }
        public double MinValue { get; set; }
        /// <summary>
        /// 自动释放属性对象的 Dispose
        /// </summary>
        
        public bool AutoDispose { get; set; }
        /// <summary>
        /// 无法将属性值Name 和界面显示对应，可通过重写属性值方式和界面进行属性
        /// </summary>
        public string[] OtherRelatedProperties { get; set; }

        /// <summary>
        /// Bounds are inclusive by default.
        /// </summary>
        public SettingAttribute()
        {
            MaxEqualValid = true;
            MinEqualValid = true;
        }
    }
}
