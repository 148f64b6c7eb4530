/*
 * Presents a two-state setting as a checkbox-style view model on top of the index-based
 * NamedViewModelBase. Index 0 maps to unchecked and index 1 to checked. The class also acts as an
 * ICommand whose Execute toggles between the two states. Changes to IsChecked raise a property
 * notification and then IsCheckedChanged. Index changes headed to the adapter raise
 * PreIndexChanged before the base class handles them.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using System;
using System.Windows.Input;

namespace DALMELIO.Infrastructure.ViewModels.RedefineViewModels
{
    public class BoolViewModel : NamedViewModelBase, IIsCheckedAware, ICommand
    {
        #region Private Members      
        private bool _isChecked;
        /// <summary>
        /// Lookup table from Index to IsChecked; the constructor always points it at the shared
        /// DefaultValues.
        /// </summary>
        private readonly bool[] _values;
        private object _icon;
        private static readonly bool[] DefaultValues = new[] { false, true };
		#endregion

		#region Events

        public event EventHandler IsCheckedChanged;
        public event EventHandler CanExecuteChanged;
		public event EventHandler PreIndexChanged;

        #endregion

        public object Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                if (_icon != value)
                {
                    _icon = value;
                    RaisePropertyChanged(() => Icon);
                }
            }
        }

        /// <summary>
        /// The property notification is raised before IsCheckedChanged, so event handlers already
        /// see bindings updated.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged(() => IsChecked);
                    OnIsCheckedChanged();
                }
            }
        }

        public BoolViewModel(string name)
            : base(name)
        {
            _values = DefaultValues;
        }

        #region protected method 

        protected virtual void OnIsCheckedChanged()
        {
            if (IsCheckedChanged != null)
            {
                IsCheckedChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnPreIndexChanged()
        {
            if (PreIndexChanged != null)
            {
                PreIndexChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region override members
        /// <summary>
        /// 更新设备值
        /// </summary>
        /// <param name="items">设备值</param>
        public override void UpdateValues(params string[] items)
        {
            base.UpdateValues(items);
        }

        protected override void OnIndexChanged()
        {
            // Clamps out-of-range indices before the lookup. For example, Index 5 becomes 1, so
            // IsChecked is true; Index -3 becomes 0, so IsChecked is false.
            if (Index > 1) Index = 1;
            else if (Index < 0) Index = 0;
            this.IsChecked = _values[Index];
            base.OnIndexChanged();
        }

        protected override void OnIndexChangingToAdapter(int index)
        {
			/** 先设置IsChecked再赋值Index或者先赋值Index再设置IsChecked理论上不应该造成影响,
			 *  但是会造成硬件和UI显示不一致的问题,目前这个地方暂时不知道什么原因,故将调整次序
			 *  IsChecked赋值完成后再赋值Index(具体调用在各控件的ToAdapter)
			 */
			OnPreIndexChanged();
			// The base class receives the index only after every PreIndexChanged handler has
			// returned.
			base.OnIndexChangingToAdapter(index);
        }
        #endregion

        #region ICommand Members

        void ICommand.Execute(object parameter)
        {           
            // Toggles the state. Index 0 or below becomes 1 (checked), and any positive Index
            // becomes 0 (unchecked).
            this.Index = this.Index <= 0 ? 1 : 0;
            this.IsChecked = _values[Index];          
        }

        /// <summary>
        /// The toggle is always allowed, whatever the parameter.
        /// </summary>
        bool ICommand.CanExecute(object parameter)
        {
            return true;
        }

        #endregion
    } 
}
