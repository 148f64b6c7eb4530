/*
 * Builds a browsable history of guide points from the files in one configured folder. Each
 * calibration XML file becomes a HandEye tool whose points hold one reading each. Each calculation
 * CSV file becomes a Calculate tool whose named points gather one history entry per row. Load
 * clears Tools and runs the XML pass before the CSV pass, so indexes are 1-based and XML tools
 * come first. GuidePoint stores its readings as VPPointRGuideExt entries, each with a running
 * Index and a timestamp, and CreateRecord turns one point's history into a drawable record with
 * axes and one marker per entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Services.Zalnovio.GuideManager
{
    /// <summary>
    /// Holds the tools loaded from one folder. Only the constructor and Load rebuild the list. A
    /// parse error in any file propagates out of that call and leaves the tools read so far in the
    /// list.
    /// </summary>
    public class GuideAnalysis
    {
        /// <summary>
        /// Relative path that is joined to the folder with a backslash. The XML calibration files
        /// and the CSV calculation files are both read from this one directory, and
        /// GetCalibrationFiles lists it too.
        /// </summary>
        public const string GuidePointsFolder = @"Config\FlowAndTool\Calibration\GuidePoints";

        /// <summary>
        /// Public list filled by Load. Because Load empties it first, each tool's Index equals its
        /// 1-based position when it was added.
        /// </summary>
        public List<GuideTool> Tools = new List<GuideTool>();

        /// <summary>
        /// Loads at once, so a new instance already reflects the files on disk.
        /// </summary>
        public GuideAnalysis(string zalnovioFolder)
        {
            ZALNOVIOFolder = zalnovioFolder;
            Load(ZALNOVIOFolder);
        }

        /// <summary>
        /// Setting this alone does not reload anything; Load must be called. GetCalibrationFiles
        /// reads whatever value it holds.
        /// </summary>
        public string ZALNOVIOFolder { get; set; }

        /// <summary>
        /// Reloads from scratch. Clearing first keeps a second call from duplicating tools and
        /// restarts numbering at 1. The XML pass runs first, so hand-eye tools get the lower
        /// indexes.
        /// </summary>
        public void Load(string zalnovioFolder)
        {
            ZALNOVIOFolder = zalnovioFolder;
            Tools.Clear();
            LoadCalibrationPoints();
            LoadCalculationPoints();
        }

        /// <summary>
        /// 加载xml配置下的
        /// </summary>
        void LoadCalibrationPoints()
        {
            // The points folder sits under the ZALNOVIO folder. If it is missing, nothing loads and
            // Tools stays empty.
            var folder = ZALNOVIOFolder + "\\" + GuidePointsFolder;
            if (!Directory.Exists(folder))
            {
                return;
            }

            // Each XML file yields exactly one HandEye tool, even when it holds no checkerboard
            // commands.
            var files = Directory.GetFiles(folder, "*.xml");
            foreach (var file in files)
            {
                var doc = XDocument.Load(file);
                var root = doc.Root;
                // AtomDisplayName becomes the tool name and also the text before the underscore in
                // every point name, which GuidePoint.ToolIndex reads back. CreateTime is parsed
                // with the current culture and stamps every entry from this file.
                var name = root.Attribute("AtomDisplayName").Value;
                var time = DateTime.Parse(root.Attribute("CreateTime").Value);
                // Each child of Commands is parsed from its text into a CalibCommand and paired
                // with its CameraStandName attribute. The sequence is lazy and is enumerated twice
                // below: once for checkerboard commands and once for the N-point command.
                var commands = root.Element("Commands").Elements().Select(
                    x => new KeyValuePair<CalibCommand, string>(new CalibCommand(x.Value),
                        x.Attribute("CameraStandName").Value));
                var checkerboardCommands = commands.Where(x => x.Key.IsCheckerboardCommand);
                // Index is computed before Add, so the first tool gets 1.
                var tool = new GuideTool() { Index = Tools.Count + 1, Name = name, Mode = GuideToolMode.HandEye };
                Tools.Add(tool);
                foreach (var command in checkerboardCommands)
                {
                    // Example: name "Cal", stand "Cam1" and control "C2" give FullName
                    // "Cal_Cam1-C2". GuidePoint.Name shows this as "Cam1-C2". Each calibration
                    // point holds a single entry with Index 1.
                    var point = new GuidePoint()
                    {
                        IsCalibrationPoint = true,
                        FullName = name + "_" + command.Value + "-" + command.Key.Control,
                    };
                    // X, Y and R arrive as text on the command and are parsed as doubles with the
                    // current culture.
                    point.History.Add(new VPPointRGuideExt(Double.Parse(command.Key.X), Double.Parse(command.Key.Y),
                        Double.Parse(command.Key.R))
                    {
                        CreateTime = time,
                        Index = 1
                    });
                    tool.Points.Add(point);
                }

                // Only the first N-point command is used. The block below reads its Control and
                // the MainCameraStand element directly, so it expects every file to contain both.
                var nPointCommandKv = commands.Where(x => x.Key.IsNPointCommand).FirstOrDefault();
                var cornerPoints = root.Element("MainCameraStand");
                {
                    var nPointCommand = nPointCommandKv.Key.Control;
                    var centerPoint = cornerPoints.Element("NPoints");
                    // The rotation-center and N-point names take the stand name from
                    // MainCameraStand, not from the command's own stand attribute.
                    var cameraStandName = cornerPoints.Attribute("CameraStandName").Value;
                    var point = new GuidePoint()
                    {
                        IsCalibrationPoint = true,
                        FullName = name + "_" + cameraStandName + "-" +
                                   TranslateHelper.Translate("Atom.Calibration.RotationCenter")
                    };
                    // The rotation center has only X and Y in the file, so its rotation is stored
                    // as 0.
                    point.History.Add(new VPPointRGuideExt(
                        Double.Parse(cornerPoints.Element("Center").Attribute("X").Value),
                        Double.Parse(cornerPoints.Element("Center").Attribute("Y").Value), 0)
                    {
                        CreateTime = time,
                        Index = 1
                    });
                    tool.Points.Add(point);

                    // This 1-based counter is appended right after the control text with no
                    // separator. For example, the third pair under control "C2" is named with
                    // "C23".
                    var index = 1;
                    // Each child of NPoints yields two points that share the same counter: an
                    // image point from SourceX/SourceY and a robot point from TargetX/TargetY,
                    // both with rotation 0.
                    foreach (var nPoint in centerPoint.Elements())
                    {
                        var imagePointX = Double.Parse(nPoint.Attribute("SourceX").Value);
                        var imagePointY = Double.Parse(nPoint.Attribute("SourceY").Value);
                        var robotPointX = Double.Parse(nPoint.Attribute("TargetX").Value);
                        var robotPointY = Double.Parse(nPoint.Attribute("TargetY").Value);
                        {
                            // Example: name "Cal", stand "Cam1", control "C2" and index 1 give
                            // "Cal_Cam1-C21-" followed by the translated image-point text.
                            var point2 = new GuidePoint()
                            {
                                IsCalibrationPoint = true,
                                FullName = string.Format("{0}_{1}-{2}{3}-{4}", name, cameraStandName, nPointCommand, index,
                                    TranslateHelper.Translate("Atom.Calibration.ImagePoint"))
                            };
                            point2.History.Add(new VPPointRGuideExt(imagePointX, imagePointY, 0)
                            {
                                CreateTime = time,
                                Index = 1
                            });
                            tool.Points.Add(point2);
                        }

                        {
                            // Uses the same name pattern with the translated robot-point text. The
                            // image point and robot point of each pair are added one after the
                            // other.
                            var point2 = new GuidePoint()
                            {
                                IsCalibrationPoint = true,
                                FullName = string.Format("{0}_{1}-{2}{3}-{4}", name, cameraStandName, nPointCommand, index,
                                    TranslateHelper.Translate("Atom.Calibration.RobotPoint"))
                            };
                            point2.History.Add(new VPPointRGuideExt(robotPointX, robotPointY, 0)
                            {
                                CreateTime = time,
                                Index = 1
                            });
                            tool.Points.Add(point2);
                        }
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// 加载校正点
        /// </summary>
        void LoadCalculationPoints()
        {
            // Reads the same folder as the XML pass. Each CSV file becomes one tool named after
            // the file.
            var folder = ZALNOVIOFolder + "\\" + GuidePointsFolder;
            if (!Directory.Exists(folder))
            {
                return;
            }

            var files = Directory.GetFiles(folder, "*.csv");
            foreach (var file in files)
            {
                var name = Path.GetFileNameWithoutExtension(file);
                // Calculate tools continue the numbering after the XML tools.
                var tool = new GuideTool() { Index = Tools.Count + 1, Name = name, Mode = GuideToolMode.Calculate };
                Tools.Add(tool);
                // Lines with fewer than 32 comma-separated fields are dropped, so blank lines and
                // short header lines are skipped. Fields are split on plain commas with no
                // quoting.
                var rows = File.ReadAllLines(file).Select(x => x.Split(','))
                    .Where(x => x.Count() >= 32).ToList();
                // The tool is added before this check, so a file with no row of at least 32 fields
                // still appears as a tool with no points.
                if (rows.Count() == 0)
                {
                    continue;
                }

                var lastRow = rows.Last();
                // Enum.Parse accepts a case-sensitive member name or a numeric string. Any other
                // text in the first column of the last row throws.
                var mode = (GuideMode)Enum.Parse(typeof(GuideMode), lastRow[0]);
                // Only the trailing run of rows that share the mode of the last row is loaded. The
                // first older row with another mode ends that run, so rows logged under an earlier
                // mode are ignored. The run is loaded from oldest to newest, and every row adds one
                // history entry to the shared points of the tool.
                var start = rows.Count - 1;
                // Example: first-column modes Grab, Assemble, Assemble give start 2, then 1;
                // rows[0] stops the walk, so rows 1 and 2 load. A row whose first column is not a
                // GuideMode also ends the run.
                while (start > 0 && Enum.TryParse(rows[start - 1][0], out GuideMode rowMode) && rowMode == mode)
                {
                    start--;
                }

                // Rows are visited oldest first, so each History and each entry's Index follow the
                // order of the file.
                for (var i = start; i < rows.Count; i++)
                {
                    var row = rows[i];
                    if (i == rows.Count - 1)
                    {
                        mode = (GuideMode)Enum.Parse(typeof(GuideMode), row[0]);
                    }
                    else if ((GuideMode)Enum.Parse(typeof(GuideMode), row[0]) != mode)
                    {
                        break;
                    }

                    // The result and safe points are shared by every mode and are fed from columns
                    // 26 to 28 and 29 to 31.
                    var resultPoint = new GuidePoint()
                    {
                        IsCalibrationPoint = false,
                        FullName = name + "-" + TranslateHelper.Translate($"GuideAnalysis.{CalculatePointMode.ResultPoint}")
                    };
                    // After the first row, GetOrAddPoint returns the instance already in the tool,
                    // so later rows append to the same history and the fresh object built here is
                    // dropped.
                    resultPoint = GetOrAddPoint(tool, resultPoint);

                    var safePoint = new GuidePoint()
                    {
                        IsCalibrationPoint = false,
                        FullName = name + "-" + TranslateHelper.Translate($"GuideAnalysis.{CalculatePointMode.SafePoint}")
                    };
                    // The result and safe points are added before any mode-specific point, so they
                    // lead the tool's Points list.
                    safePoint = GetOrAddPoint(tool, safePoint);

                    // Each mode picks its own named points and column range. A mode that matches
                    // none of the branches leaves the result and safe points in the tool with no
                    // entries.
                    if (mode == GuideMode.Assemble)
                    {
                        var assembleImagePoint = new GuidePoint()
                        {
                            IsCalibrationPoint = false,
                            FullName = name + "-" + TranslateHelper.Translate($"GuideAnalysis.{CalculatePointMode.AssembleModeAssembleProductImagePoint}")
                        };
                        assembleImagePoint = GetOrAddPoint(tool, assembleImagePoint);

                        var assembleRobotPoint = new GuidePoint()
                        {
                            IsCalibrationPoint = false,
                            FullName = name + "-" + TranslateHelper.Translate($"GuideAnalysis.{CalculatePointMode.AssembleModeAssembleProductRobotPoint}")
                        };
                        assembleRobotPoint = GetOrAddPoint(tool, assembleRobotPoint);

                        var targetImagePoint = new GuidePoint()
                        {
                            IsCalibrationPoint = false,
                            FullName = name + "-" + TranslateHelper.Translate($"GuideAnalysis.{CalculatePointMode.AssembleModeTargetProductImagePoint}")
                        };
                        targetImagePoint = GetOrAddPoint(tool, targetImagePoint);

                        // Assemble mode reads columns 2 to 10 before the shared columns.
                        LoadAssemblePoints(row, ref assembleImagePoint, ref assembleRobotPoint, ref targetImagePoint, ref resultPoint, ref safePoint);
                    }
                    else if (mode == GuideMode.Grab)
                    {
                        var grabImagePoint = new GuidePoint()
                        {
                            IsCalibrationPoint = false,
                            FullName = name + "-" + TranslateHelper.Translate($"GuideAnalysis.{CalculatePointMode.GrabModeProductImagePoint}")
                        };
                        grabImagePoint = GetOrAddPoint(tool, grabImagePoint);

                        var trainImagePoint = new GuidePoint()
                        {
                            IsCalibrationPoint = false,
                            FullName = name + "-" + TranslateHelper.Translate($"GuideAnalysis.{CalculatePointMode.GrabModeTrainImagePoint}")
                        };
                        trainImagePoint = GetOrAddPoint(tool, trainImagePoint);

                        var trainRobotPoint = new GuidePoint()
                        {
                            IsCalibrationPoint = false,
                            FullName = name + "-" + TranslateHelper.Translate($"GuideAnalysis.{CalculatePointMode.GrabModeTrainRobotPoint}")
                        };
                        trainRobotPoint = GetOrAddPoint(tool, trainRobotPoint);

                        // Grab mode reads columns 11 to 19. Other modes read these same columns
                        // under different point names.
                        LoadGrabPoints(row, ref grabImagePoint, ref trainImagePoint, ref trainRobotPoint, ref resultPoint, ref safePoint);
                    }
                    else if (mode == GuideMode.Correct)
                    {
                        var productImagePoint = new GuidePoint()
                        {
                            IsCalibrationPoint = false,
                            FullName = name + "-" + TranslateHelper.Translate($"GuideAnalysis.{CalculatePointMode.CorrectionModeProductImagePoint}")
                        };
                        productImagePoint = GetOrAddPoint(tool, productImagePoint);

                        var productRobotPoint = new GuidePoint()
                        {
                            IsCalibrationPoint = false,
                            FullName = name + "-" + TranslateHelper.Translate($"GuideAnalysis.{CalculatePointMode.CoorectionModeProductRobotPoint}")
                        };
                        productRobotPoint = GetOrAddPoint(tool, productRobotPoint);

                        var trainImagePoint = new GuidePoint()
                        {
                            IsCalibrationPoint = false,
                            FullName = name + "-" + TranslateHelper.Translate($"GuideAnalysis.{CalculatePointMode.CorrectionModeTrainImagePoint}")
                        };
                        trainImagePoint = GetOrAddPoint(tool, trainImagePoint);

                        var trainPlaceProductRobotPoint = new GuidePoint()
                        {
                            IsCalibrationPoint = false,
                            FullName = name + "-" + TranslateHelper.Translate($"GuideAnalysis.{CalculatePointMode.CorrectionModeTrainPlaceProductRobotPoint}")
                        };
                        trainPlaceProductRobotPoint = GetOrAddPoint(tool, trainPlaceProductRobotPoint);

                        // Correction mode reads columns 11 to 22 for its four points.
                        LoadCorrectionPoints(row, ref productImagePoint, ref productRobotPoint, ref trainImagePoint, ref trainPlaceProductRobotPoint, ref resultPoint,
                            ref safePoint);
                    }
                    else if (mode == GuideMode.MoveGrab)
                    {
                        var productImagePoint = new GuidePoint()
                        {
                            IsCalibrationPoint = false,
                            FullName = name + "-" + TranslateHelper.Translate($"GuideAnalysis.{CalculatePointMode.MobileGrabModeProductImagePoint}")
                        };
                        productImagePoint = GetOrAddPoint(tool, productImagePoint);

                        var productRobotPoint = new GuidePoint()
                        {
                            IsCalibrationPoint = false,
                            FullName = name + "-" + TranslateHelper.Translate($"GuideAnalysis.{CalculatePointMode.MobileGrabModeProductRobotPoint}")
                        };
                        productRobotPoint = GetOrAddPoint(tool, productRobotPoint);

                        var trainImagePoint = new GuidePoint()
                        {
                            IsCalibrationPoint = false,
                            FullName = name + "-" + TranslateHelper.Translate($"GuideAnalysis.{CalculatePointMode.MobileGrabModeTrainImagePoint}")
                        };
                        trainImagePoint = GetOrAddPoint(tool, trainImagePoint);

                        var trainGrabProductRobotPoint = new GuidePoint()
                        {
                            IsCalibrationPoint = false,
                            FullName = name + "-" + TranslateHelper.Translate($"GuideAnalysis.{CalculatePointMode.MobileGrabModeTrainGrabProductRobotPoint}")
                        };
                        trainGrabProductRobotPoint = GetOrAddPoint(tool, trainGrabProductRobotPoint);

                        var calibrationRobotPoint = new GuidePoint()
                        {
                            IsCalibrationPoint = false,
                            FullName = name + "-" + TranslateHelper.Translate($"GuideAnalysis.{CalculatePointMode.MobileGrabModeCalibrationRobotPoint}")
                        };
                        calibrationRobotPoint = GetOrAddPoint(tool, calibrationRobotPoint);

                        // Mobile grab is the only mode that reads columns 23 to 25, which feed the
                        // calibration robot point.
                        LoadMobileGrabPoints(row, ref productImagePoint, ref productRobotPoint, ref trainImagePoint, ref trainGrabProductRobotPoint,
                            ref calibrationRobotPoint, ref resultPoint, ref safePoint);
                    }
                }
            }
        }

        /// <summary>
        /// Matches on exact, case-sensitive FullName and returns the first match. Every calculate
        /// point is added through here, so names within a calculate tool stay unique.
        /// </summary>
        private static GuidePoint GetOrAddPoint(GuideTool tool, GuidePoint point)
        {
            var existing = tool.Points.FirstOrDefault(p => p.FullName == point.FullName);
            if (existing != null)
            {
                return existing;
            }

            tool.Points.Add(point);
            return point;
        }

        /// <summary>
        /// Takes one row whose first two columns are mode and time, and appends one entry to each
        /// of five points. The ref parameters are never reassigned; the points change only through
        /// their History lists.
        /// </summary>
        void LoadAssemblePoints(string[] strs, ref GuidePoint assembleImagePoint, ref GuidePoint assembleRobotPoint, ref GuidePoint targetImagePoint, ref GuidePoint resultPoint,
            ref GuidePoint safePoint)
        {
            // Index continues from each point's existing History, so entries are numbered in load
            // order. Assemble mode reads its triples from columns 2 to 10.
            var time = DateTime.Parse(strs[1]);
            // Index is read before Add runs, so a point that already has two entries gets Index 3.
            assembleImagePoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[2]), Double.Parse(strs[3]), Double.Parse(strs[4]))
            {
                CreateTime = time,
                Index = assembleImagePoint.History.Count + 1
            });
            assembleRobotPoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[5]), Double.Parse(strs[6]), Double.Parse(strs[7]))
            {
                CreateTime = time,
                Index = assembleRobotPoint.History.Count + 1
            });
            targetImagePoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[8]), Double.Parse(strs[9]), Double.Parse(strs[10]))
            {
                CreateTime = time,
                Index = targetImagePoint.History.Count + 1
            });
            resultPoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[26]), Double.Parse(strs[27]), Double.Parse(strs[28]))
            {
                CreateTime = time,
                Index = resultPoint.History.Count + 1
            });
            safePoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[29]), Double.Parse(strs[30]), Double.Parse(strs[31]))
            {
                CreateTime = time,
                Index = safePoint.History.Count + 1
            });
        }

        /// <summary>
        /// Same scheme as the assemble loader, but its three mode-specific points come from columns
        /// 11 to 19. Columns 2 to 10 are not read.
        /// </summary>
        void LoadGrabPoints(string[] strs, ref GuidePoint grabImagePoint, ref GuidePoint trainImagePoint, ref GuidePoint trainRobotPoint,
            ref GuidePoint resultPoint,
            ref GuidePoint safePoint)
        {
            // DateTime.Parse and Double.Parse use the current culture, so the time and number
            // formats in the file must match it.
            var time = DateTime.Parse(strs[1]);
            grabImagePoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[11]), Double.Parse(strs[12]), Double.Parse(strs[13]))
            {
                CreateTime = time,
                Index = grabImagePoint.History.Count + 1
            });
            trainImagePoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[14]), Double.Parse(strs[15]), Double.Parse(strs[16]))
            {
                CreateTime = time,
                Index = trainImagePoint.History.Count + 1
            });
            trainRobotPoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[17]), Double.Parse(strs[18]), Double.Parse(strs[19]))
            {
                CreateTime = time,
                Index = trainRobotPoint.History.Count + 1
            });
            resultPoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[26]), Double.Parse(strs[27]), Double.Parse(strs[28]))
            {
                CreateTime = time,
                Index = resultPoint.History.Count + 1
            });
            safePoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[29]), Double.Parse(strs[30]), Double.Parse(strs[31]))
            {
                CreateTime = time,
                Index = safePoint.History.Count + 1
            });
        }

        /// <summary>
        /// Fills four mode-specific points from columns 11 to 22, then the shared result and safe
        /// columns. Columns 2 to 10 and 23 to 25 are not read.
        /// </summary>
        void LoadCorrectionPoints(string[] strs, ref GuidePoint productImagePoint, ref GuidePoint productRobotPoint,
            ref GuidePoint trainImagePoint, ref GuidePoint trainPlaceProductRobotPoint, ref GuidePoint resultPoint,
            ref GuidePoint safePoint)
        {
            var time = DateTime.Parse(strs[1]);
            productImagePoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[11]), Double.Parse(strs[12]), Double.Parse(strs[13]))
            {
                CreateTime = time,
                Index = productImagePoint.History.Count + 1
            });
            productRobotPoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[14]), Double.Parse(strs[15]), Double.Parse(strs[16]))
            {
                CreateTime = time,
                Index = productRobotPoint.History.Count + 1
            });
            trainImagePoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[17]), Double.Parse(strs[18]), Double.Parse(strs[19]))
            {
                CreateTime = time,
                Index = trainImagePoint.History.Count + 1
            });
            trainPlaceProductRobotPoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[20]), Double.Parse(strs[21]), Double.Parse(strs[22]))
            {
                CreateTime = time,
                Index = trainPlaceProductRobotPoint.History.Count + 1
            });
            resultPoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[26]), Double.Parse(strs[27]), Double.Parse(strs[28]))
            {
                CreateTime = time,
                Index = resultPoint.History.Count + 1
            });
            safePoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[29]), Double.Parse(strs[30]), Double.Parse(strs[31]))
            {
                CreateTime = time,
                Index = safePoint.History.Count + 1
            });
        }

        /// <summary>
        /// Reads the widest range, columns 11 to 25, for five mode-specific points. It is the only
        /// loader that uses columns 23 to 25.
        /// </summary>
        void LoadMobileGrabPoints(string[] strs, ref GuidePoint productImagePoint, ref GuidePoint productRobotPoint,
            ref GuidePoint trainImagePoint, ref GuidePoint trainGrabProductRobotPoint,
            ref GuidePoint calibrationRobotPoint, ref GuidePoint resultPoint,
            ref GuidePoint safePoint)
        {
            var time = DateTime.Parse(strs[1]);
            productImagePoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[11]), Double.Parse(strs[12]), Double.Parse(strs[13]))
            {
                CreateTime = time,
                Index = productImagePoint.History.Count + 1
            });
            productRobotPoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[14]), Double.Parse(strs[15]), Double.Parse(strs[16]))
            {
                CreateTime = time,
                Index = productRobotPoint.History.Count + 1
            });
            trainImagePoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[17]), Double.Parse(strs[18]), Double.Parse(strs[19]))
            {
                CreateTime = time,
                Index = trainImagePoint.History.Count + 1
            });
            trainGrabProductRobotPoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[20]), Double.Parse(strs[21]), Double.Parse(strs[22]))
            {
                CreateTime = time,
                Index = trainGrabProductRobotPoint.History.Count + 1
            });
            calibrationRobotPoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[23]), Double.Parse(strs[24]), Double.Parse(strs[25]))
            {
                CreateTime = time,
                Index = calibrationRobotPoint.History.Count + 1
            });
            // The result and safe columns are the same in all four loaders.
            resultPoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[26]), Double.Parse(strs[27]), Double.Parse(strs[28]))
            {
                CreateTime = time,
                Index = resultPoint.History.Count + 1
            });
            safePoint.History.Add(new VPPointRGuideExt(Double.Parse(strs[29]), Double.Parse(strs[30]), Double.Parse(strs[31]))
            {
                CreateTime = time,
                Index = safePoint.History.Count + 1
            });
        }

        /// <summary>
        /// Lists the XML file names without extension straight from disk, whatever Load has read.
        /// For example, Cal.xml gives "Cal". The list is empty when the folder is missing.
        /// </summary>
        public List<string> GetCalibrationFiles()
        {
            var ret = new List<string>();
            var folder = ZALNOVIOFolder + "\\" + GuidePointsFolder;
            if (Directory.Exists(folder))
            {
                ret.AddRange(Directory.GetFiles(folder, "*.xml").Select(Path.GetFileNameWithoutExtension).Distinct());
            }

            return ret;
        }
    }

    /// <summary>
    /// A point with rotation that also records its position in a point's history and the time it
    /// was read.
    /// </summary>
    public class VPPointRGuideExt : VPPointR
    {
        public VPPointRGuideExt()
        {
        }

        public VPPointRGuideExt(double x, double y, double r) : base(x, y, r)
        {
        }

        /// <summary>
        /// 1-based position within the owning History, set by the loaders from the list's Count.
        /// </summary>
        public int Index { get; set; }
        
        public DateTime CreateTime { get; set; }

        public override string ToString()
        {
            // Prints X, Y and rotation with three decimals each. Under a culture that uses a dot,
            // 1.23456, 2 and 0 give "1.235, 2.000, 0.000".
            return string.Format("{0:F3}, {1:F3}, {2:F3}", X, Y,Rotation);
        }
    }

    /// <summary>
    /// 路径点
    /// </summary>
    public class GuidePoint
    {
        public GuidePoint()
        {
        }

        /// <summary>
        /// 标定点
        /// </summary>
        public bool IsCalibrationPoint { get; set; }

        /// <summary>
        /// 用于排序
        /// </summary>
        public string ToolIndex => FullName?.Split('_').FirstOrDefault()??string.Empty;

        /// <summary>
        /// 用于显示
        /// </summary>
        public string Name => FullName?.Split('_').LastOrDefault()??string.Empty;

        /// <summary>
        /// 名称，包含循环等信息
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// The entry added last, which for CSV points is the newest row in the file. It is null
        /// when History is empty.
        /// </summary>
        public VPPointRGuideExt Latest =>
            History.LastOrDefault();

        /// <summary>
        /// Loaders append to this list and derive each entry's Index from its Count.
        /// </summary>
        public List<VPPointRGuideExt> History { get; set; } = new List<VPPointRGuideExt>();

        /// <summary>
        /// 创建点记录
        /// </summary>
        /// <returns></returns>
        public VPRecord CreateRecord()
        {
            // Builds a box around all entries: each side is the data span times this scale, but at
            // least 300, centred on the data. History must not be empty, because Min and Max throw
            // on an empty sequence.
            var scale = 1.2;
            var minX = History.Min(p => p.X);
            var minY = History.Min(p => p.Y);
            var maxX = History.Max(p => p.X);
            var maxY = History.Max(p => p.Y);
            // Example: X from 100 to 600 gives span 500, width 600, left 50 and right 650. Y from
            // 10 to 20 gives span 10, height 300, top -135 and bottom 165.
            var width = Math.Max(300, (maxX - minX) * scale);
            var height = Math.Max(300, (maxY - minY) * scale);
            var left = minX - (width - (maxX - minX)) / 2;
            var top = minY - (height - (maxY - minY)) / 2;
            var right = left + width;
            var bottom = top + height;

            var record = new VPRecord();
            // The record's size comes from the box, not from the one-pixel image below.
            record.CustomWidth = width;
            record.CustomHeight = height;
            // A one-pixel image supplies the coordinate space for the graphics. Its pixel-to-root
            // transform is built from left and bottom with a 180 component and is inverted before
            // it is set.
            var image = new VPImage32Color(1,1);
            image.SetPixel(0, 0, 0, 0, 0, 0);
            var transform = VPTransform.Identity;
            transform.SetMatrixByComponents(-left, bottom, 1, 1, 0, 180);
            transform.Invert();
            image.SetPixelToRootTransform(transform);
            record.SetImage(image);
            var list = new List<VPGeometry>();
            {
                //绘制坐标轴
                var thickness = 2;
                // The X axis runs along the top edge from left to right and is labelled at its
                // right end.
                var line = new VPLineSegment(left, top, right, top) { ShowArrow = true, Thickness = thickness,SpaceName = image.CurrentSpaceName , Color = @"#ffffff00",SelectedColor = @"#ffffff00"};
                list.Add(line);
                var label = new VPLabel(right, top, 0, "X") { Alignment = LabelAlignment.TopLeft,FontSize = 18,
                    SpaceName = image.CurrentSpaceName , Color = @"#ffffff00",SelectedColor = @"#ffffff00"};
                list.Add(label);
                // The Y axis runs along the left edge from top to bottom and is labelled at its
                // bottom end.
                var line1 = new VPLineSegment(left, top, left, bottom) { ShowArrow = true, Thickness = thickness,SpaceName = image.CurrentSpaceName , Color = @"#ffffff00",SelectedColor = @"#ffffff00"};
                list.Add(line1);
                var label1 = new VPLabel(left, bottom, 0, "Y") { Alignment = LabelAlignment.BottomLeft,FontSize = 18,
                    SpaceName = image.CurrentSpaceName  , Color = @"#ffffff00",SelectedColor = @"#ffffff00"};
                list.Add(label1);
            }
            {
                // Adds one circle marker with direction per entry, in History order, each drawn
                // from the entry's Clone(). Its tip shows the Index, the ToString text and the
                // time to the second.
                foreach (var vpPoint in History)
                {
                    var point = vpPoint.Clone() as VPPointR;
                    point.Mode = PointMode.Circle;
                    point.ShowDirection = true;
                    point.Tip = $"{vpPoint.Index}:\n{vpPoint} {vpPoint.CreateTime:yyyy-MM-dd HH:mm:ss}";
                    list.Add(point);
                }
            }
            // The axes, labels and markers are added together as one result graphic list.
            record.AddResultGraphic(list);
            return record;
        }
    }

    /// <summary>
    /// A named group of points from one file. Mode records which pass built it: HandEye for XML and
    /// Calculate for CSV.
    /// </summary>
    public class GuideTool
    {
        /// <summary>
        /// 1-based position within GuideAnalysis.Tools at load time.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 模式
        /// </summary>
        public GuideToolMode Mode { get; set; }

        /// <summary>
        /// The AtomDisplayName of the XML root, or the CSV file name without its extension.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Points are kept in load order. Calculation points with the same name are merged, and
        /// each loaded row adds one entry to their history.
        /// </summary>
        public List<GuidePoint> Points { get; set; } = new List<GuidePoint>();
    }
}
