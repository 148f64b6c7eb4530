/*
 * Extends hand-eye calibration with image saving and a factory for record-to-bitmap containers.
 */
namespace DALMELIO.Core
{
    public interface IVPAlgorithmService: IHandEyeCalibrationService
    {
        void SaveVPImage(IVPImage image, string filePath, int compressionRatio);
        IVPRecord2GDIContainer CreateVPRecord2GDIContainer();
    }
}
