/*
 * Splits a referenced list of data items into separate outputs, so each item becomes its own named
 * and typed output of this atom. Validate requires the DataSet reference to be configured. DoRun
 * reads the list and rebuilds the output items on the main dispatcher when the count, a name or a
 * type no longer matches. Otherwise it only pushes new values by name. It then hands the final
 * status to the base run. CreateSetting gives one setting object both as AtomSetting and as the
 * base Setting.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core;
// A data set holds the engine's data items (such as other atoms' outputs), as atom outputs are.
using DataSetItem = DALMELIO.Services.Zalnovio.DataItem;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.AtomDataUnpack
{
    /// <summary>
    /// 数据解包原子，将数据集中的各项拆分为输出项
    /// </summary>
    public class AtomDataUnpack : AtomBase
    {

        #region Properties

        /// <summary>
        /// 数据解包原子配置项
        /// </summary>
        public AtomDataUnpackSetting AtomSetting { get; set; }

        #endregion

        #region Method

        /// <summary>
        /// 设置默认的输出项名称
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
        }

        /// <summary>
        /// 初始化时的复制函数
        /// </summary>
        /// <returns></returns>
        public override IAtom Clone()
        {
            AtomDataUnpack atom = new AtomDataUnpack();
            // The new instance is empty, and DoClone copies the base atom's state onto it before
            // it is returned.
            DoClone(atom);
            return atom;
        }

        /// <summary>
        /// 初始化配置项
        /// </summary>
        protected override void CreateSetting()
        {
            AtomSetting = new AtomDataUnpackSetting();
            // Both properties point at the same object, so base code that works through Setting
            // sees the same DataSet reference that DoRun reads.
            this.Setting = AtomSetting;
        }

        /// <summary>
        /// 校验函数
        /// </summary>
        /// <returns></returns>
        public override bool Validate()
        {
            // The base result is kept, so failures from base checks stay failures even when the
            // DataSet reference is present.
            bool pass = base.Validate();
            //DataSet配置项
            if (!AtomSetting.ContainsReference(AtomSetting.DataSet))
            {
                string info = TranslateHelper.Translate(this.Name + ".DataSetNotConfig");
                this.AppendBuildMessage("0002", info, InfoType.Error);
                pass = false;
            }
            return pass;
        }

        List<object> outList = new List<object>();
        /// <summary>
        /// 运行
        /// </summary>
        /// <returns></returns>
        protected override AtomStatus DoRun()
        {
            object dataSet = AtomSetting.GetReferencedData(AtomSetting.DataSet);
            if (dataSet == null)
            {
                // A null data set ends the run with error code 0001 and leaves the current output
                // items unchanged.
                this.SetErrorInfo("0001", TranslateHelper.Translate($"{this.Name}.DataSetIsNull"), null);
                return AtomStatus.Error;
            }
            List<object> dataSetList = dataSet as List<object>;

            //输出项数量如果发生改变时，重新构建OutputItems
            if (dataSetList.Count != this.OutputItems.Items.Count)
            {
                // Output items are cleared and rebuilt only inside this main dispatcher call.
                // Entries that are not DataSetItem get no output, so a list of 3 with one such
                // entry yields 2 outputs, and the count check rebuilds again on the next run.
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    ClearOutputItems();
                    foreach (var item in dataSetList)
                    {
                        if (item is DataSetItem dataItem)
                        {
                            AddOutputItem(dataItem.Name, false, dataItem.Type);
                            //触发输出项值的更新
                            this.OutputItems.SetValueByName(dataItem.Name, dataItem.Value);
                        }
                    }
                });
            }
            else
            {
                //输出项数量相同时，判断输出项名称或类型是否发生改变，如果改变了，则重新构建OutputItems
                bool nameOrTypeChanged = false;
                // With equal counts, each item is matched by name. The first missing name or type
                // mismatch stops the loop. Values already set for earlier items stay set. For
                // example, list A:int,B:string against outputs A:int,C:string sets A, fails on B
                // and rebuilds.
                foreach (var item in dataSetList)
                {
                    DataSetItem dataItem = item as DataSetItem;
                    // An output item that is not a DataSetItem gives null here, so it counts as a
                    // name change.
                    DataSetItem outputItem = this.OutputItems.GetItemByName(dataItem.Name) as DataSetItem;
                    if (outputItem == null)
                    {
                        nameOrTypeChanged = true;
                        break;
                    }
                    if (dataItem.Type != outputItem.Type)
                    {
                        nameOrTypeChanged = true;
                        break;
                    }
                    //触发输出项值的更新
                    this.OutputItems.SetValueByName(dataItem.Name, dataItem.Value);
                }

                if (nameOrTypeChanged)
                {
                    // This rebuild repeats the count-change path, but it filters entries by
                    // IDataItem before casting to DataSetItem.
                    ServiceManager.MainDispatcher.Invoke(() =>
                    {
                        ClearOutputItems();
                        foreach (var item in dataSetList)
                        {
                            if (item is IDataItem)
                            {
                                DataSetItem dataSetItem = item as DataSetItem;
                                AddOutputItem(dataSetItem.Name, false, dataSetItem.Type);
                                //触发输出项值的更新
                                this.OutputItems.SetValueByName(dataSetItem.Name, dataSetItem.Value);
                            }
                        }
                    });
                }
            }
            // Outputs are fully updated before the base run produces the returned status.
            return base.DoRun();
        }

        public override void OnDeleted()
        {
            base.OnDeleted();
        }
        #endregion

    }
}
