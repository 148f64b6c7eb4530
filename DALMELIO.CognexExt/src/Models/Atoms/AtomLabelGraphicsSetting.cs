/*
 * Stores the label atom's input record reference and its list of LabelItem objects. Serialize
 * writes a Record element and a Labels element with one child per label, in list order.
 * Deserialize rebuilds both and disposes the previous labels before replacing the list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation.Internal;
using Cognex.VisionPro.Implementation.Internal.ROISerializers;
using Cognex.VisionPro.QuickBuild;
using Cognex.VisionPro.ToolGroup;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms
{
    public class AtomLabelGraphicsSetting : AtomInputSettingBase
    {
        private const string SegRecord = "Record";
        private const string SegLabels = "Labels";
        public AtomLabelGraphicsSetting(AtomLabelGraphics atom)
        {
            Atom = atom;
            Record = base.CreateRefItem<ICogRecord>();
        }

        protected override void DoDeserialize(XElement ele)
        {
            Record = base.CreateRefItem(ele.Element(SegRecord).Element("RefItem")) as RefItem<ICogRecord>;

            // 先释放现有的 LabelItem 对象，避免内存泄漏
            foreach (var item in Labels)
            {
                item.Dispose();
            }
            Labels.Clear();

            // Each child element becomes one LabelItem tied to the atom, in document order; a
            // missing Labels element throws.
            Labels = ele.Element(SegLabels).Elements().Select(x => new LabelItem(Atom, x)).ToList();
        }

        protected override XElement DoSerialize()
        {
            var ele = new XElement("Setting");
            ele.Add(new XElement(SegRecord, Record.Serialize()));
            var elementLabels = new XElement(SegLabels);
            // List order is written as is, so a save and load round trip keeps the labels in the
            // same order.
            foreach (var label in Labels)
            {
                elementLabels.Add(label.Serialize());
            }
            ele.Add(elementLabels);
            return ele;
        }

        /// <summary>
        /// Starts as an empty list so saving and the dispose loop in DoDeserialize work before any
        /// load.
        /// </summary>
        public List<LabelItem> Labels { get; set; } = new List<LabelItem>();
        public AtomLabelGraphics Atom { get; }

        public RefItem<ICogRecord> Record { get; set; }
    }
}
