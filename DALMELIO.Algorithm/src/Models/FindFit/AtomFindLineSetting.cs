/*
 * Holds the find-line atom's ROI, detection parameters and display flags, and writes them to and
 * reads them from XML. The ROI and parameters are stored as child elements, and the Show flags as
 * attributes on the setting element. AtomFindLine reads ROISetting and Parameter in DoRun and the
 * Show flags in CreateResultRecord. CreateROI, called from AtomFindLine.CreateSetting, sets the
 * region to a caliper line.
 */
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit.LineLocation;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Algorithm.Models.FindFit;

public class AtomFindLineSetting:AtomAlgoSettingSpecBase
{
    /// <summary>
    /// Element and attribute names come from nameof, so renaming a property also renames its XML
    /// name, and files written under the old name no longer match.
    /// </summary>
    public const string SegROISetting = nameof(ROISetting);
    public const string SegParameter = nameof(Parameter);
    public const string SegShowLine = nameof(ShowLine);
    public const string SegShowLineSegment = nameof(ShowLineSegment);
    public const string SegShowMidPoint = nameof(ShowMidPoint);
    public const string SegShowLineDirection = nameof(ShowLineDirection);
    public const string SegShowInLinePoint = nameof(ShowInLinePoint);
    public const string SegShowOutLinePoint = nameof(ShowOutLinePoint);
    public const string SegShowROI = nameof(ShowROI);
    
    public AtomFindLineSetting(AtomFindLine atom) : base(atom)
    {
        // The ROI setting is tied to the same atom passed to the base constructor.
        ROISetting = new AlgoROISetting(atom);
    }
    public AlgoROISetting ROISetting { get; private set; }
    /// <summary>
    /// ROISetting and Parameter keep the same instances for the setting's lifetime; DoDeserialize
    /// fills them in place.
    /// </summary>
    public LineLocationParameter Parameter { get; private set; } = new LineLocationParameter();
    public bool ShowLine { get; set; } = false;
    public bool ShowLineSegment { get; set; } = true;

    public bool ShowMidPoint { get; set; } = false;

    public bool ShowLineDirection { get; set; } = false;

    public bool ShowInLinePoint { get; set; } = true;

    public bool ShowOutLinePoint { get; set; } = true;
    
    public bool ShowROI { get; set; } = false;
    protected override XElement DoSerialize()
    {
        XElement settingElement = base.DoSerialize();
        settingElement.Add(new XElement(SegROISetting, ROISetting.Serialize()));
        settingElement.Add(new XElement(SegParameter, Parameter.Serialize()));
        settingElement.SetAttributeValue(SegShowLine, ShowLine);
        settingElement.SetAttributeValue(SegShowLineSegment, ShowLineSegment);
        settingElement.SetAttributeValue(SegShowMidPoint, ShowMidPoint);
        settingElement.SetAttributeValue(SegShowLineDirection, ShowLineDirection);
        settingElement.SetAttributeValue(SegShowInLinePoint, ShowInLinePoint);
        settingElement.SetAttributeValue(SegShowOutLinePoint, ShowOutLinePoint);
        settingElement.SetAttributeValue(SegShowROI, ShowROI);
        return settingElement;
    }

    protected override void DoDeserialize(XElement ele)
    {
        base.DoDeserialize(ele);
        // Each child is read through its wrapper element, so both the wrapper and the inner
        // element must exist; Element returns null when one is missing, and the chained call then
        // throws NullReferenceException. The parameter's inner element is expected to be named
        // VPParameter.
        ROISetting.Deserialize(ele.Element(SegROISetting).Element(SegROISetting));
        Parameter.Deserialize(ele.Element(SegParameter).Element("VPParameter"));
        // Missing attributes fall back to the same defaults as the property initializers, so XML
        // without these flags yields the same display settings as a new instance.
        ShowLine = XmlHelper.GetAttributeValue(ele, SegShowLine, false);
        ShowLineSegment = XmlHelper.GetAttributeValue(ele, SegShowLineSegment, true);
        ShowMidPoint = XmlHelper.GetAttributeValue(ele, SegShowMidPoint, false);
        ShowLineDirection = XmlHelper.GetAttributeValue(ele, SegShowLineDirection, false);
        ShowInLinePoint = XmlHelper.GetAttributeValue(ele, SegShowInLinePoint, true);
        ShowOutLinePoint = XmlHelper.GetAttributeValue(ele, SegShowOutLinePoint, true);
        ShowROI = XmlHelper.GetAttributeValue(ele, SegShowROI, false);
    }

    public void CreateROI()
    {
        ROISetting.ChangeMatchRegion(MatchRegion.CaliperLine);
    }
}
