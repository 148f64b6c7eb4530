// Stand-in for the camera vendor's .NET layer (CLIDelegate.dll, namespace Melnonex.LConv): feature
// nodes, the feature modules and the parameter gateway of a camera. Written from ThridLibray's
// calls. Only a discovered camera has features, and none is ever discovered, so every node here
// is invalid: reads and writes fail.
using System;
using System.Collections.Generic;

namespace Melnonex.LConv
{
    /// <summary>Node type codes that getType reports (top four bits, as ThridLibray's EFeatureType).</summary>
    public static class BasicParameterTypeFlags
    {
        public const int BasicIParameterTypeInteger = 0x10000000;
        public const int BasicIParameterTypeFloat = 0x20000000;
        public const int BasicIParameterTypeEnum = 0x30000000;
        public const int BasicIParameterTypeBool = 0x40000000;
        public const int BasicIParameterTypeString = 0x50000000;
        public const int BasicIParameterTypeCommand = 0x60000000;
    }

    /// <summary>Common part of the nodes: a node of a camera that is not there.</summary>
    public abstract class CLC_Node : IDisposable
    {
        private readonly int m_type;
        internal CLC_Node(int type) { m_type = type; }
        public bool isValid() { return false; }
        public bool isReadable() { return false; }
        public bool isWriteable() { return false; }
        public int getType() { return m_type; }
        public void Dispose() { }
    }

    public class CLC_IntNode : CLC_Node
    {
        internal CLC_IntNode() : base(BasicParameterTypeFlags.BasicIParameterTypeInteger) { }
        public bool getValue(ref ValueType value) { return false; }
        public bool getMinVal(ref ValueType value) { return false; }
        public bool getMaxVal(ref ValueType value) { return false; }
        public bool getIncrement(ref ValueType value) { return false; }
        public bool setValue(long value) { return false; }
    }

    public class CLC_DoubleNode : CLC_Node
    {
        internal CLC_DoubleNode() : base(BasicParameterTypeFlags.BasicIParameterTypeFloat) { }
        public bool getValue(ref ValueType value) { return false; }
        public bool getMinVal(ref ValueType value) { return false; }
        public bool getMaxVal(ref ValueType value) { return false; }
        public bool setValue(double value) { return false; }
    }

    public class CLC_EnumNode : CLC_Node
    {
        internal CLC_EnumNode() : base(BasicParameterTypeFlags.BasicIParameterTypeEnum) { }
        public List<string> getEnumSymbolList() { return new List<string>(); }
        public bool getValueSymbol(out string symbol) { symbol = string.Empty; return false; }
        public bool setValueBySymbol(string symbol) { return false; }
    }

    public class CLC_BoolNode : CLC_Node
    {
        internal CLC_BoolNode() : base(BasicParameterTypeFlags.BasicIParameterTypeBool) { }
        public bool getValue(ref ValueType value) { return false; }
        public bool setValue(bool value) { return false; }
    }

    public class CLC_StringNode : CLC_Node
    {
        internal CLC_StringNode() : base(BasicParameterTypeFlags.BasicIParameterTypeString) { }
        public bool getValue(out string value) { value = string.Empty; return false; }
        public bool setValue(string value) { return false; }
    }

    public class CLC_CmdNode : CLC_Node
    {
        internal CLC_CmdNode() : base(BasicParameterTypeFlags.BasicIParameterTypeCommand) { }
        public bool execute() { return false; }
    }

    /// <summary>Creates a node of the given kind for any feature name.</summary>
    public class CLC_ParameterGateway : IDisposable
    {
        public CLC_ParameterGateway(CLC_Camera camera) { }
        public CLC_BoolNode BooleanParamter(string name) { return new CLC_BoolNode(); }
        public CLC_IntNode IntegerParameter(string name) { return new CLC_IntNode(); }
        public CLC_DoubleNode DoubleParameter(string name) { return new CLC_DoubleNode(); }
        public CLC_EnumNode EnumeratorParameter(string name) { return new CLC_EnumNode(); }
        public CLC_StringNode StringParameter(string name) { return new CLC_StringNode(); }
        public CLC_CmdNode CommandParameter(string name) { return new CLC_CmdNode(); }
        public void Dispose() { }
    }

    // The feature modules. ThridLibray calls their feature methods by name through reflection and
    // takes a missing method as a missing feature, so they declare none.
    public class CLC_AcquisitionControl : IDisposable { public CLC_AcquisitionControl(CLC_Camera camera) { } public void Dispose() { } }
    public class CLC_AnalogControl : IDisposable { public CLC_AnalogControl(CLC_Camera camera) { } public void Dispose() { } }
    public class CLC_DeviceControl : IDisposable { public CLC_DeviceControl(CLC_Camera camera) { } public void Dispose() { } }
    public class CLC_ImageFormatControl : IDisposable { public CLC_ImageFormatControl(CLC_Camera camera) { } public void Dispose() { } }
    public class CLC_ISPControl : IDisposable { public CLC_ISPControl(CLC_Camera camera) { } public void Dispose() { } }
    public class CLC_TransportLayerControl : IDisposable { public CLC_TransportLayerControl(CLC_Camera camera) { } public void Dispose() { } }
    public class CLC_DigitalIOControl : IDisposable { public CLC_DigitalIOControl(CLC_Camera camera) { } public void Dispose() { } }
}
