/*
 * Holds the source record reference and the label items for AtomLabelGraphicsVP, and converts them
 * to and from a Setting element with Record and Labels children. Deserializing replaces the Record
 * reference and disposes the current labels before building one VPLabelItem per child of Labels.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models.Record
{
    public class AtomLabelGraphicsVPSetting : AtomAlgoSettingBase
    {
        private const string SegRecord = "Record";
        private const string SegLabels = "Labels";
        public AtomLabelGraphicsVPSetting(AtomLabelGraphicsVP atom) : base(atom)
        {
            // Starts with an empty reference so Record is not null before deserializing.
            Record = CreateRefItem<IVPRecord>(null);
        }

        public RefItem<IVPRecord> Record { get; set; }

        public List<VPLabelItem> Labels { get; set; } = new List<VPLabelItem>();

        protected override void DoDeserialize(XElement ele)
        {
            // Both Record and Labels elements must be present, because each Element result is used
            // without a null check.
            Record = CreateRefItem(ele.Element(SegRecord).Element("RefItem"), null) as RefItem<IVPRecord>;

            // Old labels are disposed before being replaced.
            foreach (var item in Labels)
            {
                item.Dispose();
            }
            Labels.Clear();
            Labels = ele.Element(SegLabels).Elements().Select(x => new VPLabelItem(Atom, x)).ToList();
        }

        protected override XElement DoSerialize()
        {
            XElement xml = new XElement("Setting");
            xml.Add(new XElement(SegRecord, Record.Serialize()));

            XElement eleAll = new XElement(SegLabels);
            foreach (var item in Labels)
            {
                eleAll.Add(item.Serialize());
            }
            xml.Add(eleAll);

            return xml;
        }
    }
}
