/*
 * Runs a deep-learning segmentation model on an input image and publishes each found block as
 * named outputs and as display graphics. The constructor picks a CPU or GPU segment tool. DoRun
 * checks the image, the optional rectangular ROI and the model file, and reloads the model only
 * when the settings have raised ParamsChanged. It then runs the tool and maps each block's
 * centroid and perimeter from "Pixel" space into the image's current space. The mapped blocks stay
 * in SegmentResult, which GetResult and CreateResultRecord read later. The setting class holds the
 * threshold and display options, marks the atom dirty when model-related values change, and
 * round-trips them through XML attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Algorithm.Wrapper.Tool.DeepLearning;
using DALMELIO.Core;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Algorithm.Wrapper.Record;

namespace DALMELIO.Algorithm.Models.DeepLearning
{
    /// <summary>
    /// Segmentation atom: it owns one segment tool for its whole lifetime and keeps the last run's
    /// blocks between DoRun and the record builders.
    /// </summary>
    internal class AtomDLSegment : AtomDLBase
    {
        /// <summary>
        /// Each name is both the key given to AddOutputItem and the key later passed to
        /// ChangeOutputValueByName, so the two uses must keep the same string.
        /// </summary>
        private const string CONST_OUTPUT_SEGMENT_COUNT = "Count";
        private const string CONST_OUTPUT_SEGMENT_CLASSES = "Class";
        private const string CONST_OUTPUT_SEGMENT_AREAS = "Area";
        private const string CONST_OUTPUT_SEGMENT_PERIMETERS = "Perimeter";
        private const string CONST_OUTPUT_SEGMENT_CENTROIDS = "Centroid";
        private const string CONST_OUTPUT_SEGMENT_PERIMETERPOINTS = "PerimeterPoint";
        private const string CONST_OUTPUT_SEGMENT_RESULT_BINARYIMG = "BinaryImage";

        public const string CONST_GRAPHIC_NAME_NOTRANSFORM = "NotransformGraphic";

        public AtomDLSegmentSetting _setting;
        /// <summary>
        /// Only the Count output appears in this run-result configuration list; the other outputs
        /// are registered solely through SetDefaultOutputItems.
        /// </summary>
        public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } = new List<OperatorRunResultItemInput>
        {
            new OperatorRunResultItemInput(CONST_OUTPUT_SEGMENT_COUNT, 0,999,false,true),
        };
        private DALMELIO.Algorithm.Wrapper.Tool.DeepLearning.DeepLearning_SegmentTool tool;
        /// <summary>
        /// Set to null at the start of every DoRun and assigned only after a successful tool run,
        /// so after a failure it holds no stale blocks. Its block coordinates are already converted
        /// to the image's current space.
        /// </summary>
        private DALMELIO.Algorithm.Wrapper.Tool.DeepLearning.SegmentResult SegmentResult = null;
        public AtomDLSegment(DLAtomWorkMode dLAtomWorkMode) : base(dLAtomWorkMode)
        {
            // When the base reports that the atom cannot initialise, no tool is built and tool
            // stays null, which CreateTool then returns.
            if (!AtomCanInit)
            {
                return;
            }
            // Only DLAtomWorkMode.CPU selects the CPU tool; every other mode value gets the GPU
            // tool. Both tools receive this atom.
            if (dLAtomWorkMode == DLAtomWorkMode.CPU)
            { tool = new DALMELIO.Algorithm.Wrapper.Tool.DeepLearning.DeepLearning_SegmentTool_CPU(this); }
            else { tool = new DALMELIO.Algorithm.Wrapper.Tool.DeepLearning.DeepLearning_SegmentTool_GPU(this); }
        }

        /// <summary>
        /// Base validation always runs first. The DLModelpathError sentinel from GetDLModelPath
        /// fails validation whatever the base result was.
        /// </summary>
        public override bool Validate()
        {
            bool baseValid = base.Validate();
            if (GetDLModelPath(_setting) == DLModelpathError)
            {
                return false;
            }
            return baseValid;
        }

        /// <summary>
        /// The clone is built with the same work mode, so its constructor creates its own tool of
        /// the same kind instead of sharing this one; DoClone handles the base state.
        /// </summary>
        public override DALMELIO.Models.Base.Specific.Procedure.IAtom Clone()
        {
            var clone = new AtomDLSegment(_dLAtomWorkMode);
            base.DoClone(clone);
            return clone;
        }

        /// <summary>
        /// Hands out the same list object held by SegmentResult, so changes a caller makes show up
        /// in later result records. Returns a fresh empty list when no successful run is stored.
        /// </summary>
        public void GetResult(out List<SegBlock> rets)
        {
            if (SegmentResult!=null)
            {
                rets = SegmentResult.segmentBlocks;
            }
            else
            {
                rets = new List<SegBlock>();
            }
        }

        /// <summary>
        /// The typed field and base.Setting point to one object, so edits made through either one
        /// are seen by both.
        /// </summary>
        protected override void CreateSetting()
        {
            _setting = new AtomDLSegmentSetting(this);
            base.Setting = _setting;
        }

        /// <summary>
        /// The registered types must match the values DoRun later stores: an int count,
        /// List&lt;string&gt; classes, List&lt;int&gt; areas and perimeters, centroid points, point
        /// lists per block, and the binary image.
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            AddOutputItem(CONST_OUTPUT_SEGMENT_COUNT, true, typeof(int), CONST_OUTPUT_SEGMENT_COUNT, false);
            AddOutputItem(CONST_OUTPUT_SEGMENT_CLASSES, true, typeof(List<string>), CONST_OUTPUT_SEGMENT_CLASSES, false);
            AddOutputItem(CONST_OUTPUT_SEGMENT_AREAS, true, typeof(List<int>), CONST_OUTPUT_SEGMENT_AREAS, false);
            AddOutputItem(CONST_OUTPUT_SEGMENT_PERIMETERS, true, typeof(List<int>), CONST_OUTPUT_SEGMENT_PERIMETERS, false);
            AddOutputItem(CONST_OUTPUT_SEGMENT_CENTROIDS, true, typeof(List<VPPoint>), CONST_OUTPUT_SEGMENT_CENTROIDS, false);
            AddOutputItem(CONST_OUTPUT_SEGMENT_PERIMETERPOINTS, true, typeof(List<List<VPPoint>>), CONST_OUTPUT_SEGMENT_PERIMETERPOINTS, false);
            AddOutputItem(CONST_OUTPUT_SEGMENT_RESULT_BINARYIMG, true, typeof(VPImage), CONST_OUTPUT_SEGMENT_RESULT_BINARYIMG, false);
            InitOperatorRunResultConfigItems();
        }

        protected override AtomStatus DoRun()
        {
            // SegmentResult is cleared before any check so that an early failure cannot leave the
            // previous run's blocks visible to GetResult or CreateResultRecord.
            base.DoRun();
            SegmentResult = null;
            var InputImage = _setting.GetReferencedData<IVPImage>(_setting.InputImage);
            // Stored before the null check, so CreateResultRecord always works from this run's
            // input, even when the run fails.
            LastInputImage = InputImage;
            if (InputImage == null)
            {
                SetErrorInfo("0x00430080");
                return AtomStatus.RunFail;
            }
            // Only VPImage inputs are processed; any other IVPImage reports the same error code as
            // a missing image.
            VPImage image = InputImage as VPImage;
            if (image != null)
            {
                VPRectAffine roi = null;
                // For any match region other than Rect, roi stays null and is passed to RunTool as
                // null.
                if (_setting.ROISetting.MatchRegion == MatchRegion.Rect)
                {
                    roi = (_setting.ROISetting.ROI as RefRectAffine).ToGeometry() as VPRectAffine;
                    // The ROI is moved from its own space into "Pixel" space only for the overlap
                    // test; RunTool receives the untransformed roi.
                    var clonedRoi = roi.TransformAffine(image.GetTransform(roi.SpaceName, "Pixel")) as VPRectAffine;
                    RotatedRectangle box = new RotatedRectangle(clonedRoi.CenterX, clonedRoi.CenterY, clonedRoi.Width, clonedRoi.Height, clonedRoi.Rotation);
                    // A rectangle covering the whole image at angle 0. For example, a 640x480
                    // image gives centre (320,240) with size 640x480.
                    VPRectAffine _global = new VPRectAffine(image.Width / 2, image.Height / 2, image.Width, image.Height, 0);
                    RotatedRectangle global = new RotatedRectangle(_global.CenterX, _global.CenterY, _global.Width, _global.Height, _global.Rotation);
                    // The run fails only when the ROI lies entirely outside the image; partial
                    // overlap is accepted.
                    bool intersects = RotatedRectangleCollider.Intersects(box, global);
                    if (!intersects)
                    {
                        SetErrorInfo("0x004300D5");
                        return AtomStatus.RunFail;
                    }
                }
                // A null path and a path to a missing file give different error codes. The
                // DLModelpathError sentinel checked in Validate is not tested here.
                var modelPath = GetDLModelPath(_setting);
                if (modelPath == null)
                {
                    SetErrorInfo("0x004300D3");
                    return AtomStatus.RunFail;
                }
                if (!System.IO.File.Exists(modelPath))
                {
                    SetErrorInfo("0x004300D4");
                    return AtomStatus.RunFail;
                }

                // Setting properties raise ParamsChanged. The flag is cleared only after a
                // successful preload, so a failed load is retried on the next run.
                if (ParamsChanged)
                {
                    if (!tool.PreLoadModel(modelPath, _setting.CpuCoreNum, _setting.UseMkldnn, _setting.UseGPU, out string errMsg))
                    {
                        SetErrorInfo("0x004300D1", errMsg);
                        return AtomStatus.RunFail;
                    }
                    ParamsChanged = false;
                }

                // The timing covers RunTool alone and is stored in milliseconds under
                // SegInnerTimeUsed.
                DateTime startTime = DateTime.Now;
                var success = tool.RunTool(image, roi, _setting.AreaThreshold, out string errorCode, out VPImage8Gray binaryImage, out DLResult dlresult);
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - startTime).TotalMilliseconds);
                if (success)
                {
                    List<string> segmentClass = new List<string>();
                    List<int> Areas = new List<int>();
                    List<int> perimeters = new List<int>();
                    List<VPPoint> centroids = new List<VPPoint>();
                    List<List<VPPoint>> ListPoints = new List<List<VPPoint>>();
                    SegmentResult = dlresult as SegmentResult;
                    // First pass: rewrites every block in place from pixel coordinates into the
                    // image's current space. The centroid goes through TransGeometrySpaceName, and
                    // the perimeter points go through the Pixel-to-current transform.
                    foreach (var result in SegmentResult.segmentBlocks)
                    {
                        var pc = GeometryHelper.TransGeometrySpaceName(new VPPoint(result.CenterPoint.X, result.CenterPoint.Y) { SpaceName = "Pixel" }, image, image.CurrentSpaceName) as VPPoint;
                        result.CenterPoint.X = (float)pc.X;
                        result.CenterPoint.Y = (float)pc.Y;
                        var transform = image.GetTransform("Pixel", image.CurrentSpaceName);
                        // Perimeter is used as the number of perimeter points to read, so it must
                        // not exceed the length of PerimeterPoints.
                        var pcount = result.Perimeter;
                        var ArrPoints = new UnmanagedArray<DPoint>(pcount);

                        for (int i = 0; i < pcount; i++)
                        {
                            double x = result.PerimeterPoints[i].X;
                            double y = result.PerimeterPoints[i].Y;
                            transform.MultiplyPoint(ref x, ref y);
                            ArrPoints[i] = new DPoint(x, y);
                        }
                        // The old unmanaged buffer is disposed before the block takes the new one;
                        // afterwards the block owns ArrPoints.
                        result.PerimeterPoints.Dispose();
                        result.PerimeterPoints = ArrPoints;
                    }

                    // Second pass: flattens the converted blocks into parallel lists, where index
                    // i in every list refers to the same block.
                    for (int i = 0; i < SegmentResult.segmentBlocks.Count; i++)
                    {
                        var label = SegmentResult.segmentBlocks[i].ClassLabel;
                        segmentClass.Add(label);
                        Areas.Add(SegmentResult.segmentBlocks[i].Area);
                        var perimeter = SegmentResult.segmentBlocks[i].Perimeter;
                        perimeters.Add(perimeter);
                        var Point = new VPPoint(SegmentResult.segmentBlocks[i].CenterPoint.X, SegmentResult.segmentBlocks[i].CenterPoint.Y);
                        centroids.Add(Point);
                        var veps = new List<VPPoint>();
                        for (int j = 0; j < perimeter; j++)
                        {
                            veps.Add(new VPPoint(SegmentResult.segmentBlocks[i].PerimeterPoints[j].X, SegmentResult.segmentBlocks[i].PerimeterPoints[j].Y));
                        }
                        ListPoints.Add(veps);
                    }

                    ChangeOutputValueByName(CONST_OUTPUT_SEGMENT_COUNT, SegmentResult.segmentBlocks.Count);
                    ChangeOutputValueByName(CONST_OUTPUT_SEGMENT_AREAS, Areas);
                    ChangeOutputValueByName(CONST_OUTPUT_SEGMENT_PERIMETERS, perimeters);
                    ChangeOutputValueByName(CONST_OUTPUT_SEGMENT_CENTROIDS, centroids);
                    ChangeOutputValueByName(CONST_OUTPUT_SEGMENT_PERIMETERPOINTS, ListPoints);
                    ChangeOutputValueByName(CONST_OUTPUT_SEGMENT_CLASSES, segmentClass);
                    ChangeOutputValueByName(CONST_OUTPUT_SEGMENT_RESULT_BINARYIMG, binaryImage);

                    return AtomStatus.RunOK;
                }
                else
                {
                    // The tool supplies the error code, and SegmentResult stays null, so no blocks
                    // are drawn for this run.
                    SetErrorInfo(errorCode, null);
                    return AtomStatus.RunFail;
                }
            }
            else
            {
                SetErrorInfo("0x00430080");
                return AtomStatus.RunFail;
            }
        }

        /// <summary>
        /// Reads the referenced input again rather than LastInputImage, and attaches the configured
        /// ROI whatever its region type.
        /// </summary>
        public override VPRecord CreateCurrentRecord()
        {
            var InputImage = _setting.GetReferencedData<IVPImage>(_setting.InputImage);
            var currentRecord = new VPRecord() { Name = CURRENT_RECORD_NAME };
            currentRecord.SetImage(InputImage);
            currentRecord.AddROI(new List<RefGeometryBase>() { _setting.ROISetting.ROI });
            return currentRecord;
        }

        /// <summary>
        /// Built from LastInputImage and SegmentResult left by the last DoRun. Block graphics
        /// appear only after a successful run, and every shape uses the image's current space,
        /// which the coordinates were converted into.
        /// </summary>
        public override VPRecord CreateResultRecord()
        {
            var record = new VPRecord() { Name = RESULT_RECORD_NAME };
            var image = LastInputImage;
            var vpImg = image as VPImage;
            if (vpImg != null)
            {
                record.SetImage(vpImg);
                if (SegmentResult != null)
                {
                    var graphics = new List<VPGeometry>();
                    // Each block adds up to three graphics: a centroid point, a closed perimeter
                    // outline and a class label, each controlled by its own flag.
                    for (int i = 0; i < SegmentResult.segmentBlocks.Count; i++)
                    {
                        if (_setting.ShowCentroidsPoints)
                        {
                            var pt = new VPPoint(SegmentResult.segmentBlocks[i].CenterPoint.X, SegmentResult.segmentBlocks[i].CenterPoint.Y);
                            pt.SpaceName = vpImg.CurrentSpaceName;
                            VPPoint pointG = pt;
                            graphics.Add(pointG);
                        }

                        if (_setting.ShowPerimeterPoints)
                        {
                            var resPolygon = new VPPolygon(SegmentResult.segmentBlocks[i].PerimeterPoints);
                            resPolygon.SpaceName = vpImg.CurrentSpaceName;
                            resPolygon.IsClosed = true;
                            resPolygon.Mode = PolygonMode.Line;
                            VPPolygon polygonG = resPolygon;
                            graphics.Add(polygonG);
                        }
                        if (_setting.ShowLabel)
                        {
                            var lbl = new VPLabel(SegmentResult.segmentBlocks[i].CenterPoint.X, SegmentResult.segmentBlocks[i].CenterPoint.Y, 0, SegmentResult.segmentBlocks[i].ClassLabel);
                            lbl.SpaceName = vpImg.CurrentSpaceName;
                            VPLabel labelG = lbl;
                            graphics.Add(labelG);
                        }
                    }
                    // An empty graphics group is never added.
                    if (graphics.Count > 0)
                    {
                        record.AddResultGraphic(graphics);
                    }
                }
                // The search region is drawn even after a failed run, as long as the input is a
                // VPImage. Its coordinates are not transformed here; only its SpaceName is set to
                // the image's current space, and it is given a fixed colour.
                if (_setting.ShowSearchRegion)
                {
                    VPRectAffine roi = null;
                    if (_setting.ROISetting.MatchRegion == MatchRegion.Rect)
                    {
                        roi = (_setting.ROISetting.ROI as RefRectAffine).ToGeometry() as VPRectAffine;
                        roi.SpaceName = image.CurrentSpaceName;
                        roi.Color = "#FFD700";
                        record.AddResultGraphic(new List<VPGeometry> { roi });
                    }
                }
            }
            return record;
        }

        /// <summary>
        /// Returns the tool built in the constructor, which is null when the atom could not
        /// initialise.
        /// </summary>
        protected override IALTool CreateTool()
        {
            return tool;
        }
    }

    /// <summary>
    /// Settings for the segmentation atom. Values that affect model loading or inference raise
    /// ParamsChanged on the owning atom; display flags do not, because they only affect result
    /// graphics.
    /// </summary>
    public class AtomDLSegmentSetting : AtomDLSettingBase
    {
        /// <summary>
        /// Passed to RunTool on every run; the default is 100. Setting it also forces a model
        /// preload on the next DoRun.
        /// </summary>
        public int AreaThreshold
        {
            get => areaThreshold;
            set { areaThreshold = value;AtomDL.ParamsChanged = true; }
        }

        public bool ShowCentroidsPoints { get; set; } = true;
        public bool ShowPerimeterPoints { get; set; } = true;
        public bool ShowLabel { get; set; } = true;

        /// <summary>
        /// Passed to PreLoadModel; a change takes effect only through the reload that ParamsChanged
        /// triggers.
        /// </summary>
        public bool UseMkldnn
        {
            get => useMkldnn;
            set { useMkldnn = value;AtomDL.ParamsChanged = true; }
        }
        private int areaThreshold = 100;
        private bool useMkldnn = false;

        public AtomDLSegmentSetting(DALMELIO.Models.Base.Specific.Procedure.IAtom atom) : base(atom)
        {

        }
        /// <summary>
        /// Assigning through the properties raises ParamsChanged, so loading settings forces a
        /// model preload on the next run. A missing ShowPerimeterPoints attribute loads as false,
        /// although a new instance starts with true.
        /// </summary>
        protected override void DoDeserialize(System.Xml.Linq.XElement ele)
        {
            base.DoDeserialize(ele);
            AreaThreshold = XmlHelper.GetAttributeValue<int>(ele, nameof(AreaThreshold), 100);
            UseMkldnn = XmlHelper.GetAttributeValue<bool>(ele, nameof(UseMkldnn), false);

            ShowCentroidsPoints = XmlHelper.GetAttributeValue<bool>(ele, nameof(ShowCentroidsPoints), true);
            ShowPerimeterPoints = XmlHelper.GetAttributeValue<bool>(ele, nameof(ShowPerimeterPoints), false);
            ShowLabel= XmlHelper.GetAttributeValue<bool>(ele, nameof(ShowLabel), true);
        }

        /// <summary>
        /// Writes the same five attributes that DoDeserialize reads, on top of the base element.
        /// </summary>
        protected override System.Xml.Linq.XElement DoSerialize()
        {
            var ele = base.DoSerialize();
            ele.SetAttributeValue(nameof(AreaThreshold), AreaThreshold);
            ele.SetAttributeValue(nameof(UseMkldnn), UseMkldnn);
            ele.SetAttributeValue(nameof(ShowCentroidsPoints), ShowCentroidsPoints);
            ele.SetAttributeValue(nameof(ShowPerimeterPoints), ShowPerimeterPoints);
            ele.SetAttributeValue(nameof(ShowLabel), ShowLabel);
            return ele;
        }
    }
}
