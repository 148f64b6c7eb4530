/*
 * Links pin-setting procedures to VisionPro in two ways. Factory methods create the calibration,
 * pattern-alignment and pin-search executors for an atom and return their setting view models. The
 * image helpers unwrap an IImage to the ICogImage held in its Control, then list coordinate space
 * names, convert a transform or produce a bitmap. Each image helper falls back when the image is
 * not an IICogImage whose Control is an ICogImage: an empty list, the identity transform, or null.
 */
using Cognex.VisionPro;
using System.Collections.Generic;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.DLSetPin;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt
{
    public class CogDLSetPinService : ICogDLSetPinService
    {
        public bool NormalMethodEnable => true;

        public string PixelSpaceName => "#";

        public ICalibrationExecutor CreateCalibrationExecutor(IAtom atom)
        {
            return new Models.Atoms.Connector.DLSetPin.CalibrationExecutor(atom);
        }

        /// <summary>
        /// The executor is cast with as to the concrete CalibrationExecutor, so it must be one made
        /// by CreateCalibrationExecutor; any other type becomes null before CreateSettingVM is
        /// called.
        /// </summary>
        public ViewModel CreateCalibrationSettingVM(ICalibrationExecutor executor)
        {
            return (executor as Models.Atoms.Connector.DLSetPin.CalibrationExecutor).CreateSettingVM();
        }

        public IPMAlignExecutor CreatePMAlignExecutor(IAtom atom)
        {
            return new Models.Atoms.Connector.DLSetPin.PMAlignExecutor(atom);
        }

        public ISearchPinExecutor CreateSearchPinExecutor(IAtom atom)
        {
            return new Models.Atoms.Connector.DLSetPin.SearchPinExecutor(atom);
        }

        public List<string> GetAvailableInputSpaceNames(DALMELIO.Core.IImage image)
        {
            var cogImage = (image as DALMELIO.Core.IICogImage)?.Control as ICogImage;

            if (cogImage != null)
            {
                // Collects every child space name under the root, using long route names, and
                // copies them into a new List<string> for the caller.
                var tree = cogImage.CoordinateSpaceTree.AllChildNames(CogCoordinateSpaceTree.RootName, CogSpaceTreePathnameConstants.RouteLongName, false);
                List<string> result = new List<string>();
                for (int i = 0; i < tree.Count; i++)
                {
                    result.Add(tree[i]);
                }
                return result;
            }
            return new List<string>();
        }

        public ViewModel CreatePMAlignSettingVM(IPMAlignExecutor executor)
        {
            // As with calibration, only an executor created by CreatePMAlignExecutor passes the
            // cast to the concrete type.
            return (executor as Models.Atoms.Connector.DLSetPin.PMAlignExecutor).GetPMAlignSettingVM();
        }

        public VPTransform GetTransform(DALMELIO.Core.IImage image, string from, string to)
        {
            var cogImage = (image as DALMELIO.Core.IICogImage)?.Control as Cognex.VisionPro.ICogImage;
            // The library call receives the names as (to, from), the reverse of this method's
            // parameter order. Its result is cast to CogTransform2DLinear before conversion to
            // VPTransform.
            return cogImage != null ? CogService.CogTransform2DLinearToVPTransform(cogImage.GetTransform(to, from) as CogTransform2DLinear) : VPTransform.Identity;
        }

        public DALMELIO.Core.IBitmap ConvertToBmp(DALMELIO.Core.IImage image)
        {
            var cogImage = (image as DALMELIO.Core.IICogImage)?.Control as Cognex.VisionPro.ICogImage;
            return cogImage != null ? new DALMELIO.Windows.Infrastructure.BitmapContainer(cogImage.ToBitmap()) : null;
        }

        public void Dispose()
        {
        }
    }
}
