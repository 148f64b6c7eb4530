/*
 * Backs a right-click menu by adding an open flag to the base menu and radio-style checking.
 * Checking one item unchecks every other item with the same GroupName, either among the top-level
 * Items or across the first level of submenus.
 */
using System.Linq;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.DiagramDesigner.AtomMenu
{
    /// <summary>
    /// 右键菜单视图模型
    /// </summary>
    public class ContextMenuViewModel : MenuViewModel
    {
        #region 字段

        /// <summary>
        /// 标识是否打开的字段
        /// </summary>
        private bool _isOpen;

        #endregion

        #region 属性

        /// <summary>
        /// 获取或设置菜单是否打开
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return this._isOpen;
            }
            set
            {
                // OnIsOpenChanged runs before PropertyChanged is raised, so an override sees the
                // new value and its effects are in place before bindings are told; setting the
                // same value does neither.
                if(value != _isOpen)
                {
                    _isOpen = value;
                    OnIsOpenChanged();
                    this.RaisePropertyChanged("IsOpen");
                }
            }
        }
        #endregion

        #region 虚方法

        /// <summary>
        /// 是否打开菜单改变时，引起该方法发生调用
        /// </summary>
        protected virtual void OnIsOpenChanged()
        {
        }

        #endregion

        #region 方法

        public void MutuallyExclusiveCheck(MenuItemViewModel menuItem)
        {
            if (menuItem == null)
            {
                return;
            }

            // A top-level item is grouped only with its top-level siblings. Otherwise the SubItems
            // of every top-level item are pooled, so one group can span several submenus; deeper
            // nesting is not searched.
            if (this.Items.Contains(menuItem))
            {
                foreach (MenuItemViewModel item in this.Items.OfType<MenuItemViewModel>())
                {
                    if (item != menuItem && item.GroupName == menuItem.GroupName)
                    {
                        item.IsChecked = false;
                    }
                }
            }
            else
            {
                foreach (MenuItemViewModel item in this.Items.OfType<MenuItemViewModel>().SelectMany(x => x.SubItems.OfType<MenuItemViewModel>()).ToList())
                {
                    if (item != menuItem && item.GroupName == menuItem.GroupName)
                    {
                        item.IsChecked = false;
                    }
                }
            }

            // The item is checked even when it was found at neither level.
            menuItem.IsChecked = true;
        }

        #endregion
    }
}
