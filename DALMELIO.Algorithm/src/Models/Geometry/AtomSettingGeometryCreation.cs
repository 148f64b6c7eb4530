/*
 * Holds the settings for geometry creation: one sub-setting per geometry kind, all built by
 * InitSetting, plus the selected kind and a space name, and writes them to and reads them from
 * XML. GetCurrenteometrySetting maps the selected kind to its sub-setting. The kind's setter
 * activates the new sub-setting whenever the value actually changes.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.Geometry
{
	public class AtomSettingGeometryCreation : AtomAlgoSettingSpecBase
	{
		public AtomSettingGeometryCreation(IAtom atom) : base(atom)
		{
		}

		public string SelectedSpaceName { get; set; } = "Pixel";

		/// <summary>
		/// Starts as Point, the first GeometryType member, so assigning Point to a fresh object
		/// does not call Active.
		/// </summary>
		private GeometryType _selectedGemoetryTyp;

		public GeometryType SelectedGemoetryTyp
		{
			get => _selectedGemoetryTyp;
			set
			{
				if (value != _selectedGemoetryTyp)
				{
					_selectedGemoetryTyp = value;
					GetCurrenteometrySetting().Active();
				}
			}
		}

		public GeometryCreationSetting_Point PointSetting { get; set; }

		public GeometryCreationSetting_LineSegment LineSegmentSetting { get; set; }

		public GeometryCreationSetting_StraightLine StraightLineSetting { get; set; }

		public GeometryCreationSetting_Circle CircleSetting { get; set; }

		public GeometryCreationSetting_Ellipse EllipseSetting { get; set; }

		public void InitSetting(AtomAlgoBase atom)
		{
			PointSetting = new GeometryCreationSetting_Point(atom, this);
			LineSegmentSetting = new GeometryCreationSetting_LineSegment(atom, this);
			StraightLineSetting = new GeometryCreationSetting_StraightLine(atom, this);
			CircleSetting = new GeometryCreationSetting_Circle(atom, this);
			EllipseSetting = new GeometryCreationSetting_Ellipse(atom, this);
		}


		public GeometryCreationSettingBase GetCurrenteometrySetting()
		{
			// Segment maps to LineSegmentSetting and Line maps to StraightLineSetting; any value
			// outside the five members falls back to PointSetting.
			switch (SelectedGemoetryTyp)
			{
				case GeometryType.Point:
					return PointSetting;
				case GeometryType.Segment:
					return LineSegmentSetting;
				case GeometryType.Line:
					return StraightLineSetting;
				case GeometryType.Circle:
					return CircleSetting;
				case GeometryType.Ellipse:
					return EllipseSetting;
				default:
					return PointSetting;
			}
		}
		protected override void DoDeserialize(XElement ele)
		{
			base.DoDeserialize(ele);
			// There are no null checks here, so all five wrapper elements, each with a
			// GeometryCreationSetting child, must be present, and InitSetting must already have
			// built the sub-settings.
			var pointSettingEle = ele.Element(nameof(PointSetting)).Element("GeometryCreationSetting");
			var lineSegmentSettingEle = ele.Element(nameof(LineSegmentSetting)).Element("GeometryCreationSetting");
			var straightLineSettingEle = ele.Element(nameof(StraightLineSetting)).Element("GeometryCreationSetting");
			var circleSettingEle = ele.Element(nameof(CircleSetting)).Element("GeometryCreationSetting");
			var ellipseSettingEle = ele.Element(nameof(EllipseSetting)).Element("GeometryCreationSetting");

			PointSetting.DoDeserialize(pointSettingEle);
			LineSegmentSetting.DoDeserialize(lineSegmentSettingEle);
			StraightLineSetting.DoDeserialize(straightLineSettingEle);
			CircleSetting.DoDeserialize(circleSettingEle);
			EllipseSetting.DoDeserialize(ellipseSettingEle);
			// The kind is set after the sub-settings are loaded, so if it changes, Active runs on
			// loaded data; a missing attribute gives Point.
			SelectedGemoetryTyp = XmlHelper.GetAttributeValue(ele, nameof(SelectedGemoetryTyp), GeometryType.Point);
			SelectedSpaceName = XmlHelper.GetAttributeValue(ele, nameof(SelectedSpaceName),"Pixel");

		}

		protected override XElement DoSerialize()
		{
			var ele = base.DoSerialize();
			// Each sub-setting is wrapped in an element named after its property, and
			// DoDeserialize looks it up by that same name.
			ele.Add(new XElement(nameof(PointSetting), PointSetting.DoSerialize()));
			ele.Add(new XElement(nameof(LineSegmentSetting), LineSegmentSetting.DoSerialize()));
			ele.Add(new XElement(nameof(StraightLineSetting), StraightLineSetting.DoSerialize()));
			ele.Add(new XElement(nameof(CircleSetting), CircleSetting.DoSerialize()));
			ele.Add(new XElement(nameof(EllipseSetting), EllipseSetting.DoSerialize()));

			ele.SetAttributeValue(nameof(SelectedGemoetryTyp), SelectedGemoetryTyp);
			ele.SetAttributeValue(nameof(SelectedSpaceName), SelectedSpaceName);

			return ele;
		}

	}
}
