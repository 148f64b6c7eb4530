/*
 * Combines several ICogRecord inputs into one record published under "Record". DoRun walks
 * RecordInfos in list order, resolves each record, and fails with 0x00460007 at the first one that
 * resolves to null. For entries flagged UseImage whose content is an ICogImage, that image becomes
 * the output record's content, so the last such entry in the list wins. The graphics of every
 * record and all its sub-records are collected by GetGraphicsFromRecord into one
 * CogGraphicCollection, which is attached to the output as a single sub-record.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms
{
    /// <summary>
    /// 合并Atom。
    /// 说明：<see cref="AtomBase"/>的更多说明参见该类型。
    /// </summary>
    public class AtomMergeRecords : AtomBase, IAtomCog
    {
        #region 成员变量

        /// <summary>
        /// 合并结果输出项。
        /// </summary>
        public const string SegRecord = "Record";
        /// <summary>
        /// 合并结果输出项显示名称。
        /// </summary>
        public const string SegRecordDisplayName = "Record";

        #endregion


        /// <summary>
        /// 构造函数。
        /// </summary>
        public AtomMergeRecords()
        {
        }

        #region 重写方法

        /// <summary>
        /// 创建<see cref="AtomBase.Setting"/>对象。
        /// </summary>
        protected override void CreateSetting()
        {
            this.Setting = new AtomMergeRecordsSetting();
        }

        /// <summary>
        /// 设置默认输出项。
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            // The merged record is exposed as an ICogRecord output.
            this.AddOutputItem(SegRecord, true, typeof(ICogRecord), SegRecordDisplayName);
        }

        /// <summary>
        /// 主要处理操作。
        /// </summary>
        /// <returns></returns>
        protected override AtomStatus DoRun()
        {
            //使用者需要检查输入参数，并给出最终状态值。
            //使用者需要填充输出。
            //输出状态值考虑：1、初始化失败，2、硬件连接后的初始化失败、3、输入不满足要求、4、输入满足要求，但算法匹配不成功、5、成功。

            //在AtomBase中的方法，如果要修改状态，设置了错误信息，一般情况下都会直接返回Error状态，因此如果调用了，就直接Return调用的返回结果，不再判断状态是否已经成功。
            AtomStatus result = base.DoRun();
            if (result != AtomStatus.Succeeded)
            {
                return result;
            }
            
            AtomMergeRecordsSetting settingData = this.Setting as AtomMergeRecordsSetting;

            // The output record starts with null content under an ICogImage content type. If no
            // UseImage entry carries an image, it is published with no image.
            ICogRecord outputRecord = new CogRecord("", typeof(ICogImage), CogRecordUsageConstants.Diagnostic | CogRecordUsageConstants.Input, true, null, "");
            CogGraphicCollection graphics = new CogGraphicCollection();
            // With an empty RecordInfos list the loop is skipped, and the output is a record with
            // no image plus one sub-record holding an empty graphics collection.
            foreach (RecordInfo recordInfo in settingData.RecordInfos)
            {
                ICogRecord record = settingData.GetReferencedData<ICogRecord>(recordInfo.Record);
                // The run stops at the first unresolved record, so this run publishes no output
                // and the graphics gathered so far are dropped.
                if (record == null)
                {
                    string msg = this.Translate("InputDataIsNull");
                    this.SetErrorInfo("0x00460007", null);
                    return AtomStatus.Failed;
                }
                //使用显存图像
                if (recordInfo.UseImage)
                {
                    // Content that is not an ICogImage is skipped without error. For example, if
                    // entries A and B both have UseImage set and both hold images, B's image is
                    // the one kept.
                    ICogImage imageTemp = record.Content as ICogImage;
                    if (imageTemp != null)
                    {
                        ICogImage image = record.Content as ICogImage;
                        if (image == null)
                        {
                            string msg = this.Translate("InputDataIsNull");
                            this.SetErrorInfo("0x00460007", null);
                            return AtomStatus.Failed;
                        }
                        outputRecord.Content = image;
                    }
                }

                // Graphics are gathered from every record, whether or not its UseImage flag is
                // set.
                var graphicTemp = GetGraphicsFromRecord(record);
                foreach (ICogGraphic graphic in graphicTemp)
                {
                    graphics.Add(graphic);
                }
            }
            // All gathered graphics go into one sub-record whose content type is
            // CogGraphicCollection.
            ICogRecord subRecord = new CogRecord("", typeof(CogGraphicCollection), CogRecordUsageConstants.Diagnostic | CogRecordUsageConstants.Input, true, graphics, "");
            outputRecord.SubRecords.Add(subRecord);
            this.OutputItems.SetValueByName(SegRecord, outputRecord);
            return AtomStatus.Succeeded;
        }

        /// <summary>
        /// 深度拷贝，本Atom完全拷贝所有信息。
        /// </summary>
        /// <returns></returns>
        public override IAtom Clone()
        {
            AtomMergeRecords result = new AtomMergeRecords();
            this.DoClone(result);
            return result;
        }

        /// <summary>
        /// Collects graphics from a record's own content in three shapes, a single ICogGraphic, a
        /// CogGraphicCollection or a CogGraphicInteractiveCollection, and ignores other content. It
        /// then recurses depth-first into each sub-record, skipping null entries. For example, a
        /// record holding one graphic with two sub-records of two graphics each yields 5 graphics,
        /// the parent's first.
        /// </summary>
        protected CogGraphicCollection GetGraphicsFromRecord(ICogRecord record)
        {
            CogGraphicCollection graphics = new CogGraphicCollection() ;
            if (record.Content != null)
            {
                if (record.Content is ICogGraphic)
                {
                    ICogGraphic graphic = record.Content as ICogGraphic;
                    if (graphic != null)
                    {
                        graphics.Add(graphic);
                    }
                }
                else if (record.Content is CogGraphicCollection)
                {
                    foreach (ICogGraphic graphic in record.Content as CogGraphicCollection)
                    {
                        if (graphic != null)
                        {
                            graphics.Add(graphic);
                        }
                    }
                }
                else if (record.Content is CogGraphicInteractiveCollection)
                {
                    foreach (ICogGraphic graphic in record.Content as CogGraphicInteractiveCollection)
                    {
                        if (graphic != null)
                        {
                            graphics.Add(graphic);
                        }
                    }
                }
            }

            // Recursion goes as deep as the record tree, and each sub-record's graphics are added
            // after the parent's own.
            if (record.SubRecords != null)
            {
                foreach (ICogRecord subRecord in record.SubRecords)
                {
                    foreach (ICogGraphic graphic in this.GetGraphicsFromRecord(subRecord))
                    {
                        if (graphic != null)
                        {
                            graphics.Add(graphic);
                        }
                    }
                }
            }

            return graphics;
        }

        /// <summary>
        /// 验证。
        /// </summary>
        /// <returns></returns>
        public override bool Validate()
        {
            bool result = base.Validate();
            AtomMergeRecordsSetting settingData = this.Setting as AtomMergeRecordsSetting;
            // An empty list passes this check, so only base.Validate decides the result then.
            if(settingData.RecordInfos.Count > 0)
            {
                foreach (RecordInfo recordInfo in settingData.RecordInfos)
                {
                    // Each unconfigured entry appends its own 0x0046000C message, so three unset
                    // references give three messages.
                    if(!settingData.ContainsReference(recordInfo.Record))
                    {
                        string info = string.Format(this.Translate("RecordNotConfig"), this.DisplayName);
                        this.AppendBuildMessage("0x0046000C", null, InfoType.Error);
                        result = false;
                    }
                }
            }

            return result;
        }
        #endregion

    }
}
