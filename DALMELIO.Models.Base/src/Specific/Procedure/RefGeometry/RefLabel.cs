/*
 * Builds a rotatable text label whose position, rotation and leading text are each a reference
 * item. A list of input items follows, and their values are appended to the text. CreateRefItem
 * sets up new items with defaults, and DoSerialize and DoDeserialize store them as child elements
 * plus an arrow flag attribute. DoToGeometry resolves every item into a VPLabel, and IsValid
 * checks each item through the same Referencable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Models.Base.Specific.Procedure.RefGeometry
{
    public class RefLabel : RefGeometryBase
    {
        /// <summary>
        /// Contents is assigned after the base constructor has already run CreateRefItem, and
        /// SpaceName here replaces the base default of Root.
        /// </summary>
        public RefLabel(IReferencable referencable, List<RefInputItem> contents)
                    : base(referencable)
        {
            Contents = contents;
            SpaceName = "Pixel";
        }

        public const string SegCenterX = "CenterX";

        public const string SegCenterY = "CenterY";
        public const string SegRotation = "Rotation";

        public const string SegSkew = "Skew";
        public const string SegIsShowArrow = "IsShowArrow";

        public const string SegText = "Text";
          public const string SegContents = "Contents";

        public const string SegContent = "Content";

        public RefItem<double> X { get; private set; }

        public RefItem<double> Y { get; private set; }

        public RefItem<double> Rotation { get; private set; }



        public RefItem<string> Text { get; private set; }


        public List<RefInputItem> Contents { get; private set; }

        public bool IsShowArrow { get; set; }




        protected override void CreateRefItem()
        {
            // New items and reloaded X and Y accept the same types, ulong included.
            X = Referencable.CreateRefItem<double>(new List<Type>()
            {
                 typeof(int), typeof(double), typeof(short), typeof(long),
                   typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
            });

            // A new label starts centred at (50, 50) with rotation 0, and Text gets no custom
            // value.
            X.CustomValue = 50.0;

            Y = Referencable.CreateRefItem<double>(new List<Type>()
            {
                typeof(int), typeof(double), typeof(short), typeof(long),
                  typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
            });
            Y.CustomValue = 50.0;
            Rotation = Referencable.CreateRefItem<double>(new List<Type>()
            {
                typeof(int), typeof(double), typeof(short), typeof(long),
                  typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
            });
            Rotation.CustomValue = 0;



            Text = Referencable.CreateRefItem<string>(new List<Type>()
            {
                typeof(string)
            });

        }

        protected override void DoSerialize(ref System.Xml.Linq.XElement xml)
        {
            xml.Add(new XElement(SegCenterX, X.Serialize()));
            xml.Add(new XElement(SegCenterY, Y.Serialize()));

            xml.Add(new XElement(SegText, Text.Serialize()));

            xml.Add(new XElement(SegRotation, Rotation.Serialize()));

            // Each content item is wrapped in its own Content element under a single Contents
            // element, in list order, which DoDeserialize relies on to rebuild the list in the
            // same order.
            XElement xmlContents = new XElement(SegContents);
            for (int i = 0; i < Contents.Count; ++i)
            {
                xmlContents.Add(new XElement(SegContent, this.Contents[i].Serialize()));

            }
            xml.Add(xmlContents);

            xml.SetAttributeValue(SegIsShowArrow, IsShowArrow);
        }

        protected override void DoDeserialize(XElement xml)
        {

            // Items are rebuilt from the RefItem element inside each named child, so the child
            // names must match those DoSerialize wrote. X and Y get no type list here and receive
            // one just below.
            X = Referencable.CreateRefItem(xml.Element(SegCenterX).Element("RefItem"), null) as RefItem<double>;

            Y = Referencable.CreateRefItem(xml.Element(SegCenterY).Element("RefItem"), null) as RefItem<double>;

            Text = Referencable.CreateRefItem(xml.Element(SegText).Element("RefItem"), new List<Type>() { typeof(string) }) as RefItem<string>;

            X.CompatibleTypes = new List<Type>()
            {
              typeof(int), typeof(double), typeof(short), typeof(long),
                  typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
            };
            Y.CompatibleTypes = new List<Type>()
            {
              typeof(int), typeof(double), typeof(short), typeof(long),
                  typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
            };

            XElement xmlContents = xml.Element(SegContents);

            // The list passed to the constructor is replaced. A missing or empty Contents element
            // yields an empty list rather than null, so DoToGeometry and IsValid can still iterate
            // it.
            List<RefInputItem> refContents = new List<RefInputItem>();

            if (xmlContents != null && xmlContents.HasElements)
            {
                foreach (var xmlContent in xmlContents.Elements())
                {
                    refContents.Add(this.Referencable.CreateRefInputItem(xmlContent.Element("RefItem")));
                }
            }
            this.Contents = refContents;

            // Rotation gets the same compatible types as a new item.
            Rotation = Referencable.CreateRefItem(xml.Element(SegRotation).Element("RefItem"), new List<Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) }) as RefItem<double>;

            IsShowArrow = xml.GetAttributeValue(SegIsShowArrow, false);
        }

        protected override VPGeometry DoToGeometry()
        {
            double x = 0, y = 0;
            // If a conversion fails, the error is logged and the label is still built with 0 for
            // the failed coordinate, and also for y when x fails.
            try
            {
                x = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(X));
                y = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Y));
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.Location, nameof(RefLabel), "0x00450102", ex.ToString());
            }
            // A null text value leaves text null, and C# concatenation treats null as empty. So
            // for text Len= and content values 12 and mm the result is Len=12mm, and null content
            // values are skipped.
            string text = Referencable.GetReferencedDataOrCustomValue(Text)?.ToString();


            for (int i = 0; i < Contents.Count; ++i)
            {
                var data = Referencable.GetReferencedDataOrCustomValue(Contents[i].Item);
                if (data != null)
                    text += data.ToString();
            }

            double rotation = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Rotation));


            return new VPLabel(x, y, rotation, text);
        }

        public override bool IsValid()
        {
            // isValid is true when any content item fails validation, so the negation below
            // requires every content item and all four fixed items to pass.
            var isValid = Contents.Any(p => !Referencable.ValidateRefItem(p.Item));
            return !isValid && Referencable.ValidateRefItem(X)
                  && Referencable.ValidateRefItem(Y) && Referencable.ValidateRefItem(Text)
                  && Referencable.ValidateRefItem(Rotation);
        }
    }
}
