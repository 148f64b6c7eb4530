/*
 * Stores the choice made for a recipe-switch step: the template ID as a plain string and the
 * instance name as a reference registered for validation. DoSerialize writes the ID as an
 * attribute and the reference inside a SelectedInstanceName element, and DoDeserialize requires
 * that element to be present.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomSwitchRecipeSetting : AtomInputSettingBase
    {
        private const string SegSelectedTemplateId = "SelectedTemplateId";
        private const string SegSelectedInstanceName = "SelectedInstanceName";

        private string _selectedTemplateId;
        private RefItem<string> _selectedInstanceName;


        public AtomSwitchRecipeSetting() : base()
        {
            // Only the instance name is registered with AddValidateRefItem. The template ID is a
            // plain string, and the atom's Validate checks it.
            _selectedInstanceName = CreateRefItem(typeof(string)) as RefItem<string>;
            AddValidateRefItem("Atom.SwitchRecipe.Recipe", _selectedInstanceName);
        }

        protected override void DoDeserialize(XElement ele)
        {
            // The ID comes from an attribute, and the instance name comes from the RefItem inside
            // its child element.
            _selectedTemplateId = XmlHelper.GetAttributeValue<string>(ele, SegSelectedTemplateId);
            _selectedInstanceName.Deserialize(ele.Element(SegSelectedInstanceName).Element("RefItem"));

        }
        protected override XElement DoSerialize()
        {
            XElement element = new XElement(SegSetting);
            element.SetAttributeValue(SegSelectedTemplateId, SelectedTemplateId);
            if(_selectedInstanceName != null)
            {
                element.Add(new XElement(SegSelectedInstanceName, _selectedInstanceName.Serialize()));

            }
            return element;
        }


        public string SelectedTemplateId
        {
            get { return _selectedTemplateId; }

            set { _selectedTemplateId = value; }
        }

        public RefItem<string> SelectedInstanceName
        {
            get { return _selectedInstanceName; }

            set { _selectedInstanceName = value; }
        }
    }

}
