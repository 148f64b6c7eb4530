/*
 * Copies an upstream record's image, ROIs and result graphics into a new record and adds the text
 * labels described by the setting. DoRun checks that the referenced record resolves to a VPRecord,
 * builds the result with InnerCreateResultRecord and publishes it as the RecordImage output.
 * CreateResultRecord uses the same helper and ignores its error text. UseOpenGL is read once from
 * the system settings, and when it is true CreateCurrentRecord leaves out the upstream result
 * graphics.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Properties;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.SystemServices;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models.Record
{
    [DisplayName("LabelGraphics", typeof(LabelGraphicsManager))]
    [ToolType("LabelGraphics")]
    [Image("Algo2D_LabelGraphics")]
    [Description("Tools.LabelGraphics", "Tools.LabelGraphics.Desc")]
    [ImageDisplayEditor("ImageDisplayEditor2")]
    public class AtomLabelGraphicsVP : AtomAlgoBase
    {
        private AtomLabelGraphicsVPSetting _setting;
        private const string SegRecordImage = "RecordImage";
        private const string SegRecordImageDisplayName = "Record Image";
        public AtomLabelGraphicsVP()
        {
        }

        /// <summary>
        /// Runs once per process. The setting defaults to "true" and is compared
        /// case-insensitively, so "True" gives true while "1" gives false.
        /// </summary>
        static AtomLabelGraphicsVP()
        {
            UseOpenGL = ServiceManager.Instance.GetService<ISystemSettingManager>().GetParameterValue<string>("UseOpenGL", "true").ToLower() == "true";
        }


        protected override void SetDefaultOutputItems()
        {
            // Registers the RecordImage output that DoRun fills.
            base.AddOutputItem(SegRecordImage, true, typeof(IVPRecord), SegRecordImageDisplayName, false);
        }
        protected override AtomStatus DoRun()
        {
            base.DoRun();
            DateTime now = DateTime.Now;
            // Elapsed time is recorded on every exit path, including both error returns.
            if (!(Setting.GetReferencedData<IVPRecord>(_setting.Record) is VPRecord record))
            {
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - now).TotalMilliseconds);
                SetErrorInfo("0x0045000C", string.Empty);
                return AtomStatus.Error;
            }
            // Fails only when adding labels throws; the returned error text goes into the error
            // info.
            if (!InnerCreateResultRecord(out VPRecord resultRecord, out string errorMsg))
            {
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - now).TotalMilliseconds);
                SetErrorInfo("0x00450101", errorMsg);
                return AtomStatus.Error;
            }

            CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - now).TotalMilliseconds);
            OutputItems.SetValueByName(SegRecordImage, resultRecord);
            return AtomStatus.Done;
        }





        public override bool Validate()
        {
            // The checks below still run when this is false, so every failing label gets its own
            // build message.
            bool valid = ValidateRefItems() && ValidateRefSources();
            AtomLabelGraphicsVPSetting setting = Setting as AtomLabelGraphicsVPSetting;
            if (!setting.ContainsReference(setting.Record))
            {
                AppendBuildMessage("0x00450030", string.Empty, InfoType.Error);
                valid = false;
            }
            foreach (var item in setting.Labels)
            {
                if (item.Validate() == false)
                {
                    AppendBuildMessage("0x00450031", item.Description, InfoType.Error);
                    valid = false;
                }
            }

            return valid;
        }

        public override IAtom Clone()
        {
            AtomLabelGraphicsVP atom = new AtomLabelGraphicsVP();
            DoClone(atom);
            return atom;
        }

        /// <summary>
        /// Shows the upstream image and ROIs without the labels.
        /// </summary>
        public override VPRecord CreateCurrentRecord()
        {
            if (!(Setting.GetReferencedData<IVPRecord>(_setting.Record) is VPRecord record))
            {
                // With no resolvable source, returns an empty record named as a result record.
                return new VPRecord() { Name = RESULT_RECORD_NAME };
            }

            VPRecord result = new VPRecord();
            result.Name = CURRENT_RECORD_NAME;
            result.SetImage(record.Image);
            result.AddROI(new List<RefGeometryBase>(record.ROIs));
            if (!UseOpenGL)
            {
                result.AddResultGraphic(new List<VPGeometry>(record.ResultGraphics));
            }
            return result;
        }

        /// <summary>
        /// Returns the record even on failure. A missing source gives an empty named record, and an
        /// exception leaves the image and ROIs without graphics.
        /// </summary>
        public override VPRecord CreateResultRecord()
        {
            InnerCreateResultRecord(out VPRecord result, out string errorMsg);
            return result;
        }
        protected override void CreateSetting()
        {
            Setting = new AtomLabelGraphicsVPSetting(this);
            _setting = Setting as AtomLabelGraphicsVPSetting;
        }
        protected override IALTool CreateTool()
        {
            return null;
        }


        public static bool UseOpenGL { get; private set; }

        private bool InnerCreateResultRecord(out VPRecord resultRecord, out string errMsg)
        {
            errMsg = string.Empty;
            resultRecord = new VPRecord();
            resultRecord.Name = RESULT_RECORD_NAME;
            if (!(Setting.GetReferencedData<IVPRecord>(_setting.Record) is VPRecord record))
            {
                errMsg = TranslateHelper.Translate("0x0045000C");
                return false;
            }
            resultRecord.SetImage(record.Image);
            resultRecord.AddROI(new List<RefGeometryBase>(record.ROIs));

            try
            {
                // Upstream graphics come first, then one clone per label in list order. A label
                // that CreateLabelGraphic hides with null is skipped.
                List<VPGeometry> gs = new List<VPGeometry>(record.ResultGraphics);
                for (int i = 0; i < _setting.Labels.Count; i++)
                {
                    VPLabel label = _setting.Labels[i].CreateLabelGraphic();
                    if (label != null)
                    {
                        gs.Add(label.Clone());
                    }
                }

                resultRecord.AddResultGraphic(gs);
                return true;
            }
            catch (Exception ex)
            {
                // The full exception text goes to both the running log and the caller.
                errMsg = ex.ToString();
                RunningLog.WriteError(Core.Enums.VPModule.ALGORITHM, Name, DisplayName, "0x00450101", ex.ToString());
                return false;
            }
        }
    }
}
