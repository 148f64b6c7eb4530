/*
 * Registers this algorithm plugin's parts with the host's shared services at startup. Initialize
 * first sets the image library's system options and converts a splash background image if the file
 * exists. Any failure in that first block is logged rather than rethrown, and the rest of the
 * setup still runs. It then adds a XAML resource dictionary, maps key strings to factories that
 * build atoms, and maps atom runtime types to settings view-model factories. It also registers an
 * HMI tool, a preview view model, two services and a Z-map converter. Last, each custom data type
 * goes to RegisterType, which records the type, its array and its List form in the type service.
 */
using BelreTra.Common;
using BelreTra.Common.Params;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Blob;
using DALMELIO.Algorithm.Models.Calibration;
using DALMELIO.Algorithm.Models.Caliper;
using DALMELIO.Algorithm.Models.ELClassify;
using DALMELIO.Algorithm.Models.Color;
using DALMELIO.Algorithm.Models.DeepLearning;
using DALMELIO.Algorithm.Models.Decoder;
using DALMELIO.Algorithm.Models.FindFit;
using DALMELIO.Algorithm.Models.Fixture;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Algorithm.Models.HMI.Record;
using DALMELIO.Algorithm.Models.Histogram;
using DALMELIO.Algorithm.Models.ImageCropping;
using DALMELIO.Algorithm.Models.ImageFilter;
using DALMELIO.Algorithm.Models.ImageRotation;
using DALMELIO.Algorithm.Models.InvertSpace;
using DALMELIO.Algorithm.Models.BRADADEX;
using DALMELIO.Algorithm.Models.PixelMap;
using DALMELIO.Algorithm.Models.PMAlign;
using DALMELIO.Algorithm.Models.PMAlignConfirm;
using DALMELIO.Algorithm.Models.Record;
using DALMELIO.Algorithm.Models.Tools3D.AnglePlanePlane;
using DALMELIO.Algorithm.Models.Tools3D.HeightCalculator;
using DALMELIO.Algorithm.Models.Tools3D.MergePyramid;
using DALMELIO.Algorithm.Models.Tools3D.PlaneEstimator;
using DALMELIO.Algorithm.Models.Tools3D.PyramidCalibration;
using DALMELIO.Algorithm.Models.Tools3D.UsePyramidCalibration;
using DALMELIO.Algorithm.Models.Tools3D.VolumeCalculator;
using DALMELIO.Algorithm.ViewModels.AlgoToolsPreview;
using DALMELIO.Algorithm.ViewModels.Blob;
using DALMELIO.Algorithm.ViewModels.BlobEx;
using DALMELIO.Algorithm.ViewModels.Calibration.CheckerBoard;
using DALMELIO.Algorithm.ViewModels.Calibration.NPoint;
using DALMELIO.Algorithm.ViewModels.Calibration.UseCalibration;
using DALMELIO.Algorithm.ViewModels.Caliper;
using DALMELIO.Algorithm.ViewModels.ELClassify;
using DALMELIO.Algorithm.ViewModels.Color.ColorExtract;
using DALMELIO.Algorithm.ViewModels.Color.ColorMatch;
using DALMELIO.Algorithm.ViewModels.Color.ConvertImage;
using DALMELIO.Algorithm.ViewModels.DeepLearning.Classify;
using DALMELIO.Algorithm.ViewModels.DeepLearning.Detection;
using DALMELIO.Algorithm.ViewModels.DeepLearning.OCR;
using DALMELIO.Algorithm.ViewModels.DeepLearning.Segment;
using DALMELIO.Algorithm.ViewModels.Decoder;
using DALMELIO.Algorithm.ViewModels.FindFit.FindCircle;
using DALMELIO.Algorithm.ViewModels.FindFit.FindLine;
using DALMELIO.Algorithm.ViewModels.FindFit.FitCircle;
using DALMELIO.Algorithm.ViewModels.FindFit.FitLine;
using DALMELIO.Algorithm.ViewModels.Fixture;
using DALMELIO.Algorithm.ViewModels.Geometry.Creation;
using DALMELIO.Algorithm.ViewModels.Geometry.Distance;
using DALMELIO.Algorithm.ViewModels.Geometry.GuideLine;
using DALMELIO.Algorithm.ViewModels.Geometry.Intersection;
using DALMELIO.Algorithm.ViewModels.HMI.Record;
using DALMELIO.Algorithm.ViewModels.Histogram;
using DALMELIO.Algorithm.ViewModels.ImageCropping;
using DALMELIO.Algorithm.ViewModels.ImageFilter;
using DALMELIO.Algorithm.ViewModels.ImageRotation;
using DALMELIO.Algorithm.ViewModels.InvertSpace;
using DALMELIO.Algorithm.ViewModels.BRADADEX;
using DALMELIO.Algorithm.ViewModels.PixelMap;
using DALMELIO.Algorithm.ViewModels.PMAlign;
using DALMELIO.Algorithm.ViewModels.PMAlignConfirm;
using DALMELIO.Algorithm.ViewModels.Record.CreateRecord;
using DALMELIO.Algorithm.ViewModels.Record.LabelGraphic;
using DALMELIO.Algorithm.ViewModels.Snap;
using DALMELIO.Algorithm.ViewModels.Tools3D.AnglePlanePlane;
using DALMELIO.Algorithm.ViewModels.Tools3D.HeightCalculator;
using DALMELIO.Algorithm.ViewModels.Tools3D.MergePyramid;
using DALMELIO.Algorithm.ViewModels.Tools3D.PlaneEstimator;
using DALMELIO.Algorithm.ViewModels.Tools3D.PyramidCalibration;
using DALMELIO.Algorithm.ViewModels.Tools3D.UsePyramidCalibration;
using DALMELIO.Algorithm.ViewModels.Tools3D.VolumeCalculator;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.HandEye;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;
using DALMELIO.Windows.Infrastructure;
using DALMELIO.Algorithm.Models.BlobEx;

namespace DALMELIO.Algorithm
{
    /// <summary>
    /// Host plugin entry point; apart from a static dictionary and a flag it holds no state, and
    /// all of its setup work happens in Initialize.
    /// </summary>
    public class AlgorithmImplementPlugin : IPlugin
    {
        /// <summary>
        /// Key=算子类型Factory中的Type，Value=控件的StaticResource中
        /// </summary>
        public static Dictionary<Type, string> AlgSettingControlTemplateDict = new Dictionary<Type, string>();

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Reports a fixed plugin version of 1; nothing else in the class affects it.
        /// </summary>
        public int GetVersion()
        {
            return 1;
        }

        /// <summary>
        /// Setup runs in one pass in a fixed order: library options, theme resources, atom
        /// creators, settings view-model creators, HMI and preview registration, services, and
        /// custom types. Only the first block is inside try/catch. A missing service or a failing
        /// registration after it throws straight out of Initialize, and the steps after it do not
        /// run. Each GetService result is used without a null check.
        /// </summary>
        public void Initialize()
        {

            // Failures in the license call, the speed option, reading the configured path or
            // loading the bitmap all land in the catch below. The plugin therefore still registers
            // its atoms even when the image library could not be configured.
            try
            {

                // The license is set before the speed option, and both are set before the image
                // conversion below calls into the library.
                BradadexOperatorSet.BradadexSetSystem(EBradadexSysParamType.SystemLicense, EBradadexSysValueType.LicenceCommercial);
                BradadexOperatorSet.BradadexSetSystem(EBradadexSysParamType.IncreaseSpeed, EBradadexSysValueType.Level2);//提速模式默认开启
                // The path is read from the "Splash" section under the "BackgroundPath" key, with
                // a relative path passed as the third argument.
                var background = ResourceManager.GetValue<string>("Splash", "BackgroundPath", @"..\etc\themes\splash\Background.jpg");
                // Path.Combine returns the configured value unchanged when it is absolute, and
                // RootPath is then ignored. With the relative value the ".." segment climbs out of
                // RootPath. For example, a root of X:\App\bin gives
                // X:\App\bin\..\etc\themes\splash\Background.jpg, which is
                // X:\App\etc\themes\splash\Background.jpg.
                var path = Path.Combine(DALMELIO.Core.ServiceManager.RootPath, background);
                // A missing file skips the conversion without any log entry; only exceptions reach
                // the logger.
                if (File.Exists(path))
                {
                    // The Bitmap is constructed only on this branch, so a missing file never
                    // causes a load exception.
                    BradadexImageExtesion.ToBradadexImage(new Bitmap(path));
                }
            }
            catch (Exception ex)
            {
                // ToString includes the exception type, message and stack trace in the error log;
                // execution then continues with the resource and atom registration below.
                Logger.WriteLineError("初始化MVP系统失败：" + ex.ToString());
            }

            // One resource dictionary is added under this plugin key: a pack URI into this
            // assembly's Resources/Specific.xaml, the only entry in the list.
            ServiceManager.Instance.GetService<IThemeManager>().AddPluginResources("AlgorithmImplement2DPlugin",
               new List<Uri>
                {
                    new Uri("pack://application:,,,/DALMELIO.Algorithm;component/Resources/Specific.xaml", UriKind.RelativeOrAbsolute),
                });

            // Each RegisterCreator call maps a key string to a lambda that builds a new atom every
            // time it runs; the lambda's argument s is never used. The short "Algorithm." keys
            // from SnapVP through FitCircle each have a category-prefixed twin further down that
            // builds the same class. Either key therefore yields the same kind of atom.
            IAtomFactoryManager atomFactoryManager = ServiceManager.Instance.GetService<IAtomFactoryManager>();
            atomFactoryManager.RegisterCreator("Algorithm.SnapVP", s => new AtomSnapVP());
            atomFactoryManager.RegisterCreator("Algorithm.LabelGraphics", s => new Models.Record.AtomLabelGraphicsVP());
            atomFactoryManager.RegisterCreator("Algorithm.FindLine", s => new Models.FindFit.AtomFindLine());//Algorithm2D_VPFixture.FindLine是和20000一样的
            atomFactoryManager.RegisterCreator("Algorithm.FindCircle", s => new Models.FindFit.AtomFindCircle());//Algorithm2D_VPFixture.FindCircle是和20000一样的
            atomFactoryManager.RegisterCreator("Algorithm.PMAlign", s => new Models.PMAlign.AtomPMAlign());//Algorithm2D_VPFixture.PMAlign是和20000一样的
            atomFactoryManager.RegisterCreator("Algorithm.CoordinateTransform", s => new Models.Fixture.AtomFixture());
            atomFactoryManager.RegisterCreator("Algorithm.GeometryCreation", s => new Models.Geometry.AtomGeometryCreation());//Algorithm2D_VPGeometry.GeometryCreation是和20000一样的
            atomFactoryManager.RegisterCreator("Algorithm.GeometryIntersection", s => new Models.Geometry.AtomGeometryIntersection());//Algorithm2D_VPGeometry.GeometryIntersection是和20000一样的
            atomFactoryManager.RegisterCreator("Algorithm.CheckerBoard", s => new Models.Calibration.AtomCheckerboard());//Algorithm2D_VPCalibration.CheckerBoard是和20000一样的
            atomFactoryManager.RegisterCreator("Algorithm.CaliperTool", s => new Models.Caliper.AtomCaliper());//Algorithm2D_VPFixture.CaliperTool是和20000一样的
            atomFactoryManager.RegisterCreator("Algorithm.Blob", s => new Models.Blob.AtomBlob());//Algorithm2D_VPFixture.Blob是和20000一样的
            atomFactoryManager.RegisterCreator("Algorithm.UseCheckerBoard", s => new AtomUseCalibration());//Algorithm2D_VPCalibration.UseCheckerBoard是和20000一样的
            atomFactoryManager.RegisterCreator("Algorithm.GeometryDistance", s => new Models.Geometry.AtomGeometryDistance());//Algorithm2D_VPMeasurement.GeometryDistance是和20000一样的
            atomFactoryManager.RegisterCreator("Algorithm.NPoint", s => new Models.Calibration.AtomNPoint());//Algorithm2D_VPCalibration.NPoint是和20000一样的
            atomFactoryManager.RegisterCreator("Algorithm.GeometryGuideLine", s => new Models.Geometry.AtomGeometryGuideLine());//Algorithm2D_VPGeometry.GeometryGuideLine是和20000一样的
            atomFactoryManager.RegisterCreator("Algorithm.CreateResultRecord", s => new Models.Record.AtomCreateRecord());
            atomFactoryManager.RegisterCreator("Algorithm.ImageFilter", s => new Models.ImageFilter.AtomImageFilter());
            atomFactoryManager.RegisterCreator("Algorithm.Histogram", s => new Models.Histogram.AtomHistogram());
            atomFactoryManager.RegisterCreator("Algorithm.InvertSpace", s => new Models.InvertSpace.AtomInvertSpace());//Algorithm2D_VPFixture.InvertSpace是和20000一样的
            atomFactoryManager.RegisterCreator("Algorithm.FitLine", s => new Models.FindFit.AtomFitLine());//Algorithm2D_VPGeometry.FitLine是和20000一样的
            atomFactoryManager.RegisterCreator("Algorithm.FitCircle", s => new Models.FindFit.AtomFitCircle());//Algorithm2D_VPGeometry.FitCircle是和20000一样的

            // The hand-eye atom is the only creator here that takes a VisionLibMode, which is
            // fixed to Algorithm for this key. No settings view-model creator for AtomHandEye is
            // registered in this method.
            atomFactoryManager.RegisterCreator("Guide.HandEye", s => new AtomHandEye(VisionLibMode.Algorithm));
            // PMAlignConfirm is reachable through this short key and again through its
            // fixture-category key further down.
            atomFactoryManager.RegisterCreator("Algorithm.PMAlignConfirm", s => new AtomPMAlignConfirm());

            // The keys from here on carry a category prefix before the dot. Some classes are
            // reachable from several categories. For example, AtomImageFilter is built for
            // "Algorithm.ImageFilter", "Algorithm2D_VPImage.ImageFilter" and
            // "Algorithm2D_VPPretreatment.ImageFilter", and AtomHistogram likewise sits under
            // three keys.
            atomFactoryManager.RegisterCreator("Algorithm2D_VPImage.SnapVP", s => new AtomSnapVP());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPImage.CreateResultRecord", s => new Models.Record.AtomCreateRecord());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPImage.ImageFilter", s => new Models.ImageFilter.AtomImageFilter());
            // SaveBitmap builds AtomSaveImage; no settings view-model creator for AtomSaveImage is
            // registered in this method.
            atomFactoryManager.RegisterCreator("Algorithm2D_VPImage.SaveBitmap", s => new AtomSaveImage());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPImage.LabelGraphics", s => new Models.Record.AtomLabelGraphicsVP());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPFixture.FindLine", s => new Models.FindFit.AtomFindLine());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPFixture.FindCircle", s => new Models.FindFit.AtomFindCircle());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPFixture.PMAlign", s => new Models.PMAlign.AtomPMAlign());//之前Algorithm2D_PMAlign和Algorithm2D_VPFixture.PMAlign不知道为啥不一样，结果应该一样
            atomFactoryManager.RegisterCreator("Algorithm2D_VPFixture.CoordinateTransform", s => new Models.Fixture.AtomFixture());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPFixture.CaliperTool", s => new Models.Caliper.AtomCaliper());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPFixture.Blob", s => new Models.Blob.AtomBlob());
            // BlobEx has only this fixture-category key; no short "Algorithm." form is registered
            // for it.
            atomFactoryManager.RegisterCreator("Algorithm2D_VPFixture.BlobEx", s => new Models.BlobEx.AtomBlobEx());//没设置默认模板
            atomFactoryManager.RegisterCreator("Algorithm2D_VPMeasurement.GeometryDistance", s => new Models.Geometry.AtomGeometryDistance());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPCalibration.CheckerBoard", s => new Models.Calibration.AtomCheckerboard());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPCalibration.UseCheckerBoard", s => new AtomUseCalibration());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPCalibration.NPoint", s => new Models.Calibration.AtomNPoint());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPGeometry.GeometryCreation", s => new Models.Geometry.AtomGeometryCreation());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPGeometry.GeometryIntersection", s => new Models.Geometry.AtomGeometryIntersection());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPGeometry.GeometryGuideLine", s => new Models.Geometry.AtomGeometryGuideLine());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPFixture.InvertSpace", s => new Models.InvertSpace.AtomInvertSpace());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPGeometry.FitLine", s => new Models.FindFit.AtomFitLine());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPGeometry.FitCircle", s => new Models.FindFit.AtomFitCircle());
            // Each deep-learning tool is registered twice, once per DLAtomWorkMode, and the mode
            // is fixed when the atom is constructed. View-model creators are keyed by runtime
            // type, so the single AtomDLClassify registration below serves both the CPU and GPU
            // atoms. The same holds for OCR, detection and segmentation.
            atomFactoryManager.RegisterCreator("Algorithm2D_DeepLearning.DLClassify-CPU", s => new AtomDLClassify(DLAtomWorkMode.CPU));//有部分没设置默认样式
            atomFactoryManager.RegisterCreator("Algorithm2D_DeepLearning.DLClassify-GPU", s => new AtomDLClassify(DLAtomWorkMode.GPU));
            atomFactoryManager.RegisterCreator("Algorithm2D_DeepLearning.DLOCR-CPU", s => new AtomDLOCR(DLAtomWorkMode.CPU));
            atomFactoryManager.RegisterCreator("Algorithm2D_DeepLearning.DLOCR-GPU", s => new AtomDLOCR(DLAtomWorkMode.GPU));
            atomFactoryManager.RegisterCreator("Algorithm2D_DeepLearning.DLDetection-CPU", s => new AtomDLDetection(DLAtomWorkMode.CPU));
            atomFactoryManager.RegisterCreator("Algorithm2D_DeepLearning.DLDetection-GPU", s => new AtomDLDetection(DLAtomWorkMode.GPU));
            atomFactoryManager.RegisterCreator("Algorithm2D_DeepLearning.DLSegment-CPU", s => new AtomDLSegment(DLAtomWorkMode.CPU));
            atomFactoryManager.RegisterCreator("Algorithm2D_DeepLearning.DLSegment-GPU", s => new AtomDLSegment(DLAtomWorkMode.GPU));
            // ELClassify has a single key with no CPU/GPU split.
            atomFactoryManager.RegisterCreator("Algorithm2D_DeepLearning.ELClassify", s => new Models.ELClassify.AtomELClassify());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPImage.Histogram", s => new Models.Histogram.AtomHistogram());
            // AtomDecoder is built for both the VPImage and VPIdentify "QRDecoder" keys.
            // AtomImageRotation is built for both the VPImage and VPPretreatment keys.
            atomFactoryManager.RegisterCreator("Algorithm2D_VPImage.QRDecoder", s => new Models.Decoder.AtomDecoder());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPImage.ImageRotation", s => new Models.ImageRotation.AtomImageRotation());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPColor.ColorExtract", s => new AtomColorExtract());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPColor.ColorMatch", s => new AtomColorMatch());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPColor.ConvertImage", s => new Models.Color.AtomConvertImage());
            // The decoder and barcode keys in the identify category build two different classes,
            // each with its own settings view model below.
            atomFactoryManager.RegisterCreator("Algorithm2D_VPIdentify.BRADADEXDecoder", s => new AtomBRADADEXDecoder());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPIdentify.BRADADEXBarcode", s => new AtomBRADADEXBarcode());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPFixture.PMAlignConfirm", s => new Models.PMAlignConfirm.AtomPMAlignConfirm());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPPretreatment.ImageFilter", s => new Models.ImageFilter.AtomImageFilter());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPPretreatment.Histogram", s => new Models.Histogram.AtomHistogram());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPPretreatment.ImageRotation", s => new Models.ImageRotation.AtomImageRotation());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPIdentify.QRDecoder", s => new Models.Decoder.AtomDecoder());
            // PixelMap and ImageCropping are registered only under the pretreatment category.
            atomFactoryManager.RegisterCreator("Algorithm2D_VPPretreatment.PixelMap", s => new Models.PixelMap.AtomPixelMap());
            atomFactoryManager.RegisterCreator("Algorithm2D_VPPretreatment.ImageCropping", s => new AtomImageCropping());
            // Each 3D measurement tool has exactly one key, and each class gets its own settings
            // view model further down.
            atomFactoryManager.RegisterCreator("Algorithm3D_VPMeasurement.PlaneEstimator", s => new AtomPlaneEstimator());
            atomFactoryManager.RegisterCreator("Algorithm3D_VPMeasurement.VolumeCalculator", s => new AtomVolumeCalculator());
            atomFactoryManager.RegisterCreator("Algorithm3D_VPMeasurement.AnglePlanePlane", s => new AtomAnglePlanePlane());
            atomFactoryManager.RegisterCreator("Algorithm3D_VPMeasurement.HeightCalculator", s => new AtomHeightCalculator());
            atomFactoryManager.RegisterCreator("Algorithm3D_VPMeasurement.PyramidCalibration", s => new AtomPyramidCalibration());
            atomFactoryManager.RegisterCreator("Algorithm3D_VPMeasurement.UsePyramidCalibration", s => new AtomUsePyramidCalibration());
            atomFactoryManager.RegisterCreator("Algorithm3D_VPMeasurement.MergePyramid", s => new AtomMergePyramid());


            // This factory comes from the atom factory manager itself and is keyed by the atom's
            // runtime Type rather than by key string. Every key that builds the same class
            // therefore shares one entry. Each lambda casts with as, so an atom of a different
            // class would reach the constructor as null.
            ITypeViewModelCreatorFactory<IAtom, IAtomSettingViewModel> vmCreator = atomFactoryManager.AtomSettingVMCreatorFactory;
            // SnapVP passes the atom uncast. Like LabelGraphicsVP, it supplies a third lambda that
            // returns its data template key, while the other registrations give only the
            // view-model factory.
            vmCreator.RegisterViewModelCreator(typeof(AtomSnapVP), atom => new AtomSettingSnapVPViewModel(atom), atom => "AtomAlgo.SnapVP.DataTemplate");
            vmCreator.RegisterViewModelCreator(typeof(AtomFindLine), atom => new AtomFindLineSettingViewModel(atom as AtomFindLine));
            vmCreator.RegisterViewModelCreator(typeof(AtomFindCircle), atom => new AtomFindCircleSettingViewModel(atom as AtomFindCircle));
            vmCreator.RegisterViewModelCreator(typeof(AtomPMAlign), atom => new AtomPMAlignSettingViewModel(atom as AtomPMAlign));
            vmCreator.RegisterViewModelCreator(typeof(AtomGeometryCreation), atom => new AtomGeometryCreationSettingViewModel(atom as AtomGeometryCreation));
            vmCreator.RegisterViewModelCreator(typeof(AtomFixture), atom => new AtomFixtureSettingViewModel(atom as AtomFixture));
            vmCreator.RegisterViewModelCreator(typeof(AtomGeometryIntersection), atom => new AtomGeometryIntersectionSettingViewModel(atom as AtomGeometryIntersection));
            vmCreator.RegisterViewModelCreator(typeof(AtomCheckerboard), atom => new AtomCheckerBoardSettingViewModel(atom as AtomCheckerboard));
            vmCreator.RegisterViewModelCreator(typeof(AtomCaliper), atom => new AtomCaliperSettingViewModel(atom as AtomCaliper));
            vmCreator.RegisterViewModelCreator(typeof(AtomBlob), atom => new AtomBlobSettingViewModel(atom as AtomBlob));
            // BlobEx gets a settings view model here even though its creator has only the
            // fixture-category key.
            vmCreator.RegisterViewModelCreator(typeof(AtomBlobEx), atom => new AtomBlobExSettingViewModel(atom as AtomBlobEx));
            vmCreator.RegisterViewModelCreator(typeof(AtomUseCalibration), atom => new AtomUseCalibrationSettingViewModel(atom as AtomUseCalibration));
            vmCreator.RegisterViewModelCreator(typeof(AtomGeometryDistance), atom => new AtomGeometryDistanceSettingViewModel(atom as AtomGeometryDistance));
            vmCreator.RegisterViewModelCreator(typeof(AtomNPoint), atom => new AtomNPointSettingViewModel(atom as AtomNPoint));
            vmCreator.RegisterViewModelCreator(typeof(AtomGeometryGuideLine), atom => new AtomGeometryGuideLineSettingViewModel(atom as AtomGeometryGuideLine));
            vmCreator.RegisterViewModelCreator(typeof(AtomCreateRecord), atom => new AtomCreateRecordSettingViewModel(atom as AtomCreateRecord));
            vmCreator.RegisterViewModelCreator(typeof(AtomImageFilter), atom => new AtomImageFilterSettingViewModel(atom as AtomImageFilter));
            vmCreator.RegisterViewModelCreator(typeof(AtomHistogram), atom => new AtomHistogramSettingViewModel(atom as AtomHistogram));
            vmCreator.RegisterViewModelCreator(typeof(AtomInvertSpace), atom => new AtomInvertSpaceSettingViewModel(atom as AtomInvertSpace));
            vmCreator.RegisterViewModelCreator(typeof(AtomFitLine), atom => new AtomFitLineSettingViewModel(atom as AtomFitLine));
            vmCreator.RegisterViewModelCreator(typeof(AtomFitCircle), atom => new AtomFitCircleSettingViewModel(atom as AtomFitCircle));


            // The returned template key is a fixed string, whatever atom is passed in.
            vmCreator.RegisterViewModelCreator(typeof(AtomLabelGraphicsVP), atom => new AtomLabelGraphicsVPSettingViewModel(atom as AtomLabelGraphicsVP), atom => "Atom.Setting.LabelGraphicsVP.DataTemplate");
            vmCreator.RegisterViewModelCreator(typeof(AtomDLClassify), atom => new AtomDLClassifySettingViewModel(atom as AtomDLClassify));
            vmCreator.RegisterViewModelCreator(typeof(AtomDLOCR), atom => new AtomDLOCRSettingViewModel(atom as AtomDLOCR));
            vmCreator.RegisterViewModelCreator(typeof(AtomDLDetection), atom => new AtomDLDetectionSettingViewModel(atom as AtomDLDetection));
            vmCreator.RegisterViewModelCreator(typeof(AtomDLSegment), atom => new AtomDLSegmentSettingViewModel(atom as AtomDLSegment));
            vmCreator.RegisterViewModelCreator(typeof(AtomDecoder), atom => new AtomDecoderSettingViewModel(atom as AtomDecoder));
            vmCreator.RegisterViewModelCreator(typeof(AtomImageRotation), atom => new AtomImageRotationSettingViewModel(atom as AtomImageRotation));
            vmCreator.RegisterViewModelCreator(typeof(AtomColorExtract), atom => new AtomColorExtractSettingViewModel(atom as AtomColorExtract));
            vmCreator.RegisterViewModelCreator(typeof(AtomColorMatch), atom => new AtomColorMatchSettingViewModel(atom as AtomColorMatch));
            vmCreator.RegisterViewModelCreator(typeof(AtomConvertImage), atom => new AtomConvertImageSettingViewModel(atom as AtomConvertImage));
            vmCreator.RegisterViewModelCreator(typeof(AtomBRADADEXDecoder), atom => new AtomBRADADEXDecoderSettingViewModel(atom as AtomBRADADEXDecoder));
            vmCreator.RegisterViewModelCreator(typeof(AtomBRADADEXBarcode), atom => new AtomBRADADEXBarcodeSettingViewModel(atom as AtomBRADADEXBarcode));
            vmCreator.RegisterViewModelCreator(typeof(AtomPixelMap), atom => new AtomPixelMapSettingViewModel(atom as AtomPixelMap));
            vmCreator.RegisterViewModelCreator(typeof(AtomImageCropping), atom => new AtomImageCroppingSettingViewModel(atom as AtomImageCropping));
            vmCreator.RegisterViewModelCreator(typeof(AtomELClassify), atom => new AtomELClassifySettingViewModel(atom as AtomELClassify));

            // These are settings view models for the seven 3D atom classes, one per class created
            // above.
            vmCreator.RegisterViewModelCreator(typeof(AtomPlaneEstimator), atom => new AtomPlaneEstimatorSettingViewModel(atom as AtomPlaneEstimator));
            vmCreator.RegisterViewModelCreator(typeof(AtomVolumeCalculator), atom => new AtomVolumeCalculatorSettingViewModel(atom as AtomVolumeCalculator));
            vmCreator.RegisterViewModelCreator(typeof(AtomAnglePlanePlane), atom => new AtomAnglePlanePlaneSettingViewModel(atom as AtomAnglePlanePlane));
            vmCreator.RegisterViewModelCreator(typeof(AtomHeightCalculator), atom => new AtomHeightCalculatorSettingViewModel(atom as AtomHeightCalculator));
            vmCreator.RegisterViewModelCreator(typeof(AtomPyramidCalibration), atom => new AtomPyramidCalibrationSettingViewModel(atom as AtomPyramidCalibration));
            vmCreator.RegisterViewModelCreator(typeof(AtomUsePyramidCalibration), atom => new AtomUsePyramidCalibrationSettingViewModel(atom as AtomUsePyramidCalibration));
            vmCreator.RegisterViewModelCreator(typeof(AtomMergePyramid), atom => new AtomMergePyramidSettingViewModel(atom as AtomMergePyramid));

            // PMAlignConfirm's settings view model is registered once for its atom type, after the
            // 3D tools.
            vmCreator.RegisterViewModelCreator(typeof(AtomPMAlignConfirm), atom => new AtomPMAlignConfirmSettingViewModel(atom as AtomPMAlignConfirm));

            // HMI tools use a separate factory manager: "Result.VPRecord" builds HMIVPRecord. Its
            // view-model registration supplies two fixed template-key lambdas, one for display and
            // one for settings.
            IHMIFactoryManager hmiFactoryManager = ServiceManager.Instance.GetService<IHMIFactoryManager>();
            hmiFactoryManager.RegisterCreator("Result.VPRecord", s => new HMIVPRecord());
            hmiFactoryManager.HMIVMCreatorFactory.RegisterViewModelCreator(typeof(HMIVPRecord), hMITool => new HMIVPRecordViewModel(hMITool), hMITool => "HMIVPRecord.Display.DataTemplate", hMITool => "HMIVPRecord.Setting.DataTemplate");

            // The preview service maps PreviewType.AlgoTools to a new AlgoToolsPreviewViewModel on
            // each request; neither lambda reads its argument t.
            IPreviewService previewService = ServiceManager.Instance.GetService<IPreviewService>();
            previewService.RegisterViewModelCreator(PreviewType.AlgoTools, t => new AlgoToolsPreviewViewModel(), t => "Snap.VP.DataTemplate");

            // One VPAlgorithmService instance is created here and handed to RegisterService under
            // the IVPAlgorithmService interface.
            ServiceManager.Instance.RegisterService(typeof(IVPAlgorithmService), new VPAlgorithmService());

            // The VPImage16Range conversion type is linked to one converter instance through
            // AtomZmapToImage's static Register method.
            AtomZmapToImage.Register(ZmapToImageConvertType.VPImage16Range, new ZmapToImageConverter_VPImage16Range());

            ServiceManager.Instance.RegisterService(typeof(IVPDLSetPinService), new VPDLSetPinService());//注册一个用于跨Project调用算子的Service
            #region 注册算法插件自定义数据类型
            // Twenty types are passed to RegisterType, each producing three entries, so 60 names
            // reach the type service. The interfaces IVPImage and IVPRecord are included, so
            // arrays and lists of those interface types resolve as well.
            RegisterType(typeof(IVPImage));
            RegisterType(typeof(VPImage));
            RegisterType(typeof(VPImage8Gray));
            RegisterType(typeof(VPImage24Color));
            RegisterType(typeof(VPImage16Gray));
            RegisterType(typeof(VPPoint));
            RegisterType(typeof(VPLine));
            RegisterType(typeof(VPRect));
            RegisterType(typeof(VPPointR));
            RegisterType(typeof(VPRectAffine));
            RegisterType(typeof(VPVector));
            RegisterType(typeof(VPCircle));
            RegisterType(typeof(VPCircularArc));
            RegisterType(typeof(VPEllipse));
            RegisterType(typeof(VPEllipticalArc));
            RegisterType(typeof(VPArrow));
            RegisterType(typeof(VPCaliperLineSegment));

            RegisterType(typeof(VPTransform));
            // The record class is named through its Wrapper.Record namespace and is registered
            // next to its IVPRecord interface.
            RegisterType(typeof(DALMELIO.Algorithm.Wrapper.Record.VPRecord));
            RegisterType(typeof(IVPRecord));
            #endregion
        }

        /// <summary>
        /// 向各种注册用的Service里去注册自定义数据类型
        /// </summary>
        /// <param name="type"></param>
        private void RegisterType(Type type)
        {
            // The type service is looked up on every call rather than cached, so the 20 calls from
            // Initialize make 20 lookups.
            ITypeService typeService = ServiceManager.Instance.GetService<ITypeService>();

            // For example, VPLine registers the string form of VPLine first, then VPLine[] built
            // by MakeArrayType, then List<VPLine> built by MakeGenericType. Each name comes from
            // the TypeToString extension, so a lookup must use that same conversion to match.
            typeService.RegisterType(type.TypeToString(), type);
            var arrayType = type.MakeArrayType();
            var arrayTypeString = arrayType.TypeToString();
            typeService.RegisterType(arrayTypeString, arrayType);
            // MakeGenericType closes the open List<> over the given type. For an interface such as
            // IVPImage this yields List<IVPImage>, not a list of any concrete image class.
            var listType = typeof(List<>).MakeGenericType(type);
            var typeString = listType.TypeToString();
            typeService.RegisterType(typeString, listType);
        }

        public void Uinitialize()
        {

        }
    }
}
