/*
 * A node of a tree of options. It holds an owner object, a parent, a replaceable collection of
 * children and an expanded flag. The children and the expanded flag raise change notifications.
 */
using DALMELIO.Infrastructure.ViewModels;
using System.Collections.ObjectModel;

namespace DALMELIO.Presentation.ViewModels.View
{
    /// <summary>
    /// Option View Model
    /// </summary>
   public class OptionViewModel:ViewModel
    {
        private object _owner;
        private bool _isExpanded = false;
       /// <summary>
       /// Initializes a new instance of the <see cref="OptionViewModel"/> class.
       /// </summary>
       /// <param name="owner">The owner.</param>
        public OptionViewModel(object owner)
        {
            // The owner is fixed at construction and exposed read-only through Owner.
            this._owner = owner;
        }

        #region Define Properties

        public object Owner
        {
            get { return _owner; }
        }

        public OptionViewModel Parent
        {
            // This class never sets Parent, and it is not kept in sync with Children.
            get; set;
        }

        /// <summary>
        /// The collection starts empty, so Children is never null unless it is replaced with null.
        /// </summary>
        private ObservableCollection<OptionViewModel> _children = new ObservableCollection<OptionViewModel>();
        public ObservableCollection<OptionViewModel> Children
        {
            get { return _children; }
            set
            {
                if (_children != value)
                {
                    _children = value;
                    RaisePropertyChanged("Children");
                }
            }
        }

        /// <summary>
        /// The flag starts collapsed and raises a notification only on a real change.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if(_isExpanded != value)
                {
                    _isExpanded = value;
                    RaisePropertyChanged("IsExpanded");
                }
            }
        }
        #endregion
    }
}
