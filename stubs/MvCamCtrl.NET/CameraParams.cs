// Stand-in for the camera vendor's .NET layer (MvCamCtrl.NET.dll, namespace
// MvCamCtrl.NET.CameraParams): the parameter and frame holders that the camera calls fill in.
// Written from the calls of DALMELIO.DorderixRobot; with no camera present nothing ever fills them.
namespace MvCamCtrl.NET.CameraParams
{
    public enum MV_CAML_BAUDRATE : uint
    {
    }

    public struct MV_FRAME_OUT_INFO_EX
    {
        public MvGvspPixelType enPixelType;
        public uint nFrameNum;
        public uint nFrameLen;
        public uint nFrameCounter;
        public uint nTriggerIndex;
    }

    public class CFrameout
    {
    }

    public class CEnumValue
    {
        public uint CurValue { get; set; }
        public uint SupportedNum { get; set; }
        public uint[] SupportValue { get; set; } = new uint[0];
    }

    public class CEnumEntry
    {
        public uint Value { get; set; }
        public string Symbolic { get; set; }
    }

    public class CFloatValue
    {
        public float CurValue { get; set; }
        public float Min { get; set; }
        public float Max { get; set; }
    }

    public class CIntValue
    {
        public long CurValue { get; set; }
        public long Min { get; set; }
        public long Max { get; set; }
        public long Inc { get; set; }
    }
}
