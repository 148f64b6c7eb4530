/*
 * Takes a record referenced in its setting and attaches a sub-record named LabelRecord that holds
 * one graphic per configured label. The static path, used by DoRun, adds static label graphics to
 * the referenced record itself and outputs that record. The interactive path deep-copies the
 * record first and adds interactive graphics to the copy. One lock serializes every sub-record
 * add, remove and clear. Validate checks the record reference and each label.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Implementation.Internal;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms
{
	public class AtomLabelGraphics : AtomBase, IAtomCog
    {
        private const string SegRecord = "Record";
        private const string SegRecordDisplayName = "Record";
        public const string SegLabelRecord = "LabelRecord";
        /// <summary>
        /// Shared by the interactive, clear and static methods, which all replace or remove the
        /// LabelRecord entry.
        /// </summary>
        private object _lock = new object();
        #region Protected & Private Method

        protected override void CreateSetting()
        {
            Setting = new AtomLabelGraphicsSetting(this);
        }

        protected override void SetDefaultOutputItems()
        {
            //输出选项
            AddOutputItem(SegRecord, true, typeof(ICogRecord), SegRecordDisplayName);
        }

        /// <summary>
        /// On a missing input record it fails with an error code; otherwise the output is the same
        /// record object as the input, changed in place.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            base.DoRun();
            var staticRecord = GetStaticRecord();
            if (staticRecord == null)
            {
                string message = Translate("InputDataIsNull");
                SetErrorInfo("0x00460007");
                return AtomStatus.Failed;
            }
            OutputItems.SetValueByName(SegRecord, staticRecord);
            return AtomStatus.Successful;
        }

        #endregion Protected & Private Method

        #region Clone & Validate

        public override IAtom Clone()
        {
            var atom = new AtomLabelGraphics();
            DoClone(atom);
            return atom;
        }

        /// <summary>
        /// Checks do not stop at the first failure, so every unconfigured label adds its own
        /// warning and the result is false if any check fails.
        /// </summary>
        public override bool Validate()
        {
            bool valid = base.Validate();
            AtomLabelGraphicsSetting setting = Setting as AtomLabelGraphicsSetting;
            if (!setting.ContainsReference(setting.Record))
            {
                string des = string.Format(Translate("RecordNotConfig"), DisplayName);
                AppendBuildMessage("0x0046000C", null, InfoType.Warning);
                valid = false;
            }
            foreach (LabelItem label in setting.Labels)
            {
                if (!label.Validate())
                {
                    // The label description is appended to the translated text before DisplayName
                    // is formatted in.
                    string info = string.Format(Translate("LabelNotConfig") + ": " + label.Description, DisplayName);
                    AppendBuildMessage("0x00410A00", info, InfoType.Warning);
                    valid = false;
                }
            }
            return valid;
        }

        /// <summary>
        /// 获取生动图
        /// </summary>
        /// <returns></returns>
        public ICogRecord GetInteractiveRecord()
        {
            AtomLabelGraphicsSetting setting = Setting as AtomLabelGraphicsSetting;
            ICogRecord record = setting.GetReferencedData<ICogRecord>(setting.Record);
            if (record == null)
            {
                string message = Translate("InputDataIsNull");
                SetErrorInfo("0x00460007");
                return null;
            }
			lock (_lock) {
				// The deep copy receives the label sub-record, so the upstream record is left
				// without interactive graphics.
				record = CogSerializerHelper.DeepCopyObject(record, (CogSerializationOptionsConstants)1793) as ICogRecord;
				// Built while the lock is held, from the current Labels list.
				ICogRecord subrecord = GetInteractiveSubRecord();
                // Removing first keeps at most one LabelRecord entry on the record.
                if (record.SubRecords.ContainsKey(SegLabelRecord))
                {
                    record.SubRecords.Remove(SegLabelRecord);
                }
                record.SubRecords.Add(subrecord);
            }
            return record;
        }

        /// <summary>
        /// 获取生动图
        /// </summary>
        /// <returns></returns>
        public ICogRecord GetInteractiveSubRecord()
        {
            AtomLabelGraphicsSetting setting = Setting as AtomLabelGraphicsSetting;
            CogGraphicCollection graphics = new CogGraphicCollection();
            foreach (LabelItem label in setting.Labels)
            {
                graphics.Add(label.GetInteractiveGraphic());
            }
            // The name matches SegLabelRecord so later lookups by that key find it; an empty
            // Labels list gives an empty collection.
            return new CogRecord(SegLabelRecord, graphics.GetType(), (CogRecordUsageConstants)6, false, graphics, "");
        }

        /// <summary>
        /// 清除生动图
        /// </summary>
        /// <returns></returns>
        public void ClearInteractiveGraphic(ICogRecord record)
        {
            if (record == null)
            {
                return;
            }
			lock (_lock) {
				if (record.SubRecords.ContainsKey(SegLabelRecord))
				{
					var subRecord = record.SubRecords[SegLabelRecord];
					if (subRecord != null)
						(subRecord.Content as CogGraphicCollection).Clear();
					record.SubRecords.Remove(SegLabelRecord);
				}
			}
        }

        /// <summary>
        /// 获取静态图
        /// </summary>
        /// <returns></returns>
        public ICogRecord GetStaticRecord()
        {
            AtomLabelGraphicsSetting setting = Setting as AtomLabelGraphicsSetting;
            ICogRecord record = setting.GetReferencedData<ICogRecord>(setting.Record);
            if (record == null)
            {
                string message = Translate("InputDataIsNull");
                SetErrorInfo("0x00460007");
                return null;
            }
			// Unlike the interactive path, this changes the referenced record directly, and each
			// call replaces the previous label sub-record instead of stacking another.
			lock (_lock) {
				CogGraphicCollection graphics = new CogGraphicCollection();
				foreach (LabelItem label in setting.Labels)
				{
					graphics.Add(label.GetStaticGraphic());
				}
				CogRecord record2 = new CogRecord(SegLabelRecord, graphics.GetType(), (CogRecordUsageConstants)6, false, graphics, "");
				if(record.SubRecords.ContainsKey(SegLabelRecord))
				{
					record.SubRecords.Remove(SegLabelRecord);
				}
				record.SubRecords.Add(record2);
			}
			return record;
        }
        #endregion Clone & Validate
    }
}
