/*
 * Tests a Type with IsHalconImage or IsHalconRecord and converts images; the IDisposable that
 * VPImageToHalconImage returns is the argument type HalconImageToBitmap takes.
 */
using System;

using DALMELIO.Core;

namespace DALMELIO.Models.Base.Specific
{
    public interface IHalconService
    {
        bool IsHalconImage(Type type);

        bool IsHalconRecord(Type type);

        IDisposable VPImageToHalconImage(IVPImage vpImage);

        IBitmap HalconImageToBitmap(IDisposable hImage);
    }
}
