/*
 * Hosts a record view whose inner content is chosen when the control loads. A configuration flag
 * read in the constructor decides between the "ContentGL" and "ContentDefault" data templates in
 * the control's resources. The chosen template is applied to DisplayContentControl, whose Content
 * is then bound to this control's DataContext, so the template works on the same view model. The
 * control also exposes display options as dependency properties and re-raises color map changes
 * through its own ColorMapConfigChanged event.
 */
using BrasaVik.DisplayControl;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Presentation.Shell.Common.Record
{
    /// <summary>
    /// Interaction logic for VPRecordDisplay.xaml
    /// 参考VPRecordDisplayContent.xaml.cs
    /// 原始图像中，只显示鼠标点的位置和image color值，不显示工件坐标系
    /// 测量图像中，显示鼠标点的坐标值和色彩图标，根据配置的工作空间索引获取左边值
    /// </summary>
    public partial class VPRecordDisplay : UserControl
    {
        /// <summary>
        /// This flag is set once in the constructor, so changing the setting later does not affect
        /// a control that already exists.
        /// </summary>
        bool _useOpenGL;

        #region 外部通知

        /// <summary>
        /// 配置发生变更需要更新用户配置时触发
        /// </summary>
        public event ColorMapConfigChangedDelegate? ColorMapConfigChanged;

        #endregion

        #region 依赖属性

        public static readonly DependencyProperty IsShowCrossProperty = DependencyProperty.Register(
            nameof(IsShowCross), typeof(bool), typeof(VPRecordDisplay), new PropertyMetadata(default(bool)));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            nameof(IsReadOnly), typeof(bool), typeof(VPRecordDisplay), new PropertyMetadata(default(bool)));

        public static readonly DependencyProperty ZoomModeProperty = DependencyProperty.Register(
            nameof(ZoomMode), typeof(ZoomMode), typeof(VPRecordDisplay),
            new PropertyMetadata(ZoomMode.Fill));

        /// <summary>
        /// Defaults to "Root". Unlike the GL content control, no change callback is registered
        /// here, so a blank name is stored as given.
        /// </summary>
        public static readonly DependencyProperty SelectedSpaceNameProperty = DependencyProperty.Register(
            nameof(SelectedSpaceName), typeof(string), typeof(VPRecordDisplay),
            new PropertyMetadata("Root"));

        public static readonly DependencyProperty ShowSpaceNameProperty = DependencyProperty.Register(
            nameof(ShowSpaceName), typeof(bool), typeof(VPRecordDisplay), new PropertyMetadata(true));

        public static readonly DependencyProperty MonitoringDetailNotificationProperty = DependencyProperty.Register(
            nameof(MonitoringDetailNotification), typeof(bool), typeof(VPRecordDisplay), new PropertyMetadata(false));

        #endregion

        public VPRecordDisplay()
        {
            InitializeComponent();

            // Reads UseOpenGL from the FactoryDebug section, with false as the fallback value.
            _useOpenGL = ResourceManager.GetValue<bool>("FactoryDebug", "UseOpenGL", false);
        }

        #region 依赖属性

        /// <summary>
        /// 是否显示图像坐标系原点的十字
        /// </summary>
        public bool IsShowCross
        {
            get { return (bool)GetValue(IsShowCrossProperty); }
            set
            {
                SetValue(IsShowCrossProperty, value);
            }
        }

        /// <summary>
        /// 是否添加右键菜单
        /// </summary>
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set
            {
                SetValue(IsReadOnlyProperty, value);
            }
        }

        public ZoomMode ZoomMode
        {
            get { return (ZoomMode)GetValue(ZoomModeProperty); }
            set
            {
                SetValue(ZoomModeProperty, value);
            }
        }

        public string SelectedSpaceName
        {
            get { return (string)GetValue(SelectedSpaceNameProperty); }
            set
            {
                SetValue(SelectedSpaceNameProperty, value);
            }
        }


        /// <summary>
        /// 是否显示图像工作空间名称控件
        /// </summary>
        public bool ShowSpaceName
        {
            get { return (bool)GetValue(ShowSpaceNameProperty); }
            set
            {
                SetValue(ShowSpaceNameProperty, value);
            }
        }

        /// <summary>
        /// 是否有监控界面放大图显示
        /// </summary>
        public bool MonitoringDetailNotification
        {
            get { return (bool)GetValue(MonitoringDetailNotificationProperty); }
            set
            {
                SetValue(MonitoringDetailNotificationProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// Forwards a color map change to subscribers of ColorMapConfigChanged with its mode and
        /// range unchanged. Nothing happens when there are no subscribers.
        /// </summary>
        private void VPRecordDisplay_ColorMapConfigChanged(Models.Base.Specific.Procedure.ColorMapMode mode, int minRange, int maxRange)
        {
            ColorMapConfigChanged?.Invoke(mode, minRange, maxRange);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A template is picked only when none is set yet. Loaded can fire again after the
            // control re-enters the visual tree, and this check keeps a later load from replacing
            // the template.
            if (DisplayContentControl.ContentTemplate == null)
            {
                string templateKey = "ContentDefault";
                if (_useOpenGL)
                {
                    templateKey = "ContentGL";
                }
                else
                {
                    templateKey = "ContentDefault";
                }
                // A missing key, or a resource that is not a DataTemplate, leaves the content
                // control without a template and unbound.
                if (Resources.Contains(templateKey))
                {
                    if (Resources[templateKey] is DataTemplate template)
                    {
                        DisplayContentControl.ContentTemplate = template;
                        Binding binding = new Binding();
                        // A Binding with no path binds to the DataContext itself. The content
                        // therefore becomes this control's view model, and the template's bindings
                        // resolve against it.
                        DisplayContentControl.SetBinding(ContentProperty, binding);
                    }
                }
            }
        }
    }
}
