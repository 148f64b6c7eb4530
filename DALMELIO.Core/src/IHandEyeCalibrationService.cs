/*
 * Gathers the hand-eye calibration operations. It provides factories for checkerboard parameters,
 * checkerboard data, calibration processors and calibration data. It also copies checkerboard
 * settings into calibration data, builds main and sub N-point pairs from calibration steps,
 * calibrates a sub camera stand against a main one and saves the results. Finally, it reads input
 * images and records from input settings and opens the advanced checkerboard and calibration-data
 * windows.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core.HandEye;

namespace DALMELIO.Core
{
	public interface IHandEyeCalibrationService
	{
		ICheckerboardParameter CreateCheckerboardParameter();

		ICheckerboardData CreateCheckerboardData();

		ICalibProcessor CreateCalibProcessor();

		ICalibData CreateCalibData();

		void UpdateCheckerboardParameterToCalibData(ICalibData calibData, ICheckerboardParameter checkerboardParameter);

		void UpdateParameterFromCheckerboardTool(ICameraStand sourceStand, IList<ICameraStand> otherStands, ICheckerboardParameter checkerboardParameter);

		void SaveCalibData(ICalibData calibData, string filePath,bool needDistortionCorrection);

		/// <summary>
		/// subSiteCalibData is passed by ref, so the implementation may replace the caller's object
		/// rather than only fill it.
		/// </summary>
		void CalibSubCameraStandNPoint(ICalibData mainSiteCalibData, ref ICalibData subSiteCalibData, double offsetX, double offsetY, IVPImage image, bool needCheckerboard);

		void SaveCalibFile(object atom, IList<ICameraStand> stands);

		IVPImage GetInputImage(object inputSetting, IRefItem imageSourceRefItem);

		IVPRecord GetCustomRecord(object inputSetting, IRefItem customRecordRefItem);

		void ShowAdvancedCheckerboardWindow(ICalibManager calibManager,ICameraStand cameraStannd);

		IList<NPointPair> GetMainNPointPairs(IList<ICalibStep> calibSteps, ICalibData calibData);

		IList<NPointPair> GetSubNPointPairs(IList<ICalibStep> calibSteps, ICalibData calibData, IMainCameraStand mainCameraStand, IList<double> robotRs);

		void ShowAdvancedCalibDataWindow(ICalibManager calibManager,ICameraStand cameraStand);

		Type GetImageType();

		Type GetRecordType();

		object CreateCalibrationNavigateManagerViewModel(ICalibManager calibManager);

		string GetConfigFileExtension();
	}
}
