/*
 * Converts between Halcon image objects and the application's bitmap and VP image types through
 * VPHalconHelper. It also answers exact-type checks for Halcon images and records. Each call works
 * only on its own argument and keeps no state.
 */
using System;

namespace DALMELIO.HalconTools
{
    using Presentation.ViewModels.Preview;
    using DALMELIO.Core;
    using DALMELIO.HalconTools.Models;
    using DALMELIO.HalconTools.Models.Base;
    using DALMELIO.HalconTools.Models.HMI.Record;
    using DALMELIO.HalconTools.ViewModels;
    using DALMELIO.HalconTools.ViewModels.HalconRecordCreator;
    using DALMELIO.Infrastructure;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Factory;
    using DALMELIO.Models.Base.Specific.HMI;
    using DALMELIO.Presentation.ViewModels.AtomSetting;
    using DALMELIO.Windows.Infrastructure;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.HalconTools.ViewModels.HMI.Record;
    using System.Windows;
    using HalconDotNet;

    public class HalconService : IHalconService
    {
        /// <summary>
        /// Takes any IDisposable but converts only an HObject whose Halcon object class is "image".
        /// Any other class, such as a region, throws with its class name, and a non-Halcon value
        /// throws without one. The object is wrapped in an HImage for the helper, and the resulting
        /// System.Drawing.Bitmap is returned inside a BitmapContainer.
        /// </summary>
        public IBitmap HalconImageToBitmap(IDisposable hImage)
        {
            if (hImage is HObject image)
            {
                HTuple className;
                HOperatorSet.GetObjClass(image, out className);
                if (className == "image")
                {
                    System.Drawing.Bitmap testImage = VPHalconHelper.PraseHImageToVPImage(new HImage(image));
                    return new BitmapContainer(testImage);
                }

                throw new ArgumentException("Invalid Halcon image type : " + className.S);
            }

            throw new ArgumentException("Invalid Halcon image type");
        }

        public IDisposable VPImageToHalconImage(IVPImage vpImage)
        {
            IDisposable halconImage = VPHalconHelper.PraseVpImageToHImage(vpImage);
            return halconImage;
        }

        public bool IsHalconImage(Type type)
        {
            // Compares exact types, so a type derived from HImage does not match.
            return type == typeof(HImage);
        }

        public bool IsHalconRecord(Type type)
        {
            return type == typeof(HalconRecord);
        }
    }

}
