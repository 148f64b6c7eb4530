/*
 * Reference parameter whose control is a RefParameterFilterRefItemControlViewModel built from the
 * owning string-tool atom, its setting and the parameter item, instead of the plain atom reference
 * control used by its base.
 */
using System.Linq;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    #region Object
    /// <summary>
    /// 参数是引用 在初始化StringTool时使用防止用作output或未在output中使用
    /// </summary>
    public class RefParameterItemFilterViewModel : RefParameterItemViewModel
    {

        #region 构造函数

        /// <summary>
        /// Passes true, so CompatibleTypes keeps typeof(object).
        /// </summary>
        public RefParameterItemFilterViewModel(StringOperationItemViewModel parent, IRefParameterItem parameterItem) : base(parent, parameterItem, true)
        {
        }
        #endregion 构造函数
        protected override RefItemControlViewModel GenerateRefItemControlViewModel()
        {
            var atom = Parent.Parent.StringToolAtom;
            var atomSetting = atom.Setting;
            var parameterItem = ParameterItem as IRefParameterItem;
            // Called from the base constructor; CompatibleTypes is copied, so clearing it later in
            // OnClean leaves the control's list intact.
            return new RefParameterFilterRefItemControlViewModel(Parent, atom, atomSetting, parameterItem) { CompatibleTypes = this.CompatibleTypes.ToList() };
        }
        #region 重写方法
        /// <summary>
        /// The cast yields null for any other control type, so only a filter control is refreshed;
        /// the base UpdateRef runs afterwards.
        /// </summary>
        public override void UpdateRef()
        {
            (RefInputItemControlViewModel as RefParameterFilterRefItemControlViewModel)?.UpdateRef();
            base.UpdateRef();
        }
        #endregion 重写方法
    }
    #endregion Object
}
