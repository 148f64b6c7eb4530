/*
 * Groups the three option enums used by the camera setting and view model. Each member carries a
 * TranslaterDescription key.
 */
using DALMELIO.Core.Utilities;
using DALMELIO.Models.Base.Specific.Device;
namespace DALMELIO.TalvoDor
{
    public class TalvoDorEnum
    {


        /// <summary>
        /// Only Off and Once exist. The view model sends Once to start a single run and keeps Off
        /// in the saved setting.
        /// </summary>
        public enum AutoWhiteBalanceEnum
        {
            //
            // Summary:
            //     Off.
            [TranslaterDescription("Camera.AutoWhiteBalance.Off")]
            Off = 0,
            //
            // Summary:
            //     Once.
            [TranslaterDescription("Camera.AutoWhiteBalance.Once")]
            Once = 1,
        }
        /// <summary>
        /// NotSupport is 0xFF (255), set apart from the methods numbered 0 to 2, and is the
        /// starting value in the setting.
        /// </summary>
        public enum DemosaicEnum
        {
            //
            // Summary:
            //     Nearest Neighbo.
            [TranslaterDescription("Camera.NearestNeighbo")]
            NearestNeighbo = 0,
            //
            // Summary:
            //     Bilinear.
            [TranslaterDescription("Camera.Bilinear")]
            Bilinear = 1,
            //
            // Summary:
            //     Edge Sensing.
            [TranslaterDescription("Camera.EdgeSensing")]
            EdgeSensing = 2,
            //
            // Summary:
            //     Not Support.
            [TranslaterDescription("Camera.NotSupport")]
            NotSupport = 0xFF,

        }
        /// <summary>
        /// Numbered 0 to 2 in red, green, blue order, matching the R, G and B ratio properties.
        /// </summary>
        public enum WhiteBalanceRatioSelectEnum
        {
            // Summary:
            //     red.
            [TranslaterDescription("Camera.WhiteBalanceRatioR")]
            Red = 0,
            //
            // Summary:
            //     green.
            [TranslaterDescription("Camera.WhiteBalanceRatioG")]
            Green = 1,
            //
            // Summary:
            //     blue.
            [TranslaterDescription("Camera.WhiteBalanceRatioB")]
            Blue = 2,
        }



    }


}
