/*
 * Holds the invert-space atom's settings: the From and To space names whose transform is used, the
 * name of the space to create, the KeepScaling switch and which axes the result record draws. The
 * space name is a reference item with a custom default value. All values are written as XML
 * attributes, except the space name, which is written as one child element.
 */
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.Models.InvertSpace
{
    public class AtomInvertSpaceSetting : AtomAlgoSettingBase
    {
        public RefItem<string> InversedSpaceName { get; set; }

        public const string SegInversedSpaceName = "InversedSpaceName";

        /// <summary>
        /// FromSpaceName, ToSpaceName and KeepScaling fall back to an empty string and false when
        /// their attributes are missing on load, not to these initial values.
        /// </summary>
        public string FromSpaceName { get; set; } = "Current";

        public string ToSpaceName { get; set; } = "Root";

        public bool KeepScaling { get; set; } = true;

        public bool ShowUnfixturedAxis { get; set; } = false;

        public bool ShowFixturedAxis { get; set; } = true;

        /// <summary>
        /// ShowUnfixturedAxis is stored under this key, and ShowFixturedAxis under
        /// SegShowInversedAxis.
        /// </summary>
        public const string SegShowUninversedAxis = "ShowUninversedAxis";

        public const string SegShowInversedAxis = "ShowInversedAxis";

        public const string SegDefaultInversedSpaceName = "Inversed";

        public const string SegFromSpaceName = "FromSpaceName";

        public const string SegToSpaceName = "ToSpaceName";

        public const string SegKeepScaling = "KeepScaling";

        public AtomInvertSpaceSetting(AtomInvertSpace atom)
            : base(atom)
        {
            InversedSpaceName = CreateRefItem<string>();
            // New settings name the created space "Inversed" until a reference or another custom
            // value is set.
            InversedSpaceName.CustomValue = SegDefaultInversedSpaceName;
        }


        protected override XElement DoSerialize()
        {
            XElement ele = base.DoSerialize();

            ele.Add(new XElement(SegInversedSpaceName, InversedSpaceName.Serialize()));

            ele.SetAttributeValue(SegShowUninversedAxis, ShowUnfixturedAxis);
            ele.SetAttributeValue(SegShowInversedAxis, ShowFixturedAxis);
            ele.SetAttributeValue(SegFromSpaceName, FromSpaceName);
            ele.SetAttributeValue(SegToSpaceName, ToSpaceName);
            ele.SetAttributeValue(SegKeepScaling, KeepScaling);
            return ele;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // Expects an InversedSpaceName element with a RefItem child, as DoSerialize writes it;
            // the reference item is rebuilt from that element rather than updated in place.
            InversedSpaceName = CreateRefItem(ele.Element(SegInversedSpaceName).Element("RefItem")) as RefItem<string>;

            ShowUnfixturedAxis = XmlHelper.GetAttributeValue(ele, SegShowUninversedAxis, false);
            ShowFixturedAxis = XmlHelper.GetAttributeValue(ele, SegShowInversedAxis, true);
            FromSpaceName = XmlHelper.GetAttributeValue(ele, SegFromSpaceName, string.Empty);
            ToSpaceName = XmlHelper.GetAttributeValue(ele, SegToSpaceName, string.Empty);
            KeepScaling = XmlHelper.GetAttributeValue(ele, SegKeepScaling, false);
        }
    }
}
