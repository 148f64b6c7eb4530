/*
 * Holds the image filter atom's settings and reads and writes them as XML: an ROI setting and an
 * ordered list of filter settings, each of which the atom runs only when it is enabled. A new
 * instance starts with a single filter setting numbered 1, which deserialization replaces.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using WelmeFen;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;

namespace DALMELIO.Algorithm.Models.ImageFilter
{
    public class AtomSettingImageFilter : AtomAlgoSettingBase
    {
        public AlgoROISetting ROISetting { get; private set; }

        public List<ImageFilterSetting> FilterSettings { get; set; } = new List<ImageFilterSetting>();

        /// <summary>
        /// Element name of the single setting used by older data; it is read but never written.
        /// </summary>
        private const string segOldFilterSetting = "FilterSetting";

        private const string segFilterSettingList = "FilterSettingList";

        public AtomSettingImageFilter(IAtom atom) : base(atom)
        {
            ROISetting = new AlgoROISetting(atom);

            FilterSettings.Add(new ImageFilterSetting(1));
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // Clearing first drops the constructor's default entry. A document with neither
            // element therefore loads an empty list, and the atom's run then fails for lack of an
            // enabled filter.
            FilterSettings.Clear();
            //兼容老数据
            var oldXElement = ele.Element(segOldFilterSetting);
            if (oldXElement != null)
            {
                // Numbers follow Count + 1, so an old element followed by two list entries load as
                // 1, 2 and 3.
                var oldSetting = new ImageFilterSetting(FilterSettings.Count + 1);
                oldSetting.Deserialize(oldXElement);
                FilterSettings.Add(oldSetting);
            }

            var rootXElement = ele.Element(segFilterSettingList);
            if (rootXElement != null)
            {
                foreach (var xElement in rootXElement.Elements())
                {
                    var setting = new ImageFilterSetting(FilterSettings.Count + 1);
                    setting.Deserialize(xElement);
                    FilterSettings.Add(setting);
                }
            }

            var xEle = ele.Element("ROISetting");
            ROISetting.Deserialize(xEle);
        }

        protected override XElement DoSerialize()
        {
            XElement ele = base.DoSerialize();

            XElement rootXElement = new XElement(segFilterSettingList);
            foreach (var setting in FilterSettings)
            {
                rootXElement.Add(setting.Serialize());
            }
            // Only the list form is written, so an old single setting moves into the list on the
            // next save.
            ele.Add(rootXElement);
            ele.Add(ROISetting.Serialize());
            return ele;
        }

        public void CreateROI()
        {
            ROISetting.ChangeMatchRegion(MatchRegion.All, false);
        }
    }
}
