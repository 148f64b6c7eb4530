/*
 * Describes one text label drawn over a VisionPro display and keeps it in sync with the atom's
 * shared setting. Position, the OK/NG switch and each text piece are reference items resolved
 * through that setting, so each render reads current values. The label is drawn in one of two
 * ways: a cached interactive CogGraphicLabel, refreshed by UpdateCogInteractiveGraphic, or a fresh
 * non-interactive copy from GetStaticGraphic. Dragging or selecting the interactive label feeds
 * back into X/Y and raises Changed. Serialize and Deserialize round-trip all settings through XML,
 * and Dispose releases the references held in the setting.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Blob;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.CognexExt.Models
{
    public class LabelItem : ISerialize, IDisposable
    {
        public const string SegLabelDisplayItem = "LabelDisplayItem";
        private const string SegX = "X";
        private const string SegY = "Y";
        private const string SegVisible = "Visible";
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
        /// <summary>
        /// Optional per-content formatters, matched to a content by RefItemID equal to that
        /// content's Id. Contents without a match fall back to ToString.
        /// </summary>
        public List<SpecialFormatConfigItem> SpecialFormats = new List<SpecialFormatConfigItem>();
        private const string SegContent = "Content";
        private const string SegOKVisible = "OKVisible";
        private const string SegNGVisible = "NGVisible";
        private const string SegBackColor = "BackColor";
        private const string SegOKBackColor = "OKBackColor";
        private const string SegNGBackColor = "NGBackColor";

        /// <summary>
        /// Supplies the Setting through which every reference item here is created, resolved,
        /// validated and released.
        /// </summary>
        private IAtom _atom;
        public string FontFamily { get; set; } = "Arial";
        public double FontSize { get; set; } = 12;
        /// <summary>
        /// Colors are "#AARRGGBB" strings, and any value starting with "#00" (alpha zero) is
        /// treated as no color.
        /// </summary>
        public string BackColor { get; set; } = "#00ffffff";
        public string OKBackColor { get; set; } = "#00ffffff";
        public string NGBackColor { get; set; } = "#00ffffff";
        public string Color { get; set; } = "#ff00ff00";
        public string OKColor { get; set; } = "#ff00ff00";
        public string NGColor { get; set; } = "#ffff0000";

        // OK/NG 可见性设置
        public bool OKVisible { get; set; } = true;            

        public bool NGVisible { get; set; } = true;       
        public List<RefInputItem> Contents { get; set; } = new List<RefInputItem>();

        public event LabelItemChangedDeletgate Changed;

        /// <summary>
        /// Creates a new Id, a bool reference, and X/Y references preset to 20 and 0. It then
        /// builds the interactive label with every degree of freedom enabled and adds one default
        /// content. No Changed subscriber exists yet, so that first AddContent notifies nobody.
        /// </summary>
        public LabelItem(IAtom atom) {
            this.Id = Guid.NewGuid();
            _atom = atom;
            this.BoolResult = atom.Setting.CreateRefItem(typeof(bool)) as RefItem<bool>;

            this.X = atom.Setting.CreateRefItem(typeof(double)) as RefItem<double>;
            this.X.CustomValue = 20.0;
            this.Y = atom.Setting.CreateRefItem(typeof(double)) as RefItem<double>;
            this.Y.CustomValue = 0.0;

            this.CogInteractiveLabel = new Cognex.VisionPro.CogGraphicLabel()
            {  Alignment= CogGraphicLabelAlignmentConstants.TopLeft,
                SelectedSpaceName="#",
                Interactive = true,
                SelectedColor = CogColorConstants.Blue,
                GraphicDOFEnable = CogGraphicLabelDOFConstants.All
            };
            this.CogInteractiveLabel.Changed += CogInteractiveLabel_Changed;
            AddContent();
        }

        /// <summary>
        /// The base constructor runs first, so the default content it adds is cleared by
        /// Deserialize and replaced with the stored contents.
        /// </summary>
        public LabelItem(IAtom atom, XElement xml) : this(atom)
        {
            this.Deserialize(xml);
        }

        ~LabelItem()
        {
            this.Dispose(false);
        }

        public Guid Id
        {
            get;
            set;
        }
        public RefItem<double> X
        {
            get;
            set;
        }
        public RefItem<double> Y
        {
            get;
            set;
        }
        public bool BindingToBoolResult
        {
            get;
            set;
        }
        /// <summary>
        /// An unbound label is always visible. A bound label shows according to OKVisible when the
        /// referenced result is true and NGVisible when it is false, and is hidden when the
        /// referenced value is null.
        /// </summary>
        public bool Visible
        {
            get
            {
                if (this.BindingToBoolResult)
                {
                    var boolResult = this._atom.Setting.GetReferencedData(this.BoolResult);
                    if (boolResult == null)
                    {
                        return false;
                    }
                    return boolResult && OKVisible || !boolResult && NGVisible;
                }
                else
                {
                    return true;
                }
            }
        }


        /// <summary>
        /// Picks OKColor only for a bound, true result. A bound result that is false or null gets
        /// NGColor, and an unbound label uses Color. An alpha-zero string maps to the constant -1,
        /// and anything else goes through ARGBToBGR.
        /// </summary>
        private CogColorConstants CogColor
        {
            get
            {
                if (this.BindingToBoolResult)
                {
                    var boolResult = this._atom.Setting.GetReferencedData(this.BoolResult);
                    if (boolResult != null && boolResult)
                    {
                        return OKColor.StartsWith("#00") ? (CogColorConstants)(-1) : (CogColorConstants)ARGBToBGR(this.OKColor);
                    }
                    else
                    {
                        return NGColor.StartsWith("#00") ? (CogColorConstants)(-1) : (CogColorConstants)ARGBToBGR(this.NGColor);
                    }
                }
                else
                {
                    return Color.StartsWith("#00") ? (CogColorConstants)(-1) : (CogColorConstants)ARGBToBGR(this.Color);
                }
            }
        }

        /// <summary>
        /// Follows the same OK/NG/unbound choice and alpha-zero rule as CogColor, using the
        /// background color strings.
        /// </summary>
        private CogColorConstants CogBackColor
        {
            get
            {
                if (this.BindingToBoolResult)
                {
                    var boolResult = this._atom.Setting.GetReferencedData(this.BoolResult);
                    if (boolResult != null && boolResult)
                    {
                        return OKBackColor.StartsWith("#00")
                            ? (CogColorConstants)(-1) : (CogColorConstants)ARGBToBGR(this.OKBackColor);
                    }
                    else
                    {
                        return NGBackColor.StartsWith("#00")
                            ? (CogColorConstants)(-1) : (CogColorConstants)ARGBToBGR(this.NGBackColor);
                    }
                }
                else
                {
                    return BackColor.StartsWith("#00")
                        ? (CogColorConstants)(-1) : (CogColorConstants)ARGBToBGR(this.BackColor);
                }
            }
        }

        /// <summary>
        /// Concatenates the string of every content in order with no separator. Contents whose
        /// referenced value is null add nothing.
        /// </summary>
        public string Text
        {
            get
            {
                return string.Join("", Contents.Select(x =>
                {
                    return GetElementStr(x);
                }));
            }
        }

        /// <summary>
        /// The first SpecialFormats entry whose RefItemID equals the content Id wins; otherwise the
        /// value's own ToString is used.
        /// </summary>
        public string GetElementStr(RefInputItem x)
        {
            var refItemValue = _atom.Setting.GetReferencedData(x);
            if (refItemValue == null)
            {
                return string.Empty;
            }
            var format = SpecialFormats.FirstOrDefault(y => y.RefItemID == x.Id);
            return format != null ? format.Format(refItemValue) : refItemValue.ToString();
        }
        public string Description
        {
            get;
            set;
        }
        public RefItem<bool> BoolResult
        {
            get;
            set;
        }
        public CogGraphicLabelAlignmentConstants Alignment
        {
            get;
            set;
        }

        private CogGraphicLabel CogInteractiveLabel { get; }

        /// <summary>
        /// Stores scalar settings as attributes. X, Y, BoolResult and each content are wrapped in
        /// child elements holding their own serialization, which Deserialize unwraps by the RefItem
        /// and RefInputItem element names.
        /// </summary>
        public XElement Serialize()
        {
            XElement ele = new XElement(SegLabelDisplayItem);
            ele.SetAttributeValue(SegId, this.Id);
            ele.Add(new XElement(SegX, this.X.Serialize()));
            ele.Add(new XElement(SegY, this.Y.Serialize()));
            ele.SetAttributeValue(SegBackColor, this.BackColor);
            ele.SetAttributeValue(SegOKBackColor, this.OKBackColor);
            ele.SetAttributeValue(SegNGBackColor, this.NGBackColor);
            ele.SetAttributeValue(SegColor, this.Color);
            ele.SetAttributeValue(SegOKColor, this.OKColor);
            ele.SetAttributeValue(SegNGColor, this.NGColor);
            ele.SetAttributeValue(SegFontSize, this.FontSize);
            ele.SetAttributeValue(SegFontFamily, this.FontFamily);
            ele.SetAttributeValue(SegDescription, this.Description);
            ele.SetAttributeValue(SegAlignment, this.Alignment);
            ele.SetAttributeValue(SegBindingToBoolResult, this.BindingToBoolResult);
            ele.SetAttributeValue(SegOKVisible, this.OKVisible);
            ele.SetAttributeValue(SegNGVisible, this.NGVisible);
            ele.Add(new XElement(SegBoolResult, this.BoolResult.Serialize()));
            var contentsEle = new XElement(SegContents);
            ele.Add(contentsEle);
            foreach (RefInputItem content in Contents)
            {
                contentsEle.Add(new XElement(SegContent, content.Serialize()));
            }

            var specialFormatEle = new XElement(SegSpecialFormats);
            ele.Add(specialFormatEle);
            foreach (var spFm in this.SpecialFormats)
            {
                var spFmEle = spFm.Serialize();
                specialFormatEle.Add(spFmEle);
            }

            return ele;
        }
        /// <summary>
        /// Requires the Id attribute, since Guid.Parse throws on null or bad text, and also
        /// requires the X, Y, BoolResult and Contents elements. SpecialFormats may be absent. It
        /// ends by refreshing the interactive label so it shows the loaded values.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            Id = Guid.Parse(XmlHelper.GetAttributeValue(ele, SegId, (string)null));
            this.X.Deserialize(ele.Element("X").Element("RefItem"));
            this.Y.Deserialize(ele.Element("Y").Element("RefItem"));
            this.BindingToBoolResult = XmlHelper.GetAttributeValue(ele, SegBindingToBoolResult, false);
            this.BoolResult.Deserialize(ele.Element(SegBoolResult).Element("RefItem"));
            this.FontSize = XmlHelper.GetAttributeValue(ele, SegFontSize, 0.0);
            this.FontFamily = XmlHelper.GetAttributeValue(ele, SegFontFamily, "Arial");
            this.BackColor = XmlHelper.GetAttributeValue(ele, SegBackColor, "#00ffffff");
            this.OKBackColor = XmlHelper.GetAttributeValue(ele, SegOKBackColor, "#00ffffff");
            this.NGBackColor = XmlHelper.GetAttributeValue(ele, SegNGBackColor, "#00ffffff");
            this.Color = XmlHelper.GetAttributeValue(ele, SegColor, (string)null);
            this.OKColor = XmlHelper.GetAttributeValue(ele, SegOKColor, (string)null);
            this.NGColor = XmlHelper.GetAttributeValue(ele, SegNGColor, (string)null);
            this.Description = XmlHelper.GetAttributeValue(ele, SegDescription, (string)null);
            // Older XML without the visibility attributes loads with both OK and NG shown.
            this.OKVisible = XmlHelper.GetAttributeValue(ele, SegOKVisible, true);
            this.NGVisible = XmlHelper.GetAttributeValue(ele, SegNGVisible, true);
            var contentsEle = ele.Element(SegContents);
            // Clearing before the loop makes the stored list replace, not extend, whatever
            // contents existed.
            this.Contents.Clear();
            foreach (var item in contentsEle.Elements(SegContent))
            {
                this.Contents.Add(this._atom.Setting.CreateRefInputItem(item.Element("RefInputItem")));
            }

            var specialFormatEle = ele.Element(SegSpecialFormats);
            this.SpecialFormats.Clear();
            if (specialFormatEle != null)
            {
                foreach (var spEle in specialFormatEle.Elements())
                {
                    var spItem = new SpecialFormatConfigItem(spEle);
                    this.SpecialFormats.Add(spItem);
                }
            }

            // A missing Alignment attribute falls back to the enum value 0.
            this.Alignment = XmlHelper.GetAttributeValue<CogGraphicLabelAlignmentConstants>(ele, SegAlignment, 0);

            this.UpdateCogInteractiveGraphic();
        }

        /// <summary>
        /// Reads X/Y through the setting so linked references resolve to their current values. The
        /// selected colors are set equal to the normal ones, so selecting the label does not change
        /// its look.
        /// </summary>
        public void UpdateCogInteractiveGraphic()
        {
            double x = this._atom.Setting.GetReferencedData<double>(this.X);
            double y = this._atom.Setting.GetReferencedData<double>(this.Y);
            this.CogInteractiveLabel.SetXYText(x, y, Text);
            this.CogInteractiveLabel.BackgroundColor = this.CogInteractiveLabel.SelectedBackgroundColor = CogBackColor;
            this.CogInteractiveLabel.Color = this.CogInteractiveLabel.SelectedColor = CogColor;
            this.CogInteractiveLabel.Alignment = this.Alignment;
            this.CogInteractiveLabel.Visible = this.Visible;
            System.Drawing.FontFamily fontFamily = DefaultFontFamily;
            // The System.Drawing.FontFamily constructor throws for unknown names; the catch keeps
            // the Arial default so rendering still succeeds.
            try
            {
                fontFamily = new System.Drawing.FontFamily(this.FontFamily);
            }
            catch
            {

            }
            this.CogInteractiveLabel.Font = new Font(fontFamily, (float)this.FontSize, FontStyle.Regular);

        }



        private static System.Drawing.FontFamily DefaultFontFamily = new System.Drawing.FontFamily("Arial");

        public CogGraphicLabel GetInteractiveGraphic()
        {
            UpdateCogInteractiveGraphic();
            return CogInteractiveLabel;
        }

        /// <summary>
        /// Returns a new non-interactive label on each call, built from the same resolved values as
        /// the interactive one. It is not tied to CogInteractiveLabel_Changed, so moving it does
        /// not update X/Y.
        /// </summary>
        public CogGraphicLabel GetStaticGraphic()
        {
            double x = this._atom.Setting.GetReferencedData<double>(this.X);
            double y = this._atom.Setting.GetReferencedData<double>(this.Y);
            var label = new CogGraphicLabel();
            label.SelectedSpaceName = "#";
            label.Interactive = false;
            label.BackgroundColor = CogBackColor;
            label.Color = CogColor;
            label.SelectedColor = CogColor;
            label.Alignment = this.Alignment;
            label.Visible = this.Visible;
            System.Drawing.FontFamily fontFamily = DefaultFontFamily;
            try
            {
                fontFamily = new System.Drawing.FontFamily(FontFamily);
            }
            catch
            {

            }
            label.Font = new Font(fontFamily, (float)this.FontSize, FontStyle.Regular);
            label.SetXYText(x, y, Text);
            return label;
        }

        /// <summary>
        /// Names the new content with the smallest positive integer not already used as a name. For
        /// example, with contents named "1" and "3", index stops at 2. The item starts as the
        /// string "Label", accepts the listed numeric, bool and string types, and is announced to
        /// subscribers as ContentAdded.
        /// </summary>
        public RefInputItem AddContent()
        {
            int index = 1;
            while (Contents.Any(x => { return x.Name == index.ToString(); }))
            {
                index++;
            }
            RefInputItem item = _atom.Setting.CreateRefInputItem(index.ToString(), typeof(string));
            item.CompatibleTypes = new List<Type>() { typeof(string), typeof(bool), typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
            item.Item.CustomValue = "Label";
            Contents.Add(item);
            LabelItemChangedDeletgate changed = this.Changed;
            if (changed != null)
            {
                changed(this, LabelItemChangedMode.ContentAdded, item);
            }
            return item;
        }
        /// <summary>
        /// Expects "#AARRGGBB" (at least 9 characters) and reorders the color bytes to BBGGRR
        /// before parsing as hex. Example: "#ffff0000" gives "0000ff", which is 255, and
        /// "#ff00ff00" gives "00ff00", which is 65280.
        /// </summary>
        private ulong ARGBToBGR(string argb)
        {
            return Convert.ToUInt64(argb.Substring(7, 2) + argb.Substring(5, 2) + argb.Substring(3, 2), 16);
        }

        /// <summary>
        /// When StateFlags carries either of the first two masks, the label's current position is
        /// copied into the X/Y custom values and XYChanged is raised. The third mask raises
        /// Selected only while the label is actually selected.
        /// </summary>
        private void CogInteractiveLabel_Changed(object sender, CogChangedEventArgs e)
        {
            if ((e.StateFlags & 8589934592L) > 0 || (e.StateFlags & 17179869184L) > 0)
            {
                X.CustomValue = CogInteractiveLabel.X;
                Y.CustomValue = CogInteractiveLabel.Y;
                Changed?.Invoke(this, LabelItemChangedMode.XYChanged, null);
            }

            if ((e.StateFlags & 128L) > 0 && CogInteractiveLabel.Selected)
            {
                Changed?.Invoke(this, LabelItemChangedMode.Selected, null);
            }
        }

        /// <summary>
        /// An unbound label is always valid; a bound one is valid only if the setting accepts
        /// BoolResult.
        /// </summary>
        public bool Validate()
        {
            return !BindingToBoolResult || _atom.Setting.ValidateRefItem(BoolResult);
        }

        /// <summary>
        /// Suppressing finalization is possible because all release work happens on this explicit
        /// path.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Explicit disposal unhooks the event and releases the references held in the shared
        /// setting; the finalizer path does nothing.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!disposing) return;
            CogInteractiveLabel.Changed -= CogInteractiveLabel_Changed;
            _atom.Setting.RemoveReference(BoolResult);

            // Every content's inner Item is released, the same way as BoolResult.
            foreach (var item in Contents)
            {
                _atom.Setting.RemoveReference(item.Item);
            }
        }
    }
    /// <summary>
    /// Holds a display name together with an Id, both kept as plain strings.
    /// </summary>
    public class NameIdPair
    {
        public NameIdPair(string name, string id)
        {
            Name = name;
            Id = id;
        }

        public string Name { get; set; }
        public string Id { get; set; }
    }
}
