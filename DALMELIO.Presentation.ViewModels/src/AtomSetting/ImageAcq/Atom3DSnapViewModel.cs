/*
 * Backs the settings panel of a 3D snap step, which either captures from a 3D camera or loads a
 * file, depending on the snap mode. InitializeSettingItems builds every item over the shared
 * setting object and wires the handlers, and OnClean detaches them. Item visibility follows the
 * snap mode and the chosen camera's abilities. When the step finishes or fails, its height and
 * intensity outputs are turned into bitmaps and cached. The display mode then chooses which cached
 * bitmap is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Device;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    public class Atom3DSnapViewModel : AtomSettingViewModelBase
    {
        /// <summary>
        /// Cast from the step's setting object. Every item's getter and setter lambda reads and
        /// writes through this reference, so the edits land directly on the step.
        /// </summary>
        private Atom3DSnapSetting _settings;
        private IDeviceService _deviceService;

        /// <summary>
        /// Bitmaps cached on each Finished or Error status, so changing the display mode swaps
        /// images without converting the data again.
        /// </summary>
        private IBitmap _heightBmp = null;
        private IBitmap _intensityBmp = null;

        public override AtomSettingWindowSize WindowSize
        {
            get { return AtomSettingWindowSize.ExtraLarge; }
        }

        public Snap3DMode SnapMode
        {
            get => _settings.SnapMode;
            // Visibility is refreshed before the change is announced, so listeners see items that
            // already match the new mode.
            set
            {
                _settings.SnapMode = value;
                UpdateControlStatus();
                RaisePropertyChanged(nameof(SnapMode));
            }
        }

        public ElementChoiceHeaderViewModel Device { get; set; }
        public EnumSettableRadiosHeaderViewModel Format { get; set; }

        public RefItemControlViewModel FilePath { get; set; }
        public RefItemControlViewModel Timeout { get; set; }
        public RefItemControlViewModel LineCount { get; set; }
        public RefItemControlViewModel YResolution { get; set; }
        public EnumChoiceHeaderViewModel DisplayMode { get; set; }

        public CheckBoxHeaderViewModel VerticalMirror { get; set; }

        public ImageDisplayViewModel ImageDisplayVm { get; } = new ImageDisplayViewModel();

        public Atom3DSnapViewModel(IAtom atom) : base(atom)
        {
        }

        protected override void InitializeSettingItems()
        {
            var atom = Atom;
            // Removing the handler before adding it keeps a repeated initialization from attaching
            // it twice.
            atom.StatusChanged -= Atom_StatusChanged;
            atom.StatusChanged += Atom_StatusChanged;

            _settings = atom.Setting as Atom3DSnapSetting;
            _deviceService = ServiceManager.Instance.GetService<IDeviceService>();

            var deviceList = GetAvaliableDevices();
            // FindIndex gives -1 when the saved device id is not among the listed 3D cameras, and
            // that -1 is passed on as the initial selection.
            Device = new ElementChoiceHeaderViewModel("Atom.Snap3D.Device", 
                deviceList.FindIndex(p => { return p.Value == _settings.DeviceID; }),
                deviceList) { IsNeedTranslateItem = false };

            Format = new EnumSettableRadiosHeaderViewModel(
               "Atom.Snap3D.Format",
               typeof(Image3DFormatEnum),
               x => _settings.Format = (Image3DFormatEnum)x,
               () => _settings.Format);

            var fileFilter = GetFormatFilter(Atom3DSnap.SurpportExtensions);
            FilePath = new AtomRefItemControlViewModel(atom, _settings, _settings.FilePath)
            {
                Description = "Atom.Snap3D.FilePath",
                DirectoryMode = DirectoryMode.OpenFile,
                FileFilter = fileFilter
            };
            Timeout = new AtomRefItemControlViewModel(atom, _settings, _settings.Timeout) { Description = "Atom.Snap3D.Timeout" };
            LineCount = new AtomRefItemControlViewModel(atom, _settings, _settings.LineCount) { Description = "Atom.Snap3D.LineCount" };
            YResolution = new AtomRefItemControlViewModel(atom, _settings, _settings.YResolution) { Description = "Atom.Snap3D.YResolution" };
            DisplayMode = new EnumChoiceHeaderViewModel("Atom.Snap3D.ImageDisplay", typeof(Image3DDisplayEnum));
            DisplayMode.SelectedIndex = 0;

            VerticalMirror = new CheckBoxHeaderViewModel("Atom.Snap3D.VerticalMirror",
               v => { _settings.VerticalMirror = v; },
               () => _settings.VerticalMirror);

            Device.SelectItemChanged += Device_SelectItemChanged; ;
            FilePath.RefItemChanged += FilePath_RefItemChanged;
            DisplayMode.SelectItemChanged += DisplayMode_SelectItemChanged;

            Items.Add(Device);
            Items.Add(FilePath);
            Items.Add(Format);
            Items.Add(LineCount);
            Items.Add(YResolution);
            Items.Add(Timeout);
            Items.Add(VerticalMirror);
            base.InitializeSettingItems();

            // Runs the status handler once at setup, so outputs from a run that already finished
            // appear when the panel opens; the handler never reads its arguments, so nulls are
            // fine.
            Atom_StatusChanged(null, null);
        }

        private void DisplayMode_SelectItemChanged(object sender, EventArgs e)
        {
            UpdateImageDisplay();
        }

        private void Atom_StatusChanged(object sender, EventArgs e)
        {
            if (Atom.Status == AtomStatus.Finished || Atom.Status == AtomStatus.Error)
            {
                var imageSvc = ServiceManager.Instance.GetService<IImage3DService>();
                var atom3DSnap = Atom as Atom3DSnap;
                var heightData = atom3DSnap.OutputItems.GetItemByName("3DImageData").GetValue() as IImage3DData;

                // The buffer must hold at least Width×Height values; for example, a 640×480 map
                // needs 307200 or more. The last test also rejects an empty buffer when Width or
                // Height is 0.
                if (heightData != null && heightData.Data != null && heightData.Data.Length >= (heightData.Width * heightData.Height) && heightData.Data.Length > 0)
                {
                    // Colour or 8-bit grey rendering follows the Format setting in force when the
                    // status changes, not when the format is later edited.
                    if (_settings.Format == Image3DFormatEnum.Color)
                    {
                        _heightBmp = imageSvc.ToColorImage(heightData.Data, heightData.Width, heightData.Height);
                    }
                    else
                    {
                        _heightBmp = imageSvc.ToGrey8Image(heightData.Data, heightData.Width, heightData.Height);
                    }
                }
                else
                {
                    _heightBmp = null;
                }

                // The null-conditional call makes a missing intensity output clear the cached
                // bitmap to null instead of failing.
                _intensityBmp = atom3DSnap.OutputItems.GetItemByName("IntensityData")?.GetValue() as IBitmap;
            }
            // Also runs for statuses other than Finished and Error, and then shows whatever
            // bitmaps are still cached.
            UpdateImageDisplay();
        }
        private void UpdateImageDisplay()
        {
            // Height is the fallback when nothing is selected in the display mode.
            var selectedType = Image3DDisplayEnum.Height;
            if (DisplayMode.SelectedItem != null)
            {
                selectedType = (Image3DDisplayEnum)DisplayMode.SelectedItem.GetValue();
            }

            switch (selectedType)
            {
                case Image3DDisplayEnum.Height:
                    ImageDisplayVm.UpdateImage(_heightBmp);
                    break;
                case Image3DDisplayEnum.Intensity:
                    ImageDisplayVm.UpdateImage(_intensityBmp);
                    break;
            }
        }
        private void FilePath_RefItemChanged(object sender, RefChangeMode mode, DALMELIO.Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
        }

        protected override void OnClean()
        {
            FilePath.RefItemChanged -= FilePath_RefItemChanged;
            Device.SelectItemChanged -= Device_SelectItemChanged;
            Atom.StatusChanged -= Atom_StatusChanged;
            DisplayMode.SelectItemChanged -= DisplayMode_SelectItemChanged;

            Device.Clean();
            FilePath.Clean();
            Format.Clean();
            LineCount.Clean();
            YResolution.Clean();
            Timeout.Clean();


            base.OnClean();
        }

        /// <summary>
        /// Stores the new device id and then applies the same camera-dependent visibility rules as
        /// UpdateControlStatus to LineCount, Format and YResolution.
        /// </summary>
        private void Device_SelectItemChanged(object sender, EventArgs e)
        {
            _settings.DeviceID = Device.SelectedItem?.GetValue() as string;

            // Only Camera mode counts as a live capture; any other snap mode hides the device-only
            // items.
            bool isSoftSnap = _settings.SnapMode == Snap3DMode.Camera;

            // When the selected device is not an IRVCCamera, or no device is found, the fallback
            // branch shows LineCount and Format whenever the mode is Camera.
            var cam = _deviceService.Devices.FirstOrDefault(x => x.Id == _settings.DeviceID) as IRVCCamera;

            if (cam != null && isSoftSnap)
            {
                LineCount.IsVisible = cam.IsBatchPointEnabled;
                Format.IsVisible = cam.IsPixelFormatEnabled;
            }
            else
            {
                LineCount.IsVisible = isSoftSnap;
                Format.IsVisible = isSoftSnap;
            }
            YResolution.IsVisible = isSoftSnap;
        }

        /// <summary>
        /// Camera mode captures from a device; any other mode reads from a file, so device-only and
        /// file-only items are shown in turn.
        /// </summary>
        protected override void UpdateControlStatus()
        {
            bool isSoftSnap = _settings.SnapMode == Snap3DMode.Camera;

            Device.IsVisible = isSoftSnap;
            FilePath.IsVisible = !isSoftSnap;
            Timeout.IsVisible = isSoftSnap;

            // The same lookup as in Device_SelectItemChanged; the camera's batch-point and
            // pixel-format flags decide whether LineCount and Format are shown.
            var cam = _deviceService.Devices.FirstOrDefault(x => x.Id == _settings.DeviceID) as IRVCCamera;

            if (cam != null && isSoftSnap)
            {
                LineCount.IsVisible = cam.IsBatchPointEnabled;
                Format.IsVisible = cam.IsPixelFormatEnabled;
            }
            else
            {
                LineCount.IsVisible = isSoftSnap;
                Format.IsVisible = isSoftSnap;
            }

            YResolution.IsVisible = isSoftSnap;

            base.UpdateControlStatus();
        }

        private List<ElementStringVM> GetAvaliableDevices()
        {
            var list = new List<ElementStringVM>();
            // Iterates over a copy of the service's device collection, and only ICamera3D devices
            // are offered, labelled by display name with the id as the value.
            var devices = new List<IDevice>(_deviceService.Devices);
            foreach (var dev in devices)
            {
                if (dev is ICamera3D)
                {
                    list.Add(new ElementStringVM() { Description = dev.DisplayName, Value = dev.Id });
                }
            }
            return list;
        }

        /// <summary>
        /// 获取 ZMAP 支持的格式的过滤器，一般用于打开文件夹的对话窗
        /// </summary>
        private static string GetFormatFilter(string[] extensions)
        {
            // Builds dialog filter pairs. For example, {".png", ".bmp"} becomes "png
            // file|*.png|bmp file|*.bmp": leading and trailing dots are trimmed from the label,
            // and a "|" goes between pairs but not after the last.
            var sb = new StringBuilder();
            for (var i = 0; i < extensions.Length; i++)
            {
                var ex = extensions[i];
                sb.Append(ex.Trim(new char[] { '.' }) + " file|*" + ex);
                if (i < extensions.Length - 1)
                {
                    sb.Append("|");
                }
            }
            return sb.ToString();
        }
    }
}
