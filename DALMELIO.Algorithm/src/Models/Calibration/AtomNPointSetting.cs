/*
 * Holds the N-point calibration settings and reads and writes them as XML. It stores both literal
 * point pairs and reference-based point pairs. IsReference selects which pair of lists the atom
 * uses. DoSerialize writes each list as a child element and the scalar options as attributes.
 * DoDeserialize reads them back and refills the existing list objects in place.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using wpf = System.Windows;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Core;

namespace DALMELIO.Algorithm.Models.Calibration
{
    public partial class AtomNPointSetting : AtomAlgoSettingBase
    {
        public AtomNPointSetting(IAtom atom) : base(atom)
        {
        }

        /// <summary>
        /// These strings are the XML element and attribute names; renaming any of them stops older
        /// saved settings from being read back.
        /// </summary>
        public const string SegSrcPoints = "SrcPoints";
        public const string SegDstPoints = "DstPoints";
        public const string SegRefSrcPoints = "RefSrcPoints";
        public const string SegRefDstPoints = "RefDstPoints";
        public const string SegShowUncalibratedPoints = "ShowUncalibratedPoints";
        public const string SegShowCalibratedPoints = "ShowCalibratedPoints";
        public const string SegShowUncalibratedAxis = "ShowUncalibratedAxis";
        public const string SegShowCalibratedAxis = "ShowCalibratedAxis";
        public const string SegIsReference = "IsReference";
        public const string SegFileName = "FileName";
        /// <summary>
        /// When true, the Ref lists are resolved and used instead of SrcPoints and DstPoints, both
        /// for calibration and for drawing.
        /// </summary>
        public bool IsReference { get; set; } = false;
        public List<VPPoint> SrcPoints { get; set; } = new List<VPPoint>();
        public List<VPPoint> DstPoints { get; set; } = new List<VPPoint>();
        public List<RefItem<VPPoint>> RefSrcPints { get; set; } = new List<RefItem<VPPoint>>();
        public List<RefItem<VPPoint>> RefDstPoints { get; set; } = new List<RefItem<VPPoint>>();
        /// <summary>
        /// Joined after the display-name prefix to form the calibration file name, so two atoms
        /// sharing that prefix and FileName write to the same file.
        /// </summary>
        public string FileName { get; set; } = "NPoint";
        public bool ShowUncalibratedPoints { get; set; } = false;
        public bool ShowCalibratedPoints { get; set; } = false;
        public bool ShowUncalibratedAxis { get; set; } = false;
        /// <summary>
        /// This is the only display flag on by default; DoDeserialize uses the same default when
        /// the attribute is missing.
        /// </summary>
        public bool ShowCalibratedAxis { get; set; } = true;

        protected override XElement DoSerialize()
        {
            // Extends the base element. Lists become child elements, each holding one serialized
            // item per point in list order, and options become attributes.
            XElement ele = base.DoSerialize();
            XElement srcPointsEle = new XElement(SegSrcPoints);
            foreach (var pt in SrcPoints)
            {
                srcPointsEle.Add(pt.Serialize());
            }
            ele.Add(srcPointsEle);
            XElement dstPointsEle = new XElement(SegDstPoints);
            foreach (var pt in DstPoints)
            {
                dstPointsEle.Add(pt.Serialize());
            }
            ele.Add(dstPointsEle);
            XElement refSrcPointsEle = new XElement(SegRefSrcPoints);
            foreach (var item in RefSrcPints)
            {
                refSrcPointsEle.Add(item.Serialize());
            }
            ele.Add(refSrcPointsEle);
            XElement refDstPointsEle = new XElement(SegRefDstPoints);
            foreach (var item in RefDstPoints)
            {
                refDstPointsEle.Add(item.Serialize());
            }
            ele.Add(refDstPointsEle);
            ele.SetAttributeValue(XName.Get(SegFileName), FileName);
            ele.SetAttributeValue(XName.Get(SegIsReference), IsReference);
            ele.SetAttributeValue(XName.Get(SegShowUncalibratedPoints), ShowUncalibratedPoints);
            ele.SetAttributeValue(XName.Get(SegShowCalibratedPoints), ShowCalibratedPoints);
            ele.SetAttributeValue(XName.Get(SegShowUncalibratedAxis), ShowUncalibratedAxis);
            ele.SetAttributeValue(XName.Get(SegShowCalibratedAxis), ShowCalibratedAxis);
            return ele;
        }

        protected override void DoDeserialize(XElement ele)
        {
            // The four list elements must be present, because Element returns null for a missing
            // child and calling Elements on it throws.
            base.DoDeserialize(ele);
            // The lists are cleared and refilled rather than replaced, so anything already holding
            // these list objects sees the loaded content.
            SrcPoints.Clear();
            foreach (var itemEle in ele.Element(SegSrcPoints).Elements())
            {
                var item = new VPPoint();
                item.Deserialize(itemEle);
                SrcPoints.Add(item);
            }
            DstPoints.Clear();
            foreach (var itemEle in ele.Element(SegDstPoints).Elements())
            {
                var item = new VPPoint();
                item.Deserialize(itemEle);
                DstPoints.Add(item);
            }
            RefSrcPints.Clear();
            foreach (var itemEle in ele.Element(SegRefSrcPoints).Elements())
            {
                var item = new RefItem<VPPoint>();
                item.Deserialize(itemEle);
                RefSrcPints.Add(item);
            }
            RefDstPoints.Clear();
            foreach (var itemEle in ele.Element(SegRefDstPoints).Elements())
            {
                var item = new RefItem<VPPoint>();
                item.Deserialize(itemEle);
                RefDstPoints.Add(item);
            }
            // A missing attribute keeps the current FileName, while the flags fall back to the
            // same defaults as their property initializers.
            FileName = XmlHelper.GetAttributeValue<string>(ele, SegFileName, FileName);
            IsReference = XmlHelper.GetAttributeValue<bool>(ele, SegIsReference, false);
            ShowUncalibratedPoints = XmlHelper.GetAttributeValue<bool>(ele, SegShowUncalibratedPoints, false);
            ShowCalibratedPoints = XmlHelper.GetAttributeValue<bool>(ele, SegShowCalibratedPoints, false);
            ShowUncalibratedAxis = XmlHelper.GetAttributeValue<bool>(ele, SegShowUncalibratedAxis, false);
            ShowCalibratedAxis = XmlHelper.GetAttributeValue<bool>(ele, SegShowCalibratedAxis, true);
        }

        public void CreateROI()
        {
        }

    }
}
