/*
 * Stores the image key and the point and segment reference keys for a parallel-line step, and
 * round-trips them through XML. Serialization wraps one ParallelPointLine child in a Setting
 * element. Deserialization reads that same child back from the element it is given, and any
 * missing attribute falls back to an empty string.
 */
using System;
using System.Xml.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Core.Serialization;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    public class InnerAtomSetting_ParallelPointLine : InnerAtomInputSettingBase
    {
        public InnerAtomSetting_ParallelPointLine(InnerAtomBase innerAtomBase):base(innerAtomBase)
        {
        }
        public string Point { get; set; }
        public string Segment { get; set; }



        protected override void DoDeserialize(XElement ele)
        {
            // This child name must match the one DoSerialize writes, or a saved setting will not
            // reload its keys.
            XElement setting = ele.Element("ParallelPointLine");
            this.ImageDataKey = XmlHelper.GetAttributeValue<string>(setting, "ImageDataKey", System.String.Empty);          
            this.Point = XmlHelper.GetAttributeValue<string>(setting, "Point", string.Empty);
            this.Segment = XmlHelper.GetAttributeValue<string>(setting, "Segment", string.Empty);
        }

        protected override XElement DoSerialize()
        {
            XElement container = new XElement("Setting");
            XElement child = new XElement("ParallelPointLine");
            // Each property is written as an attribute of the child, and DoDeserialize reads those
            // same attribute names back.
            child.SetAttributeValue("ImageDataKey", ImageDataKey);            
            child.SetAttributeValue("Point", Point);
            child.SetAttributeValue("Segment", Segment);
            container.Add(child);
            return container;
        }
    }
}
