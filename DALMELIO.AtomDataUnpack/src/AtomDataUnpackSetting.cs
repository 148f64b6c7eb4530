/*
 * Holds the atom's one input, the DataSet reference, and converts it to and from XML under a
 * DataSet element. Import and export add nothing beyond the base behaviour.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.AtomDataUnpack
{
    /// <summary>
    /// 数据解包原子输入项配置
    /// </summary>
    public class AtomDataUnpackSetting : AtomInputSettingBase
    {
        public AtomDataUnpackSetting()
        {
            // A new setting always starts with a DataSet reference typed as List<object>, so
            // Validate and DoRun have an object to check.
            _dataSet = this.CreateRefItem<List<object>>();
        }

        #region Fields

        private const string SegDataSet = "DataSet";
        private RefItemBase _dataSet;

        #endregion


        #region Properties

        /// <summary>
        /// 数据集
        /// </summary>
        public RefItemBase DataSet
        {
            get => _dataSet;
            set => _dataSet = value;
        }

        #endregion

        #region Serialize and deserialize

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="ele"></param>
        protected override void DoDeserialize(XElement ele)
        {
            // Reads the RefItem child of the DataSet element. If the created item is not a RefItem
            // of List<object>, the as-cast leaves _dataSet null.
            _dataSet = this.CreateRefItem(ele.Element(SegDataSet).Element("RefItem")) as RefItem<List<object>>;

        }

        /// <summary>
        /// 序列化方法
        /// </summary>
        /// <returns></returns>
        protected override XElement DoSerialize()
        {
            XElement ele = new XElement("Setting");
            // The reference's serialized form is wrapped in a DataSet element under a Setting
            // root, and DoDeserialize reads its RefItem child back.
            ele.Add(new XElement(SegDataSet, _dataSet.Serialize()));
            return ele;
        }

        protected override void DoImport(XElement ele)
        {
            // Import adds nothing for DataSet beyond the base handling.
            base.DoImport(ele);
        }

        protected override XElement DoExport()
        {
            return base.DoExport();
        }

        #endregion

    }
}
