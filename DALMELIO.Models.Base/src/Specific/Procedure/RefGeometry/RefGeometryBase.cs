/*
 * Serves as the shared base for geometry whose numbers can come from referenced data. It holds an
 * ID, a coordinate space name and three color strings, and leaves the shape-specific items to
 * subclasses through template methods. The constructor calls CreateRefItem. Serialize writes the
 * shared attributes before DoSerialize adds the subclass children, and Deserialize reads them back
 * before DoDeserialize runs. ToGeometry stamps the shared values onto whatever DoToGeometry
 * builds.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Models.Base.Specific.Procedure.RefGeometry
{
    public abstract class RefGeometryBase : ISerialize
    {
        public const string SegRefGeometry = "RefGeometry";
        public const string SegID = "ID";
        private const string SegColor = "Color";
        private const string SegSelectedColor = "SelectedColor";
        private const string SegFillColor = "FillColor";

        private const string SegSpaceName = "SpaceName";

        /// <summary>
        /// CreateRefItem runs from here, before any derived constructor body, so overrides can use
        /// Referencable but not fields that a subclass sets in its own constructor.
        /// </summary>
        public RefGeometryBase(IReferencable referencable)
        {
            Referencable = referencable;

            CreateRefItem();
        }

        protected abstract void DoSerialize(ref XElement xml);

        protected abstract void DoDeserialize(XElement xml);

        protected abstract void CreateRefItem();

        protected abstract VPGeometry DoToGeometry();

        public abstract bool IsValid();

        public Guid ID { get; set; } = Guid.NewGuid();

        public IReferencable Referencable { get; private set; }

        public string SpaceName { get; set; } = "Root";

        public string Color { get; set; } = "#ff00ff00";
        public string SelectedColor { get; set; } = "#ff0073FF";
        public string FillColor { get; set; } = "#00ffffff";

        public XElement Serialize()
        {
            XElement xml = new XElement(SegRefGeometry);
            xml.SetAttributeValue(SegID, ID);

            xml.SetAttributeValue(SegColor, Color);
            xml.SetAttributeValue(SegSelectedColor, SelectedColor);
            xml.SetAttributeValue(SegFillColor, FillColor);

            xml.SetAttributeValue(SegSpaceName, SpaceName);

            DoSerialize(ref xml);

            return xml;
        }

        public void Deserialize(XElement xml)
        {
            // The ID attribute must hold a parseable Guid. When it is absent, the empty default
            // makes Guid.Parse throw, and no other attribute is read.
            ID = Guid.Parse(xml.GetAttributeValue<string>(SegID, string.Empty));

            Color = xml.GetAttributeValue<string>(SegColor, "#ff00ff00");
            SelectedColor = xml.GetAttributeValue<string>(SegSelectedColor, "#ff0000ff");
            FillColor = xml.GetAttributeValue<string>(SegFillColor, "#00ffffff");
            SpaceName = xml.GetAttributeValue<string>(SegSpaceName, "Root");


            DoDeserialize(xml);
        }

        public VPGeometry ToGeometry()
        {
            // The shared values are assigned after the subclass builds the shape, so they replace
            // anything DoToGeometry put in these properties.
            VPGeometry g = DoToGeometry();
            g.Color = Color;
            g.SelectedColor = SelectedColor;
            g.FillColor = FillColor;
            g.ID = ID;
            g.SpaceName = SpaceName;
            return g;
        }

        public void NotifyGeometryChanged()
        {
            // With no subscribers, the null-conditional call does nothing.
            GeometryChanged?.Invoke(this, EventArgs.Empty);
        }
        public event EventHandler<EventArgs> GeometryChanged;
    }

}
