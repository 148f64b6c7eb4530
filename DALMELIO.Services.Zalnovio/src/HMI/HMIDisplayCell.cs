/*
 * Extends the base display cell with styling for an HMI element: colors as strings, border, font,
 * alignment, stacking order, corner radius and a lock flag. Each value lives in a property data
 * object keyed by a segment name. The same name is the XML attribute used when the cell is saved
 * and loaded. Serialize and Deserialize add these attributes to the element that the base class
 * builds and reads. The HMI move controller reads the lock flag and leaves locked cells where they
 * are.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI
{
    public class HMIDisplayCell : DisplayCellBase
    {
        /// <summary>
        /// Each of these strings is both a property key and a stored attribute name, so renaming
        /// one makes saved layouts load the fallback value for it.
        /// </summary>
        private const string SegBackground = "Background";
        private const string SegBorderBrush = "BorderBrush";
        private const string SegBorderThickness = "BorderThickness";
        private const string SegFontFamily = "FontFamily";
        private const string SegFontSize = "FontSize";
        private const string SegFontStyle = "FontStyle";
        private const string SegFontWeight = "FontWeight";
        private const string SegForeground = "Foreground";
        private const string SegTextDecoration = "TextDecoration";
        private const string SegHorizontalAlignment = "HorizontalAlignment";
        private const string SegVerticalAlignment = "VerticalAlignment";
        private const string SegZIndex = "ZIndex";
        private const string SegCornerRadius = "CornerRadius";
        private const string SegLocked = "Locked";
        public IPropertyData<string> Background { get; }

        public IPropertyData<string> BorderBrush { get; }

        public IPropertyData<int> BorderThickness { get; }

        public IPropertyData<string> FontFamily { get; }

        public IPropertyData<int> FontSize { get; }

        public IPropertyData<string> FontStyle { get; }

        public IPropertyData<string> FontWeight { get; }

        public IPropertyData<string> Foreground { get; }

        public IPropertyData<string> TextDecoration { get; }

        public IPropertyData<VPHorizontalAlignment> HorizontalAlignment { get; }

        public IPropertyData<VPVerticalAlignment> VerticalAlignment { get; }


        public IPropertyData<int> ZIndex { get; }
        
        public IPropertyData<int> CornerRadius { get; }
        
        public IPropertyData<bool> IsLocked { get; }

        /// <summary>
        /// These are the values a new cell starts with, and several differ from the fallbacks
        /// Deserialize uses for a missing attribute.
        /// </summary>
        public HMIDisplayCell()
        {
            Background = new PropertyData<string>(SegBackground)
            {
                Value = "#00000000"
            };
            BorderBrush = new PropertyData<string>(SegBorderBrush)
            {
                Value = "#18FFFFFF"
            };
            BorderThickness = new PropertyData<int>(SegBorderThickness);
            FontFamily = new PropertyData<string>(SegFontFamily)
            {
                Value = "Microsoft YaHei"
            };
            FontSize = new PropertyData<int>(SegFontSize)
            {
                Value = 13
            };
            FontStyle = new PropertyData<string>(SegFontStyle)
            {
                Value = "Normal"
            };
            FontWeight = new PropertyData<string>(SegFontWeight)
            {
                Value = "Normal"
            };
            Foreground = new PropertyData<string>(SegForeground)
            {
                Value = "#FFFFFFFF"
            };
            // An empty text decoration is both the starting value and the load fallback.
            TextDecoration = new PropertyData<string>(SegTextDecoration)
            {
                Value = string.Empty
            };
            HorizontalAlignment = new PropertyData<VPHorizontalAlignment>(SegHorizontalAlignment)
            {
                Value = VPHorizontalAlignment.Center
            };
            VerticalAlignment = new PropertyData<VPVerticalAlignment>(SegVerticalAlignment)
            {
                Value = VPVerticalAlignment.Top
            };
            ZIndex = new PropertyData<int>(SegZIndex)
            {
                Value = 0
            };
            CornerRadius = new PropertyData<int>(SegCornerRadius) { Value = 0 };
            IsLocked = new PropertyData<bool>(SegLocked) { Value = false };
        }

        /// <summary>
        /// The base state is read first. Then each attribute replaces the constructor value even
        /// when it is absent, because every read supplies its own fallback. Example: an element
        /// without FontSize loads 0, not 13, and one without HorizontalAlignment loads Left rather
        /// than the constructor's Center.
        /// </summary>
        public override void Deserialize(XElement ele)
        {
            base.Deserialize(ele);
            // Missing color, font and decoration attributes load as empty strings, not as the
            // constructor values.
            Background.Value = XmlHelper.GetAttributeValue(ele, SegBackground, string.Empty);
            BorderBrush.Value = XmlHelper.GetAttributeValue(ele, SegBorderBrush, string.Empty);
            BorderThickness.Value = XmlHelper.GetAttributeValue(ele, SegBorderThickness, 0);
            FontFamily.Value = XmlHelper.GetAttributeValue(ele, SegFontFamily, string.Empty);
            FontSize.Value = XmlHelper.GetAttributeValue(ele, SegFontSize, 0);
            FontStyle.Value = XmlHelper.GetAttributeValue(ele, SegFontStyle, string.Empty);
            FontWeight.Value = XmlHelper.GetAttributeValue(ele, SegFontWeight, string.Empty);
            Foreground.Value = XmlHelper.GetAttributeValue(ele, SegForeground, string.Empty);
            TextDecoration.Value = XmlHelper.GetAttributeValue(ele, SegTextDecoration, string.Empty);
            // Left is the fallback here, while a new cell starts at Center.
            HorizontalAlignment.Value = XmlHelper.GetAttributeValue(ele, SegHorizontalAlignment, VPHorizontalAlignment.Left);
            VerticalAlignment.Value = XmlHelper.GetAttributeValue(ele, SegVerticalAlignment, VPVerticalAlignment.Top);
            ZIndex.Value = XmlHelper.GetAttributeValue(ele, SegZIndex, 0);
            CornerRadius.Value = XmlHelper.GetAttributeValue(ele, SegCornerRadius, 0);
            // The attribute is named Locked while the property is IsLocked. An element without it
            // loads unlocked.
            IsLocked.Value = XmlHelper.GetAttributeValue(ele, SegLocked, false);
        }

        /// <summary>
        /// The method starts from the base element so its attributes sit beside the base ones.
        /// Every value is written even when it matches a default, so a save and load keeps the
        /// exact values instead of the Deserialize fallbacks.
        /// </summary>
        public override XElement Serialize()
        {
            var ele = base.Serialize();
            ele.SetAttributeValue(SegBackground, Background.Value);
            ele.SetAttributeValue(SegBorderBrush, BorderBrush.Value);
            ele.SetAttributeValue(SegBorderThickness, BorderThickness.Value);
            ele.SetAttributeValue(SegFontFamily, FontFamily.Value);
            ele.SetAttributeValue(SegFontSize, FontSize.Value);
            ele.SetAttributeValue(SegFontStyle, FontStyle.Value);
            ele.SetAttributeValue(SegFontWeight, FontWeight.Value);
            ele.SetAttributeValue(SegForeground, Foreground.Value);
            ele.SetAttributeValue(SegTextDecoration, TextDecoration.Value);
            // SetAttributeValue stores the enum values in their text form.
            ele.SetAttributeValue(SegHorizontalAlignment, HorizontalAlignment.Value);
            ele.SetAttributeValue(SegVerticalAlignment, VerticalAlignment.Value);
            ele.SetAttributeValue(SegZIndex, ZIndex.Value);
            ele.SetAttributeValue(SegCornerRadius, CornerRadius.Value);
            ele.SetAttributeValue(SegLocked, IsLocked.Value);
            return ele;
        }
    }
}
