/*
 * Offers a list of coordinate-space names for an image and flags when the selected name is not one
 * of them. Setting Image moves one stored listener from the old image to the new one, and Loaded
 * and Unloaded add and remove it again, so space changes on the image trigger a rebuild through
 * the dispatcher. UpdateSpaceNames does nothing while the control is not loaded. Otherwise it
 * builds the fixed Current, Pixel and Root entries, appends the image's own names for the current
 * SpaceMode, sets Exist and the tip, and publishes a new SpaceNames list. Closing the drop-down
 * copies the chosen item's Exist flag and forwards the event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Presentation.Shell.Common.Record
{
    /// <summary>
    /// SpaceNameControl.xaml 的交互逻辑
    /// </summary>
    public partial class SpaceNameControl : UserControl
    {
        /// <summary>
        /// Gate for UpdateSpaceNames that is true only between Loaded and Unloaded. Property
        /// callbacks that fire during XAML initialisation or while detached skip the rebuild, and
        /// Loaded performs the catch-up rebuild.
        /// </summary>
        private bool _loaded = false;
        /// <summary>
        /// 静态2D模式
        /// </summary>
        public const string Seg2D = "2D";
        /// <summary>
        /// 静态3D模式
        /// </summary>
        public const string Seg3D = "3D";

        /// <summary>
        /// 空间名称变换通知委托
        /// </summary>
        private ImageSpaceChangedDelegate _imageSpaceChanged;

        /// <summary>
        /// 构造方法
        /// </summary>
        public SpaceNameControl()
        {
            InitializeComponent();

            // One delegate instance is kept and passed to every AddListener and RemoveListener
            // call, so a later removal names exactly the delegate that was added.
            _imageSpaceChanged = new ImageSpaceChangedDelegate(ImageSpaceChanged);
        }

        /// <summary>
        /// 图像属性
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(nameof(Image), typeof(IVPImage), typeof(SpaceNameControl), new FrameworkPropertyMetadata(null, ImageChanged));

        /// <summary>
        /// 获取或设置图像
        /// </summary>
        public IVPImage Image
        {
            get { return (IVPImage)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        /// <summary>
        /// 选中的空间名称属性
        /// </summary>
        public static readonly DependencyProperty SelectedSpaceNameProperty = DependencyProperty.Register(nameof(SelectedSpaceName), typeof(string), typeof(SpaceNameControl));

        /// <summary>
        /// 获取或设置选中的空间名称
        /// </summary>
        public string SelectedSpaceName
        {
            // UpdateSpaceNames only reads this value, to decide Exist and whether to add the
            // placeholder entry; nothing in this class writes it.
            get { return (string)GetValue(SelectedSpaceNameProperty); }
            set { SetValue(SelectedSpaceNameProperty, value); }
        }

        /// <summary>
        /// 空间名称列表属性
        /// </summary>
        public static readonly DependencyProperty SpaceNamesProperty = DependencyProperty.Register(nameof(SpaceNames), typeof(List<SpaceNameItem>), typeof(SpaceNameControl));

        /// <summary>
        /// 获取或设置空间名称列表
        /// </summary>
        public List<SpaceNameItem> SpaceNames
        {
            // UpdateSpaceNames assigns a freshly built list each time rather than changing the old
            // one, so the property change itself tells bindings to refresh.
            get { return (List<SpaceNameItem>)GetValue(SpaceNamesProperty); }
            set { SetValue(SpaceNamesProperty, value); }
        }

        /// <summary>
        /// 允许无效的空间名称属性
        /// </summary>
        public static readonly DependencyProperty AllowNonExistSpaceNameProperty = DependencyProperty.Register(nameof(AllowNonExistSpaceName), typeof(bool), typeof(SpaceNameControl), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// 获取或设置是否允许无效的空间名称
        /// </summary>
        public bool AllowNonExistSpaceName
        {
            get { return (bool)GetValue(AllowNonExistSpaceNameProperty); }
            set { SetValue(AllowNonExistSpaceNameProperty, value); }
        }

        /// <summary>
        /// 空间名称是否存在属性
        /// </summary>
        public static readonly DependencyProperty ExistProperty = DependencyProperty.Register(nameof(Exist), typeof(bool), typeof(SpaceNameControl), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// 获取或设置空间名称是否存在
        /// </summary>
        public bool Exist
        {
            get { return (bool)GetValue(ExistProperty); }
            set { SetValue(ExistProperty, value); }
        }

        /// <summary>
        /// 空间名称不存在提示属性
        /// </summary>
        public static readonly DependencyProperty SpaceNameNotExistTipProperty = DependencyProperty.Register(nameof(SpaceNameNotExistTip), typeof(string), typeof(SpaceNameControl));
        /// <summary>
        /// 获取或设置空间名称不存在提示
        /// </summary>
        public string SpaceNameNotExistTip
        {
            get { return (string)GetValue(SpaceNameNotExistTipProperty); }
            set { SetValue(SpaceNameNotExistTipProperty, value); }
        }

        /// <summary>
        /// 是否“静态2D”与“静态3D”切换的可见性属性
        /// </summary>
        public static readonly DependencyProperty SwitchVisibilityProperty = DependencyProperty.Register(nameof(SwitchVisibility), typeof(Visibility), typeof(SpaceNameControl), new FrameworkPropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// 获取或设置是否“静态2D”与“静态3D”切换的可见性
        /// </summary>
        public Visibility SwitchVisibility
        {
            get { return (Visibility)GetValue(SwitchVisibilityProperty); }
            set { SetValue(SwitchVisibilityProperty, value); }
        }

        /// <summary>
        /// 测量模式属性
        /// </summary>
        public static readonly DependencyProperty SpaceModeProperty = DependencyProperty.Register(nameof(SpaceMode), typeof(string), typeof(SpaceNameControl), new FrameworkPropertyMetadata("2D", SpaceModeChanged));

        /// <summary>
        /// 获取或设置测量模式（“静态2D”or“静态3D”）
        /// 静态3D关联图像的~GetCustomSpaceNames3D()，静态2D关联图像的~GetCustomSpaceNames()
        /// </summary>
        public string SpaceMode
        {
            get => (string)GetValue(SpaceModeProperty);
            set => SetValue(SpaceModeProperty, value);
        }

        /// <summary>
        /// Any SpaceMode other than Seg3D, including the default "2D", selects the 2D name lookup.
        /// A change rebuilds the list only if the control is loaded.
        /// </summary>
        private static void SpaceModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SpaceNameControl control)
            {
                control.UpdateSpaceNames();
            }
        }

        /// <summary>
        /// Detaches the listener from the old image first, so a replaced image no longer drives
        /// rebuilds. The new image is subscribed even before Loaded; in that case UpdateSpaceNames
        /// returns early and Loaded rebuilds later.
        /// </summary>
        private static void ImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SpaceNameControl control)
            {
                if (e.OldValue is IVPImage oldImage)
                {
                    oldImage.RemoveListener(control._imageSpaceChanged);
                }

                if (e.NewValue is IVPImage newImage)
                {
                    control.UpdateSpaceNames();

                    // Remove-then-add matches the pattern Loaded uses, since both paths can run
                    // for the same image object.
                    newImage.RemoveListener(control._imageSpaceChanged);
                    newImage.AddListener(control._imageSpaceChanged);
                }
            }
        }

        /// <summary>
        /// Re-subscribes here because Unloaded removed the listener. A control that is unloaded and
        /// loaded again keeps the same Image value, but it would otherwise stop hearing that
        /// image's changes.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            _loaded = true;
            if (Image != null)
            {
                Image.RemoveListener(_imageSpaceChanged);
                Image.AddListener(_imageSpaceChanged);
                UpdateSpaceNames();
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (Image != null)
            {
                Image.RemoveListener(_imageSpaceChanged);
            }
            _loaded = false;
        }

        /// <summary>
        /// Dispatcher.Invoke runs the rebuild synchronously on the control's own thread, whatever
        /// thread raised the image notification. This matters because the rebuild reads dependency
        /// properties and sets SpaceNames.
        /// </summary>
        private void ImageSpaceChanged(IVPImage image)
        {
            Dispatcher.Invoke(UpdateSpaceNames);
        }

        /// <summary>
        /// 空间名称选择器下拉完成通知事件
        /// </summary>
        public event EventHandler DropDownClosed;

        /// <summary>
        /// Copies Exist from the chosen item: picking a real space sets it true, and picking the
        /// placeholder added for an unknown name sets it false. With no SpaceNameItem selected,
        /// Exist is left unchanged. DropDownClosed is raised in every case.
        /// </summary>
        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                if (comboBox.SelectedItem is SpaceNameItem spaceNameItem)
                {
                    Exist = spaceNameItem.Exist;
                }
            }
            DropDownClosed?.Invoke(sender, e);
        }

        /// <summary>
        /// Example: custom names {"Root","Cam1"}, SelectedSpaceName "Old" and
        /// AllowNonExistSpaceName true give Current, Pixel, Root, Cam1, plus a placeholder "Old"
        /// with Exist false. Exist and the tip are then set to report "Old" as missing.
        /// </summary>
        private void UpdateSpaceNames()
        {
            if (!_loaded)
            {
                return;
            }
            string selectedSpaceName = SelectedSpaceName;
            List<SpaceNameItem> spaceNames = new List<SpaceNameItem>()
            {
                new SpaceNameItem(TranslateHelper.Translate("Atom.Algorithm2D.CurrentSpaceDisplay"), "Current", true),
                new SpaceNameItem(TranslateHelper.Translate("Atom.Algorithm2D.PixelSpaceDisplay"), "Pixel", true),
                new SpaceNameItem(TranslateHelper.Translate("Atom.Algorithm2D.RootSpaceDisplay"), "Root", true)
            };
            if (Image != null)
            {
                IEnumerable<string> customSpaceNames;
                // 3D names come from GetCustomSpaceNames3D only when the image is a
                // VPImage16Range; any other image falls back to its 2D names even in 3D mode.
                if (SpaceMode == SpaceNameControl.Seg3D)
                {
                    if (Image is VPImage16Range vpImage16Range)
                    {
                        // Root and Pixel are dropped because the fixed entries above already
                        // supply them with translated display names. Where is lazy, so the
                        // filtering happens during the foreach below.
                        customSpaceNames = vpImage16Range?.GetCustomSpaceNames3D().Where(x => x != "Root" && x != "Pixel");
                    }
                    else
                    {
                        customSpaceNames = Image?.GetCustomSpaceNames().Where(x => x != "Root" && x != "Pixel");
                    }
                }
                else
                {
                    customSpaceNames = Image?.GetCustomSpaceNames().Where(x => x != "Root" && x != "Pixel");
                }
                if (customSpaceNames != null)
                {
                    foreach (var item in customSpaceNames)
                    {
                        // Custom spaces use the raw name as display text and are always marked as
                        // existing.
                        spaceNames.Add(new SpaceNameItem(item, item, true));
                    }
                }
            }
            // A blank or whitespace selection never gets a placeholder and leaves Exist true.
            if (AllowNonExistSpaceName)
            {
                if (!spaceNames.Any(x  => x.SpaceName == selectedSpaceName) && !string.IsNullOrWhiteSpace(selectedSpaceName))
                {
                    // The placeholder keeps the unknown name in the list and selectable. It is
                    // marked Exist false, so choosing it later sets Exist false through
                    // ComboBox_DropDownClosed.
                    spaceNames.Add(new SpaceNameItem(selectedSpaceName, selectedSpaceName, false));
                    SpaceNameNotExistTip = TranslateHelper.Translate("Atom.Algorithm2D.SpaceNameNotExist") + ": " + selectedSpaceName;
                    Exist = false;
                }
                else
                {
                    Exist = true;
                }
            }
            else
            {
                if (!spaceNames.Any(x => x.SpaceName == selectedSpaceName))
                {
                    selectedSpaceName = "Root";
                }
            }
            SpaceNames = spaceNames;
        }
    }

    /// <summary>
    /// 空间名称项
    /// </summary>
    public class SpaceNameItem
    {
        /// <summary>
        /// 获取或设置显示名称
        /// </summary>
        public string DisplayName { get; set; } = string.Empty;
        /// <summary>
        /// 获取或设置空间名称
        /// </summary>
        public string SpaceName { get; set; } = string.Empty;
        /// <summary>
        /// 获取或设置该空间是否存在图像
        /// </summary>
        public bool Exist { get; set; } = true;

        /// <summary>
        /// 构造方法
        /// </summary>
        public SpaceNameItem(string displayName, string spaceName, bool exist)
        {
            DisplayName = displayName;
            SpaceName = spaceName;
            Exist = exist;
        }

        /// <summary>
        /// Equality and hashing use SpaceName only, so a placeholder and a real entry with the same
        /// name compare equal whatever their DisplayName or Exist. A null SpaceName hashes to 0.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is SpaceNameItem item &&
                   SpaceName == item.SpaceName;
        }
        public override int GetHashCode()
        {
            return SpaceName?.GetHashCode() ?? 0;
        }
    }
}
