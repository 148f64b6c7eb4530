/*
 * Builds the base settings page for the four-sides center atom. It holds one reference picker for
 * the input image and four geometry reference pickers for the up, down, left and right lines, each
 * bound to the matching reference on the shared setting object. When the image reference is
 * removed or its source changes, the image is resolved through the setting and pushed into the
 * parent's current record; a new source also resets zoom to fit. A command opens a demo window
 * modally, and OnClean releases all five pickers before the base class cleans up.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using DALMELIO.Algorithm.FourSidesSeekCenter.Models;
using DALMELIO.Algorithm.ViewModels;
using DALMELIO.Algorithm.ViewModels.Geometry;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.FourSidesSeekCenter.ViewModels
{
    public class AtomFourSidesSeekCenterBasePageViewModel : AtomAlgoSettingPageViewModel
    {
        /// <summary>
        /// The same setting object the pickers are bound to; the image-change handler reads the
        /// referenced image through it.
        /// </summary>
        private AtomFourSidesSeekCenterSetting _setting;
        public override string DataTemplateKey => "AtomAlgo.Algorithm.FourSidesSeekCenter.BasePage.DataTemplate";
        /// <summary>
        /// Built anew on each get and virtual, so a subclass can widen or narrow the list; the
        /// image picker accepts IVPImage plus the VPImage8Gray and VPImage24Color types.
        /// </summary>
        protected virtual List<Type> CompatibleImageType
        {
            get
            {
                return new List<Type>
                {
                    typeof(IVPImage),
                    typeof(VPImage8Gray),
                    typeof(VPImage24Color)
                };
            }
        }

        public AtomRefItemControlViewModel InputImageVM
        {
            get;
            set;
        }

        public GeometryRefInputControlViewModel LineUpVM
        {
            get;
            set;
        }

        public GeometryRefInputControlViewModel LineDownVM
        {
            get;
            set;
        }
        public GeometryRefInputControlViewModel LineLeftVM
        {
            get;
            set;
        }
        public GeometryRefInputControlViewModel LineRightVM
        {
            get;
            set;
        }

        public ICommand OpenPopupWindowCommand
        {
            get;
            set;
        }

        public AtomFourSidesSeekCenterBasePageViewModel(AtomAlgoSettingViewModelBase parent, AtomFourSidesSeekCenterSetting setting)
            : base(parent)
        {
            Description = "Atom.Algorithm2D.BaseSetting";
            _setting = setting;
            this.Parent = parent;
            this.VMType = AlgoPageViewModelType.Base;
            // The button shows both text and icon, and its action is OnOpenPopupWindowDemo.
            OpenPopupWindowCommand = new DALMELIO.Infrastructure.Commands.ButtonCommand("OpenPopupWindowDemo", OnOpenPopupWindowDemo)
            {
                IsShowText = true,
                Icon = "FourSidesSeekCenter",
                Description = "OpenPopupWindowDemo"
            };
            // The setting is cast to IInputSetting through object for the picker, which starts on
            // the reference held in setting.InputImage.
            var inputImageVM = new AtomRefItemControlViewModel(parent.Atom, (IInputSetting)(object)setting, setting.InputImage, null);
            inputImageVM.CompatibleTypes = CompatibleImageType;
            inputImageVM.Description = "Atom.Algorithm2D.ImageSource";
            InputImageVM = inputImageVM;
            // Attached only after the picker is fully set up, so changes made during setup above
            // reach no handler here.
            InputImageVM.RefItemChanged += InputImageVM_RefItemChanged;

            // Each line picker shares the atom and setting but binds a different reference field;
            // labels are translated once, when the page is built.
            LineUpVM = new GeometryRefInputControlViewModel(parent.Atom, setting, setting.RefLineUp)
            {
                Description = TranslateHelper.Translate("Atom.FourSidesSeekCenter.LineUp", true, false)
            };

            LineDownVM = new GeometryRefInputControlViewModel(parent.Atom, setting, setting.RefLineDown)
            {
                Description = TranslateHelper.Translate("Atom.FourSidesSeekCenter.LineDown", true, false)
            };

            LineLeftVM = new GeometryRefInputControlViewModel(parent.Atom, setting, setting.RefLineLeft)
            {
                Description = TranslateHelper.Translate("Atom.FourSidesSeekCenter.LineLeft", true, false)
            };

            LineRightVM = new GeometryRefInputControlViewModel(parent.Atom, setting, setting.RefLineRight)
            {
                Description = TranslateHelper.Translate("Atom.FourSidesSeekCenter.LineRight", true, false)
            };
        }

        /// <summary>
        /// Only Removed and SourceId are handled; every other mode leaves the record and zoom
        /// untouched.
        /// </summary>
        private void InputImageVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            switch (mode)
            {
                case RefChangeMode.Removed:
                case RefChangeMode.SourceId:
                    // If the lookup returns anything that is not an IVPImage, the as cast yields
                    // null and SetImage is passed null.
                    IVPImage vPImage = _setting.GetReferencedData(InputImageVM.RefItem) as IVPImage;
                    base.Parent.CurrentRecordVM.Record.SetImage(vPImage);
                    // Zoom is reset only when a new source is picked, so removing the image keeps
                    // the current zoom.
                    if (mode == RefChangeMode.SourceId)
                    {
                        base.Parent.RecordsVM.ZoomMode = Presentation.ViewModels.ZoomMode.Fit;
                    }
                    break;
            }
        }

        /// <summary>
        /// Cleans the five pickers made in the constructor, then lets the base class run its own
        /// cleanup.
        /// </summary>
        protected override void OnClean()
        {
            InputImageVM.Clean();
            LineUpVM.Clean();
            LineDownVM.Clean();
            LineLeftVM.Clean();
            LineRightVM.Clean();
            base.OnClean();
        }

        /// <summary>
        /// The argument is ignored; ShowDialog blocks the caller until the demo window is closed.
        /// </summary>
        public void OnOpenPopupWindowDemo(object obj)
        {
            Algorithm.FourSidesSeekCenter.UserControls.OpenWindowDemo demo = new Algorithm.FourSidesSeekCenter.UserControls.OpenWindowDemo();
            demo.ShowDialog();
        }
    }
}
