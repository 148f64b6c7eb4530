/*
 * Common base for every menu entry, including separators. It supplies a Name that satisfies
 * INamedObject<string> and a Level value, and both raise PropertyChanged.
 */
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.DiagramDesigner.AtomMenu
{
    public abstract class MenuItemViewModelBase : ViewModel, INamedObject<string>
    {
        #region 字段

        /// <summary>
        /// 名称的字段
        /// </summary>
        private string _name;

        private int _level;
        #endregion
        public string Name
        {
            get { return this._name; }
            // Unlike Level, Name raises PropertyChanged on every assignment, even when the value
            // is unchanged.
            set 
            {
                this._name = value;
                this.RaisePropertyChanged("Name");
            }
        }

        public int Level
        {
            get
            {
                return _level;
            }
            set
            {
                if(_level != value)
                {
                    _level = value;
                    this.RaisePropertyChanged("Level");
                }
            }
        }
    }
}
