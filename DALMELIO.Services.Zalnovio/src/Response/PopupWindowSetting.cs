/*
 * Response setting for the PopupWindow mode that also carries a list of SubToolInfo entries.
 * Serialize writes each entry through its own Serialize inside a SubTools element. Deserialize
 * rebuilds the list from that element's children, so each SubToolInfo decides its own XML format.
 */
using System.Collections.Generic;
using System.Xml.Linq;

using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Response;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Response
{
    /// <summary>
    /// 工具配置界面
    /// </summary>
    public class PopupWindowSetting : ResponseSetting, ISubToolInputSetting
    {
        public const string SegSubTools = "SubTools";

        /// <summary>
        /// 工具界面二级子工具
        /// </summary>
        public List<SubToolInfo> SubTools { get; set; } = new List<SubToolInfo>();

        /// <summary>
        /// 响应模式 要响应的时机
        /// </summary>
        public override ResponseMode ResponseMode
        {
            get { return ResponseMode.PopupWindow; }
        }

        /// <summary>
        /// 反序列化操作
        /// </summary>
        public override void Deserialize(XElement element)
        {
            base.Deserialize(element);
            XElement segSubTools = element.Element(SegSubTools);

            // The list is emptied before reading, so a file without a SubTools element gives an
            // empty list rather than keeping earlier entries.
            SubTools.Clear();
            if (segSubTools != null)
            {
                foreach (var item in segSubTools.Elements())
                {
                    SubToolInfo d = new SubToolInfo();
                    d.Deserialize(item);
                    SubTools.Add(d);
                }
            }
        }

        /// <summary>
        /// 序列化操作
        /// </summary>
        public override XElement Serialize()
        {
            XElement element = base.Serialize();
            // The SubTools element is written even for an empty list, and Deserialize reads it
            // back as an empty list.
            XElement tools = new XElement(SegSubTools);
            foreach (var item in this.SubTools)
            {
                tools.Add(item.Serialize());
            }
            element.Add(tools);
            return element;
        }
    }
}
