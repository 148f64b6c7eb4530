/*
 * Holds the settings for geometry distance: twelve pairing settings built by InitSetting, plus the
 * selected pairing type. GetCurrentGeometrySetting maps the selected type to its pairing, and the
 * type's setter activates the new pairing when the value changes. GetAllInValidSettings returns
 * the remaining pairings so the atom can clear their references. Serialization writes all twelve
 * pairings, and deserialization reads back whichever of them are present in the XML.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.Geometry
{
	public class AtomSettingGeometryDistance : AtomAlgoSettingSpecBase
	{
		public AtomSettingGeometryDistance(IAtom atom) : base(atom)
		{
		}

		/// <summary>
		/// Each property holds the pairing of its declared type; all of them are null until
		/// InitSetting runs.
		/// </summary>
		public GeometryDistancePointToPoint Setting_P2P { get; set; }
		public GeometryDistancePointToLine Setting_P2L { get; set; }
		public GeometryDistancePointToSegment Setting_P2S { get; set; }
		public GeometryDistancePointToEllipse Setting_P2E { get; set; }
		public GeometryDistancePointToCircle Setting_P2C { get; set; }

		public GeometryDistanceSegmentToSegment Setting_S2S { get; set; }
		public GeometryDistanceSegmentToLine Setting_S2L { get; set; }
		public GeometryDistanceSegmentToEllipse Setting_S2E { get; set; }
		public GeometryDistanceSegmentToCircle Setting_S2C { get; set; }
		public GeometryDistanceLineToCircle Setting_L2C { get; set; }
		public GeometryDistanceLineToEllipse Setting_L2E { get; set; }
		public GeometryDistanceCircleToCircle Setting_C2C { get; set; }


		private GeometryDistanceType _selectedGeometryDistanceType;

		public GeometryDistanceType SelectedGeometryDistanceType
		{
			get => _selectedGeometryDistanceType;
			set
			{
				// Active is called only on a real change, so assigning the current value again
				// does nothing.
				if (value != _selectedGeometryDistanceType)
				{
					_selectedGeometryDistanceType = value;
					GetCurrentGeometrySetting().Active();
				}
			}
		}

		public void InitSetting(AtomAlgoBase atom)
		{
			// Each pairing receives the atom and this settings object; calling InitSetting again
			// replaces all twelve with new instances.
			Setting_P2P = new GeometryDistancePointToPoint(atom, this);
			Setting_P2L = new GeometryDistancePointToLine(atom, this);
			Setting_P2S = new GeometryDistancePointToSegment(atom, this);
			Setting_P2E = new GeometryDistancePointToEllipse(atom, this);
			Setting_P2C = new GeometryDistancePointToCircle(atom, this);
			Setting_S2S = new GeometryDistanceSegmentToSegment(atom, this);
			Setting_S2L = new GeometryDistanceSegmentToLine(atom, this);
			Setting_S2E = new GeometryDistanceSegmentToEllipse(atom, this);
			Setting_S2C = new GeometryDistanceSegmentToCircle(atom, this);
			Setting_L2C = new GeometryDistanceLineToCircle(atom, this);
			Setting_L2E = new GeometryDistanceLineToEllipse(atom, this);
			Setting_C2C = new GeometryDistanceCircleToCircle(atom, this);
		}




		public GeometryDistanceSettingBase GetCurrentGeometrySetting()
		{
			// Twelve cases, one per pairing; any other value returns null.
			switch (SelectedGeometryDistanceType)
			{
				case GeometryDistanceType.Point2Point:
					return Setting_P2P;
				case GeometryDistanceType.Point2Line:
					return Setting_P2L;
				case GeometryDistanceType.Point2Segment:
					return Setting_P2S;
				case GeometryDistanceType.Point2Ellipse:
					return Setting_P2E;
				case GeometryDistanceType.Point2Circle:
					return Setting_P2C;
				case GeometryDistanceType.Segment2Segment:
					return Setting_S2S;
				case GeometryDistanceType.Segment2Line:
					return Setting_S2L;
				case GeometryDistanceType.Segment2Ellipse:
					return Setting_S2E;
				case GeometryDistanceType.Segment2Circle:
					return Setting_S2C;
				case GeometryDistanceType.Line2Circle:
					return Setting_L2C;
				case GeometryDistanceType.Line2Ellipse:
					return Setting_L2E;
				case GeometryDistanceType.Circle2Circle:
					return Setting_C2C;
				default:
					return null;
			}
		}


		protected override void DoDeserialize(XElement ele)
		{
			base.DoDeserialize(ele);
			// The null-conditional lookups let partial XML load. A missing wrapper or inner
			// GeometryDistanceSetting element leaves that pairing as InitSetting created it, and
			// the null checks below skip it.
			var point2PointEle = ele.Element(nameof(Setting_P2P))?.Element("GeometryDistanceSetting");
			var point2LineEle = ele.Element(nameof(Setting_P2L))?.Element("GeometryDistanceSetting");
			var point2SegmentEle = ele.Element(nameof(Setting_P2S))?.Element("GeometryDistanceSetting");
			var point2EllipseEle = ele.Element(nameof(Setting_P2E))?.Element("GeometryDistanceSetting");
			var point2CircleEle = ele.Element(nameof(Setting_P2C))?.Element("GeometryDistanceSetting");
			var segment2SegmentEle = ele.Element(nameof(Setting_S2S))?.Element("GeometryDistanceSetting");
			var segment2LineEle = ele.Element(nameof(Setting_S2L))?.Element("GeometryDistanceSetting");
			var segment2EllipseEle = ele.Element(nameof(Setting_S2E))?.Element("GeometryDistanceSetting");
			var segment2CircleEle = ele.Element(nameof(Setting_S2C))?.Element("GeometryDistanceSetting");
			var line2CircleEle = ele.Element(nameof(Setting_L2C))?.Element("GeometryDistanceSetting");
			var line2EllipseEle = ele.Element(nameof(Setting_L2E))?.Element("GeometryDistanceSetting");
			var circle2CircleEle = ele.Element(nameof(Setting_C2C))?.Element("GeometryDistanceSetting");

			if (point2PointEle != null)
			{
				Setting_P2P.DoDeserialize(point2PointEle);
			}
			if (point2LineEle != null)
			{
				Setting_P2L.DoDeserialize(point2LineEle);
			}
			if (point2SegmentEle != null)
			{
				Setting_P2S.DoDeserialize(point2SegmentEle);
			}
			if (point2EllipseEle != null)
			{
				Setting_P2E.DoDeserialize(point2EllipseEle);
			}
			if (point2CircleEle != null)
			{
				Setting_P2C.DoDeserialize(point2CircleEle);
			}

			if (segment2SegmentEle != null)
			{
				Setting_S2S.DoDeserialize(segment2SegmentEle);
			}
			if (segment2LineEle != null)
			{
				Setting_S2L.DoDeserialize(segment2LineEle);
			}
			if (segment2EllipseEle != null)
			{
				Setting_S2E.DoDeserialize(segment2EllipseEle);
			}
			if (segment2CircleEle != null)
			{
				Setting_S2C.DoDeserialize(segment2CircleEle);
			}
			if (line2CircleEle != null)
			{
				Setting_L2C.DoDeserialize(line2CircleEle);
			}
			if (line2EllipseEle != null)
			{
				Setting_L2E.DoDeserialize(line2EllipseEle);
			}
			if (circle2CircleEle != null)
			{
				Setting_C2C.DoDeserialize(circle2CircleEle);
			}

			// Read last, after the pairings, so the Active call from the setter works on loaded
			// data; a missing attribute gives Point2Point.
			SelectedGeometryDistanceType = XmlHelper.GetAttributeValue(ele, nameof(SelectedGeometryDistanceType), GeometryDistanceType.Point2Point);
		}

		protected override XElement DoSerialize()
		{
			var ele = base.DoSerialize();
			// All twelve pairings are written, not only the selected one, each wrapped in an
			// element named after its property, which DoDeserialize looks up by the same name.
			ele.Add(new XElement(nameof(Setting_P2P), Setting_P2P.DoSerialize()));
			ele.Add(new XElement(nameof(Setting_P2L), Setting_P2L.DoSerialize()));
			ele.Add(new XElement(nameof(Setting_P2S), Setting_P2S.DoSerialize()));
			ele.Add(new XElement(nameof(Setting_P2E), Setting_P2E.DoSerialize()));
			ele.Add(new XElement(nameof(Setting_P2C), Setting_P2C.DoSerialize()));

			ele.Add(new XElement(nameof(Setting_S2S), Setting_S2S.DoSerialize()));
			ele.Add(new XElement(nameof(Setting_S2L), Setting_S2L.DoSerialize()));
			ele.Add(new XElement(nameof(Setting_S2E), Setting_S2E.DoSerialize()));
			ele.Add(new XElement(nameof(Setting_S2C), Setting_S2C.DoSerialize()));

			ele.Add(new XElement(nameof(Setting_L2C), Setting_L2C.DoSerialize()));
			ele.Add(new XElement(nameof(Setting_L2E), Setting_L2E.DoSerialize()));

			ele.Add(new XElement(nameof(Setting_C2C), Setting_C2C.DoSerialize()));

			ele.SetAttributeValue(nameof(SelectedGeometryDistanceType), SelectedGeometryDistanceType);

			return ele;
		}

		/// <summary>
		/// Nothing here checks validity; the result is every pairing other than the selected one,
		/// which the atom's Validate uses to clear their references.
		/// </summary>
		public List<GeometryDistanceSettingBase> GetAllInValidSettings()
		{
			// Starts from all twelve pairings and removes the selected one. For example, with
			// Segment2Line the list holds the other eleven. A type with no case removes nothing,
			// and all twelve are returned.
			var result = new List<GeometryDistanceSettingBase>()
			{
				Setting_P2P,
				Setting_P2L,
				Setting_P2S,
				Setting_P2E,
				Setting_P2C,
				Setting_S2S,
				Setting_S2L,
				Setting_S2E,
				Setting_S2C,
				Setting_L2C,
				Setting_L2E,
				Setting_C2C,
			};

			switch (SelectedGeometryDistanceType)
			{
				case GeometryDistanceType.Point2Point:
					result.Remove(Setting_P2P);
					break;
				case GeometryDistanceType.Point2Line:
					result.Remove(Setting_P2L);
					break;
				case GeometryDistanceType.Point2Segment:
					result.Remove(Setting_P2S);
					break;
				case GeometryDistanceType.Point2Ellipse:
					result.Remove(Setting_P2E);
					break;
				case GeometryDistanceType.Point2Circle:
					result.Remove(Setting_P2C);
					break;
				case GeometryDistanceType.Segment2Segment:
					result.Remove(Setting_S2S);
					break;
				case GeometryDistanceType.Segment2Line:
					result.Remove(Setting_S2L);
					break;
				case GeometryDistanceType.Segment2Ellipse:
					result.Remove(Setting_S2E);
					break;
				case GeometryDistanceType.Segment2Circle:
					result.Remove(Setting_S2C);
					break;
				case GeometryDistanceType.Line2Circle:
					result.Remove(Setting_L2C);
					break;
				case GeometryDistanceType.Line2Ellipse:
					result.Remove(Setting_L2E);
					break;
				case GeometryDistanceType.Circle2Circle:
					result.Remove(Setting_C2C);
					break;
			}

			return result;
		}
	}
}
