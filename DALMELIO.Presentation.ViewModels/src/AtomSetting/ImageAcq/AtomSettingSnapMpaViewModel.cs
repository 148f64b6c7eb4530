/*
 * Edits the settings of a snap atom that takes its camera and light parameters from a referenced
 * Mpa preset and shows the captured images in a preview. InitializeSettingItems resolves the
 * preset reference and builds the controls. It also subscribes to the atom's status changes and to
 * the preview's next-image selection. Each later change of the preset link re-resolves the preset,
 * copies its camera id into the setting and rebuilds a text summary. When the atom finishes or
 * goes idle, the "Image" output is converted to a bitmap and added to the preview. OnClean
 * detaches the handlers and cleans the child view models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Procedure.Atoms;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.MPA;
using System.Data;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    public class AtomSettingSnapMpaViewModel : AtomSettingSnapViewModel
    {
        /// <summary>
        /// Backing field for the preset summary produced by GenerateStr; empty when no preset is
        /// resolved.
        /// </summary>
        private string _mpaSelectedInfo;

        /// <summary>
        /// Null when InputSetting is not an AtomSnapMpaSetting, in which case
        /// InitializeSettingItems builds no controls.
        /// </summary>
        private AtomSnapMpaSetting _setting;

        public AtomSettingSnapMpaViewModel(IAtom atom) : base(atom)
        {

        }

        public override AtomSettingWindowSize WindowSize
        {
            get
            {
                return AtomSettingWindowSize.ExtraLarge;
            }
        }

        public RefItemControlViewModel MpaVM { get; set; }

        public RefItemControlViewModel LightDelayVM { get; set; }

        public CheckBoxHeaderViewModel IsAsyncCloseLightVM { get; set; }

        public string MpaSelectedInfo
        {
            get { return _mpaSelectedInfo; }
            set
            {
                // PropertyChanged is raised only when the text actually changes.
                if (_mpaSelectedInfo != value)
                {
                    _mpaSelectedInfo = value;
                    RaisePropertyChanged("MpaSelectedInfo");
                }
            }
        }

        protected override void InitializeSettingItems()
        {

            _setting = InputSetting as AtomSnapMpaSetting;

            if (_setting != null)
            {
                // Removing each handler before adding it keeps a single subscription if
                // initialization runs more than once.
                Atom.StatusChanged -= Atom_StatusChanged;
                Atom.StatusChanged += Atom_StatusChanged;

                AcqPreviewVM = new AcqPreviewViewModel();
                AcqPreviewVM.SetNextImage -= AcqPreviewVM_SetNextImage;
                AcqPreviewVM.SetNextImage += AcqPreviewVM_SetNextImage;

                MpaVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.MpaDisplayName)
                {
                    Description = Translate("Mpa"),
                    CompatibleTypes = new List<Type> { typeof(IMPAAdjustImageData) },
                    DataSourceFilter = DataSource.Recipe,
                };
                MpaVM.RefItemChanged -= MpaVM_RefItemChanged;
                MpaVM.RefItemChanged += MpaVM_RefItemChanged;

                // SelectedMpa is loaded only when the reference resolves to a type assignable to
                // IMPAAdjustImageData; otherwise it keeps whatever value it already had.
                if (_setting.ContainsReference(_setting.MpaDisplayName))
                {
                    var type = _setting.GetReferencedType(_setting.MpaDisplayName);
                    if (typeof(IMPAAdjustImageData).IsAssignableFrom(type))
                    {
                        var bitmap = _setting.GetReferencedData((RefItemBase)_setting.MpaDisplayName) as IMPAAdjustImageData;
                        _setting.SelectedMpa = bitmap;
                    }
                }

                // The camera id is copied from the preset's camera settings; it is left unchanged
                // when there is no preset or the preset has no camera settings.
                if (_setting.SelectedMpa != null && _setting.SelectedMpa.CameraSettings != null)
                {
                    _setting.CameraId = _setting.SelectedMpa.CameraSettings.Id;
                }

                MpaSelectedInfo = GenerateStr();

                LightDelayVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.LightDelay)
                {
                    Description = Translate("LightDelay"),
                    MinValue = 0,
                    DecimalDigit = 0
                };

                TimeoutVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.Timeout)
                {
                    Description = Translate("Timeout"),
                    MinValue = 0,
                    DecimalDigit = 0
                };

                // The checkbox reads and writes _setting.IsAsyncCloseLight directly through these
                // two lambdas.
                IsAsyncCloseLightVM = new CheckBoxHeaderViewModel(Translate("IsAsyncCloseLight"), x =>
                {
                    _setting.IsAsyncCloseLight = x;

                }, () =>
                {
                    return _setting.IsAsyncCloseLight;
                });

                // Both the preview and the setting are forced to Camera mode, so
                // Atom_StatusChanged takes the branch that adds snap results rather than the one
                // that only moves markers.
                AcqPreviewVM.SnapMode = SnapMode.Camera;
                _setting.SnapMode = SnapMode.Camera;

                // Restores the preview's next and current markers from the indices the AtomSnap
                // already holds.
                var atom = Atom as AtomSnap;
                AcqPreviewVM.MarkAsNextImage(atom.NextIndex);
                AcqPreviewVM.MarkAsCurrentImage(atom.CurrentIndex);
            }
            // Runs the status handler once so the preview matches the atom's status at open time.
            Atom_StatusChanged(null, null);


        }

        /// <summary>
        /// Re-reads the referenced preset when the linked source changes; on other change modes
        /// only the camera id and summary text are refreshed.
        /// </summary>
        private void MpaVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            // Only a change of the linked source re-reads the preset. When the reference is gone,
            // SelectedMpa is cleared and the summary is emptied; GenerateStr below then returns an
            // empty string as well.
            if (mode == RefChangeMode.SourceId)
            {
                if (_setting.ContainsReference(_setting.MpaDisplayName))
                {
                    var type = _setting.GetReferencedType(_setting.MpaDisplayName);
                    if (typeof(IMPAAdjustImageData).IsAssignableFrom(type))
                    {
                        var bitmap = _setting.GetReferencedData((RefItemBase)_setting.MpaDisplayName) as IMPAAdjustImageData;
                        _setting.SelectedMpa = bitmap;
                    }
                }
                else
                {
                    _setting.SelectedMpa = null;
                    MpaSelectedInfo = string.Empty;
                }
            }

            // With a null preset, CameraId keeps its previous value rather than being reset.
            if (_setting.SelectedMpa != null && _setting.SelectedMpa.CameraSettings != null)
            {
                _setting.CameraId = _setting.SelectedMpa.CameraSettings.Id;
            }

            MpaSelectedInfo = GenerateStr();
        }

        private void Atom_StatusChanged(object sender, EventArgs e)
        {
            // The preview is updated only when the atom is Completed or Idle, so intermediate
            // statuses are ignored.
            if (Atom.Status == Models.Base.Specific.Enums.AtomStatus.Completed ||
                Atom.Status == Models.Base.Specific.Enums.AtomStatus.Idle)
            {
                var atom = Atom as AtomSnap;
                if (_setting.SnapMode == SnapMode.Camera)
                {
                    // The "Image" output is converted by its declared type. An IBitmap is added as
                    // is, and a type assignable to IVPImage is converted by the image service. Any
                    // other type is handed to the Cog service as a plain object.
                    var imageItem = atom.OutputItems.GetItemByName("Image");
                    var value = imageItem.GetValue();
                    if (imageItem.Type == typeof(IBitmap))
                    {
                        AcqPreviewVM.AddSnapResult(value as IBitmap);
                    }
                    else if (typeof(IVPImage).IsAssignableFrom(imageItem.Type))
                    {
                        var imageSvc = ServiceManager.Instance.GetService<IImageService>();
                        AcqPreviewVM.AddSnapResult(imageSvc.VPImageToBitmap(value as IVPImage));
                    }
                    else
                    {
                        var cogSvc = ServiceManager.Instance.GetService<ICogService>();
                        AcqPreviewVM.AddSnapResult(cogSvc.ObjectToICogImage(value));
                    }
                }
                else
                {
                    AcqPreviewVM.MarkAsNextImage(atom.NextIndex);
                    AcqPreviewVM.MarkAsCurrentImage(atom.CurrentIndex);
                }
            }
        }

        /// <summary>
        /// Tells the atom which image to use next, using the position of the chosen image view
        /// model in the preview's ImageCollection.
        /// </summary>
        private void AcqPreviewVM_SetNextImage(ImageViewModelBase vm)
        {
            var atom = Atom as AtomSnap;
            atom.SetNextIndex(AcqPreviewVM.ImageCollection.IndexOf(vm));
        }

        private string Translate(string key)
        {
            // Prefixes every key, so "Camera" is looked up as "Atom.SnapMpa.Camera".
            return TranslateHelper.Translate($"Atom.SnapMpa.{key}");
        }

        /// <summary>
        /// Builds one "label:value" line per entry. There are four camera lines with two decimals
        /// (an exposure of 12.5 appears as "12.50"), then one line per enabled light channel, such
        /// as "Light:&lt;light&gt;-&lt;channel&gt; &lt;value&gt;". Returns an empty string when no
        /// preset is selected.
        /// </summary>
        private string GenerateStr()
        {
            if (_setting.SelectedMpa != null)
            {
                StringBuilder sb = new StringBuilder();

                // CameraSettings is checked for null here, like the camera id update.
                if (_setting.SelectedMpa.CameraSettings != null)
                {
                    sb.Append(Translate("Camera")).Append(":").Append(_setting.SelectedMpa.CameraSettings.DisplayName).Append("\n");
                    sb.Append(Translate("Exporsure")).Append(":").Append(_setting.SelectedMpa.CameraSettings.Exposure.ToString("F2")).Append("\n");
                    sb.Append(Translate("Gain")).Append(":").Append(_setting.SelectedMpa.CameraSettings.Gain.ToString("F2")).Append("\n");
                    sb.Append(Translate("Gamma")).Append(":").Append(_setting.SelectedMpa.CameraSettings.Gamma.ToString("F2")).Append("\n");
                }
                foreach (var item in _setting.SelectedMpa.LightSettings)
                {
                    for (int i = 0; i < item.ChannelInfos.Count; i++)
                    {
                        if (item.ChannelInfos[i].IsEnable)
                        {
                            sb.Append(Translate("Light")).Append(":").Append(item.DisplayName).Append("-").Append(item.ChannelInfos[i].DisplayName).Append(" ").Append(item.ChannelInfos[i].Value.ToString()).Append("\n");
                        }
                    }
                }
                return sb.ToString();
            }
            return string.Empty;
        }

        protected override void OnClean()
        {
            // The base cleanup runs first, then this view model's handlers are detached, and then
            // the child view models are cleaned.
            base.OnClean();

            Atom.StatusChanged -= Atom_StatusChanged;
            AcqPreviewVM.SetNextImage -= AcqPreviewVM_SetNextImage;


            MpaVM?.Clean();
            LightDelayVM?.Clean();
            AcqPreviewVM?.Clean();
            IsAsyncCloseLightVM?.Clean();
        }

        protected override void UpdateControlStatus()
        {
            // TimeoutVM is enabled or disabled together with the other controls.
            var svc = ServiceManager.Instance.GetService<IZalnovioService>();
            // The controls can be edited only while the ZALNOVIO service reports ZalnovioReady.
            MpaVM.IsEnabled = svc.Status == RunningStatus.ZalnovioReady;
            LightDelayVM.IsEnabled = svc.Status == RunningStatus.ZalnovioReady;
            TimeoutVM.IsEnabled = svc.Status == RunningStatus.ZalnovioReady;
            IsAsyncCloseLightVM.IsEnabled = svc.Status == RunningStatus.ZalnovioReady;
        }
    }
}
