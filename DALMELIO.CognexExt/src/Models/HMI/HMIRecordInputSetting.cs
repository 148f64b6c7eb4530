/*
 * Stores the input settings for a record display: window position and size, the list of referenced
 * image inputs, which input is selected, and a 3D display setting collection with one entry per
 * input. DoDeserialize reads the attributes and rebuilds the input list. It then converts a single
 * RefCogImage element into one more list entry, which becomes the selected input. Finally it loads
 * the display settings and adds an entry for each input that lacks one. DoSerialize writes the
 * attributes, the input list and the display settings but not RefCogImage, so a loaded single
 * reference is saved back only as a list entry.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.HMI;

namespace DALMELIO.CognexExt.Models.HMI
{
    public class HMIRecordInputSetting : HMIInputSettingBase
    {
        #region 成员变量
        const string SegRefCogImage = "RefCogImage";
        RefItem<object> _refCogImage;
        IList<RefInputItem> _refInputCogImages;

        #endregion

        public HMIRecordInputSetting()
        {
            HMID3DisplaySettingCollection = new D3DDisplaySettingCollection(this);
            _refCogImage = CreateRefItem<object>();
            _refInputCogImages = new List<RefInputItem>();
        }

        #region 属性
        int _windowLeft;
        public int WindowLeft
        {
            get { return _windowLeft; }
            set { _windowLeft = value; }
        }
        int _windowTop;
        public int WindowTop
        {
            get { return _windowTop; }
            set { _windowTop = value; }
        }
        int _windowWidth;
        public int WindowWidth
        {
            get { return _windowWidth; }
            set { _windowWidth = value; }
        }
        int _windowHeight;
        public int WindowHeight
        {
            get { return _windowHeight; }
            set { _windowHeight = value; }
        }

        public D3DDisplaySettingCollection HMID3DisplaySettingCollection { get; }

        public RefItem<object> RefCogImage
        {
            get { return _refCogImage; }
            set { _refCogImage = value; }
        }

        public IList<RefInputItem> RefInputCogImages
        {
            get { return _refInputCogImages; }
            set { _refInputCogImages = value; }
        }

        string _selectedRefInput = string.Empty;
        public string SelectedRefInput
        {
            get { return _selectedRefInput; }
            set { _selectedRefInput = value; }
        }
        #endregion

        protected override void DoDeserialize(XElement ele)
        {
            _windowLeft = XmlHelper.GetAttributeValue<int>(ele, "WindowLeft");
            _windowTop = XmlHelper.GetAttributeValue<int>(ele, "WindowTop");
            _windowWidth = XmlHelper.GetAttributeValue<int>(ele, "WindowWidth");
            _windowHeight = XmlHelper.GetAttributeValue<int>(ele, "WindowHeight");
            _selectedRefInput = XmlHelper.GetAttributeValue<string>(ele, "SelectedRefInput");
            // The list is cleared first so that repeated deserialization does not accumulate
            // entries.
            _refInputCogImages.Clear();
            XElement eleRefInputCogImagess = ele.Element("RefInputCogImages");
            if (eleRefInputCogImagess != null)
            {
                foreach (XElement item in eleRefInputCogImagess.Elements())
                {
                    RefInputItem refI = CreateRefInputItem(item);
                    _refInputCogImages.Add(refI);
                }
            }
            // A RefCogImage element becomes an extra list entry. Its type name is resolved through
            // the type service, its Id is reused, and its name is built from the current count, so
            // with two inputs already loaded the new one is named Item3.
            XElement ele4 = ele.Element(SegRefCogImage);
            if (ele4 != null)
            {
                // The RefItem child must exist and carry a Type attribute, otherwise this step
                // throws.
                XElement ele1 = new XElement(ele4.Element("RefItem"));
                Type type = ServiceManager.Instance.GetService<ITypeService>().GetType(ele1.Attribute("Type").Value);
                string id = XmlHelper.GetAttributeValue<string>(ele1, "Id");
                RefInputItem refInputItem = CreateRefInputItem(id, ("Item" + (_refInputCogImages.Count + 1).ToString()), type);
                _refInputCogImages.Add(refInputItem);
                // This overrides any SelectedRefInput attribute read above.
                _selectedRefInput = id;
            }

            XElement ele5 = ele.Element("D3DDisplaySettingCollection");
            if (ele5 != null)
            {
                this.HMID3DisplaySettingCollection.Deserialize(ele5);
            }
            // Every input ends up with a display setting keyed by its Id. Entries already loaded
            // are kept and missing ones are added; this loop removes no setting whose Id is absent
            // from the list.
            foreach (RefInputItem refI in _refInputCogImages)
            {
                if (HMID3DisplaySettingCollection.Get(refI.Id)==null)
                {
                    HMID3DisplaySettingCollection.Add(refI.Id);
                }
            }

        }

        protected override XElement DoSerialize()
        {
            XElement ele = new XElement("Setting");
            ele.SetAttributeValue("WindowLeft", WindowLeft);
            ele.SetAttributeValue("WindowTop", WindowTop);
            ele.SetAttributeValue("WindowWidth", WindowWidth);
            ele.SetAttributeValue("WindowHeight", WindowHeight);
            ele.SetAttributeValue("SelectedRefInput", SelectedRefInput);
            XElement xeRefInputCogImages = new XElement("RefInputCogImages");
            // The container is attached before it is filled; LINQ to XML holds the added element
            // itself, so children added later still appear in the output.
            ele.Add(xeRefInputCogImages);
            foreach (RefInputItem refI in _refInputCogImages)
            {
                xeRefInputCogImages.Add(refI.Serialize());
            }

            ele.Add(HMID3DisplaySettingCollection.Serialize());
            return ele;
        }

    }
}
