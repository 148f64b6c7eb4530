/*
 * Holds four reference inputs (a 2D linear transform and X, Y and R values) and writes each one to
 * XML under its own element. The constructor creates all four, so a fresh instance can be
 * serialized. DoDeserialize replaces them with the items read back from the same element names.
 */
using System.Xml.Linq;
using Cognex.VisionPro;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms;

public class AtomTransformSetting: AtomInputSettingBase
{
    public AtomTransformSetting()
    {
        _transform = CreateRefItem<CogTransform2DLinear>();
        _x = CreateRefItem<double>();
        _y = CreateRefItem<double>();
        _r = CreateRefItem<double>();
    }

    private RefItem<CogTransform2DLinear> _transform;
    public RefItem<CogTransform2DLinear> Transform
    {
        get => _transform;
        set => _transform = value;
    }

    private RefItem<double> _x;
    public RefItem<double> X
    {
        get => _x;
        set => _x = value;
    }

    private RefItem<double> _y;
    public RefItem<double> Y
    {
        get => _y;
        set => _y = value;
    }

    private RefItem<double> _r;
    public RefItem<double> R
    {
        get => _r;
        set => _r = value;
    }

    /// <summary>
    /// These names are shared by DoSerialize and DoDeserialize, so changing one changes the XML
    /// format in both directions.
    /// </summary>
    private const string SegTransform = "Transform";
    private const string SegX = "X";
    private const string SegY = "Y";
    private const string SegR = "R";
    protected override void DoDeserialize(XElement ele)
    {
        // If a segment is missing, Element returns null and the chained call throws
        // NullReferenceException. An item of another generic type becomes null through as, and a
        // later DoSerialize would then throw.
        _transform = CreateRefItem(ele.Element(SegTransform).Element("RefItem")) as RefItem<CogTransform2DLinear>;
        _x = CreateRefItem(ele.Element(SegX).Element("RefItem")) as RefItem<double>;
        _y = CreateRefItem(ele.Element(SegY).Element("RefItem")) as RefItem<double>;
        _r = CreateRefItem(ele.Element(SegR).Element("RefItem")) as RefItem<double>;
    }

    protected override XElement DoSerialize()
    {
        // The child order here doesn't matter for reading back, because DoDeserialize looks each
        // segment up by name.
        var ele = new XElement("Setting");
        ele.Add(new XElement(SegTransform, _transform.Serialize()));
        ele.Add(new XElement(SegX, _x.Serialize()));
        ele.Add(new XElement(SegY, _y.Serialize()));
        ele.Add(new XElement(SegR, _r.Serialize()));
        return ele;
    }
}
