/*
 * Holds the settings of one display label: position, font, colours, visibility, and a list of
 * content references whose resolved values are joined into its text. Every referenced value is
 * created, resolved, validated and released through the owning atom's Setting, which the label
 * keeps for its whole life. Visibility can follow a bool reference, choosing between an OK and an
 * NG state. The label round-trips through XML with Serialize and Deserialize, and Deserialize
 * calls UpdateInteractiveLabelGraphic after loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio
{
    public class LabelItemBase: ISerialize, IDisposable
    {
        /// <summary>
        /// Raised by AddContent with ContentAdded and the new item; no other member here raises it.
        /// </summary>
        public event LabelItemChangedDeletgate Changed;
        private IAtom _atom;
        #region Constant
        public const string SegLabelDisplayItem = "LabelDisplayItem";

        private const string SegX = "X";

        private const string SegY = "Y";

        private const string SegVisible = "Visible";

        private const string SegSpaceName = "SpaceName";

        private const string SegFontSize = "FontSize";

        private const string SegFontFamily = "FontFamily";

        private const string SegColor = "Color";

        private const string SegOKColor = "OKColor";

        private const string SegNGColor = "NGColor";

        private const string SegDescription = "Description";

        private const string SegAlignment = "Alignment";

        private const string SegId = "Id";

        private const string SegBindingToBoolResult = "BindingToBoolResult";

        private const string SegBoolResult = "BoolResult";

        private const string SegContents = "Contents";

        private const string SegSpecialFormats = "SpecialFormats";

        private const string SegContent = "Content";
        private const string SegOKVisible = "OKVisible";

        private const string SegNGVisible = "NGVisible";
        private const string SegBackColor = "BackColor";
        private const string SegOKBackColor = "OKBackColor";
        private const string SegNGBackColor = "NGBackColor";

        #endregion


        public string SpaceName { get; set; } = "Pixel";

        public string FontFamily { get; set; } = "Arial";

        public double FontSize { get; set; } = 12.0;
        /// <summary>
        /// Colours are #AARRGGBB strings; the default backgrounds have alpha 00, which is fully
        /// transparent.
        /// </summary>
        public string BackColor { get; set; } = "#00ffffff";

        public string OKBackColor { get; set; } = "#00ffffff";

        public string NGBackColor { get; set; } = "#00ffffff";

        public string Color { get; set; } = "#ff00ff00";

        public List<RefInputItem> Contents { get; set; } = new List<RefInputItem>();

        public bool OKVisible { get; set; } = true;
        public bool NGVisible { get; set; } = true;

        public string OKColor { get; set; } = "#ff00ff00";

        public string NGColor { get; set; } = "#ffff0000";

        /// <summary>
        /// A format applies to the content whose Id equals its RefItemID; see GetElementStr.
        /// </summary>
        public List<SpecialFormatConfigItem> SpecialFormats = new List<SpecialFormatConfigItem>();

        /// <summary>
        /// The new label gets a fresh Id, a bool reference in reference mode for the OK/NG result,
        /// references for X and Y, and one default content, all created through the atom's Setting.
        /// </summary>
        public LabelItemBase(IAtom atom)
        {
            Id = Guid.NewGuid();
            _atom = atom;
            BoolResult = atom.Setting.CreateRefItem(typeof(bool)) as RefItem<bool>;
            BoolResult.IsReferenceMode = true;
            X = atom.Setting.CreateRefItem(typeof(double)) as RefItem<double>;
            Y = atom.Setting.CreateRefItem(typeof(double)) as RefItem<double>;
            AddContent();
        }

        /// <summary>
        /// The base constructor runs first and adds a default content, which Deserialize then
        /// clears before it loads the saved contents.
        /// </summary>
        public LabelItemBase(IAtom atom, XElement xml) : this(atom)
        {
            this.Deserialize(xml);
        }

        /// <summary>
        /// The finalizer passes false, and Dispose(bool) then returns at once, so references are
        /// released only by an explicit Dispose.
        /// </summary>
        ~LabelItemBase() 
        {
            Dispose(false);
        }
        public Guid Id { get; set; }

        public RefItem<double> X { get; set; }

        public RefItem<double> Y { get; set; }

        public string Description { get; set; }

        public string Text
        {
            get 
            {
                // Joins the resolved contents with no separator: contents resolving to Label and 3
                // give Label3. An unresolved content adds nothing.
                return string.Join("", this.Contents.Select(x =>
                {
                    return this.GetElementStr(x);
                }));
            }
        }

        public bool Visible
        {
            get
            {
                // A null result hides the label; true shows it only when OKVisible is set, and
                // false only when NGVisible is set. Unbound labels are always visible.
                if (BindingToBoolResult)
                {
                    var result = (bool?)_atom.Setting.GetReferencedData(BoolResult);

                    if (result == null)
                        return false;

                    return (result.Value && OKVisible) || (!result.Value && NGVisible);
                }

                return true;
                
            }
        }

        public bool BindingToBoolResult { get; set; }

        public RefItem<bool> BoolResult { get; set; }

        public string GetElementStr(RefInputItem x)
        {
            var value = this._atom.Setting.GetReferencedData(x);

            if (value == null)
                return string.Empty;

            // Only the first format whose RefItemID matches is used; with no match, the value's
            // own ToString is returned.
            var format = this.SpecialFormats.FirstOrDefault(y => y.RefItemID == x.Id);

            if (format != null)
                return format.Format(value);

            return value.ToString();
        }

        public XElement Serialize()
        {
            var xele = new XElement(SegLabelDisplayItem);
            xele.SetAttributeValue(SegId, this.Id);
            // X, Y and BoolResult are written as child elements that wrap their own serialized
            // form, while the scalar settings become attributes.
            xele.Add(new XElement(SegX, this.X.Serialize()));
            xele.Add(new XElement(SegY, this.Y.Serialize()));
            xele.SetAttributeValue(SegSpaceName, this.SpaceName);
            xele.SetAttributeValue(SegBackColor, this.BackColor);
            xele.SetAttributeValue(SegOKBackColor, this.OKBackColor);
            xele.SetAttributeValue(SegNGBackColor, this.NGBackColor);
            xele.SetAttributeValue(SegColor, this.Color);
            xele.SetAttributeValue(SegOKColor, this.OKColor);
            xele.SetAttributeValue(SegNGColor, this.NGColor);
            xele.SetAttributeValue(SegFontSize, this.FontSize);
            xele.SetAttributeValue(SegFontFamily, this.FontFamily);
            xele.SetAttributeValue(SegDescription, this.Description);
            xele.SetAttributeValue(SegBindingToBoolResult, this.BindingToBoolResult);
            xele.SetAttributeValue(SegOKVisible, this.OKVisible);
            xele.SetAttributeValue(SegNGVisible, this.NGVisible);
            xele.Add(new XElement(SegBoolResult, this.BoolResult.Serialize()));

            var contentConfigs = new XElement(SegContents);
            xele.Add(contentConfigs);
            foreach (var item in this.Contents)
            {
                contentConfigs.Add(new XElement(SegContent, item.Serialize()));
            }

            var formatsConfig = new XElement(SegSpecialFormats);
            xele.Add(formatsConfig);
            foreach (var item in this.SpecialFormats)
            {
                var xmlConfig = item.Serialize();
                formatsConfig.Add(xmlConfig);
            }
            return xele;
        }

        public void Deserialize(XElement ele)
        {
            this.Id = Guid.Parse(XmlHelper.GetAttributeValue<string>(ele, SegId, null));
            // Reads a RefItem child under each of the X, Y and BoolResult elements. Those elements
            // and the Contents element must be present, while SpecialFormats may be missing.
            this.X.Deserialize(ele.Element(SegX).Element("RefItem"));
            this.Y.Deserialize(ele.Element(SegY).Element("RefItem"));
            // SpaceName is not read from the XML; it is always Pixel after loading.
            this.SpaceName = "Pixel";
            this.BindingToBoolResult = XmlHelper.GetAttributeValue<bool>(ele, SegBindingToBoolResult, false);
            this.BoolResult.Deserialize(ele.Element(SegBoolResult).Element("RefItem"));
            this.FontSize = XmlHelper.GetAttributeValue<double>(ele, SegFontSize);
            this.FontFamily = XmlHelper.GetAttributeValue<string>(ele, SegFontFamily, "Arial");
            this.BackColor = XmlHelper.GetAttributeValue<string>(ele, SegBackColor, "#00ffffff");
            this.OKBackColor = XmlHelper.GetAttributeValue<string>(ele, SegOKBackColor, "#00ffffff");
            this.NGBackColor = XmlHelper.GetAttributeValue<string>(ele, SegNGBackColor, "#00ffffff");
            this.Color = XmlHelper.GetAttributeValue<string>(ele, SegColor);
            this.OKColor = XmlHelper.GetAttributeValue<string>(ele, SegOKColor);
            this.NGColor = XmlHelper.GetAttributeValue<string>(ele, SegNGColor);
            this.Description = XmlHelper.GetAttributeValue<string>(ele, SegDescription);
            this.OKVisible = XmlHelper.GetAttributeValue<bool>(ele, SegOKVisible, true);
            this.NGVisible = XmlHelper.GetAttributeValue<bool>(ele, SegNGVisible, true);
            var ctsEle = ele.Element(SegContents);
            // Existing contents, including the default one from the constructor, are replaced;
            // each new item is built from the RefInputItem child of a Content element.
            this.Contents.Clear();
            foreach (var item in ctsEle.Elements(SegContent))
            {
                this.Contents.Add(_atom.Setting.CreateRefInputItem(item.Element("RefInputItem")));
            }

            var speEle = ele.Element(SegSpecialFormats);
            this.SpecialFormats.Clear();
            if (speEle != null)
            {
                foreach (var item in speEle.Elements())
                {
                    var config = new SpecialFormatConfigItem(item);
                    this.SpecialFormats.Add(config);
                }
            }
            // Runs after every value is loaded, so the graphic update sees the final state.
            this.UpdateInteractiveLabelGraphic();
        }

        public virtual void UpdateInteractiveLabelGraphic() { }

        public RefInputItem AddContent()
        {
            // Picks the smallest positive number not yet used as a content name: with contents
            // named 1 and 3, the new one is named 2.
            int i = 1;
            while (this.Contents.Any(x => x.Name == i.ToString()))
                i++;
            var refInputItem = this._atom.Setting.CreateRefInputItem(i.ToString(), typeof(string));
            // The content is created as a string reference, but it may also bind to bool or to any
            // of the listed numeric types. Its own value defaults to Label.
            refInputItem.CompatibleTypes = new List<Type>{ typeof(string), typeof(bool), typeof(int) , typeof(double), typeof(short), typeof(long) , typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
            refInputItem.Item.CustomValue = "Label";
            Contents.Add(refInputItem);
            // Fires after the item is in Contents. During construction no handler can be attached
            // yet, so the first call reaches no one.
            this.Changed?.Invoke(this, LabelItemChangedMode.ContentAdded, refInputItem);
            return refInputItem;
        }

        /// <summary>
        /// Reorders the colour bytes of a #AARRGGBB string into BBGGRR, drops alpha, and parses the
        /// result as hex: #ff00ff00 gives 00, ff, 00, so 0x00FF00, which is 65280. The string needs
        /// at least nine characters.
        /// </summary>
        private ulong ARGBToBGR(string argb)
        {
            return Convert.ToUInt64(argb.Substring(7, 2)
                            + argb.Substring(5, 2)
                            + argb.Substring(3, 2), 16);
        }

        /// <summary>
        /// The bool reference is checked only while visibility is bound to it. X and Y are always
        /// checked, and any failure makes the result false.
        /// </summary>
        public bool Validate()
        {
            bool res = true;
            if (this.BindingToBoolResult)
            {
                res &= _atom.Setting.ValidateRefItem(this.BoolResult);
            }
            else
            {
                res = true;
            }
            res &= _atom.Setting.ValidateRefItem(this.X);
            res &= _atom.Setting.ValidateRefItem(this.Y);
            return res;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (!disposing) return;
            // Releases the references this label holds on the bool result and on each content's
            // item.
            _atom.Setting.RemoveReference(this.BoolResult);
            foreach (var item in this.Contents)
            {
                _atom.Setting.RemoveReference(item.Item);
            }
        }
    }
}
