using System.Threading.Tasks;
using System.Windows.Forms;

namespace BraveTro
{
    public partial class MPDisplayer3D : UserControl
    {
        /// <summary>
        /// Fills m_PointRGB (point order x * m_Height + y) from the row-major auxiliary image:
        /// W gives gray, R/G/B the matching plane of the RGB block in gray, RGB the colour. Without
        /// an image the colours are left as they are.
        /// </summary>
        unsafe private void PrepareAuxiliaryImage(byte* image, Auxiliary2DType type)
        {
            if (image == null || m_PointRGB == null) return;
            long size = (long)m_Width * m_Height;
            Parallel.For(0L, (long)m_Width, x =>
            {
                for (long y = 0; y < m_Height; y++)
                {
                    long pixel = y * m_Width + x, point = (x * m_Height + y) * 3;
                    if (type == Auxiliary2DType.RGB)
                    {
                        m_PointRGB[point] = image[pixel];
                        m_PointRGB[point + 1] = image[size + pixel];
                        m_PointRGB[point + 2] = image[2 * size + pixel];
                    }
                    else
                    {
                        byte gray = image[(type >= Auxiliary2DType.R && type <= Auxiliary2DType.B ? (long)(type - Auxiliary2DType.R) * size : 0) + pixel];
                        m_PointRGB[point] = m_PointRGB[point + 1] = m_PointRGB[point + 2] = gray;
                    }
                }
            });
        }
    }
}
