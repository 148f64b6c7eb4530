/*
 * Settings for an image input tool: a bitmap RefItem, a list of referable image inputs, a selected
 * input name and the bounds of a window. DoSerialize writes the RefItem under FilePath, the inputs
 * under RefInputImages and the bounds as attributes, and DoDeserialize reads the same layout.
 * SelectedRefInput is neither written nor read here.
 */
using System.Collections.Generic;
using System.Runtime.Remoting.Contexts;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools
{
    public class HMIImageInputSetting : HMIInputSettingBase
    {
        private RefItem<IBitmap> _filePath;
        private IList<RefInputItem> _refInputImages;
        private string _selectedRefInput = string.Empty;
        private const string SegFilePath = "FilePath";

        /// <summary>
        /// 初始化一个HMIImageInputSetting实例。
        /// </summary>
        public HMIImageInputSetting()
        {
            // Creating the RefItem from typeof(IBitmap) and casting it gives the typed FilePath
            // that both serialization methods use.
            _filePath = this.CreateRefItem(typeof(IBitmap)) as RefItem<IBitmap>;
            _refInputImages = new List<RefInputItem>();
        }

        #region 文件地址
        /// <summary>
        /// 获取或设置文件路径参考项。
        /// </summary>
        public RefItem<IBitmap> FilePath
        {
            get => _filePath;
            set => _filePath = value;
        }
        #endregion

        #region 可引用图像输入
        public IList<RefInputItem> RefInputImages
        {
            get => _refInputImages;
            set => _refInputImages = value;
        }
        #endregion

        #region 在输入预览列表中选中的项
        public string SelectedRefInput
        {
            get => _selectedRefInput;
            set => _selectedRefInput = value;
        }
        #endregion

        #region 窗口位置大小
        /// <summary>
        /// Plain integers with no range checks here; each is 0 when absent from the saved data.
        /// </summary>
        private int _windowLeft;
        private int _windowTop;
        private int _windowWidth;
        private int _windowHeight;
        public int WindowLeft { get => _windowLeft; set => _windowLeft = value; }
        public int WindowTop { get => _windowTop; set => _windowTop = value; }
        public int WindowWidth { get => _windowWidth; set => _windowWidth = value; }
        public int WindowHeight { get => _windowHeight; set => _windowHeight = value; }
        #endregion

        /// <summary>
        /// 反序列化。
        /// </summary>
        /// <param name="ele">XElement的值。</param>
        protected override void DoDeserialize(XElement ele)
        {
            // The FilePath element must be present. The list is cleared and refilled from the
            // RefInputImages children in order, so an absent element leaves it empty instead of
            // keeping old entries.
            _filePath.Deserialize(ele.Element(SegFilePath).Element("RefItem"));

            _refInputImages.Clear();
            var eleRefInputImages = ele.Element("RefInputImages");
            if (eleRefInputImages != null)
            {
                foreach (var v in eleRefInputImages.Elements())
                {
                    var input = CreateRefInputItem(v);
                    RefInputImages.Add(input);
                }
            }

            // Missing bounds attributes fall back to 0. DoSerialize writes the property values, so
            // a save and load keeps them.
            _windowLeft = ele.GetAttributeValue("WindowLeft", 0);
            _windowTop = ele.GetAttributeValue("WindowTop", 0);
            _windowWidth = ele.GetAttributeValue("WindowWidth", 0);
            _windowHeight = ele.GetAttributeValue("WindowHeight", 0);
        }

        /// <summary>
        /// 序列化。
        /// </summary>
        /// <returns>包含序列化数据的<see cref="XElement"/>。</returns>
        protected override XElement DoSerialize()
        {
            var ret = new XElement(SegSetting);
            ret.Add(new XElement(SegFilePath, this._filePath.Serialize()));

            XElement eleRefInputImages = new XElement("RefInputImages");
            ret.Add(eleRefInputImages);

            ret.SetAttributeValue("WindowLeft", WindowLeft);
            ret.SetAttributeValue("WindowTop", WindowTop);
            ret.SetAttributeValue("WindowWidth", WindowWidth);
            ret.SetAttributeValue("WindowHeight", WindowHeight);

            // Inputs are appended to the element already added to ret, so they end up inside the
            // saved RefInputImages node.
            foreach (var v in RefInputImages)
            {
                eleRefInputImages.Add(v.Serialize());
            }

            return ret;
        }
    }
}
