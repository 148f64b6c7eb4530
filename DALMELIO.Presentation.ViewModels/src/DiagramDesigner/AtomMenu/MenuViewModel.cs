/*
 * Holds a named, observable list of menu entries and cleans each entry when the menu itself is
 * cleaned.
 */
using System.Collections.ObjectModel;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.DiagramDesigner.AtomMenu
{
    public class MenuViewModel : ViewModel
    {
        #region 字段

        /// <summary>
        /// 名称的字段
        /// </summary>
        private string _name;

        #endregion

        #region 构造函数

        public MenuViewModel()
        {
            // Items is get-only and created once here, so bindings keep the same collection for
            // the menu's lifetime.
            this.Items = new ObservableCollection<MenuItemViewModelBase>();
        }

        #endregion

        #region 属性

        /// <summary>
        /// 获取或设置菜单项的名称
        /// </summary>
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
                this.RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// 获取菜单集合
        /// </summary>
        public ObservableCollection<MenuItemViewModelBase> Items { get; }

        #endregion
        protected override void OnClean()
        {
            base.OnClean();

            // Cleanup is passed on to each entry, but the entries remain in Items afterwards.
            foreach (var item in Items)
            {
                item.Clean();
            }
        }
    }
}
