/*
 * Base for inner atom settings. It holds the VisionPro tool, the key and resolved data of the
 * input image, and a back-reference to the owning atom.
 */
using Cognex.VisionPro;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.InnerAtoms.Base
{
    public abstract class InnerAtomInputSettingBase : AtomInputSettingBase
    {
        public Cognex.VisionPro.ICogTool CogTool { get; set; }
        public InnerRefAtomData ImageData { get; set; }

        public string ImageDataKey { get; set; }
        public InnerAtomBase MyInnerAtom { get; set; }

        public string UsingSpaceName
        {
            get
            {
                // Takes the first fixture registered on the owning atom's manager, or "#" when
                // none exist; both the atom and its manager must already be set.
                var fixtureName = MyInnerAtom.ManagerBlongTo.Fixtures.FirstOrDefault() ?? "#";

                return fixtureName;
            }
        }


        public InnerAtomInputSettingBase(InnerAtomBase innerAtomBase)
        {
            MyInnerAtom = innerAtomBase;
        }


        public string ErrorText { get; set; }


        public XElement GetCogToolXMLContent()
        {
            // The tool is stored as a string produced by CogSerializerHelper, as the value of a
            // "Tool" element.
            return new XElement("Tool")
            {
                Value = CogSerializerHelper.SaveObjectToString(CogTool)
            };
        }

        public void SetCogToolContentFromXML(XElement node)
        {
            string str = node.GetValue<string>(null);
            // The `as` cast leaves CogTool null if the loaded object is not an ICogTool.
            CogTool = CogSerializerHelper.LoadObjectFromString(str) as ICogTool;
        }
    }
}
