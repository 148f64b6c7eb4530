/*
 * Wraps a note model for the diagram designer, exposing its text, expanded flag and display cell
 * geometry as bindable properties that read and write the model directly. It listens to the four
 * geometry PropertyData objects so model-side changes reach the view. Left and Top are snapped
 * through AttachPoint on construction and on every later change. Editing and font-setting flags
 * are view-only state, and OnClean removes the four subscriptions the constructor adds.
 */
using System;
using System.Linq;
using DALMELIO.Core.DataTypes;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.ViewModels.DiagramDesigner
{
    public class NoteViewModel : DesignerCompositionViewModel, IDisplayCell, IPosition, ISelectable
    {
        #region 字段

        private INote _note;

        private bool _isEditable;

        private bool _isShowFontSettingButton;

        private bool _isFontSettingOpen;

        #endregion

        public NoteViewModel(INote note) : base(note)
        {
            _note = note;

            // Snapping is done before the handlers are attached, so these two writes do not go
            // through OnPropertyDataValueChanged.
            _note.DisplayCell.Left.Value = AttachPoint(_note.DisplayCell.Left.Value, true);
            _note.DisplayCell.Top.Value = AttachPoint(_note.DisplayCell.Top.Value, false);
            _note.DisplayCell.Left.ValueChanged += this.OnPropertyDataValueChanged;
            _note.DisplayCell.Top.ValueChanged += this.OnPropertyDataValueChanged;
            _note.DisplayCell.Width.ValueChanged += this.OnPropertyDataValueChanged;
            _note.DisplayCell.Height.ValueChanged += this.OnPropertyDataValueChanged;

            this.ZIndex = 1;
        }

        #region 属性

        /// <summary>
        /// 获取显示元素
        /// </summary>
        public IDisplayElement DisplayElement => this._note;

        /// <summary>
        /// 获取便签
        /// </summary>
        public INote Note => _note;

        /// <summary>
        /// 获取或设置备注文本
        /// </summary>
        public string Text
        {
            // Text has no backing field; it reads and writes the model's Text, so view and model
            // cannot drift apart.
            get { return _note.Text; }
            set 
            {
                if(_note.Text != value)
                {
                    _note.Text = value;
                    this.RaisePropertyChanged("Text");
                }
            }
        }

        /// <summary>
        /// 获取或设置控件左上角的X方向坐标
        /// </summary>
        public override double Left
        {
            get
            {
                return _note.DisplayCell.Left.Value;
            }
            set
            {
                // The geometry setters write to the model's PropertyData. The model's ValueChanged
                // then also reaches OnPropertyDataValueChanged, which for Left and Top snaps the
                // value again.
                if(value != _note.DisplayCell.Left.Value)
                {
                    _note.DisplayCell.Left.Value = value;
                    this.RaisePropertyChanged("Left");
                }
            }
        }

        /// <summary>
        /// 获取或设置控件左上角的Y方向坐标
        /// </summary>
        public override double Top
        {
            get
            {
                return _note.DisplayCell.Top.Value;
            }
            set
            {
                if (_note.DisplayCell.Top.Value != value)
                {
                    _note.DisplayCell.Top.Value = value;
                    this.RaisePropertyChanged("Top");
                }
            }
        }

        /// <summary>
        /// 获取或设置控件的宽度
        /// </summary>
        public double Width
        {
            get
            {
                return _note.DisplayCell.Width.Value;
            }
            set
            {
                if (_note.DisplayCell.Width.Value != value)
                {
                    _note.DisplayCell.Width.Value = value;
                    this.RaisePropertyChanged("Width");
                }
            }
        }

        /// <summary>
        /// 获取或设置控件的高度
        /// </summary>
        public double Height
        {
            get
            {
                return _note.DisplayCell.Height.Value;
            }
            set
            {
                if (_note.DisplayCell.Height.Value != value)
                {
                    _note.DisplayCell.Height.Value = value;
                    this.RaisePropertyChanged("Height");
                }
            }
        }

        /// <summary>
        /// 获取或设置便笺是展开
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _note.IsExpanded;
            }
            set
            {
                if(_note.IsExpanded != value)
                {
                    _note.IsExpanded = value;
                    this.RaisePropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// 获取或设置备注文本是否可编辑
        /// </summary>
        public bool IsEditable
        {
            // Unlike the properties above, IsEditable and the font-setting flags live only in this
            // view model and are not stored in the note.
            get => _isEditable;
            set
            {
                if(_isEditable != value)
                {
                    _isEditable = value;
                    this.RaisePropertyChanged("IsEditable");
                }
            }
        }

        /// <summary>
        /// 获取或设置是否显示字体设置按钮
        /// </summary>
        public bool IsShowFontSettingButton
        {
            get => _isShowFontSettingButton;
            set
            {
                if (_isShowFontSettingButton != value)
                {
                    _isShowFontSettingButton = value;
                    this.RaisePropertyChanged("IsShowFontSettingButton");
                }
            }
        }

        /// <summary>
        /// 获取或设置字体设置弹框是弹出
        /// </summary>
        public bool IsFontSettingOpen
        {
            get => _isFontSettingOpen;
            set
            {
                if(_isFontSettingOpen != value)
                {
                    _isFontSettingOpen = value;
                    this.RaisePropertyChanged("IsFontSettingOpen");
                }
            }
        }

        #endregion

        #region IDisplayCell

        // The note's own cell stands behind the view model's IDisplayCell.
        string IDisplayCell.Id { get => _note.DisplayCell.Id; set => _note.DisplayCell.Id = value; }

        /// <summary>
        /// These explicit members hand out the model's PropertyData objects themselves, so code
        /// working through IDisplayCell writes the model without this class's setters. Those writes
        /// still reach the view through the ValueChanged subscriptions.
        /// </summary>
        IPropertyData<double> IDisplayCell.Height => _note.DisplayCell.Height;

        IPropertyData<double> IDisplayCell.Width => _note.DisplayCell.Width;

        IPropertyData<double> IDisplayCell.Top => _note.DisplayCell.Top;

        IPropertyData<double> IDisplayCell.Left => _note.DisplayCell.Left;

        /// <summary>
        /// Serialisation is delegated to the note's display cell rather than to the note as a
        /// whole.
        /// </summary>
        System.Xml.Linq.XElement DALMELIO.Models.Base.Specific.ISerialize.Serialize() => _note.DisplayCell.Serialize();

        void DALMELIO.Models.Base.Specific.ISerialize.Deserialize(System.Xml.Linq.XElement ele) => _note.DisplayCell.Deserialize(ele);

        #endregion

        #region 方法

        /// <summary>
        /// 判断该控件是否与指定区域有交集
        /// </summary>
        /// <param name="rect">范围区域</param>
        /// <returns>
        /// true：有；false：无
        /// </returns>
        public override bool HasIntersection(DRect rect)
        {
            // A collapsed note is treated as a 16 by 16 square, whatever its stored Width and
            // Height.
            var height = this.IsExpanded ? this.Height : 16;
            var width = this.IsExpanded ? this.Width : 16;
            var top = this.Top + height / 2;
            var left = this.Left + width / 2;

            // Only the centre point is tested, not the area. With Left 100, Top 50 and the note
            // collapsed, the centre is (108, 58), and the note counts only if the rectangle
            // contains that point.
            return rect.Contains(left, top);
        }

        /// <summary>
        /// 属性数据值的变化时，引起该方法发生调用
        /// </summary>
        /// <param name="sender">数据属性实例</param>
        /// <param name="e">事件参数</param>
        protected virtual void OnPropertyDataValueChanged(object sender, EventArgs e)
        {
            if (sender is IPropertyData property)
            {
                // The model's PropertyName is raised as this view model's property name, which
                // relies on it matching Left, Top, Width or Height here.
                this.RaisePropertyChanged(property.PropertyName);

                if(property.PropertyName == "Left")
                {
                    // The snapped value is written back to the same property that raised the
                    // event; the cast assumes the property holds a boxed double.
                    this._note.DisplayCell.Left.Value = AttachPoint((double)property.Value, true);
                }
                else if(property.PropertyName == "Top")
                {
                    this._note.DisplayCell.Top.Value = AttachPoint((double)property.Value, false);
                }
            }
        }

        protected override void OnClean()
        {
            base.OnClean();

            // Each unsubscription mirrors a subscription in the constructor; leaving one out would
            // keep the note's events holding a reference to this view model.
            _note.DisplayCell.Left.ValueChanged -= this.OnPropertyDataValueChanged;
            _note.DisplayCell.Top.ValueChanged -= this.OnPropertyDataValueChanged;
            _note.DisplayCell.Width.ValueChanged -= this.OnPropertyDataValueChanged;
            _note.DisplayCell.Height.ValueChanged -= this.OnPropertyDataValueChanged;
        }

        #endregion
    }
}
