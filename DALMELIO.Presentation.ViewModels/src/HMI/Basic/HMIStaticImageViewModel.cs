/*
 * Edits the settings of a static image tool. InitializeSettingItems reads the tool's
 * HMIStaticImageInputSetting and adds two editors: an image-path reference limited to manual file
 * selection, and a stretch-mode choice. The choice editor reads and writes through the Stretch
 * property, which stores into the setting and raises a change only when the value differs. Any
 * setup failure is written to the running log and then thrown again to the caller.
 */
using System;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.HMI.Tools.StaticImage;

namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    public class HMIStaticImageViewModel : HMIToolThumbnailViewModel

    {
        public VPStretch Stretch
        {
            // Valid only after InitializeSettingItems has assigned _setting.
            get => _setting.ImageStretch;
            set
            {
                if (_setting.ImageStretch != value)
                {
                    _setting.ImageStretch = value;
                    RaisePropertyChanged(nameof(Stretch));
                }
            }
        }

        public RefItemControlViewModel ImagePathVM { get; set; }


        public HMIStaticImageViewModel(IHMITool tool) : base(tool)
        {

        }

        #region Initial
        HMIStaticImageInputSetting _setting;

        protected override void InitializeSettingItems()
        {
            try
            {
                base.InitializeSettingItems();
                _setting = HMITool.InputSetting as HMIStaticImageInputSetting;
                // For another setting type no editors are added, and Items keeps only what the
                // base setup put there.
                if (_setting != null)
                {
                    // The path editor opens a file dialog, accepts only manually entered sources,
                    // and offers the bmp, jpg, png and jpeg patterns under one Image filter entry.
                    ImagePathVM = new HMIRefItemControlViewModel(_setting, _setting.ImagePath)
                    {
                        Description = "HMI.StaticImage.ImagePath",
                        DirectoryMode = DirectoryMode.OpenFile,
                        DataSourceFilter = DataSource.Manual,
                        FileFilter = "Image|*.bmp;*.jpg;*.png;*jpeg",

                    };

                    Items.Add(ImagePathVM);
                    // The setter lambda goes through Stretch so the change notification fires; the
                    // choice value arrives as object and is cast to VPStretch.
                    EnumSettableChoiceHeaderViewModel vm = new EnumSettableChoiceHeaderViewModel("HMI.StaticImage.Stretch",
                                                               typeof(VPStretch),
                                                               (v) =>
                                                               {
                                                                   Stretch = (VPStretch)v;
                                                               },
                                                               () =>
                                                               {
                                                                   return Stretch;
                                                               });
                    Items.Add(vm);

                }
            }
            catch (Exception ex)
            {
                // Logs under the INIT module with a source name, a fixed code string and the full
                // exception text before rethrowing.
                Models.Base.Specific.Log.RunningLog.WriteError(Core.Enums.VPModule.INIT, "HMIStaticImage", "0x00820000", ex.ToString());
                throw ex;
            }


        }
        #endregion
    }
}
