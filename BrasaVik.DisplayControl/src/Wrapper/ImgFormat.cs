/*
 * Image formats, numbered 0 to 3 in order, that CreateImage passes by value.
 */
namespace BrasaVik.DisplayControl.Wrapper
{
    // 图像格式格式
    public enum ImgFormat
    {
        Grey8,
        Grey16,
        Color24,
        Color32
    }
}
