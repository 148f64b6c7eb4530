/*
 * Builds one combined record for the input image from two sources: the ROIs and result graphics of
 * selected earlier atoms, and those of referenced records. DoRun first runs CheckRecordAtoms. It
 * then copies into a new VPRecord the content of each item whose image has the same space tree ID
 * as the input image, and records an error for each item that does not. GetAtom looks an ID up in
 * the algorithm-container flow service first and in the flow page set second, and
 * GetAvailableAtoms decides which atoms count as predecessors. A successful run keeps the record
 * in _resultRecord and publishes it as the Record output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Properties;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models.Record
{
    [DisplayName("EditRecord", typeof(EditRecordManager))]
    [ToolType("EditRecord")]
    [Image("Algo2D_EditRecord")]
    [Description("Tools.CreateRecord", "Atom.Algorithm2D.CreateRecord.Desc")]
    [ImageDisplayEditor("ImageDisplayEditor")]
    public class AtomCreateRecord : AtomAlgoBase
    {
        /// <summary>
        /// Name of the output item that carries the built record; SetDefaultOutputItems registers
        /// it and DoRun writes to it.
        /// </summary>
        private const string SegRecord = "Record";
        private const string SegRecordName = "Record";

        /// <summary>
        /// Typed view of Setting, assigned together with it in CreateSetting.
        /// </summary>
        private AtomCreateRecordSetting _setting;
        private IFlowPageService _flowPageService;
        private IAlgoCntrFlowService _algoCntrFlowService;
        /// <summary>
        /// Record from the last successful run. It is cleared at the start of each DoRun, so after
        /// a failed run CreateResultRecord returns only the image.
        /// </summary>
        private IVPRecord _resultRecord;

        /// <summary>
        /// Both services are resolved once here; GetAtom and GetAvailableAtoms depend on them.
        /// </summary>
        public AtomCreateRecord()
        {
            _flowPageService = ServiceManager.Instance.GetService<IFlowPageService>();
            _algoCntrFlowService = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
        }

        protected override AtomStatus DoRun()
        {
            _resultRecord = null;
            base.DoRun();
            try
            {
                // Missing atoms, non-predecessor atoms and invalid references abort the run before
                // any image is read.
                List<string> errors = CheckRecordAtoms();
                if (errors.Any())
                {
                    // All failures are reported the same way: messages joined with ';' and
                    // ErrorCode 1.
                    CommonResultItems.SetValueByName("ErrorMessage", string.Join(";", errors));
                    CommonResultItems.SetValueByName("ErrorCode", 1);
                    return AtomStatus.Error;
                }

                DateTime now = DateTime.Now;
                VPRecord record = new VPRecord();

                //获取输入图象
                IVPImage image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
                // Stored before any item is processed, so CreateResultRecord has the image even if
                // this run fails later.
                LastInputImage = image;
                //设置record图象
                record.SetImage(image);
                //获取基于输入图像上的ROI
                for (int i = 0; i < _setting.RecordItems.Count; i++)
                {
                    RecordItem item = _setting.RecordItems[i];
                    // Items whose atom cannot be found here are skipped without adding an error.
                    AtomAlgoBase atom = GetAtom(item.AtomId);
                    if (atom != null)
                    {
                        // The contribution is whatever the referenced atom's own
                        // CreateResultRecord returns at this moment.
                        VPRecord targetRecord = atom.CreateResultRecord();
                        if (targetRecord != null && targetRecord.Image != null)
                        {
                            // A mismatched item is skipped and the loop goes on, so every mismatch
                            // is reported. For example, mismatches in the first and third items
                            // give two entries, labelled Items[1] and Items[3], because indexes
                            // are shown 1-based.
                            if (targetRecord.Image.SpaceTree.ID != image.SpaceTree.ID)
                            {
                                errors.Add($"\"{TranslateHelper.GetTranslation("Atom.Algorithm2D.CreateRecord.Tool")}.Items[{i + 1}].{atom.DisplayName}\" {TranslateHelper.GetTranslation("Atom.Algorithm2D.CreateRecord.SpaceError")}");
                                continue;
                            }
                            record.AddROI(targetRecord.ROIs.ToList());
                            record.AddResultGraphic(targetRecord.ResultGraphics.ToList());
                        }
                    }
                }
                //获取ref的ROI
                for (int i = 0; i < _setting.RecordRefItems.Count; i++)
                {
                    // A reference that is null, is not a VPRecord or has no image adds nothing and
                    // raises no error.
                    IVPRecord refRecord = Setting.GetReferencedData<IVPRecord>(_setting.RecordRefItems[i]);
                    if (refRecord != null)
                    {
                        if (refRecord is VPRecord vpRecord && vpRecord.Image != null)
                        {
                            if (vpRecord.Image.SpaceTree.ID != image.SpaceTree.ID)
                            {
                                errors.Add($"\"{TranslateHelper.GetTranslation("Atom.Algorithm2D.CreateRecord.Record")}.Items[{i + 1}]\" {TranslateHelper.GetTranslation("Atom.Algorithm2D.CreateRecord.SpaceError")}");
                                continue;
                            }
                            record.AddROI(vpRecord.ROIs.ToList());
                            record.AddResultGraphic(vpRecord.ResultGraphics.ToList());
                        }
                    }
                }

                // Elapsed time is written before the error check, so a run that fails on
                // mismatches still reports it.
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - now).TotalMilliseconds);
                // Any mismatch fails the whole run, and the partly built record is discarded.
                if (errors.Any())
                {
                    CommonResultItems.SetValueByName("ErrorMessage", string.Join(";", errors));
                    CommonResultItems.SetValueByName("ErrorCode", 1);
                    return AtomStatus.Error;
                }

                _resultRecord = record;
                OutputItems.SetValueByName(SegRecord, record);
                return AtomStatus.Done;
            }
            catch (Exception ex)
            {
                // Only the exception message is kept.
                CommonResultItems.SetValueByName("ErrorMessage", ex.Message);
                CommonResultItems.SetValueByName("ErrorCode", 1);
                return AtomStatus.Error;
            }
        }

        /// <summary>
        /// The algorithm-container service is asked first; the flow page set is consulted only when
        /// it yields null or a non-AtomAlgoBase.
        /// </summary>
        private AtomAlgoBase GetAtom(string atomId)
        {
            AtomAlgoBase atom = _algoCntrFlowService.GetAtom(atomId) as AtomAlgoBase;
            if (atom == null)
            {
                atom = _flowPageService.FlowPageSet.GetAtom(atomId) as AtomAlgoBase;
            }

            return atom;
        }

        /// <summary>
        /// Collects every problem rather than stopping at the first. A tool item may fail as not
        /// found or as not a predecessor, and a ref item fails when Setting.ValidateRefItem rejects
        /// it. DoRun and Validate both use this method.
        /// </summary>
        private List<string> CheckRecordAtoms()
        {
            List<string> errors = new List<string>();
            // The predecessor list is computed once and reused for every item.
            IList<IAtom> preAtoms = GetAvailableAtoms();
            for (int i = 0; i < _setting.RecordItems.Count; i++)
            {
                RecordItem item = _setting.RecordItems[i];
                AtomAlgoBase atom = GetAtom(item.AtomId);
                if (atom == null)
                {
                    errors.Add($"\"{TranslateHelper.GetTranslation("Atom.Algorithm2D.CreateRecord.Tool")}.Items[{i + 1}]\" {TranslateHelper.GetTranslation("Atom.Algorithm2D.CreateRecord.AtomNoExited")}");
                    continue;
                }
                else
                {
                    if (!preAtoms.Contains(atom))
                    {
                        errors.Add($"\"{TranslateHelper.GetTranslation("Atom.Algorithm2D.CreateRecord.Tool")}.Items[{i + 1}].{atom.DisplayName}\" {TranslateHelper.GetTranslation("Atom.Algorithm2D.CreateRecord.NotPreAtom")}");
                        continue;
                    }
                }
            }

            for (int i = 0; i < _setting.RecordRefItems.Count; i++)
            {
                RefItem<IVPRecord> item = _setting.RecordRefItems[i];
                if (!Setting.ValidateRefItem(item))
                {
                    errors.Add($"\"{TranslateHelper.GetTranslation("Atom.Algorithm2D.CreateRecord.Record")}.Items[{i + 1}]\" {TranslateHelper.GetTranslation("Atom.RefItem.Invalid")}");
                    continue;
                }
            }



            return errors;
        }

        /// <summary>
        /// Each record problem becomes an error build message, while the returned value is
        /// base.Validate's result.
        /// </summary>
        public override bool Validate()
        {
            bool validated = base.Validate();
            List<string> msgs = CheckRecordAtoms();
            if (msgs.Any())
            {
                foreach (var msg in msgs)
                {
                    AppendBuildMessage("0x004112B0", msg, InfoType.Error);
                }
            }

            return validated;
        }


        public override IAtom Clone()
        {
            AtomCreateRecord atom = new AtomCreateRecord();
            DoClone(atom);
            return atom;
        }

        /// <summary>
        /// Holds only the referenced input image; ROIs and graphics are added only by DoRun.
        /// </summary>
        public override VPRecord CreateCurrentRecord()
        {
            AtomCreateRecordSetting setting = Setting as AtomCreateRecordSetting;
            IVPImage image = Setting.GetReferencedData<IVPImage>(setting.InputImage);

            VPRecord record = new VPRecord() { Name = CURRENT_RECORD_NAME };
            record.SetImage(image);
            return record;
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            AddOutputItem(SegRecord, true, typeof(IVPRecord), "Record", false);
        }



        /// <summary>
        /// Puts copies of the last successful run's ROIs and graphics onto LastInputImage. With no
        /// successful run it returns an image-only record.
        /// </summary>
        public override VPRecord CreateResultRecord()
        {
            AtomCreateRecordSetting setting = Setting as AtomCreateRecordSetting;
            IVPImage image = LastInputImage;


            VPRecord record = new VPRecord() { Name = RESULT_RECORD_NAME };
            record.SetImage(image);
            if (_resultRecord != null)
            {
                record.AddROI((_resultRecord as VPRecord).ROIs.ToList());
                record.AddResultGraphic((_resultRecord as VPRecord).ResultGraphics.ToList());
            }
            return record;
        }
        protected override void CreateSetting()
        {
            Setting = new AtomCreateRecordSetting(this);
            _setting = Setting as AtomCreateRecordSetting;
        }
        /// <summary>
        /// No underlying tool object exists for this atom.
        /// </summary>
        protected override IALTool CreateTool()
        {
            return null;
        }

        /// <summary>
        /// Inside an algorithm container, the candidates are the owning flow's predecessors of this
        /// atom. Otherwise an IAlgoFlow page contributes all of its atoms, and any other page its
        /// available atoms for this one. The result keeps only AtomAlgoBase instances.
        /// </summary>
        public IList<IAtom> GetAvailableAtoms()
        {
            IList<IAtom> atoms = new List<IAtom>();
            if (_algoCntrFlowService.AtomIsInAlgoCntr(this))
            {
                atoms = _algoCntrFlowService.GetOwnerFlow(this).GetPreAtoms(this);
            }
            else
            {
                IFlowPage page = _flowPageService.FlowPageSet.GetOwnerPage(this);
                if (page is IAlgoFlow)
                {
                    atoms.AddRange((page as IAlgoFlow).GetAllAtoms());
                }
                else
                {
                    atoms.AddRange(page.GetFlowpageAvailableAtoms(this));
                }
            }
            return atoms.Where(a => a is AtomAlgoBase).ToList();
        }
    }
}
