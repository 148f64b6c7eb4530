/*
 * Code types to decode; All (2) follows DataMatrix (0) and QRCode (1).
 */
namespace DALMELIO.Algorithm.Wrapper.Tool.IDDecoder
{
    public enum IDDecodeType
    {
        DataMatrix,
        QRCode,
        All
    }
}
