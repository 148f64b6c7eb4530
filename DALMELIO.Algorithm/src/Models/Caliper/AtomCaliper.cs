/*
 * Finds edges inside a rectangular region of an 8-bit grayscale image with a CaliperTool. It
 * publishes the edge count, the first edge and the full edge list as named outputs. CreateSetting
 * builds the typed _setting and a rectangle ROI, and DoRun, the record builders and Validate all
 * read _setting rather than casting Setting. DoRun stores the tool result in _result, which
 * CreateResultRecord draws over LastInputImage together with the ROI when the display flags ask
 * for it.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.Caliper;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Algorithm.Models.Caliper
{
    public class AtomCaliper : AtomAlgoSpecBase
    {
        /// <summary>
        /// Segment names key the output items, and DoRun writes its values under these same names;
        /// the display names are the labels paired with them.
        /// </summary>
        public const string SegCount = "Count";
        public const string SegFirstEdge0X = "FirstEdge0X";
        public const string SegFirstEdge0Y = "FirstEdge0Y";
        public const string SegFirstEdge0 = "FirstEdge0";
        public const string SegResults = "EdgeList";
        public const string SegCountDisplayName = "Count";
        public const string SegFirstEdge0XDisplayName = "First Edge0 X";
        public const string SegFirstEdge0YDisplayName = "First Edge0 Y";
        public const string SegFirstEdge0DisplayName = "First Edge0";
        public const string SegResultsDisplayName = "EdgeList";
        /// <summary>
        /// Typed reference to the same object held in Setting, assigned in CreateSetting.
        /// </summary>
        private AtomCaliperSetting _setting;
        private CaliperResult _result;
        public CaliperTool CaliperTool => ALTool as CaliperTool;

        public override VPToolResultBase Result { get => _result; protected set => _result = value as CaliperResult; }

        protected override void SetDefaultOutputItems()
        {
            // Each output is registered under its segment name with its value type, and these are
            // the names that SetValueByName in DoRun writes to.
            AddOutputItem(SegCount, true, typeof(int), SegCountDisplayName, false);
            AddOutputItem(SegFirstEdge0X, true, typeof(double), SegFirstEdge0XDisplayName, false);
            AddOutputItem(SegFirstEdge0Y, true, typeof(double), SegFirstEdge0YDisplayName, false);
            AddOutputItem(SegFirstEdge0, true, typeof(VPPoint), SegFirstEdge0DisplayName, false);
            AddOutputItem(SegResults, true, typeof(List<CaliperSingleResult>), SegResultsDisplayName, false);
            InitOperatorRunResultConfigItems();
        }

        protected override AtomStatus DoRun()
        {
            IVPImage image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            LastInputImage = image;
            if (image == null)
            {
                SetErrorInfo("0x0046000B", null, null);
                return AtomStatus.EXECUTED_NG;
            }
            // Only VPImage8Gray inputs are accepted; any other image type stops the run with an
            // error before the tool is called.
            if (!(image is Core.Image.VPImage8Gray))
            {

                SetErrorInfo("0x00460008", null, null);
                return AtomStatus.EXECUTED_NG;
            }
            // The rectangle stays null when no ROI is configured or when its geometry is not a
            // VPRectAffine, and Detect then receives that null.
            VPRectAffine rect = null;
            if (_setting.ROISetting.ROI != null)
            {
                rect = _setting.ROISetting.ROI.ToGeometry() as VPRectAffine;
            }

            DateTime t0 = DateTime.Now;
            // On failure the elapsed time is still recorded and every output is reset: count 0,
            // NaN coordinates, and null for the point and the list.
            if (!CaliperTool.Detect(image, rect, _setting.Parameter, out CaliperResult result, out string error))
            {
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - t0).TotalMilliseconds);
                this.OutputItems.SetValueByName(SegCount, 0);
                this.OutputItems.SetValueByName(SegFirstEdge0X, double.NaN);
                this.OutputItems.SetValueByName(SegFirstEdge0Y, double.NaN);
                this.OutputItems.SetValueByName(SegFirstEdge0, null);
                this.OutputItems.SetValueByName(SegResults, null);
                SetErrorInfo(error, null, null);
                return AtomStatus.EXECUTED_NG;
            }
            CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - t0).TotalMilliseconds);
            _result = result;

            // For example, three edges give Count 3 and the first edge's X and Y from Items[0].
            // Zero edges give Count 0 with the same NaN and null outputs as a failed detection.
            this.OutputItems.SetValueByName(SegCount, _result.Items.Count);
            if (_result.Items.Count > 0)
            {
                this.OutputItems.SetValueByName(SegFirstEdge0X, result.Items[0].X);
                this.OutputItems.SetValueByName(SegFirstEdge0Y, result.Items[0].Y);
                this.OutputItems.SetValueByName(SegFirstEdge0, result.Items[0]);
                this.OutputItems.SetValueByName(SegResults, result.Items);
            }
            else
            {
                this.OutputItems.SetValueByName(SegFirstEdge0X, double.NaN);
                this.OutputItems.SetValueByName(SegFirstEdge0Y, double.NaN);
                this.OutputItems.SetValueByName(SegFirstEdge0, null);
                this.OutputItems.SetValueByName(SegResults, null);
            }

            return AtomStatus.EXECUTED_OK;
        }
        public override IAtom Clone()
        {
            this.Serialize();
            AtomCaliper atom = new AtomCaliper();
            this.DoClone(atom);
            return atom;
        }

        protected override void CreateSetting()
        {
            _setting = new AtomCaliperSetting(this);
            this.Setting = _setting;

            _setting.CreateROI();
        }

        public override VPRecord CreateCurrentRecord()
        {
            IVPImage image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            var record = new VPRecord() { Name = AtomBase.CURRENT_RECORD_NAME };
            record.SetImage(image);
            // The configured ROI is attached as a region on top of the current input image.
            var region = new RefGeometryBase[] { _setting.ROISetting.ROI };
            record.AddROI(new List<RefGeometryBase>(region));

            return record;
        }

        public override VPRecord CreateResultRecord()
        {
            // Draws over LastInputImage, the image stored by the last DoRun, instead of fetching
            // the referenced image again. Graphics are added only when both that image and a
            // result exist.
            IVPImage image = LastInputImage;
            var record = new VPRecord() { Name = AtomBase.RESULT_RECORD_NAME };
            record.SetImage(image);
            if (_result != null && image != null)
            {
                List<VPGeometry> list = new List<VPGeometry>();
                if (_setting.ShowResult)
                {
                    // Each edge is drawn as its line segment when ShowResult is on. The ROI
                    // outline follows in its own color when ShowROI is on and an ROI exists.
                    foreach (var item in _result.Items)
                    {
                        list.Add(item.LineSegment);
                    }
                }

                if (_setting.ShowROI)
                {
                    if (_setting.ROISetting.ROI != null)
                    {
                        VPGeometry r = _setting.ROISetting.ROI.ToGeometry();
                        r.Color = "#ff4dfef2";
                        list.Add(r);
                    }
                }
                if (list.Count > 0)
                {
                    record.AddResultGraphic(list);
                }
            }
            return record;
        }

        protected override IALTool CreateTool()
        {
            return new CaliperTool();
        }

        public override bool Validate()
        {
            bool isValid = base.Validate();
            // Beyond the base checks, the atom is invalid when its ROI setting is not valid, and a
            // build message is appended for it.
            if (!_setting.ROISetting.IsValid())
            {
                TranslateHelper.Translate("ROINotConfig");
                AppendBuildMessage("0x00460010");
                isValid = false;
            }

            return isValid;
        }
        /// <summary>
        /// Count and the first edge's X and Y each get a run-result configuration entry; the list
        /// is built once per atom instance.
        /// </summary>
        public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } = new List<OperatorRunResultItemInput>
            {
                new OperatorRunResultItemInput(SegCount, 0, 999, false, true),
                new OperatorRunResultItemInput(SegFirstEdge0X, 0, 999, false, true),
                new OperatorRunResultItemInput(SegFirstEdge0Y, 0, 999, false, true),
            };
    }
}
