/*
 * Wraps a reference parameter in a reference-picking control that is created once, in the
 * constructor, through an overridable factory and limited to the types in CompatibleTypes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    #region Object

    /// <summary>
    /// 参数是引用
    /// </summary>
    public class RefParameterItemViewModel : ParameterItemViewModelBase
    {
        public RefItemControlViewModel RefInputItemControlViewModel { get; }
        /// <summary>
        /// Defaults to just typeof(object); the list is empty when enableObjectType is false.
        /// </summary>
        public IList<Type> CompatibleTypes = new List<Type> { typeof(object) };

        #region 构造函数

        public RefParameterItemViewModel(StringOperationItemViewModel parent, IRefParameterItem parameterItem, bool enableObjectType = true) : base(parent, parameterItem)
        {
            // Cleared before the factory runs because the factory copies the list into the
            // control; clearing it later would not reach the control.
            if (!enableObjectType)
                CompatibleTypes.Clear();
            RefInputItemControlViewModel = GenerateRefItemControlViewModel();
        }

        #endregion 构造函数
        protected virtual RefItemControlViewModel GenerateRefItemControlViewModel()
        {
            var atom = Parent.Parent.StringToolAtom;
            var atomSetting = atom.Setting;
            var parameterItem = ParameterItem as IRefParameterItem;
            // The as cast cannot yield null here, because the constructor only accepts an
            // IRefParameterItem and hands it to the base as ParameterItem.
            return new AtomRefItemControlViewModel(atom, atomSetting, parameterItem.RefItem) { CompatibleTypes = this.CompatibleTypes.ToList() };
        }

        #region 重写方法

        protected override void OnClean()
        {
            RefInputItemControlViewModel.Clean();
            CompatibleTypes.Clear();
            base.OnClean();
        }

        #endregion 重写方法
    }

    #endregion Object
}
