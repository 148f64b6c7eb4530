/*
 * Edits the settings of an atom that converts a z-map into an image. Reference controls are built
 * for the source data, width, height, the three scales and the offset, along with a choice of
 * conversion type; all are added to Items before the base initialization runs. When the Data link
 * points at the output of an Atom3DSnap, width, height, XScale and ZScale are bound to that atom's
 * outputs. When Data has no link, those four revert to direct values. A conversion type choice is
 * passed straight to the atom, and OnClean detaches both handlers.
 */
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;
using System.Linq;
using DALMELIO.Models.Base.Specific.Device;
using System;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    public class AtomSettingZmapToImageViewModel : AtomSettingViewModelBase
    {
        #region Fields


        /// <summary>
        /// Both fields are assigned from Atom at the start of InitializeSettingItems.
        /// </summary>
        AtomZmapToImageSetting _setting;
        AtomZmapToImage _atomZmapToImage;
        #endregion
        #region Properties

        public RefItemControlViewModel Data { get; private set; }

        public RefItemControlViewModel Width { get; private set; }

        public RefItemControlViewModel Height { get; private set; }

        public RefItemControlViewModel XScale { get; private set; }

        public RefItemControlViewModel YScale { get; private set; }

        public RefItemControlViewModel ZScale { get; private set; }

        public RefItemControlViewModel Offset { get; private set; }

        public EnumChoiceHeaderViewModel ConvertType { get; set; }

        #endregion



        #region Constructors
        public AtomSettingZmapToImageViewModel(IAtom atom) : base(atom)
        {

        }
        #endregion

        #region Methods
        protected override void InitializeSettingItems()
        {
            var atom = Atom;
            _atomZmapToImage = atom as AtomZmapToImage;
            _setting = atom.Setting as AtomZmapToImageSetting;
            // Descriptions are given as the key strings themselves, and UpdateValue reuses them as
            // labels when it sets references.
            Data = new AtomRefItemControlViewModel(atom, _setting, _setting.Data)
            {
                Description = "Atom.ZmapToImage.Data",
            };
            Width = new AtomRefItemControlViewModel(atom, _setting, _setting.Width)
            {
                Description = "Atom.ZmapToImage.Width"
            };
            Height = new AtomRefItemControlViewModel(atom, _setting, _setting.Height)
            {
                Description = "Atom.ZmapToImage.Height",
            };
            // Scales and offset show six decimals, so a resolution such as 0.000125 is not rounded
            // away.
            XScale = new AtomRefItemControlViewModel(atom, _setting, _setting.XScale)
            {
                Description = "Atom.ZmapToImage.XScale",
                DecimalDigit = 6
            };

            YScale = new AtomRefItemControlViewModel(atom, _setting, _setting.YScale)
            {
                Description = "Atom.ZmapToImage.YScale",
                DecimalDigit = 6
            };
            ZScale = new AtomRefItemControlViewModel(atom, _setting, _setting.ZScale)
            {
                Description = "Atom.ZmapToImage.ZScale",
                DecimalDigit = 6
            };
            Offset = new AtomRefItemControlViewModel(atom, _setting, _setting.Offset)
            {
                Description = "Atom.ZmapToImage.Offset",
                DecimalDigit = 6
            };

            // Only the types returned by GetSupportConvertTypes are offered, boxed as System.Enum
            // for the choice control; the current setting value is preselected.
            var convertTypes = AtomZmapToImage.GetSupportConvertTypes().OfType<System.Enum>().ToList();
            ConvertType = new EnumChoiceHeaderViewModel("Atom.ZmapToImage.ConvertType", convertTypes, _setting.ConvertType);
            ConvertType.SelectItemChanged += ConvertType_SelectItemChanged;
            Data.RefItemChanged += Data_RefItemChanged;

            Items.Add(Data);
            Items.Add(Width);
            Items.Add(Height);
            Items.Add(XScale);
            Items.Add(YScale);
            Items.Add(ZScale);
            Items.Add(Offset);
            Items.Add(ConvertType);

            base.InitializeSettingItems();

        }

        private void Data_RefItemChanged(object sender, RefChangeMode mode, DALMELIO.Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            // Only a change of the linked source triggers rebinding; other change modes are
            // ignored.
            if (mode == RefChangeMode.SourceId)
                UpdateValue();
        }

        private void UpdateValue()
        {
            // A null or empty reference string means Data is not linked to any output.
            var reference = _setting.GetReference(_setting.Data);
            if (!string.IsNullOrEmpty(reference))
            {
                var pageSvc = DALMELIO.Core.ServiceManager.Instance.GetService<IFlowPageService>();
                // The parent id taken from the reference identifies the atom that owns the linked
                // output, which is then looked up in the flow page set.
                IDHelper.ExtractParentId(reference, out var atomId);
                var atom = pageSvc.FlowPageSet.GetAtom(atomId);
                var dataOp = _setting.GetReferencedData<IImage3DData>(_setting.Data);

                {
                    // If the atom is an atom 3d snap, 
                    // we can take some references for existed atom.
                    if (atom is Atom3DSnap atom3dSnap)
                    {
                        // Reference mode is switched on before SetReference binds each item.
                        // YScale and Offset keep their current mode and values.
                        _setting.Width.IsReferenceMode = true;
                        _setting.Height.IsReferenceMode = true;
                        _setting.XScale.IsReferenceMode = true;
                        _setting.ZScale.IsReferenceMode = true;

                        // Binds to the snap atom's outputs named "Width", "Height", "XResolution"
                        // and "ZResolution". A linked atom of any other type leaves these settings
                        // unchanged.
                        _setting.SetReference(_setting.Width, atom3dSnap.OutputItems.GetItemByName("Width").Id, Width.Description);
                        _setting.SetReference(_setting.Height, atom3dSnap.OutputItems.GetItemByName("Height").Id, Height.Description);
                        _setting.SetReference(_setting.XScale, atom3dSnap.OutputItems.GetItemByName("XResolution").Id, XScale.Description);
                        _setting.SetReference(_setting.ZScale, atom3dSnap.OutputItems.GetItemByName("ZResolution").Id, ZScale.Description);
                    }

                }
            }
            else
            {
                // Without a Data link, the four derived items go back to direct values and their
                // references are removed.
                _setting.Width.IsReferenceMode = false;
                _setting.Height.IsReferenceMode = false;
                _setting.XScale.IsReferenceMode = false;
                _setting.ZScale.IsReferenceMode = false;
                _setting.RemoveReference(_setting.Width);
                _setting.RemoveReference(_setting.Height);
                _setting.RemoveReference(_setting.XScale);
                _setting.RemoveReference(_setting.ZScale);
            }
        }

        #region Clean

        protected override void OnClean()
        {
            // Handlers are detached before the base cleanup runs.
            Data.RefItemChanged -= Data_RefItemChanged;
            ConvertType.SelectItemChanged -= ConvertType_SelectItemChanged;
            base.OnClean();
        }
        #endregion

        /// <summary>
        /// A null selection is ignored; otherwise the value is cast to ZmapToImageConvertType and
        /// applied through the atom's SetConvertType.
        /// </summary>
        private void ConvertType_SelectItemChanged(object sender, EventArgs e)
        {
            var selectItem = ConvertType.SelectedItem;
            if (selectItem != null)
                _atomZmapToImage.SetConvertType((ZmapToImageConvertType)selectItem.GetValue());
        }

        #endregion

    }
}
