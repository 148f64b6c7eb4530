/*
 * Picks the input image for the pin-setting atom and shows it in a record view. Whenever the
 * chosen image reference or its value changes, the handler reads the referenced data and type from
 * the setting. An IVPImage selects the DALMELIO service, and an image the Cognex service
 * recognises selects the Cog service and is converted. The resulting image is written into the
 * current record, which the constructor creates, adds to RecordsVM and selects. OnClean detaches
 * the handler before releasing the services, the type list and the atom.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin
{
    /// <summary>
    /// First wizard step. It picks the input image, and the image's type selects the service the
    /// atom uses.
    /// </summary>
    public class NavigateInputImageStepViewModel : NavigateItemViewModel
    {
        private AtomDLSetPin _atom;
        private AtomDLSetPinSetting _setting;

        public VPRecordsViewModel RecordsVM { get; set; } = new VPRecordsViewModel();

        private IVPImage _inputImage;
        private VPRecordViewModel _currentRecordVM;
        private ICogService _cogService;
        private IVPAlgorithmService _vpAlgorithmService;
        /// <summary>
        /// These base types are always accepted. The constructor adds the image types of the two
        /// algorithm services.
        /// </summary>
        private List<Type> _compatibleImageType = new List<Type> { typeof(Core.IVPImage), typeof(Core.Image.VPImage8Gray), typeof(IImage) };

        /// <summary>
        /// The services must be fetched before the type list is extended and handed to
        /// InputImageVM, so the picker accepts service image types from the start.
        /// </summary>
        public NavigateInputImageStepViewModel(AtomDLSetPin atom) : base(atom)
        {
            _atom = atom;
            _setting = Atom.Setting as AtomDLSetPinSetting;
            Tag = NavigateStepType.InputImage;
            Index = 1;
            Header = Tip = Translate("Atom.DLSetPin.Navigate.InputImage");

            _cogService = ServiceManager.Instance.GetService<ICogService>();
            _vpAlgorithmService = ServiceManager.Instance.GetService<IVPAlgorithmService>();
            // Two further entries come from the services at run time, so the list holds five types
            // once the constructor finishes.
            _compatibleImageType.Add(_cogService.GetImageType());
            _compatibleImageType.Add(_vpAlgorithmService.GetImageType());

            // The picker gets its types through the virtual CompatibleImageType property, so a
            // subclass can supply a different list.
            InputImageVM = new AtomRefItemControlViewModel(_atom, _atom.Setting, _setting.InputImage)
            {
                CompatibleTypes = CompatibleImageType,
                Description = "Atom.Algorithm2D.ImageSource"
            };

            // Removing the handler before adding it keeps a single subscription even if it was
            // already attached.
            InputImageVM.RefItemChanged -= InputImageVM_RefItemChanged;
            InputImageVM.RefItemChanged += InputImageVM_RefItemChanged;

            // The record is created from the atom and selected, so the change handler writes its
            // image into the record that is on display.
            CurrentRecordVM = new VPRecordViewModel(atom, _atom.CreateCurrentRecord(), true);
            RecordsVM.AddRecordVM(CurrentRecordVM);
            RecordsVM.SelectedRecordVM = CurrentRecordVM;
        }

        public AtomRefItemControlViewModel InputImageVM { get; set; }

        public IVPImage InputImage
        {
            get { return _inputImage; }
            set
            {
                _inputImage = value;
                RaisePropertyChanged(nameof(InputImage));
            }
        }


        /// <summary>
        /// The setter raises no change notification, so the view only picks up the value the
        /// constructor sets.
        /// </summary>
        public VPRecordViewModel CurrentRecordVM
        {
            get { return _currentRecordVM; }
            set
            {
                _currentRecordVM = value;
            }
        }

        protected virtual List<Type> CompatibleImageType
        {
            get
            {
                return _compatibleImageType;
            }
        }

        protected override void OnClean()
        {
            // The handler is detached first so that no reference change can run it while the
            // services and atom are being cleared.
            InputImageVM.RefItemChanged -= InputImageVM_RefItemChanged;
            InputImageVM.Clean();
            RecordsVM.Clean();
            CurrentRecordVM.Clean();
            base.OnClean();
            _cogService = null;
            _vpAlgorithmService = null;
            // The list is emptied before it is released, and the property that hands it out
            // returns null afterwards.
            _compatibleImageType.Clear();
            _compatibleImageType = null;
            _atom = null;
            _setting = null;
            _inputImage = null;
        }

        private void InputImageVM_RefItemChanged(object sender,RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            // Only reference and value changes are handled. Other change modes leave the image
            // unchanged.
            if (mode == RefChangeMode.Reference || mode == RefChangeMode.Value)
            {
                // Both the data and its type are resolved through the setting from the same
                // RefItem, so they describe the same reference.
                var referencedValue = Setting.GetReferencedData(InputImageVM.RefItem);
                var referencedType = Setting.GetReferencedType(InputImageVM.RefItem);

                //Check NativeImage
                if (referencedType == typeof(Core.IVPImage))
                {
                    // The service is switched before InputImage is set, so the new service is
                    // active when the image change is announced.
                    _atom.ChangeDLSetPinService(DLSetPinServiceMode.DALMELIO);
                    InputImage = referencedValue as Core.IVPImage;
                }
                else if (_cogService.IsICogImage(referencedType))
                {
                    _atom.ChangeDLSetPinService(DLSetPinServiceMode.Cog);
                    // If the Cognex image cannot be converted, InputImage becomes null and the
                    // record is cleared.
                    InputImage = _cogService.ObjectToICogImage(referencedValue)?.ToVPImage();
                }

                //Update to record
                CurrentRecordVM.Record.SetImage(InputImage);

                // The zoom is reset to Fill only when the value changes directly, not when the
                // reference changes.
                if (mode == RefChangeMode.Value)
                {
                    RecordsVM.ZoomMode = ZoomMode.Fill;
                }
            }
        }
    }
}
