/*
 * Lets the user pick a parameter value from a list of choices or type free text, and writes the
 * result into the wrapped IParameterItem. The constructor seeds InputText from the model's current
 * Value. The InputText setter resolves typed text against Choices and stores either the matching
 * choice's value or the raw string. OnClean sets a flag so that InputText writes arriving during
 * clean-up leave the model untouched.
 */
using System;
using System.Linq;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Common;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    #region Object

    /// <summary>
    /// 参数的选择值视图模型
    /// </summary>
    public class ChoiceParameterItemViewModel : ParameterItemViewModelBase
    {
        #region 构造函数

        public ChoiceParameterItemViewModel(StringOperationItemViewModel parent, IParameterItem parameterItem) : base(parent, parameterItem)
        {
            Choices = new CollectionViewModel<Common.ElementViewModelBase>("Choice");
            if (ParameterItem.Value != null)
            {
                // Set on the field, not the property, so loading an existing value neither
                // searches Choices nor writes back to the model; a null Value leaves InputText
                // null.
                _inputText = ParameterItem.Value.ToString();
            }
        }

        #endregion 构造函数

        #region 属性定义

        public CollectionViewModel<Common.ElementViewModelBase> Choices { get; }

        private bool _isEditable;

        /// <summary>
        /// True only while OnClean runs; the InputText setter ignores every write during that
        /// window.
        /// </summary>
        private bool isCleaning;

        /// <summary>
        /// 是否可编辑
        /// </summary>
        public bool IsEditable
        {
            get => _isEditable;
            set
            {
                if (_isEditable != value)
                {
                    _isEditable = value;
                    RaisePropertyChanged(nameof(IsEditable));
                }
            }
        }

        private string _inputText;

        /// <summary>
        /// 请输入任意字符串
        /// </summary>
        public string InputText
        {
            get => _inputText;
            set
            {
                if (value != _inputText && !isCleaning)
                {
                    // Matches by Description first, then by the text of the choice's value.
                    // Example: a choice with Description "StringTool.Case.CaseType.ToUpper" and
                    // value ToUpper is found by the text "ToUpper" on the second search, and the
                    // enum value, not the string, is stored.
                    var item = Choices.Items.FirstOrDefault(x => x.Description == value);
                    if (item == null)
                        item = Choices.Items.FirstOrDefault(x => x.GetValue().ToString() == value);
                    // A null value changes nothing. Free text is stored on the model and
                    // kept in _inputText as typed.
                    if (value != null && item != null)
                    {
                        // 输入值在可选值列表中
                        ParameterItem.Value = item.GetValue();
                        _inputText = value;
                        RaisePropertyChanged(nameof(InputText));
                    }
                    else if (value != null && item == null)
                    {
                        // 输入值不在可选值列表中
                        ParameterItem.Value = value;
                        _inputText = value;
                        RaisePropertyChanged(nameof(InputText));
                    }
                }
            }
        }

        #endregion 属性定义

        #region 重写方法

        protected override void OnClean()
        {
            // Raised before base clean-up and Choices.Clear so any InputText write they trigger
            // cannot overwrite ParameterItem.Value; reset afterwards so the instance reacts
            // normally again.
            isCleaning = true;
            base.OnClean();
            Choices.Clear();
            isCleaning = false;
        }

        #endregion 重写方法
    }

    #endregion Object
}
