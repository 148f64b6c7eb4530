/*
 * Base class for the geometry view models. It holds the VPGeometry model, exposes the properties
 * shared by all shapes, and defines the change event. Most properties forward to the model with
 * one setter pattern: return on an equal value, write the model, raise PropertyChanged, then call
 * Notify with a mode naming the kind of change (selection, color, tip, editability, visibility,
 * space name, or pose in derived classes). IsShow and RenderTransformOrigin are stored only in the
 * view model. Derived classes implement FitToRect and add typed accessors that cast Geometry.
 */
using System;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.Geometry
{
    /// <summary>
    /// 几何图元的视图模型
    /// </summary>
    public abstract class VPGeometryViewModel : ViewModel
    {
        /// <summary>
        /// 构造一个几何图元视图模型
        /// </summary>
        /// <param name="geometry">关联的几何图元</param>
        public VPGeometryViewModel(VPGeometry geometry)
        {
            // Derived view models read this through an as-cast to their own model type. It must
            // stay an instance of that type, or their typed accessors return null.
            Geometry = geometry;
        }

        /// <summary>
        /// 关联的几何图元
        /// </summary>
        public VPGeometry Geometry { get; set; }

        /// <summary>
        /// 获取和设置几何图元的编号
        /// </summary>
        public Guid ID
        {
            get => Geometry.ID;
            set
            {
                // Changing the ID raises PropertyChanged only; no GeometryViewModelChanged event
                // is sent for it.
                if (Geometry.ID == value)
                    return;

                Geometry.ID = value;
                RaisePropertyChanged(nameof(ID));
            }
        }

        /// <summary>
        ///  获取和设置是否被选中
        /// </summary>
        public bool IsSelected
        {
            get => Geometry.IsSelected;
            set
            {
                if (Geometry.IsSelected == value)
                    return;

                Geometry.IsSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
                // Selection changes use their own mode, so listeners can tell them apart from pose
                // edits.
                Notify(VPGemoetryChangeMode.Selection);
            }
        }

        /// <summary>
        /// 获取和设置颜色
        /// </summary>
        public string Color
        {
            get => Geometry.Color;
            set
            {
                if (Geometry.Color == value)
                    return;

                Geometry.Color = value;
                RaisePropertyChanged(nameof(Color));
                Notify(VPGemoetryChangeMode.Color);
            }
        }

        /// <summary>
        ///  获取和设置被选中时的颜色
        /// </summary>
        public string SelectedColor
        {
            get => Geometry.SelectedColor;
            set
            {
                if (Geometry.SelectedColor == value)
                    return;

                Geometry.SelectedColor = value;
                RaisePropertyChanged(nameof(SelectedColor));
                // Color, SelectedColor and FillColor all report the Color mode, so a listener
                // cannot tell from the event which of the three changed.
                Notify(VPGemoetryChangeMode.Color);
            }
        }

        /// <summary>
        ///  获取和设置内部填充颜色
        /// </summary>
        public string FillColor
        {
            get => Geometry.FillColor;
            set
            {
                if (Geometry.FillColor == value)
                    return;

                Geometry.FillColor = value;
                RaisePropertyChanged(nameof(FillColor));
                Notify(VPGemoetryChangeMode.Color);
            }
        }

        /// <summary>
        /// 获取和设置提示
        /// </summary>
        public string Tip
        {
            get => Geometry.Tip;
            set
            {
                if (Geometry.Tip == value)
                    return;

                Geometry.Tip = value;
                RaisePropertyChanged(nameof(Tip));
                Notify(VPGemoetryChangeMode.Tip);
            }
        }

        /// <summary>
        /// 获取和设置 是否允许编辑ROI
        /// </summary>
        public bool EnableEditROI
        {
            get => Geometry.EnableEditROI;
            set
            {
                if (Geometry.EnableEditROI == value)
                    return;

                Geometry.EnableEditROI = value;
                RaisePropertyChanged(nameof(EnableEditROI));
                Notify(VPGemoetryChangeMode.Editable);
            }
        }

        /// <summary>
        /// 表示是否显示
        /// </summary>
        public bool IsShow
        {
            // Visibility is kept here and never written to the model, so it starts true for every
            // new view model whatever the geometry holds.
            get => _isShow;
            set
            {
                if (_isShow == value)
                    return;

                _isShow = value;
                RaisePropertyChanged(nameof(IsShow));
                Notify(VPGemoetryChangeMode.IsShow);
            }
        }
        /// <summary>
        /// 表示是否显示
        /// </summary>
        private bool _isShow = true;

        /// <summary>
        /// RenderTransformOrigin
        /// </summary>
        public double[] RenderTransformOrigin
        {
            get => _renderTransformOrigin;
            set
            {
                // The array is compared by reference. Assigning a new array with the same values
                // still raises PropertyChanged, while changing elements of the current array
                // raises nothing. No GeometryViewModelChanged event is sent for this property.
                if (_renderTransformOrigin == value)
                    return;

                _renderTransformOrigin = value;
                RaisePropertyChanged(nameof(RenderTransformOrigin));
            }
        }
        /// <summary>
        /// RenderTransformOrigin
        /// </summary>
        private double[] _renderTransformOrigin = new double[] { 0.5, 0.5 };
        
        /// <summary>
        /// 获取和设置空间名称
        /// </summary>
        public string SpaceName
        {
            get => Geometry.SpaceName;
            set
            {
                if (Geometry.SpaceName == value)
                    return;

                Geometry.SpaceName = value;
                RaisePropertyChanged(nameof(SpaceName));
                Notify(VPGemoetryChangeMode.SpaceName);
            }
        }

        /// <summary>
        /// 触发图元改变事件
        /// </summary>
        protected void Notify(VPGemoetryChangeMode mode = VPGemoetryChangeMode.Pose)
        {
            // The null-conditional call makes this a no-op when nothing is subscribed. Handlers
            // run synchronously, after the calling setter has already raised PropertyChanged.
            GeometryViewModelChanged?.Invoke(this, mode);
        }

        /// <summary>
        /// 事件：图元发生了变化
        /// </summary>
        public event GeometryViewModelChangedDelegate GeometryViewModelChanged;

        /// <summary>
        /// 使图元适应给定的矩形
        /// </summary>
        /// <param name="rect">目标矩形</param>
        /// <param name="transformFormPixel">来自像素坐标的变换</param>
        public abstract void FitToRect(VPRect rect,VPTransform transformFormPixel);
    }
}
