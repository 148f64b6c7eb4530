/*
 * Runs an N-point calibration atom that fits a transform from paired source and destination
 * points, saves it to a calibration file and builds display records from it. CreateSetting and
 * CreateTool supply the setting object and the NPointTool that DoRun uses. DoRun picks either the
 * literal point lists or the resolved references, depending on IsReference, and passes them to the
 * tool. It then stores the result and writes the file. CreateResultRecord later draws axes and
 * point crosses from that stored result over the last input image. Validate flags too few source
 * points and unconfigured references before a run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core.Geometry;
using DALMELIO.Algorithm.Wrapper.Tool.NPoint;
using DALMELIO.Core;
using DALMELIO.Algorithm.Wrapper.Tool;

namespace DALMELIO.Algorithm.Models.Calibration
{
    public class AtomNPoint : AtomAlgoBase
    {
        /// <summary>
        /// Typed view of the setting built in CreateSetting; the same object is also assigned to
        /// the base Setting property.
        /// </summary>
        AtomNPointSetting _setting;
        /// <summary>
        /// Holds the latest calibration. The Result setter uses `as`, so anything that is not an
        /// NPointResult leaves this null.
        /// </summary>
        NPointResult _result;
        
        /// <summary>
        /// Resolves to null if ALTool is not an NPointTool; CreateTool is what supplies the
        /// NPointTool instance.
        /// </summary>
        public NPointTool NPointTool => ALTool as NPointTool;
        public override VPToolResultBase Result 
        { 
            get => _result; 
            protected set => _result = value as NPointResult; 
        }

        protected override AtomStatus DoRun()
        {
            var inputImage = _setting.GetReferencedData<IVPImage>(_setting.InputImage);
            // Assigned before the null check, so a failed lookup also clears the image that
            // CreateResultRecord will draw on.
            LastInputImage = inputImage;
            if (inputImage == null)
            {
                SetErrorInfo("0x0046000B");
                return AtomStatus.FAILED;
            }

            var srcPoints = _setting.SrcPoints;
            var dstPoints = _setting.DstPoints;
            // In reference mode, the literal point lists are ignored and each reference is
            // resolved at run time, in list order, so source and destination pairs match by index.
            if (_setting.IsReference) 
            {
                srcPoints = _setting.RefSrcPints.Select(x => _setting.GetReferencedData<VPPoint>(x)).ToList();
                dstPoints = _setting.RefDstPoints.Select(x => _setting.GetReferencedData<VPPoint>(x)).ToList();
            }

            // Only the Calibrate call is timed; the elapsed milliseconds are stored under
            // SegInnerTimeUsed on both the failure and the success path.
            var dt = DateTime.Now;
            bool isCalSuccess = NPointTool.Calibrate(
                new NPointParameter
                {
                    SrcPoints = srcPoints,
                    DstPoints = dstPoints
                },
                out NPointResult res,
                out string errCode);
            if (!isCalSuccess)
            {
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - dt).TotalMilliseconds);
                SetErrorInfo(errCode);
                return AtomStatus.FAILED;
            }
            else
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - dt).TotalMilliseconds);
            // The result keeps the image it was computed on. _result is set before the file write,
            // so a failed save returns FAILED but still leaves this new result in place.
            res.Image = inputImage;
            _result = res;
            try
            {
                // The directory is created on first use; any IO failure here or in the save is
                // caught and reported as a failed run with the exception text.
                var caliDirectory = CalibrationFileHelper.CalicationFileDirectoryPath;
                if (!System.IO.Directory.Exists(caliDirectory))
                {
                    System.IO.Directory.CreateDirectory(caliDirectory);
                }
                // 保存到本地结果文件
                CalibrationFileHelper.SaveCalibrationFile(System.IO.Path.Combine(caliDirectory, $"{DisplayName.Split('_')[0]}_{_setting.FileName}" + CalibrationFileHelper.NPointFileExt), this);
            }
            catch (Exception ex)
            {
                SetErrorInfo("0x0046000F", ex.ToString());
                return AtomStatus.FAILED;
            }
            return AtomStatus.SUCCESS;
        }
        
        /// <summary>
        /// Serialize runs before DoClone fills the new atom, so keep that order when changing
        /// cloning.
        /// </summary>
        public override IAtom Clone()
        {
            Serialize();
            AtomNPoint atom = new AtomNPoint();
            DoClone(atom);
            return atom;
        }

        protected override void CreateSetting()
        {
            // Creates the typed setting and the base Setting as one shared object, then calls
            // CreateROI, which does nothing at present.
            _setting = new AtomNPointSetting(this);
            Setting = _setting;
            _setting.CreateROI();
        }

        public override Wrapper.Record.VPRecord CreateCurrentRecord()
        {
            // Uses the currently referenced input image, not LastInputImage, so this record can
            // differ from the one used in the last run.
            var prevImage = _setting.GetReferencedData<IVPImage>(_setting.InputImage);
            VPRecord record = new VPRecord()
            {
                Name = CURRENT_RECORD_NAME,
            };
            record.SetImage(prevImage);
            return record;
        }

        public override VPRecord CreateResultRecord()
        {
            // Overlays are drawn on the image from the last DoRun, but the visibility flags and
            // point lists are read from the current settings.
            var inputImage = LastInputImage;
            VPRecord record = new VPRecord()
            {
                Name = RESULT_RECORD_NAME,
            };
            record.SetImage(inputImage);
            // No graphics are added before a successful run or when the last input image was null;
            // the record then carries only the image.
            if (_result != null && inputImage != null)
            {
                List<VPGeometry> geometries = new List<VPGeometry>();
                // 坐标系，不带标定结果
                if (_setting.ShowUncalibratedAxis) 
                {
                    // Unit coordinate frame at the origin in the image's current space, drawn
                    // without the calibration transform.
                    geometries.Add(new VPCoordinate(0, 0, 0, 0, 1, 1)
                    {
                        SpaceName = inputImage.CurrentSpaceName,
                        Color = "#ffff00ff",
                    });
                }
                // 坐标系 带标定矩阵
                if (_setting.ShowCalibratedAxis)
                {
                    // The same unit frame mapped through the calibration transform, so it shows
                    // where the fitted coordinate system lies.
                    geometries.Add(new VPCoordinate(0, 0, 0, 0, 1, 1)
                    {
                        SpaceName = inputImage.CurrentSpaceName,
                    }.Transform(_result.Transform));
                }
                // 点云,源
                if (_setting.ShowUncalibratedPoints)
                {
                    if (_setting.IsReference) 
                    {
                        foreach (var item in _setting.RefSrcPints) 
                        {
                            // References that are not contained, or that resolve to null, are
                            // skipped silently, so fewer crosses than list entries can appear.
                            if (_setting.ContainsReference(item)) 
                            {
                                var pt = _setting.GetReferencedData<VPPoint>(item);
                                if(pt != null)
                                    geometries.Add(new VPPoint(pt.X, pt.Y)
                                    {
                                        Mode = PointMode.Cross,
                                        SpaceName = inputImage.CurrentSpaceName,
                                        Color = "#ffff00ff",
                                    });
                            }
                        }
                    }
                    else 
                    {
                        foreach (var item in _setting.SrcPoints)
                        {
                            // Literal source points are copied into new cross-mode points in the
                            // image space; the setting's own points are not modified.
                            geometries.Add(new VPPoint(item.X, item.Y)
                            {
                                Mode = PointMode.Cross,
                                SpaceName = inputImage.CurrentSpaceName,
                                Color = "#ffff00ff",
                            });
                        }
                    }
                }
                // 点云，目标
                if (_setting.ShowCalibratedPoints)
                {
                    if (_setting.IsReference)
                    {
                        foreach (var item in _setting.RefDstPoints)
                        {
                            if (_setting.ContainsReference(item))
                            {
                                var pt = _setting.GetReferencedData<VPPoint>(item);
                                // Destination points get the calibration transform applied and use
                                // the default color, which sets them apart from the source
                                // crosses.
                                if (pt != null)
                                    geometries.Add(new VPPoint(pt.X, pt.Y)
                                    {
                                        Mode = PointMode.Cross,
                                        SpaceName = inputImage.CurrentSpaceName,
                                    }.Transform(_result.Transform));
                            }
                        }
                    }
                    else
                    {
                        foreach (var item in _setting.DstPoints)
                        {
                            geometries.Add(new VPPoint(item.X, item.Y)
                            {
                                Mode = PointMode.Cross,
                                SpaceName = inputImage.CurrentSpaceName,
                            }.Transform(_result.Transform));
                        }
                    }
                }
                // An empty list is never added, so turning off every Show flag produces a record
                // with only the image.
                if (geometries.Count > 0)
                    record.AddResultGraphic(geometries);
            }
            return record;
        }
        protected override IALTool CreateTool()
        {
            return new NPointTool();
        }

        /// <summary>
        /// Starts from the base result and only ever lowers it to false; all problems are reported
        /// as build warnings instead of stopping at the first one.
        /// </summary>
        public override bool Validate()
        {
            var valid = base.Validate();
            AtomNPointSetting setting = Setting as AtomNPointSetting;
            // The four-point minimum is checked against the source list of the active mode only;
            // the destination list count is not examined here.
            if ((!setting.IsReference && setting.SrcPoints.Count < 4)
                || (setting.IsReference && setting.RefSrcPints.Count < 4))
            {
                Translate("PointCountNotEnough");
                AppendBuildMessage("0x004110A0", type: InfoType.Warning);
                valid = false;
            }
            // 是否检验连接正确性
            if (setting.IsReference) 
            {
                // The index in each message is zero-based; for example, an unconfigured third
                // source reference is reported with index 2.
                int i = 0;
                foreach (var item in setting.RefSrcPints)
                {
                    if (!Setting.ValidateRefItem(item))
                    {
                        var msg = $"{Translate("SrcNotConfig")}:{Translate("Index")}{i}";
                        AppendBuildMessage("0x004110A1", msg, type: InfoType.Warning);
                        valid = false;
                    }
                    i++;
                }
                i = 0;
                foreach (var item in setting.RefDstPoints)
                {
                    if (!Setting.ValidateRefItem(item))
                    {
                        var msg = $"{Translate("DstNotConfig")}:{Translate("Index")}{i}";
                        AppendBuildMessage("0x004110A2", msg, type: InfoType.Warning);
                        valid = false;
                    }
                    i++;
                }
            }
            return valid;
        }
    }
}
