/*
 * Keeps a property panel in step with the selected HMI thumbnail and writes panel edits back to
 * the selection. The constructor subscribes to SelectionHelp.Instance. When exactly one item is
 * selected, SelectionManager_SelectionChanged copies that item's layout, font and border values
 * into the properties below. The first selected item is then watched, so later moves or resizes
 * show up here. Each property setter stores a changed value, passes it to UpdateValue, which sets
 * the same-named property on every unlocked HMIToolThumbnailViewModel in the current selection by
 * reflection, and then raises PropertyChanged. OnClean removes both event subscriptions.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Presentation.ViewModels.HMI
{
    public class GlobalPropertyViewModel : ViewModel
    {
        /// <summary>
        /// Selection source: its SelectionChanged event drives the panel, and its CurrentSelection
        /// is the set of items that UpdateValue writes to.
        /// </summary>
        private SelectionHelp _selectionManager;

        private double _top;

        private double _left;

        private double _width;

        private double _height;

        private string _fontFamily;

        private int _fontSize;

        private string _foreground;

        private string _fontStyle;

        private string _fontWeight;

        private string _textDecoration;

        private VPHorizontalAlignment _horizontalAlignment;

        private VPVerticalAlignment _verticalAlignment;

        private string _background;

        private string _borderBrush;

        private int _borderThickness;

        private int _cornerRadius;


        /// <summary>
        /// The item whose PropertyChanged this view model listens to, taken from the first entry of
        /// the latest non-empty selection and detached at the start of every selection change.
        /// </summary>
        private HMIToolThumbnailViewModel _currentHMIToolThumbnailViewModel;

        public GlobalPropertyViewModel()
        {
            _selectionManager = SelectionHelp.Instance;

            // Stays subscribed until OnClean removes the handler.
            _selectionManager.SelectionChanged += SelectionManager_SelectionChanged;
        }


        public double Top
        {
            get { return _top; }
            // Every setter below follows this pattern. Because of the equality check, a value
            // equal to the stored one is neither written to the selection nor announced. With
            // several items selected, picking the value the panel already shows therefore changes
            // nothing.
            set
            {
                if(_top != value)
                {
                    _top = value;
                    // The selected items are updated before PropertyChanged is raised, so
                    // listeners of this view model see the new value only after the items already
                    // hold it.
                    UpdateValue("Top", value);

                    RaisePropertyChanged("Top");
                }
            }
        }

        public double Left
        {
            get { return _left; }
            set
            {
                if(_left != value)
                {
                    _left = value;
                    UpdateValue("Left", value);

                    RaisePropertyChanged("Left");
                }
            }
        }

        public double Width
        {
            get { return _width; }
            set
            {
                if(_width != value)
                {
                    _width = value;
                    UpdateValue("Width", value);

                    RaisePropertyChanged("Width");
                }
            }
        }

        public double Height
        {
            get { return _height; }
            set
            {
                if(_height != value)
                {
                    _height = value;
                    UpdateValue("Height", value);

                    RaisePropertyChanged("Height");
                }
            }
        }

        public string FontFamily
        {
            get { return _fontFamily; }
            set
            {
                if(_fontFamily != value)
                {
                    _fontFamily = value;
                    UpdateValue("FontFamily", value);

                    RaisePropertyChanged("FontFamily");
                }
            }
        }

        public int FontSize
        {
            get { return _fontSize; }
            set
            {
                if(_fontSize != value)
                {
                    _fontSize = value;
                    UpdateValue("FontSize", value);

                    RaisePropertyChanged("FontSize");
                }
            }
        }

        public string TextDecoration
        {
            get { return _textDecoration; }
            set
            {
                if(_textDecoration != value)
                {
                    _textDecoration = value;
                    UpdateValue("TextDecoration", value);

                    RaisePropertyChanged("TextDecoration");
                }
            }
        }

        public string Foreground
        {
            get { return _foreground; }
            set
            {
                if(_foreground != value)
                {
                    _foreground = value;
                    UpdateValue("Foreground", value);

                    RaisePropertyChanged("Foreground");
                }
            }
        }

        public string FontStyle
        {
            get { return _fontStyle; }
            set
            {
                if(_fontStyle != value)
                {
                    _fontStyle = value;
                    UpdateValue("FontStyle", value);

                    RaisePropertyChanged("FontStyle");
                }
            }
        }

        public string FontWeight
        {
            get { return _fontWeight; }
            set
            {
                if(_fontWeight != value)
                {
                    _fontWeight = value;
                    UpdateValue("FontWeight", value);

                    RaisePropertyChanged("FontWeight");
                }
            }
        }

        public string Background
        {
            get { return _background; }
            set
            {
                if(_background != value)
                {
                    _background = value;
                    UpdateValue("Background", value);

                    RaisePropertyChanged("Background");
                }
            }
        }

        public string BorderBrush
        {
            get { return _borderBrush; }
            set
            {
                if(_borderBrush != value)
                {
                    _borderBrush = value;
                    UpdateValue("BorderBrush", value);

                    RaisePropertyChanged("BorderBrush");
                }
            }
        }

        public int BorderThickness
        {
            get { return _borderThickness; }
            set
            {
                if(_borderThickness != value)
                {
                    _borderThickness = value;
                    UpdateValue("BorderThickness", value);

                    RaisePropertyChanged("BorderThickness");
                }
            }
        }

        public int CornerRadius
        {
            get { return _cornerRadius; }
            set
            {
                if(_cornerRadius != value)
                {
                    _cornerRadius = value;
                    UpdateValue("CornerRadius", value);

                    RaisePropertyChanged("CornerRadius");
                }
            }
        }

        public VPHorizontalAlignment HorizontalAlignment
        {
            get { return _horizontalAlignment; }
            set
            {
                if(_horizontalAlignment != value)
                {
                    _horizontalAlignment = value;
                    UpdateValue("HorizontalAlignment", value);

                    RaisePropertyChanged("HorizontalAlignment");
                }
            }
        }

        public VPVerticalAlignment VerticalAlignment
        {
            get { return _verticalAlignment; }
            set
            {
                if(_verticalAlignment != value)
                {
                    _verticalAlignment = value;
                    UpdateValue("VerticalAlignment", value);

                    RaisePropertyChanged("VerticalAlignment");
                }
            }
        }

        private void SelectionManager_SelectionChanged(object sender, IList<ISelectable> e)
        {
            // Detach from the previously tracked item first, so that at most one item is watched
            // at a time.
            if(_currentHMIToolThumbnailViewModel != null)
            {
                _currentHMIToolThumbnailViewModel.PropertyChanged -= CurrentHMIToolThumbnailViewModel_PropertyChanged;
            }

            // Values are copied only for a single selection. For two or more items the panel keeps
            // whatever the last single selection put there, and edits then go to all unlocked
            // items in the selection.
            if(e.Count == 1)
            {
                var item = e[0] as HMIToolThumbnailViewModel;
                // Each assignment goes through a setter, so any value that differs from the stored
                // one is also passed to UpdateValue and written back to the item if it is
                // unlocked. For a clamped Top or Left, such as -5, this can move the item to 0.
                Top = item.Top < 0 ? 0 : item.Top;
                Left = item.Left < 0 ? 0 : item.Left;
                Width = item.Width;
                Height = item.Height;

                FontFamily = item.FontFamily;
                FontSize = item.FontSize;
                TextDecoration = item.TextDecoration;
                Foreground = item.Foreground;
                FontStyle = item.FontStyle;
                FontWeight = item.FontWeight;

                Background = item.Background;
                BorderBrush = item.BorderBrush;
                BorderThickness = item.BorderThickness;
                CornerRadius = item.CornerRadius;


                VerticalAlignment = item.VerticalAlignment;
                HorizontalAlignment = item.HorizontalAlignment;
            }

            // Tracking starts for any non-empty selection, but the handler acts only while exactly
            // one item is selected.
            if(e.Count > 0)
            {
                _currentHMIToolThumbnailViewModel = e[0] as HMIToolThumbnailViewModel;
                _currentHMIToolThumbnailViewModel.PropertyChanged += CurrentHMIToolThumbnailViewModel_PropertyChanged;
            }
        }

        private void CurrentHMIToolThumbnailViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Checked against the live selection rather than the tracked item, so the item's
            // changes are ignored while several items are selected.
            if(_selectionManager.CurrentSelection.Count == 1)
            {
                // Only position and size are followed. Other properties changed on the item show
                // here only after the next selection change. Top and Left are copied without the
                // clamping to 0 done on selection.
                switch(e.PropertyName)
                {
                    case "Top":
                        Top = _currentHMIToolThumbnailViewModel.Top;
                        break;

                    case "Left":
                        Left = _currentHMIToolThumbnailViewModel.Left;
                        break;

                    case "Width":
                        Width = _currentHMIToolThumbnailViewModel.Width;
                        break;

                    case "Height":
                        Height = _currentHMIToolThumbnailViewModel.Height;
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the public property called name on each selected thumbnail by reflection. If
        /// HMIToolThumbnailViewModel has no such property, nothing happens. OfType skips selected
        /// objects of other types, and locked items are left unchanged. For example, with three
        /// thumbnails selected and one locked, setting FontSize to 14 writes 14 to the other two.
        /// </summary>
        private void UpdateValue(string name, object value)
        {
            var pInfo =
                typeof(HMIToolThumbnailViewModel).GetProperty(name);

            if(pInfo != null)
            {
                foreach(var vm in _selectionManager.CurrentSelection.OfType<HMIToolThumbnailViewModel>())
                {
                    if(!vm.IsLocked)
                    {
                        pInfo.SetValue(vm, value);
                    }
                }
            }
        }


        /// <summary>
        /// Removes the selection subscription and, when an item is tracked, its PropertyChanged
        /// subscription, so neither source calls back into this view model afterwards.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            _selectionManager.SelectionChanged -= SelectionManager_SelectionChanged;
            if(_currentHMIToolThumbnailViewModel != null)
            {
                _currentHMIToolThumbnailViewModel.PropertyChanged -= CurrentHMIToolThumbnailViewModel_PropertyChanged;
            }
        }
    }
}
