/*
 * Converts images between GDI+ Bitmaps and BradadexImage buffers of 8-bit samples packed row after
 * row with no row padding. In the Bitmap direction, createBitmap reads raw bytes from a pointer.
 * It then builds either an 8-bit gray bitmap, by patching a BMP file written in memory, or a
 * 24-bit bitmap from a pinned, row-padded buffer. In the other direction, the GetBradadexImage
 * overloads strip GDI+ row padding, either from locked bits or from a BMP serialized into a
 * stream. Channel changes go through native ToolInterfaceApi calls. Instance state is the lock and
 * the imageSize field; ReadData reads the pixel-data offset from a BMP header.
 */
using BelreTra.Common.Params;
using BelreTra.ToolInterface;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace BelreTra.Common
{
    /// <summary>
    /// Converts between Bitmap and BradadexImage; the GetBradadexImage overloads lock on the instance, so
    /// calls on one instance run one at a time.
    /// </summary>
    public class BradadexTypesTool
    {

        /// <summary>
        ///    从一个内存空间拷贝到另一个内存空间
        /// </summary>
        /// <param name="Destination">目的内存地址</param>
        /// <param name="Source">来源内存地址</param>
        /// <param name="Length">拷贝数据的长度(以字节为单位)</param>
        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        public static extern void CopyMemory(IntPtr Destination, IntPtr Source, int Length);
        /// <summary>
        /// Byte count of the unmanaged buffer last allocated by the out overload of
        /// GetBradadexImage.
        /// </summary>
        private int imageSize = 0;


        /// <summary>
        /// Builds a packed-layout image from a file path; the channel argument is not passed on.
        /// </summary>
        private BradadexImage GetBradadexImage(string path,int channel = 1)
        {
           
            BradadexImage bradadexImage = new BradadexImage(path, EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED);
            return bradadexImage;
        }

        /// <summary>
        /// 根据图像数据构造Bitmap
        /// </summary>
        /// <param name="imageData"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="isGray"></param>
        /// <returns></returns>
        public Bitmap createBitmap(IntPtr imageData, int width, int height,bool isGray)
        {
            //创建bitmap
            int dataLen = width * height;
            Bitmap bMap = null;

            bool isMpv = true;
            //色彩还原
            if(!isGray)
            {
                // Color input is taken as width*height*3 tightly packed bytes; no source row
                // padding is skipped.
                dataLen = width * height * 3;
                Byte[] cbyte = new byte[dataLen];
                // Swaps bytes 0 and 2 of each pixel; CreateBitmap24Bybyte swaps them back, so the
                // source byte order reaches bitmap memory unchanged, and Format24bppRgb reads the
                // first byte as blue.
                for (int i = 0; i < dataLen; i += 3)
                {
                    Byte b = Marshal.ReadByte(imageData, i);
                    Byte g = Marshal.ReadByte(imageData, i + 1);
                    Byte r = Marshal.ReadByte(imageData, i + 2);
                    cbyte[i] = r;
                    cbyte[i + 1] = g;
                    cbyte[i + 2] = b;
                }
                bMap = CreateBitmap24Bybyte(cbyte, width, height);
            }
            else
            {
                Byte[] cbyte = new byte[dataLen];
                // Gray input is width*height bytes copied as is; each byte becomes a palette
                // index, which CreateBitmap8Bybyte maps to the same gray level.
                Marshal.Copy(imageData, cbyte, 0, dataLen);
                bMap = CreateBitmap8Bybyte(cbyte, width, height);
            }

            return bMap;

        }

        /// <summary>
        /// Bitmap of a packed 8-bit image: one channel gives an 8-bit gray bitmap, three channels a
        /// 24-bit one, through createBitmap.
        /// </summary>
        public Bitmap ToBitmap(BradadexImage image)
        {
            // Any channel count other than 1 takes the color path and reads three bytes per pixel.
            return createBitmap(image.imageData, image.Width, image.Height, image.Channel == 1);
        }

        /// <summary>
        /// 生产8位bmp
        /// </summary>
        /// <param name="originalImageData"></param>
        /// <param name="originalWidth"></param>
        /// <param name="originalHeight"></param>
        /// <returns></returns>
        public Bitmap CreateBitmap8Bybyte(byte[] originalImageData, int originalWidth, int originalHeight)
        {
            // A blank indexed bitmap is saved only to get a BMP header and palette; the pixel data
            // is then patched into the stream and the stream is reloaded as the result.
            Bitmap retBitmap = new Bitmap(originalWidth, originalHeight, PixelFormat.Format8bppIndexed);

            //获取bmp数据，存入内存流
            MemoryStream ms = new MemoryStream();
            retBitmap.Save(ms, ImageFormat.Bmp);
            ms.Flush();

            // BMP rows are padded to a multiple of 4 bytes; for width 10 the stride is
            // (80+31)/32*4 = 12, so 2 pad bytes per row.
            int beforeFillWidth = (((originalWidth * 8) + 31) / 32) * 4 - originalWidth;//补充数据位数
            int allWidth = (((originalWidth * 8) + 31) / 32) * 4 * originalHeight;//经过补充后的图像总大小
            // Bytes 10 to 13 of a BMP file header hold the offset of the pixel data, which also
            // marks where the palette ends.
            int imageDataPosition = ReadData(ms, 10, 4);//数据起始位置

            byte[] imageData = new byte[allWidth];

            //写入灰度调色板
            int gray = 0;
            // The palette starts after the 14-byte file header and the 40-byte info header; each
            // 4-byte entry gets equal B, G and R, so entry n is gray level n.
            int paletteBegin = 54;
            int paletteEnd = imageDataPosition;
            for (int i =  paletteBegin; i < paletteEnd; i =i + 4)
            {
                //调色板结构：BGR0 BGR0 ... 每个颜色（BGR）值取值0-255
                
                byte[] grayRank = new byte[4];//BGR0
                grayRank[0] = (byte)gray;
                grayRank[1] = (byte)gray;
                grayRank[2] = (byte)gray;
                grayRank[3] = 0;
                gray++;
                ms.Position = i;
                ms.Write(grayRank, 0, 4);

            }
            //将上下颠倒的行恢复过来
            //在生成的imageData中，由于补位的存在，需要忽略补位产生的无用数据
                int newlineRemoveWidth = originalWidth + beforeFillWidth;
                int arrayCount = originalHeight - 1;
                // BMP files store rows bottom-up, so source row r goes to file row height-1-r; for
                // height 3, row 0 lands in the last stored row.
                for (int arrayIndex = arrayCount; arrayIndex >= 0; arrayIndex--)
                {
                    int resultArrayIndex = originalHeight - arrayIndex - 1;
                    for (int arrayWidthIndex = 0; arrayWidthIndex < originalWidth; arrayWidthIndex++)
                    {
                        // The destination index uses the padded stride, so the pad bytes in each
                        // row stay zero.
                        imageData[(resultArrayIndex * newlineRemoveWidth) + arrayWidthIndex] = originalImageData[(arrayIndex * originalWidth) + arrayWidthIndex];
                    }
                }

            ms.Position = imageDataPosition;
            ms.Write(imageData, 0, allWidth);//将图像数据写入
            ms.Flush();
            retBitmap.Dispose();
            // Reading the patched stream back makes GDI+ parse the gray palette and pixel data
            // written above.
            retBitmap = new Bitmap(ms);
            
            return retBitmap;
        }

        /*
  * 操作：24BMP按行组织，windows操作系统中整个bmp每一行的字节数必须是4的倍数，因此采用数据填充方式（加0）
  */
        public Bitmap CreateBitmap24Bybyte(byte[] originalImageData, int originalWidth, int originalHeight)
        {
            int padnum = 0;
            if (((originalWidth * 3) % 4) == 0)
            {
                padnum = 0;
            }
            else
            {
                // For width 5, a row holds 15 bytes, padnum is 1 and newwidth is 16.
                padnum = 4 - ((originalWidth * 3) % 4);
            }
            int newwidth = originalWidth * 3 + padnum;
            int length2 = newwidth * originalHeight;
            byte[] bmp2 = new byte[length2];
            byte[] bmp4 = new byte[length2];
            // With no padding, bmp2 refers to the input array itself, and newwidth equals width*3,
            // so the same index serves both arrays.
            if (padnum == 0)
            {
                bmp2 = originalImageData;
                for (int Matrixrow = 0; Matrixrow < originalHeight; Matrixrow++)
                {
                    for (int Matrixcol = 0; Matrixcol < (originalWidth * 3); Matrixcol += 3)
                    {
                        bmp4[(Matrixrow * newwidth) + Matrixcol + 2] = bmp2[(Matrixrow * newwidth) + Matrixcol];
                        bmp4[(Matrixrow * newwidth) + Matrixcol + 1] = bmp2[(Matrixrow * newwidth) + Matrixcol + 1];
                        bmp4[(Matrixrow * newwidth) + Matrixcol] = bmp2[(Matrixrow * newwidth) + Matrixcol + 2];
                    }
                }
            }
            else
            {
                // The padded case copies each row into a newwidth-byte row of bmp2 and leaves the
                // pad bytes zero; bmp4 then refers to that same array, and that array is the one
                // pinned.
                for (int Matrixrow = 0; Matrixrow < originalHeight; Matrixrow++)
                {
                    for (int Matrixcol = 0; Matrixcol < (originalWidth * 3); Matrixcol += 3)
                    {
                        bmp2[(Matrixrow * newwidth) + Matrixcol + 2] = originalImageData[(Matrixrow * originalWidth * 3) + Matrixcol];
                        bmp2[(Matrixrow * newwidth) + Matrixcol + 1] = originalImageData[(Matrixrow * originalWidth * 3) + Matrixcol + 1];
                        bmp2[(Matrixrow * newwidth) + Matrixcol] = originalImageData[(Matrixrow * originalWidth * 3) + Matrixcol + 2];
                        bmp4 = bmp2;
                    }
                }
            }
            // The array is pinned so its address stays fixed while GDI+ builds a bitmap over it;
            // the finally block unpins it on both return and exception.
            GCHandle bmp4Handle = GCHandle.Alloc(bmp4, GCHandleType.Pinned);
            try
            {
                // The stride expression rounds width*3 up to a multiple of 4 and equals newwidth;
                // for width 5, (15+3)/4*4 = 16.
                Bitmap img = new Bitmap(originalWidth, originalHeight, ((originalWidth * 3) + 3) / 4 * 4, PixelFormat.Format24bppRgb, bmp4Handle.AddrOfPinnedObject());
                img = (Bitmap)img.Clone();
                return img;
            }
            finally
            {
                bmp4Handle.Free();
            }
        }


        /// <summary>
        /// 从Bitmap获取MvpImage
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public unsafe BradadexImage GetBradadexImage(Bitmap bmp)
        {
            lock (this)
            {
                // A null bitmap or any format other than 8bpp indexed, 24bpp RGB or 32bpp ARGB
                // yields an empty BradadexImage instead of an exception.
                if (bmp == null) return new BradadexImage();

                int channel;
                // The channel count follows the pixel format only: indexed 8-bit gives 1, while
                // 24-bit RGB and 32-bit ARGB give 3.
                if (bmp.PixelFormat == PixelFormat.Format8bppIndexed)
                {
                    channel = 1;
                }
                else if (bmp.PixelFormat == PixelFormat.Format24bppRgb || bmp.PixelFormat == PixelFormat.Format32bppArgb)
                {
                    channel = 3;
                }
                else
                {
                    return new BradadexImage();
                }

                BradadexImage bradadexImage = new BradadexImage(bmp.Width, bmp.Height, EBradadexImgDataType.BRADADEX_IMGDTP_U8, channel, EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED);
                // Total bytes of the packed destination, with no row padding.
                int ImageSize = bmp.Width * bmp.Height * channel;

                byte* dataPtr = (byte*)(void*)bradadexImage.imageData;

                BitmapData data;
                // When the width is a multiple of 4, both width and width*3 already fill whole
                // 4-byte rows, so the GDI+ stride has no padding and one block copy suffices;
                // otherwise rows are copied one at a time.
                if ((bmp.Width % 4) != 0)//图像不是4的倍数
                {
                    if (channel == 3)
                    {
                        // A 32bpp ARGB source is locked as 24bppRgb, so GDI+ hands back three
                        // bytes per pixel with alpha dropped.
                        data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                    }
                    else if (channel == 1)
                    {
                        data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);
                    }
                    else
                    {
                        return new BradadexImage();
                    }

                    byte* ptr = (byte*)(void*)data.Scan0;
                    // Pad bytes at the end of each locked row; for a 24-bit image of width 5 the
                    // stride is 16 and the offset 1.
                    int offset = data.Stride - data.Width * channel;
                    int count = 0;
                    int k = 0;
                    for (int i = 0; i < bmp.Height; ++i)
                    {
                        // Row i is read at i*stride in the locked bits and written at
                        // i*width*channel in the packed buffer, which skips the padding.
                        BufferEx.MemoryCopy(ptr + i * (bmp.Width * channel + offset), dataPtr + i * (bmp.Width * channel), ImageSize, bmp.Width * channel);
                    }
                }
                else//必须要copy,不能直接赋值
                {
                    if (channel == 1)
                    {
                        data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, bmp.PixelFormat);
                    }
                    else if (channel == 3)
                    {
                        data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                    }
                    else
                    {
                        return new BradadexImage();
                    }

                    // For an 8-bit source, the copied bytes are palette indices, not looked-up
                    // colors.
                    CopyMemory(bradadexImage.imageData, data.Scan0, bmp.Width * bmp.Height * channel);
                }

                // Both branches lock the bits before this point, so this single unlock pairs with
                // either lock.
                bmp.UnlockBits(data);

                return bradadexImage;
            }
        }

        /// <summary>
        /// With an explicit channel count: the pixel format decides the channels read from the
        /// bitmap, and native calls then convert to the requested count.
        /// </summary>
        public unsafe BradadexImage GetBradadexImage(Bitmap bmp, int channel = 1)
        {
            lock (this)
            {
                //通道数
                int ncn = channel;

                BradadexImageStruct mvpimage = new BradadexImageStruct();

                // The native call initializes the struct; its fields are overwritten below once
                // the pixels are copied.
                ToolInterfaceApi.bradadexCreateEmptyImage(ref mvpimage);

                BradadexImage img = new BradadexImage();

                if (bmp == null) return img;
                //转换为内部一维数组
                if (bmp.PixelFormat == PixelFormat.Format8bppIndexed)
                {
                    ncn = 1;
                }
                else if (bmp.PixelFormat == PixelFormat.Format24bppRgb || bmp.PixelFormat == PixelFormat.Format32bppArgb)
                {
                    ncn = 3;
                }
                else
                {
                    return new BradadexImage();
                }
                int ImageSize = bmp.Width * bmp.Height * ncn;
                // This unmanaged buffer receives the packed pixels and becomes the struct's
                // imageData before Update.
                IntPtr ptrImage = Marshal.AllocHGlobal(ImageSize);

                byte* dataPtr = (byte*)(void*)ptrImage;

                BitmapData data;
                if ((bmp.Width % 4) != 0)//图像不是4的倍数
                {
                    if (ncn == 3)
                    {
                        data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                    }
                    else if (ncn == 1)
                    {
                        data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);
                    }
                    else
                    {
                        return new BradadexImage();
                    }

                    byte* ptr = (byte*)(void*)data.Scan0;
                    int offset = data.Stride - data.Width * ncn;
                    int count = 0;
                    int k = 0;
                    for (int i = 0; i < bmp.Height; ++i)
                    {
                        // Same row-by-row copy as the parameterless overload, into ptrImage
                        // instead of the image's own buffer.
                        BufferEx.MemoryCopy(ptr + i * (bmp.Width * ncn + offset), dataPtr + i * (bmp.Width * ncn), ImageSize, bmp.Width * ncn);
                    }
                }
                else
                {
                    if (ncn == 1)
                    {
                        data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, bmp.PixelFormat);
                    }
                    else if (ncn == 3)
                    {
                        data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                    }
                    else
                    {
                        return new BradadexImage();
                    }
                    CopyMemory(ptrImage, data.Scan0, bmp.Width * bmp.Height * ncn);
                }

                bmp.UnlockBits(data);

                mvpimage.height = bmp.Height;
                mvpimage.width = bmp.Width;
                mvpimage.dataType = 0;
                mvpimage.channel = ncn;
                mvpimage.imageData = ptrImage;

                // A 3-channel bitmap with channel 1 requested is reduced to gray in place; source
                // and destination are the same struct.
                if (ncn > channel)
                {
                    ToolInterfaceApi.bradadexBgrToGray(ref mvpimage, ref mvpimage);
                }

                // A 1-channel bitmap with channel 3 requested is expanded to three channels in
                // place.
                if (ncn < channel)
                {
                    ToolInterfaceApi.bradadexGrayToBgr(ref mvpimage, ref mvpimage);
                }

                img.Update(mvpimage);

                return img;
            }
        }

        /// <summary>
        /// Goes through an in-memory BMP file instead of LockBits. Channel 3 forces a 24-bit clone,
        /// and channel 1 either hands 24/32-bit input to the native gray conversion or clones to
        /// 8-bit indexed. Any other channel value uses the bitmap as given.
        /// </summary>
        public void GetBradadexImage(Bitmap bmp, int channel, out BradadexImage bradadexImage)
        {
            lock (this)
            {
                BradadexImageStruct bradadexImageStruct = new BradadexImageStruct();
                bradadexImage = new BradadexImage();
                if (bmp == null) return;
                int width, height;
                width = bmp.Width;
                height = bmp.Height;
                bool isGrayBmp = true;
                if (channel == 1)
                {
                    isGrayBmp = true;
                }
                else
                {
                    isGrayBmp = false;
                }

                Bitmap converted = null;
                if (channel == 3)//目标通道是3才进行通道转换
                {
                    // The clone is kept in converted so the using block below disposes it; the
                    // caller's bitmap is not disposed.
                    bmp = converted = CloneToBmp24(bmp);
                }

                if (channel == 1)
                {
                    if (bmp.PixelFormat == PixelFormat.Format24bppRgb || bmp.PixelFormat == PixelFormat.Format32bppArgb)
                    {
                        // Calls the two-argument overload, whose native BgrToGray step turns the
                        // three-channel data into gray.
                        bradadexImage = GetBradadexImage(bmp, 1);
                        return;
                    }
                    bmp = converted = bmp.Clone(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                }

                // converted can be null, which using accepts; only a clone made here is disposed.
                using (converted)
                using (System.IO.MemoryStream ms = new MemoryStream())
                {
                    bmp.Save(ms, ImageFormat.Bmp);
                    // Offset of the pixel data in the saved BMP; everything after it is padded
                    // rows, so imageLenth/height below is the stored row length.
                    int imageDataPosition = ReadData(ms, 10, 4);

                    int imageLenth = (int)ms.Length - imageDataPosition;

                    byte[] bt = new byte[imageLenth * channel];


                    //单行信息长度包括可能存在的X位补足数据
                    int wh = imageLenth / height;
                    int rowDataLength = isGrayBmp ? width : width * 3;//实际数据长度
                    // Pass i seeks i rows back from the end of the stream; because BMP rows are
                    // bottom-up, i = 1 reads the top image row, so bt ends up top-down.
                    for (int i = 1; i <= height; i++)
                    {
                        if (isGrayBmp)
                        {
                            ms.Seek(-wh * i, SeekOrigin.End);
                            // Only width bytes are read per row, which leaves the row padding
                            // behind.
                            ms.Read(bt, (i - 1) * width, width);

                        }
                        else
                        {
                            ms.Seek(-wh * i, SeekOrigin.End);
                            byte[] temp = new byte[3];
                            for (int j = 0; j < width; j++)
                            {
                                ms.Read(temp, 0, 3);
                                // Pixel bytes keep the BMP file's blue, green, red order.
                                bt[(i - 1) * width * 3 + j * 3] = temp[0];
                                bt[(i - 1) * width * 3 + j * 3 + 1] = temp[1];
                                bt[(i - 1) * width * 3 + j * 3 + 2] = temp[2];
                            }
                        }
                    }
                    if (bt == null) return;
                    bradadexImageStruct.channel = channel;
                    bradadexImageStruct.dataType = 0;
                    bradadexImageStruct.width = bmp.Width;
                    bradadexImageStruct.height = bmp.Height;
                    // bradadexImageStruct is created fresh in this call, so this branch is always the
                    // one taken.
                    if (bradadexImageStruct.imageData == IntPtr.Zero)
                    {
                        // The field records the size of the buffer just allocated; it holds
                        // bt.Count(), the full length of the byte array.
                        imageSize = bt.Count();
                        bradadexImageStruct.imageData = Marshal.AllocHGlobal(imageSize);
                    }
                    else
                    {
                        if (imageSize < bt.Count())
                        {
                            Marshal.FreeHGlobal(bradadexImageStruct.imageData);
                            bradadexImageStruct.imageData = Marshal.AllocHGlobal(bt.Count());
                            imageSize = bt.Count();
                        }
                    }
                    Marshal.Copy(bt, 0, bradadexImageStruct.imageData, bt.Count());
                    bradadexImage.Update(bradadexImageStruct);
                }
            }
        }

        public void DisPoseImage()
        {
            try
            {

            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Returns null for null input; otherwise the caller owns a new 24-bit copy of the whole
        /// bitmap.
        /// </summary>
        public Bitmap CloneToBmp24(Bitmap bmp)
        {
            Bitmap newImg = null;
            if (bmp != null)
            {
                newImg = bmp.Clone(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            }
            return newImg;
        }

        /// <summary>
        /// Reads length bytes at startPosition and leaves the stream position just after them;
        /// length must be at least 4 for the Int32 conversion.
        /// </summary>
        private int ReadData(MemoryStream curStream, int startPosition, int length)
        {
            int result = -1;
            byte[] bt = new byte[length];
            curStream.Position = startPosition;
            curStream.Read(bt, 0, length);
            // BitConverter uses machine byte order, which on little-endian Windows matches the
            // little-endian fields of a BMP header.
            result = BitConverter.ToInt32(bt, 0);
            return result;
        }
    }
}
