using System.Text;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    /// <summary>
    /// 结构数据解析器：按PLC的字节序把结构体缓冲区与各类型数值互相转换
    /// </summary>
    public interface IPlcStructDataResolver
    {
        bool TransBool(byte[] buffer, int index);
        bool[] TransBool(byte[] buffer, int index, int length);
        byte TransByte(byte[] buffer, int index);
        byte[] TransByte(byte[] buffer, int index, int length);
        short TransInt16(byte[] buffer, int index);
        short[] TransInt16(byte[] buffer, int index, int length);
        ushort TransUInt16(byte[] buffer, int index);
        ushort[] TransUInt16(byte[] buffer, int index, int length);
        int TransInt32(byte[] buffer, int index);
        int[] TransInt32(byte[] buffer, int index, int length);
        uint TransUInt32(byte[] buffer, int index);
        uint[] TransUInt32(byte[] buffer, int index, int length);
        long TransInt64(byte[] buffer, int index);
        long[] TransInt64(byte[] buffer, int index, int length);
        ulong TransUInt64(byte[] buffer, int index);
        ulong[] TransUInt64(byte[] buffer, int index, int length);
        float TransSingle(byte[] buffer, int index);
        float[] TransSingle(byte[] buffer, int index, int length);
        double TransDouble(byte[] buffer, int index);
        double[] TransDouble(byte[] buffer, int index, int length);
        string TransString(byte[] buffer, int index, int length, Encoding encoding);

        byte[] TransByte(bool[] values);
        byte[] TransByte(byte value);
        byte[] TransByte(short value);
        byte[] TransByte(short[] values);
        byte[] TransByte(ushort value);
        byte[] TransByte(ushort[] values);
        byte[] TransByte(int value);
        byte[] TransByte(int[] values);
        byte[] TransByte(uint value);
        byte[] TransByte(uint[] values);
        byte[] TransByte(long value);
        byte[] TransByte(long[] values);
        byte[] TransByte(ulong value);
        byte[] TransByte(ulong[] values);
        byte[] TransByte(float value);
        byte[] TransByte(float[] values);
        byte[] TransByte(double value);
        byte[] TransByte(double[] values);
        byte[] TransByte(string value, int length, Encoding encoding);
    }
}
