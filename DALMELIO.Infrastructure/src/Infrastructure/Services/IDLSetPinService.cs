/*
 * Declares disposable pin-setting services that create calibration, PMAlign and pin-search
 * executors for an atom, and build setting view models for the first two. They also resolve
 * transforms between named spaces of an image, list its input space names, and convert an image to
 * a bitmap.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.DLSetPin;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Infrastructure.Services
{
    public interface IDLSetPinService : IDisposable
    {
        bool NormalMethodEnable { get; }
        string PixelSpaceName { get; }
        /// <summary>
        /// from and to name the source and target spaces of the returned VPTransform.
        /// </summary>
        VPTransform GetTransform(IImage image, string from, string to);
        ICalibrationExecutor CreateCalibrationExecutor(IAtom atom);
        IPMAlignExecutor CreatePMAlignExecutor(IAtom atom);
        ISearchPinExecutor CreateSearchPinExecutor(IAtom atom);
        /// <summary>
        /// A settings view model is built from an executor, so the executor must be created first.
        /// </summary>
        ViewModel CreateCalibrationSettingVM(ICalibrationExecutor executor);
        ViewModel CreatePMAlignSettingVM(IPMAlignExecutor executor);
        List<string> GetAvailableInputSpaceNames(IImage image);
        IBitmap ConvertToBmp(IImage image);
    }

    /// <summary>
    /// The pin-setting service built on the platform's own algorithms.
    /// </summary>
    public interface IVPDLSetPinService : IDLSetPinService
    {
    }

    /// <summary>
    /// The pin-setting service built on the vision-library tools.
    /// </summary>
    public interface ICogDLSetPinService : IDLSetPinService
    {
    }

}
