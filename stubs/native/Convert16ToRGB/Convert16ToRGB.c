/* Stand-in for Convert16ToRGB.dll, the library that colours 16-bit gray (range) images for display,
   called by DALMELIO.Algorithm's VPRecordToGDI, DALMELIO.CognexExt's CogRecord2GDI and DALMELIO.Models.Base's Image3DService
   (DALMELIO.Algorithm.dll.config and DALMELIO.Models.Base.dll.config map it to this
   libConvert16ToRGB.so on Mono). GenerateLUT builds the height colour map of the platform's
   own range display (DALMELIO.Presentation.Shell.Common's ImageDisplay.GetHeightPalette): gray values outside min..max are black,
   the rest run through colour bands split at 0.3, 0.5 and 0.7 of the range. A LUT entry holds the
   colour as 0x00RRGGBB; ConvertImage_Gray16ToRGB24 writes it per pixel in the B, G, R byte order of
   a 24-bit GDI+ bitmap. Strides are in bytes. Both return 0 on success. */
#include <stdint.h>

int GenerateLUT(int min, int max, int *lutData)
{
    if (lutData == 0 || max <= min)
    {
        return -1;
    }
    const double p1 = 0.3, p2 = 0.5, p3 = 0.7;
    double range = (double)(max - min);
    for (int v = 0; v < 65536; v++)
    {
        double value = (v - min) / range;
        int r = 0, g = 0, b = 0;
        if (value < 0.0 || value > 1.0)
        {
            r = g = b = 0;
        }
        else if (value < p1)
        {
            r = 0; g = (int)((1 / p1) * value * 255); b = 255;
        }
        else if (value < p2)
        {
            r = 0; g = 255; b = (int)(255 - (1 / (p2 - p1)) * (value - p1) * 255);
        }
        else if (value < p3)
        {
            r = (int)((1 / (p3 - p2)) * (value - p2) * 255); g = 255; b = 0;
        }
        else
        {
            r = 255; g = (int)(255 - (1 / (1.0 - p3)) * (value - p3) * 255); b = 0;
        }
        lutData[v] = (r << 16) | (g << 8) | b;
    }
    return 0;
}

int ConvertImage_Gray16ToRGB24(const uint8_t *srcImgData, int imgW, int imgH, int imgStride,
                               const int *lutData, int dstImgStride, uint8_t *dstImgData)
{
    if (srcImgData == 0 || lutData == 0 || dstImgData == 0 || imgW <= 0 || imgH <= 0)
    {
        return -1;
    }
    for (int y = 0; y < imgH; y++)
    {
        const uint16_t *src = (const uint16_t *)(srcImgData + (long)y * imgStride);
        uint8_t *dst = dstImgData + (long)y * dstImgStride;
        for (int x = 0; x < imgW; x++)
        {
            int colour = lutData[src[x]];
            dst[3 * x] = (uint8_t)(colour & 0xFF);
            dst[3 * x + 1] = (uint8_t)((colour >> 8) & 0xFF);
            dst[3 * x + 2] = (uint8_t)((colour >> 16) & 0xFF);
        }
    }
    return 0;
}
