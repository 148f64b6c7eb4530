/*
 * Holds the region of interest for an algorithm atom: a MatchRegion kind and a geometry object of
 * the matching class, built against the atom's setting. ChangeMatchRegion switches the kind,
 * replaces ROI with a fresh geometry of the new shape that keeps the previous space name, and then
 * raises MatchRegionChanged with the old and new kinds. Serialize writes the kind and IsReference
 * as attributes and the geometry under an ROI child. Deserialize reads the kind first because it
 * decides which geometry class to construct. The All kind means no geometry, and IsValid treats a
 * missing ROI as valid.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;

namespace DALMELIO.Algorithm.Models
{
    public class AlgoROISetting : ISerialize
    {
        public const string SegROISetting = "ROISetting";
        private const string SegMatchRegion = "MatchRegion";
        private const string SegROI = "ROI";
        private const string SegIsReference = "IsReference";

        /// <summary>
        /// Starts as All with no ROI; only Deserialize and ChangeMatchRegion change it.
        /// </summary>
        public MatchRegion MatchRegion { get; private set; } = MatchRegion.All;

        public AlgoROISetting(IAtom atom)
        {
            Atom = atom;
        }

        /// <summary>
        /// Its Setting is passed to every geometry constructor, so the atom must carry a setting
        /// before any ROI is built.
        /// </summary>
        public IAtom Atom { get; }

        public RefGeometryBase ROI { get; set; }

        public bool IsReference { get; set; }

        public XElement Serialize()
        {
            var subEle = new XElement(SegROISetting);
            subEle.SetAttributeValue(SegMatchRegion, MatchRegion);
            subEle.SetAttributeValue(SegIsReference, IsReference);
            // A null ROI writes no ROI child, and Deserialize then resets the kind to All when it
            // reads the element back.
            if (ROI != null)
                subEle.Add(new XElement(SegROI, ROI.Serialize()));

            return subEle;
        }

        public void Deserialize(XElement ele)
        {
            MatchRegion = XmlHelper.GetAttributeValue<MatchRegion>(ele, SegMatchRegion, MatchRegion.All);
            IsReference = XmlHelper.GetAttributeValue<bool>(ele, SegIsReference, false);
            // The geometry XML sits under a "RefGeometry" element inside the ROI child, and its
            // class is chosen from the kind just read.
            var subEle = ele.Element(SegROI);
            if (subEle != null)
            {
                switch (MatchRegion)
                {
                    case MatchRegion.Circle:
                        ROI = new RefCircle(Atom.Setting);
                        ROI.Deserialize(subEle.Element("RefGeometry"));
                        break;
                    case MatchRegion.Rect:
                        ROI = new RefRectAffine(Atom.Setting);
                        ROI.Deserialize(subEle.Element("RefGeometry"));
                        break;
                    case MatchRegion.Coordinate:
                        ROI = new RefCoordinate(Atom.Setting);
                        ROI.Deserialize(subEle.Element("RefGeometry"));
                        break;
                    case MatchRegion.CaliperLine:
                        ROI = new RefCaliperLineSegment(Atom.Setting);
                        ROI.Deserialize(subEle.Element("RefGeometry"));
                        break;
                    case MatchRegion.CaliperArc:
                        ROI = new RefCaliperCircularArc(Atom.Setting);
                        ROI.Deserialize(subEle.Element("RefGeometry"));
                        break;
                    case MatchRegion.Point:
                        ROI = new RefPoint(Atom.Setting);
                        ROI.Deserialize(subEle.Element("RefGeometry"));
                        break;
                    case MatchRegion.PointRegion:
                        ROI = new RefPointRegion(Atom.Setting);
                        ROI.Deserialize(subEle.Element("RefGeometry"));
                        break;
                    // For All, or any unlisted kind, an ROI element is ignored and ROI keeps
                    // whatever value it had before this call.
                    case MatchRegion.All:
                        break;
                    default:
                        break;
                }

            }
            else
            {
                // A missing ROI element forces the kind back to All and clears ROI, even when the
                // attribute named another shape, so kind and geometry stay consistent.
                ROI = null;
                MatchRegion = MatchRegion.All;
            }
        }

        public void ChangeMatchRegion(MatchRegion matchRegion,bool isShowArrow=false)
        {
            // Re-selecting the current kind keeps the existing geometry and raises no event.
            if (MatchRegion == matchRegion)
                return;

            var old = MatchRegion;
            // The new geometry inherits the old ROI's space name, or "Current" when there was
            // none. For example, switching a Circle in space X to Rect yields a RefRectAffine in
            // space X.
            var spaceName = "Current";
            if (ROI != null)
                spaceName = ROI.SpaceName;

            MatchRegion = matchRegion;
            switch (MatchRegion)
            {
                case MatchRegion.Circle:
                    ROI = new RefCircle(Atom.Setting) { SpaceName = spaceName };
                    break;
                case MatchRegion.Rect:
                    ROI = new RefRectAffine(Atom.Setting) { SpaceName = spaceName };
                    // The arrow flag applies only to the rectangle geometry; other shapes ignore
                    // isShowArrow.
                    if (isShowArrow)
                    {
                        ((ROI as RefRectAffine)).IsShowArrow = true;
                    }
                    else
                    {
                        ((ROI as RefRectAffine)).IsShowArrow = false;
                    }
                    break;
                case MatchRegion.Coordinate:
                    ROI = new RefCoordinate(Atom.Setting) { SpaceName = spaceName };
                    break;
                case MatchRegion.CaliperLine:
                    ROI = new RefCaliperLineSegment(Atom.Setting) { SpaceName = spaceName };
                    break;
                case MatchRegion.CaliperArc:
                    ROI = new RefCaliperCircularArc(Atom.Setting) { SpaceName = spaceName };
                    break;
                case MatchRegion.Point:
                    ROI = new RefPoint(Atom.Setting) { SpaceName = spaceName };
                    break;

                case MatchRegion.PointRegion:
                    ROI = new RefPointRegion(Atom.Setting) { SpaceName = spaceName };
                    break;
                case MatchRegion.All:
                default:
                    ROI = null;
                    break;
            }

            // Raised after ROI has been replaced, so handlers already see the new geometry, with
            // arguments (sender, old kind, new kind).
            MatchRegionChanged?.Invoke(this, old, MatchRegion);
        }

        public bool IsValid()
        {
            return ROI == null || ROI.IsValid();
        }

        public event ROIModeChangedDelegate MatchRegionChanged;
    }
}
