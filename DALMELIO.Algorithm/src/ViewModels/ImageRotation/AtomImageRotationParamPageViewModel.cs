/*
 * Builds the image-rotation parameter page. Six property view models read and write fields of
 * AtomSettingImageRotation through getter and setter delegates. UpdateChannelsVM rebuilds Items
 * with scale and crop mode. When the mode is FillConstant it also adds the gray fill value for a
 * VPImage8Gray image, or the three channel fill values for a VPImage24Color image. The owning
 * settings view model calls UpdateChannelsVM when the input image changes, and changing the crop
 * mode calls it again with the cached image.
 */
using WelmeFen;
using DALMELIO.Algorithm.Models.ImageRotation;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.ImageRotation
{
    /// <summary>
    /// 图像旋转算子的【参数设置】页
    /// </summary>
    public class AtomImageRotationParamPageViewModel : AtomAlgoSettingPageViewModel
    {
        /// <summary>
        /// Taken from parent.Atom.Setting; the setter delegates below write straight into it.
        /// </summary>
        private AtomSettingImageRotation _setting;

        /// <summary>
        /// 目标区域裁图模式
        /// </summary>
        public EnumSettableChoiceHeaderViewModel CropModeVM { get; set; }
        /// <summary>
        /// 缩放倍数
        /// </summary>
        public DoubleTextBoxHeaderViewModel ScaleVM { get; set; }

        /// <summary>
        /// Gray图填充值
        /// </summary>
        public IntTextBoxHeaderViewModel FillGrayVM { get; set; }

        /// <summary>
        /// RGB图填充值—0
        /// </summary>
        public IntTextBoxHeaderViewModel FillChannel0VM { get; set; }
        /// <summary>
        /// RGB图填充值—1
        /// </summary>
        public IntTextBoxHeaderViewModel FillChannel1VM { get; set; }
        /// <summary>
        /// RGB图填充值—2
        /// </summary>
        public IntTextBoxHeaderViewModel FillChannel2VM { get; set; }

        public AtomImageRotationParamPageViewModel(AtomAlgoSettingViewModelBase parent)
        {
            Description = "Atom.Algorithm2D.AlgorithmParameter";
            VMType = AlgoPageViewModelType.AlgoSetting;
            _setting = parent.Atom.Setting as AtomSettingImageRotation;
            InitSettingViewModels();
        }

        private void InitSettingViewModels()
        {
            // Changing the crop mode stores it, then rebuilds Items from cachedImage so the fill
            // fields appear or disappear at once.
            CropModeVM = new EnumSettableChoiceHeaderViewModel("Atom.Algorithm2D.ImageRotation.CropMode", typeof(DalreNo_Enum_ImageRotation_cropMode), (x) => { _setting.CropMode = (DalreNo_Enum_ImageRotation_cropMode)x; UpdateChannelsVM(cachedImage); }, () => _setting.CropMode);
            // The scale factor is bounded to the range 0.1 to 100.
            ScaleVM = new DoubleTextBoxHeaderViewModel("Atom.Algorithm2D.ImageRotation.Scale", x => _setting.Scale = x, () => _setting.Scale)
            {
                MinValue = 0.1,
                MaxValue = 100
            };
            // The 0 to 255 range matches the byte the value is cast to when it is stored.
            FillGrayVM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageRotation.FillGray", (x) => _setting.FillGray = (byte)x, () => _setting.FillGray)
            {
                MinValue = 0,
                MaxValue = 255
            };
            FillChannel0VM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageRotation.FillChannel0", (x) => _setting.FillChannel0 = (byte)x, () => _setting.FillChannel0)
            {
                MinValue = 0,
                MaxValue = 255
            };
            FillChannel1VM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageRotation.FillChannel1", (x) => _setting.FillChannel1 = (byte)x, () => _setting.FillChannel1)
            {
                MinValue = 0,
                MaxValue = 255
            };
            FillChannel2VM = new IntTextBoxHeaderViewModel("Atom.Algorithm2D.ImageRotation.FillChannel2", (x) => _setting.FillChannel2 = (byte)x, () => _setting.FillChannel2)
            {
                MinValue = 0,
                MaxValue = 255
            };
        }
        /// <summary>
        /// Last non-null image passed to UpdateChannelsVM, reused when the crop mode changes.
        /// </summary>
        public IVPImage cachedImage;

        /// <summary>
        /// Example: in FillConstant mode with a VPImage24Color image, Items becomes Scale,
        /// CropMode, FillChannel0, FillChannel1, FillChannel2. In any other mode, Items is only
        /// Scale and CropMode.
        /// </summary>
        public void UpdateChannelsVM(IVPImage image)
        {
            // A null argument leaves the cache unchanged, but the type tests below use the
            // argument itself, so a null image adds no fill fields.
            if (image != null)
            {
                cachedImage = image;
            }
            DalreNo_Enum_ImageRotation_cropMode rotateMode = _setting.CropMode;
            
            // Items is rebuilt from scratch on each call, so repeated calls never duplicate
            // entries.
            Items.Clear();
            Items.Add(ScaleVM);
            Items.Add(CropModeVM);

            if(rotateMode == DalreNo_Enum_ImageRotation_cropMode.FillConstant)
            {
                if(image is VPImage8Gray)
                {
                    Items.Add(FillGrayVM);
                }
                else if (image is VPImage24Color)
                {
                    Items.Add(FillChannel0VM);
                    Items.Add(FillChannel1VM);
                    Items.Add(FillChannel2VM);
                }
            }
        }

    }
}
