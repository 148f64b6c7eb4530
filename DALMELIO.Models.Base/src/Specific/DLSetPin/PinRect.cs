/*
 * Holds a rotated, skewed rectangle given by its centre, size, rotation and skew, and round-trips
 * it through an XML element named PinRect whose attributes are keyed by the Seg constants. Export
 * writes all six values and Import reads them back by the same names, so the two must keep using
 * the same constants.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Models.Base.Specific.DLSetPin
{
    public class PinRect
    {
        public const string SegPinRect = "PinRect";
        public const string SegCenterX = "CenterX";
        public const string SegCenterY = "CenterY";
        public const string SegWidth = "Width";
        public const string SegHeight = "Height";
        public const string SegRotation = "Rotation";
        public const string SegSkew = "Skew";

        public PinRect()
        {
        }

        /// <summary>
        /// Skew is not a parameter here and stays at its default of 0.
        /// </summary>
        public PinRect(double centerX, double centerY, double width, double height, double rotation)
        {
            this.CenterX = centerX;
            this.CenterY = centerY;
            this.Width = width;
            this.Height = height;
            this.Rotation = rotation;
        }

        /// <summary>
        /// Copies all six values, Skew included, so later changes to either instance do not affect
        /// the other; rect must not be null.
        /// </summary>
        public PinRect(PinRect rect)
        {
            this.CenterX = rect.CenterX;
            this.CenterY = rect.CenterY;
            this.Width = rect.Width;
            this.Height = rect.Height;
            this.Rotation = rect.Rotation;
            this.Skew = rect.Skew;
        }


        public double CenterX { get;  set; }
        public double CenterY { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        public double Rotation { get; set; }
        public double Skew { get; set; }

        /// <summary>
        /// Each value becomes one attribute of a new PinRect element, named by the matching Seg
        /// constant.
        /// </summary>
        public XElement Export()
        {
            XElement xml = new XElement(PinRect.SegPinRect);
            xml.SetAttributeValue(PinRect.SegCenterX, this.CenterX);
            xml.SetAttributeValue(PinRect.SegCenterY, this.CenterY);
            xml.SetAttributeValue(PinRect.SegWidth, this.Width);
            xml.SetAttributeValue(PinRect.SegHeight, this.Height);
            xml.SetAttributeValue(PinRect.SegRotation, this.Rotation);
            xml.SetAttributeValue(PinRect.SegSkew, this.Skew);
            return xml;
        }

        /// <summary>
        /// Reads each value by the attribute name Export writes, passing 0.0 as the default, so an
        /// element lacking for example Skew gets Skew 0.
        /// </summary>
        public void Import(XElement xml)
        {
            this.CenterX = xml.GetAttributeValue(PinRect.SegCenterX, 0.0);
            this.CenterY = xml.GetAttributeValue(PinRect.SegCenterY, 0.0);
            this.Width = xml.GetAttributeValue(PinRect.SegWidth, 0.0);
            this.Height = xml.GetAttributeValue(PinRect.SegHeight, 0.0);
            this.Rotation = xml.GetAttributeValue(PinRect.SegRotation, 0.0);
            this.Skew = xml.GetAttributeValue(PinRect.SegSkew, 0.0);
        }
    }
}
