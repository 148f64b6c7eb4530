/*
 * Wraps a Cognex VisionPro ICogImage and converts it to and from two other image forms: GDI+
 * Bitmaps and the program's IVPImage types (8-bit gray, 16-bit gray, 16-bit range and 24-bit
 * color). The constructors copy pixels into a pooled or newly built Cognex image. For IVPImage
 * input they also rebuild the custom 2D and 3D coordinate spaces in the Cognex space trees.
 * ToBitmap and ToVPImage run the same copies in the opposite direction, and ToVPImage also carries
 * the space trees back. The transform helpers translate matrices between the two libraries in
 * mirrored pairs, and the container owns the wrapped image and releases it in Dispose.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Cognex.VisionPro;
using Cognex.VisionPro.ImageFile;
using Cognex.VisionPro.ImageProcessing;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Interfaces;
using DALMELIO.Models.Base;
using DALMELIO.Windows.Infrastructure;
using CogImage16Range = Cognex.VisionPro.CogImage16Range;
using CogImage24PlanarColor = Cognex.VisionPro.CogImage24PlanarColor;
using CogImage8Grey = Cognex.VisionPro.CogImage8Grey;
using ICogImage = Cognex.VisionPro.ICogImage;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.CognexExt
{
    public class ICogImageContainer : IICogImage, IContainer<ICogImage>
    {
        /// <summary>
        /// The wrapped Cognex image, read by every property and conversion and released by Dispose.
        /// Its concrete type (CogImage8Grey, CogImage16Grey, CogImage16Range or
        /// CogImage24PlanarColor) selects the branch taken in ToBitmap, ToVPImage, Size, Format and
        /// GetPixel.
        /// </summary>
        ICogImage _control;

        /// <summary>
        /// Free text exposed through Comment; no conversion in this class reads or sets it.
        /// </summary>
        string _comment = String.Empty;

        /// <summary>
        /// Value exposed through IdbIndex; nothing else in this class reads it.
        /// </summary>
        int _idbIndex;
        /// <summary>
        /// Path exposed through FilePath; the conversions neither set nor read it, so it stays
        /// empty unless a caller assigns it.
        /// </summary>
        string _filePath = String.Empty;
        /// <summary>
        /// Stores the given image as is, without copying pixels, so the caller and the container
        /// share one object and Dispose on the container disposes it.
        /// </summary>
        public ICogImageContainer(ICogImage image)
        {
            _control = image;
        }

        /// <summary>
        /// Casts the wrapper's Control to Bitmap and delegates to the Bitmap constructor. If
        /// Control is not a Bitmap, the cast yields null and the lock in that constructor throws
        /// ArgumentNullException.
        /// </summary>
        public ICogImageContainer(IBitmap image) : this(image.Control as Bitmap)
        {
        }
        /// <summary>
        /// Chooses the Cognex image type by the bitmap's pixel format: 8bpp indexed becomes
        /// CogImage8Grey, 24bpp RGB and 32bpp ARGB become CogImage24PlanarColor, and 16bpp
        /// grayscale becomes CogImage16Grey. For an indexed bitmap the raw index bytes are copied
        /// as grey values and the palette is not consulted. For any other format no branch runs and
        /// _control stays null.
        /// </summary>
        public unsafe ICogImageContainer(Bitmap bm)
        {
            // Locking on the Bitmap instance stops other code that locks the same object from
            // running LockBits on it while this copy is in progress.
            lock (bm)
            {
                if (bm.PixelFormat == PixelFormat.Format8bppIndexed)
                {
                    // The target image is rented from ICogImagePool at the bitmap's size rather
                    // than constructed here.
                    _control = ICogImagePool.Rent(bm.Width, bm.Height, DALMELIO.Core.PixelFormat.Gray).Control as ICogImage;
                    CogImage8Grey cogImageGray = _control as CogImage8Grey;
                    // srcData is the destination of this copy; ReadWrite access to the Cognex
                    // pixel buffer is taken before the bitmap bits are locked.
                    var srcData =
                        cogImageGray.Get8GreyPixelMemory(CogImageDataModeConstants.ReadWrite,
                            0, 0, cogImageGray.Width, cogImageGray.Height);
                    BitmapData bitmapData = bm.LockBits(new Rectangle(0, 0, bm.Width, bm.Height),
                        ImageLockMode.ReadOnly, bm.PixelFormat);
                    try
                    {
                        // When both row pitches match, the whole image moves in one block. For
                        // example, a 1000-pixel-wide image whose rows are 1000 bytes on both sides
                        // copies 1,000,000 bytes in one call for 1000 rows.
                        if (bitmapData.Stride == srcData.Stride)
                        {
                            Buffer.MemoryCopy(bitmapData.Scan0.ToPointer(), srcData.Scan0.ToPointer(),
                                srcData.Stride*srcData.Height, bitmapData.Stride*bitmapData.Height);
                        }
                        else
                        {
                            // Otherwise rows are copied one at a time, each limited to the smaller
                            // pitch so that neither row is overrun. For example, a 1001-pixel-wide
                            // bitmap has a GDI+ stride of 1004 bytes, rounded up to a multiple of
                            // 4. If the Cognex pitch is larger, 1004 bytes, padding included, are
                            // copied per row.
                            var stride = Math.Min(bitmapData.Stride, srcData.Stride);
                            for (int y = 0; y < bitmapData.Height; y++)
                            {
                                Buffer.MemoryCopy((bitmapData.Scan0 + y * bitmapData.Stride).ToPointer(),
                                    (srcData.Scan0 + y * srcData.Stride).ToPointer(), stride, stride);
                            }
                        }
                    }
                    finally
                    {
                        // Unlocking in finally releases the bitmap bits even when a copy throws.
                        bm.UnlockBits(bitmapData);
                    }
                }
                else if (bm.PixelFormat == PixelFormat.Format24bppRgb)
                {
                    _control = ICogImagePool.Rent(bm.Width, bm.Height, DALMELIO.Core.PixelFormat.RGB).Control as ICogImage;
                    CogImage24PlanarColor cogImageColor = _control as CogImage24PlanarColor;
                    // Shares the planar-split helper with the 32bpp path below.
                    BitmapToCogImage24PlanarColor(bm, ref cogImageColor);
                }
                else if (bm.PixelFormat == PixelFormat.Format16bppGrayScale)
                {
                    _control = ICogImagePool.Rent(bm.Width, bm.Height, DALMELIO.Core.PixelFormat.Gray16Bit).Control as ICogImage;
                    // srcData again names the destination Cognex buffer, here with 16-bit pixels.
                    CogImage16Grey cogImageGray = _control as CogImage16Grey;
                    var srcData =
                        cogImageGray.Get16GreyPixelMemory(CogImageDataModeConstants.ReadWrite,
                            0, 0, cogImageGray.Width, cogImageGray.Height);
                    BitmapData bitmapData = bm.LockBits(new Rectangle(0, 0, bm.Width, bm.Height),
                        ImageLockMode.ReadWrite, bm.PixelFormat);
                    try
                    {
                        // The Cognex pitch is multiplied by 2, so srcData.Stride is treated as a
                        // count of 16-bit pixels while the Bitmap stride is in bytes. For example,
                        // a 640-pixel row is 1280 bytes on the Bitmap side and matches a Cognex
                        // stride of 640.
                        if (bitmapData.Stride == srcData.Stride * 2)
                        {
                            Buffer.MemoryCopy(bitmapData.Scan0.ToPointer(), srcData.Scan0.ToPointer(),
                                srcData.Stride * 2 * srcData.Height, bitmapData.Stride*bitmapData.Height);
                        }
                        else
                        {
                            // Row-by-row fallback. The Cognex row start is y times Stride times 2
                            // bytes, and each row copies the smaller of the two byte pitches.
                            var stride = Math.Min(bitmapData.Stride, srcData.Stride * 2);
                            for (int y = 0; y < bitmapData.Height; y++)
                            {
                                Buffer.MemoryCopy((bitmapData.Scan0 + y * bitmapData.Stride).ToPointer(),
                                    (srcData.Scan0 + y * srcData.Stride * 2).ToPointer(), stride, stride);
                            }
                        }
                    }
                    finally
                    {
                        bm.UnlockBits(bitmapData);
                    }
                }
                // 针对Format32bppArgb处理
                else if (bm.PixelFormat == PixelFormat.Format32bppArgb)
                {
                    // 转换到OpenCvSharp.Mat，然后保存到彩图中
                    using Mat mat = bm.ToMat();
                    using Mat dest = new Mat();
                    // BGRA2BGR drops the alpha channel. The three-channel Mat is then turned back
                    // into a bitmap so it can reuse the same 24-bit planar copy as the RGB branch.
                    Cv2.CvtColor(mat, dest, ColorConversionCodes.BGRA2BGR);
                    using Bitmap newBitmap = dest.ToBitmap();
                    // The color image is sized from the original bitmap; the color conversion
                    // keeps width and height, so the converted bitmap fits it.
                    _control = ICogImagePool.Rent(bm.Width, bm.Height, DALMELIO.Core.PixelFormat.RGB).Control as ICogImage;
                    CogImage24PlanarColor cogImageColor = _control as CogImage24PlanarColor;
                    // The using declarations dispose mat, dest and newBitmap when the block ends,
                    // after the copy into the Cognex planes is done.
                    BitmapToCogImage24PlanarColor(newBitmap, ref cogImageColor);

                }
            }
        }

        /// <summary>
        /// Allocates a new Cognex image matching the IVPImage's concrete type and copies its
        /// pixels. It then replays the image's custom spaces: 3D spaces for a range image and 2D
        /// spaces for every type. Unlike the Bitmap constructor, it constructs Cognex images
        /// directly instead of renting them from the pool. An IVPImage of any other type leaves
        /// _control null.
        /// </summary>
        public unsafe ICogImageContainer(IVPImage image)
        {
            _comment = String.Empty;
            _filePath = String.Empty;
            if (image is DALMELIO.Core.Image.VPImage16Range range)
            {
                // The transform between the "Root" and "Sensor3D" spaces is inverted before
                // conversion and becomes the 3D transform passed to the CogImage16Range built
                // below.
                var t = range.GetTransform3D("Root", "Sensor3D");
                t.Invert();
                var tt = VPTransform3DToICog3DTransform(t);
                // The pixels go into a plain 16-bit grey image first, and the range image wraps
                // that image afterwards.
                var controlGray16 = new CogImage16Grey(range.Width, range.Height);
                var srcData =
                    controlGray16.Get16GreyPixelMemory(CogImageDataModeConstants.ReadWrite, 
                        0, 0, controlGray16.Width, controlGray16.Height);
                // Same doubled-pitch rule as the Bitmap 16-bit path: the VP stride is in bytes and
                // the Cognex stride is doubled to compare.
                if (range.Stride == srcData.Stride * 2)
                {
                    Buffer.MemoryCopy(range.DataPtr.ToPointer(), srcData.Scan0.ToPointer(),
                        srcData.Stride * srcData.Height * 2, range.Stride * range.Height);
                }
                else
                {
                    var stride = Math.Min(range.Stride, srcData.Stride * 2);
                    for (int y = 0; y < range.Height; y++)
                    {
                        Buffer.MemoryCopy((range.DataPtr + y * range.Stride).ToPointer(),
                            (srcData.Scan0 + y * srcData.Stride * 2).ToPointer(), stride, stride);
                    }
                }

                // r is kept in a local variable because the 3D space loop below adds spaces to its
                // CoordinateSpaceTree3D and selects them.
                var r = new CogImage16Range(controlGray16, 0, tt);
                _control = r;

                // Each custom 3D space name is a slash-separated path on the VP side, and each one
                // is rebuilt under its matching parent in the Cognex 3D tree.
                var spaceNames=range.GetCustomSpaceNames3D();
                foreach (var spaceName in spaceNames)
                {
                    try
                    {
                        var parent = "Root";
                        // For example, "Root/Cal/Part" gives the VP parent "Root/Cal" and the name
                        // "Part". The first segment is rewritten to "@" ("#" for "Pixel"), so the
                        // Cognex parent path becomes "@\Cal". A name without a slash has one
                        // segment and is skipped.
                        var sp = spaceName.Split('/');
                        if (sp.Length > 1)
                        {

                            parent = String.Join("/",
                                sp.Take(sp.Length - 1));
                            var name = sp.Last();
                            if (sp[0] == "Root")
                            {
                                sp[0] = "@";
                            }
                            else if (sp[0] == "Pixel")
                            {
                                sp[0] = "#";
                            }

                            var parPath = String.Join("\\", sp.Take(sp.Length - 1));
                            // The transform is read with VP-style names (the parent still starts
                            // with "Root"), going from the space to its parent, and is converted
                            // without inversion.
                            var tt2 = range.GetTransform3D(spaceName, parent);
                            var tt1 = VPTransform3DToICog3DTransform(tt2);
                            r.CoordinateSpaceTree3D.AddSpace(parPath, name ,
                                tt1, CogAddSpaceConstants.Append);
                            // The selection is set after each successful add, so the last space
                            // added stays selected.
                            r.SelectedSpaceName3D = name;
                        }


                    }
                    catch (Exception e)
                    {
                        // A failure on one space is logged with its name and the loop moves on, so
                        // the image is still built with the remaining spaces.
                        RunningLog.WriteError(VPModule.Infrastructure, "ICogImageContainer", "ICogImageContainer_ctor", "0x004112E1", $"SpaceName = {spaceName}\nException:\n{e.Message}");
                    }
                }
            }
            else if (image is DALMELIO.Core.Image.VPImage8Gray grayImage)
            {
                // 8-bit gray: the pitches are compared directly because both strides are in bytes.
                var controlGray = new CogImage8Grey(grayImage.Width, grayImage.Height);
                _control = controlGray;
                var srcData =
                    controlGray.Get8GreyPixelMemory(CogImageDataModeConstants.ReadWrite,
                        0, 0, controlGray.Width, controlGray.Height);
                if (grayImage.Stride == srcData.Stride)
                {
                    Buffer.MemoryCopy(grayImage.DataPtr.ToPointer(), srcData.Scan0.ToPointer(),
                        srcData.Stride * srcData.Height, grayImage.Stride * grayImage.Height);
                }
                else
                {
                    var stride = Math.Min(grayImage.Stride, srcData.Stride);
                    for (int y = 0; y < grayImage.Height; y++)
                    {
                        Buffer.MemoryCopy((grayImage.DataPtr + y * grayImage.Stride).ToPointer(),
                            (srcData.Scan0 + y * srcData.Stride).ToPointer(), stride, stride);
                    }
                }
            }
            else if (image is DALMELIO.Core.Image.VPImage16Gray gray16Image)
            {
                // 16-bit gray uses the same doubled Cognex pitch as the range branch.
                var controlGray = new CogImage16Grey(gray16Image.Width, gray16Image.Height);
                _control = controlGray;
                var srcData =
                    controlGray.Get16GreyPixelMemory(CogImageDataModeConstants.ReadWrite,
                        0, 0, controlGray.Width, controlGray.Height);
                if (gray16Image.Stride == srcData.Stride * 2)
                {
                    Buffer.MemoryCopy(gray16Image.DataPtr.ToPointer(), srcData.Scan0.ToPointer(),
                        srcData.Stride * srcData.Height * 2, gray16Image.Stride * gray16Image.Height);
                }
                else
                {
                    var stride = Math.Min(gray16Image.Stride, srcData.Stride * 2);
                    for (int y = 0; y < gray16Image.Height; y++)
                    {
                        Buffer.MemoryCopy((gray16Image.DataPtr + y * gray16Image.Stride).ToPointer(),
                            (srcData.Scan0 + y * srcData.Stride * 2).ToPointer(), stride, stride);
                    }
                }
            }
            else if (image is DALMELIO.Core.Image.VPImage24Color colorImage)
            {
                var controlColor = new CogImage24PlanarColor(colorImage.Width, colorImage.Height);
                _control = controlColor;
                // Only pix0's pitch is passed to Split, so the three planes are treated as sharing
                // one pitch.
                controlColor.Get24PlanarColorPixelMemory(CogImageDataModeConstants.ReadWrite,
                    0, 0, controlColor.Width, controlColor.Height, out var pix0, out var pix1, out var pix2);
                var p0 = pix0.Scan0;
                var p1 = pix1.Scan0;
                var p2 = pix2.Scan0;
                // The planes are passed in reverse order (2, 1, 0), the same order that ToBitmap
                // and ToVPImage pass to Merge, so a round trip keeps each channel in its own
                // plane.
                DALRENOHelper.Split(colorImage.DataPtr, colorImage.Width, colorImage.Height, colorImage.Stride, ref p2,
                    ref p1, ref p0, pix0.Stride);
            }

            // The 2D custom spaces are handled for all four image types, range included, using the
            // same path rewrite as the 3D loop but writing into CoordinateSpaceTree.
            var spaceList = image.GetCustomSpaceNames();
            foreach (var spaceName in spaceList)
            {
                try
                {
                    var parent = "Root";
                    var sp = spaceName.Split('/');
                    if (sp.Length > 1)
                    {

                        parent = String.Join("/",
                            sp.Take(sp.Length - 1));
                        var name = sp.Last();
                        if (sp[0] == "Root")
                        {
                            sp[0] = "@";
                        }
                        else if (sp[0] == "Pixel")
                        {
                            sp[0] = "#";
                        }

                        var parPath = String.Join("\\", sp.Take(sp.Length - 1));
                        var tt2 = image.GetTransform(spaceName, parent);
                        // The VP transform from the space to its parent is converted to a Cognex
                        // linear 2D transform without inversion.
                        var tt1 = VPTransformToICogTransform2D(tt2);
                        (_control as ICogImage).CoordinateSpaceTree.AddSpace(parPath, name, tt1, true, CogAddSpaceConstants.Append);
                        (_control as ICogImage).SelectedSpaceName = name;
                    }


                }
                catch (Exception e)
                {
                    RunningLog.WriteError(VPModule.Infrastructure, "ICogImageContainer", "ICogImageContainer_ctor", "0x004112E1", $"SpaceName = {spaceName}\nException:\n{e.Message}");
                }
            }
        }


        /// <summary>
        /// Splits interleaved bitmap rows into the three Cognex planes. The width, height and
        /// stride come from the locked source, and the destination pitch comes from pix0. The 24bpp
        /// and 32bpp constructor paths both use it.
        /// </summary>
        private void BitmapToCogImage24PlanarColor(Bitmap bm, ref CogImage24PlanarColor cogImage)
        {
            var srcData = bm.LockBits(new Rectangle(0, 0, bm.Width, bm.Height),
                ImageLockMode.ReadOnly, bm.PixelFormat);
            cogImage.Get24PlanarColorPixelMemory(CogImageDataModeConstants.ReadWrite,
                0, 0, cogImage.Width, cogImage.Height, out var pix0, out var pix1, out var pix2);
            try
            {
                var p0 = pix0.Scan0;
                var p1 = pix1.Scan0;
                var p2 = pix2.Scan0;
                DALRENOHelper.Split(srcData.Scan0, srcData.Width, srcData.Height, srcData.Stride, ref p2,
                    ref p1, ref p0, pix0.Stride);
            }
            finally
            {
                bm.UnlockBits(srcData);
            }
        }

        /// <summary>
        /// Builds a linear 3D transform from a 3x3 matrix plus an offset vector. The matrix
        /// elements are passed column by column (M11, M21, M31, then M12, M22, M32, and so on), and
        /// Cog3DTransformLinearToVPTransform3D uses the same transposed order when reading them
        /// back.
        /// </summary>
        public Cognex.VisionPro3D.ICog3DTransform VPTransform3DToICog3DTransform(VPTransform3D transform3D)
        {
            // Create a 3D transform object from the given VPTransform3D object
            var icogmatrix = new Cognex.VisionPro3D.Cog3DMatrix3x3(
                transform3D.M11, transform3D.M21,transform3D.M31,
                transform3D.M12,  transform3D.M22,transform3D.M32,
                transform3D.M13, transform3D.M23,transform3D.M33);
               
               

            var iog3DTransform = new Cognex.VisionPro3D.Cog3DTransformLinear(icogmatrix,
                new Cognex.VisionPro3D.Cog3DVect3(transform3D.OffsetX, transform3D.OffsetY, transform3D.OffsetZ));

            // Return the 3D transform object
            return iog3DTransform;
        }

        /// <summary>
        /// The off-diagonal elements are passed swapped, M21 before M12.
        /// CogTransform2DLinearToVPTransform applies the same swap in reverse, so the two methods
        /// mirror each other.
        /// </summary>
        public Cognex.VisionPro.ICogTransform2D VPTransformToICogTransform2D(VPTransform transform)
        {
            // Create a 2D transform object from the given VPTransform object
            var iogTransform = new CogTransform2DLinear();

            // Set the matrix and translation components of the 2D transform object
            iogTransform.SetMatrixElementsTranslation(transform.M11, transform.M21, transform.M12, transform.M22,
             transform.OffsetX, transform.OffsetY);

            // Return the 2D transform object
            return iogTransform;
        }

        /// <summary>
        /// Reads Cognex element (r, c) into the variable M(r+1)(c+1) and hands the values to
        /// VPTransform3D in transposed order, mirroring VPTransform3DToICog3DTransform.
        /// </summary>
        public VPTransform3D Cog3DTransformLinearToVPTransform3D(Cognex.VisionPro3D.Cog3DTransformLinear cog3DTransform)
        {
           
            // Create a VPTransform3D object from the given Cog3DTransformLinear object
            var matrix=cog3DTransform.GetMatrix();
            var M11=matrix.GetElement(0,0);
            var M12=matrix.GetElement(0,1);
            var M13=matrix.GetElement(0,2);
            var M21=matrix.GetElement(1,0);
            var M22=matrix.GetElement(1,1);
            var M23=matrix.GetElement(1,2);
            var M31=matrix.GetElement(2,0);
            var M32=matrix.GetElement(2,1);
            var M33=matrix.GetElement(2,2);
            // The fourth matrix column is set to 0, 0, 0, and the final element is set to 1 after
            // the three translation components.
            VPTransform3D vp=new VPTransform3D(M11, M21, M31, 0, 
                M12, M22, M32, 0, M13, M23, M33, 0, cog3DTransform.Translation.X, cog3DTransform.Translation.Y,
                cog3DTransform.Translation.Z, 1);
            
            return vp;
        }

        public VPTransform CogTransform2DLinearToVPTransform(CogTransform2DLinear cogTransform2DLinear)
        {
            // Create a VPTransform object from the given CogTransform2DLinear object
            cogTransform2DLinear.GetMatrixElementsTranslation(out double M11, out double M12, out double M21, out double M22, out double OffsetX, out double OffsetY);

           
            return new VPTransform(M11, M21, M12, M22, OffsetX, OffsetY);
        }

        /// <summary>
        /// Copies the pixels into a pooled Bitmap and wraps it in a BitmapContainer. 8-bit images
        /// go to Gray, 16-bit grey and range images go to Range16Bit, and color images go to RGB.
        /// For other types the result is null. Coordinate spaces are not carried over.
        /// </summary>
        public unsafe IBitmap ToBitmap()
        {
            IBitmap bm = null;
            if (_control is CogImage8Grey grayImage)
            {
                var srcData =
                    grayImage.Get8GreyPixelMemory(CogImageDataModeConstants.ReadWrite,
                        0, 0, grayImage.Width, grayImage.Height);
                Bitmap buffer = BitmapPool.Rent(srcData.Width, srcData.Height, DALMELIO.Core.PixelFormat.Gray).Control as Bitmap;
                BitmapData bitmapData = buffer.LockBits(new Rectangle(0, 0, buffer.Width, buffer.Height),
                    ImageLockMode.ReadWrite, buffer.PixelFormat);

                try
                {
                    // Same pitch rule as the constructors, with the copy running from the Cognex
                    // buffer to the bitmap.
                    if (bitmapData.Stride == srcData.Stride)
                    {
                        Buffer.MemoryCopy(srcData.Scan0.ToPointer(), bitmapData.Scan0.ToPointer(),
                            bitmapData.Stride * bitmapData.Height, srcData.Stride * srcData.Height);
                    }
                    else
                    {
                        var stride = Math.Min(bitmapData.Stride, srcData.Stride);
                        for (int y = 0; y < bitmapData.Height; y++)
                        {
                            Buffer.MemoryCopy((srcData.Scan0 + y * srcData.Stride).ToPointer(),
                                (bitmapData.Scan0 + y * bitmapData.Stride).ToPointer(), stride, stride);
                        }
                    }
                }
                finally
                {
                    buffer.UnlockBits(bitmapData);
                }

                bm = new BitmapContainer(buffer);
            }
            else if (_control is CogImage16Grey or CogImage16Range)
            {
                CogImage16Grey image;
                if (_control is CogImage16Grey)
                {
                    image = _control as CogImage16Grey;
                }
                else
                {
                    var range = _control as CogImage16Range;
                    // For a range image, only the pixel data from GetPixelData is copied; its 3D
                    // transforms are not.
                    image = range?.GetPixelData();
                }
                var srcData =
                    image.Get16GreyPixelMemory(CogImageDataModeConstants.ReadWrite,
                        0, 0, image.Width, image.Height);
                Bitmap buffer = BitmapPool.Rent(srcData.Width, srcData.Height, DALMELIO.Core.PixelFormat.Range16Bit).Control as Bitmap;
                BitmapData bitmapData = buffer.LockBits(new Rectangle(0, 0, buffer.Width, buffer.Height),
                    ImageLockMode.ReadWrite, buffer.PixelFormat);

                try
                {
                    // The Cognex pitch is doubled to bytes before comparing, as in the 16-bit
                    // constructor paths.
                    if (bitmapData.Stride == srcData.Stride * 2)
                    {
                        Buffer.MemoryCopy(srcData.Scan0.ToPointer(), bitmapData.Scan0.ToPointer(),
                            bitmapData.Stride * bitmapData.Height, srcData.Stride * 2 * srcData.Height);
                    }
                    else
                    {
                        var stride = Math.Min(bitmapData.Stride, srcData.Stride * 2);
                        for (int y = 0; y < bitmapData.Height; y++)
                        {
                            Buffer.MemoryCopy((srcData.Scan0 + y * srcData.Stride * 2).ToPointer(),
                                (bitmapData.Scan0 + y * bitmapData.Stride).ToPointer(), stride, stride);
                        }
                    }
                }
                finally
                {
                    buffer.UnlockBits(bitmapData);
                }
                // The resolution is set to 96 dpi on the returned bitmap.
                buffer.SetResolution(96, 96);
                bm = new BitmapContainer(buffer);
            }
            else if (_control is CogImage24PlanarColor imageColor)
            {
                Bitmap buffer = BitmapPool.Rent(imageColor.Width, imageColor.Height, DALMELIO.Core.PixelFormat.RGB).Control as Bitmap;
                BitmapData bitmapData = buffer.LockBits(new Rectangle(0, 0, buffer.Width, buffer.Height),
                    ImageLockMode.ReadWrite, buffer.PixelFormat);
                try
                {
                    var image = _control as CogImage24PlanarColor;
                    image.Get24PlanarColorPixelMemory(CogImageDataModeConstants.ReadWrite,
                        0, 0, image.Width, image.Height, out var pix0, out var pix1, out var pix2);
                    var tb = bitmapData.Scan0;
                    // The planes are merged in reverse order (2, 1, 0) into interleaved rows using
                    // the bitmap's stride, which undoes the Split order used by the constructors.
                    DALRENOHelper.Merge(pix2.Scan0, pix1.Scan0, pix0.Scan0, pix0.Width, pix0.Height, pix0.Stride,
                        ref tb, bitmapData.Stride);
                }
                finally
                {
                    buffer.UnlockBits(bitmapData);
                }

                bm = new BitmapContainer(buffer);
            }

            return bm;
        }

        /// <summary>
        /// Builds a new IVPImage of the matching type and copies the pixels. For a range image it
        /// first carries over the 3D spaces, and for every type it then carries over the 2D spaces.
        /// Each space gets a fresh GUID string as its identifier.
        /// </summary>
        public unsafe IVPImage ToVPImage()
        {
            IVPImage vpImage = null;
            if (_control is CogImage8Grey gray8)
            {
                var srcData = gray8.Get8GreyPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, gray8.Width, gray8.Height);
                vpImage = new DALMELIO.Core.Image.VPImage8Gray(srcData.Width, srcData.Height);
                if( vpImage.Stride==srcData.Stride)
                {
                    Buffer.MemoryCopy(srcData.Scan0.ToPointer(), vpImage.DataPtr.ToPointer(),
                            vpImage.Stride * vpImage.Height, srcData.Stride * srcData.Height);
                }
                else
                {
                    var stride = Math.Min(vpImage.Stride, srcData.Stride);
                    for (int y = 0; y < vpImage.Height; y++)
                    {
                        Buffer.MemoryCopy((srcData.Scan0 + y * srcData.Stride).ToPointer(),
                            (vpImage.DataPtr + y * vpImage.Stride).ToPointer(), stride, stride);
                    }
                }
            }
            else if (_control is CogImage16Grey or CogImage16Range)
            {
                // Both 16-bit branches set image, so the pixel copy after this block is shared by
                // gray and range images.
                CogImage16Grey image=null;
                if(_control is CogImage16Grey)
                {
                    vpImage = new DALMELIO.Core.Image.VPImage16Gray(_control.Width, _control.Height);
                    image = _control as CogImage16Grey;
                }
                else
                {
                    var range = _control as CogImage16Range;
                    if(range!=null)
                    {
                        vpImage = new DALMELIO.Core.Image.VPImage16Range(_control.Width, _control.Height);
                        image = range.GetPixelData();
                        // Space names are read as absolute backslash paths starting from the "@"
                        // root.
                        var spaceNames=range.CoordinateSpaceTree3D.AllChildNames("@", CogSpaceTreePathnameConstants.Absolute, false);
                        foreach (var spaceName in spaceNames)
                        {
                            try
                            {
                                var parent = "Root";
                                // For example, "@\Cal\Part" gives the Cognex parent "@\Cal", used
                                // for the transform lookup, and the name "Part". The first segment
                                // maps back to "Root" ("Pixel" for "#"), so the VP parent path
                                // becomes "Root/Cal".
                                var sp = spaceName.Split('\\');
                                if (sp.Length > 1)
                                {

                                    parent = String.Join("\\",
                                        sp.Take(sp.Length - 1));
                                    var name = sp.Last();
                                    if (sp[0] == "@")
                                    {
                                        sp[0] = "Root";
                                    }
                                    else if (sp[0] == "#")
                                    {
                                        sp[0] = "Pixel";
                                    }

                                    var parPath = String.Join("/", sp.Take(sp.Length - 1));
                                    // If the transform is not a Cog3DTransformLinear, the cast
                                    // yields null and the conversion throws; that space is then
                                    // logged and skipped.
                                    var tt2 =( range.GetTransform3D(parent, spaceName)as Cognex.VisionPro3D.Cog3DTransformLinear) ;
                                    var tt1 = Cog3DTransformLinearToVPTransform3D(tt2);
                                    // The transform, read from the parent to the space, is
                                    // inverted before it is appended to the VP image.
                                    tt1.Invert();
                                    (vpImage as DALMELIO.Core.Image.VPImage16Range)
                                        .AppendSpace3D(parPath, Guid.NewGuid().ToString(),
                                            name,
                                            tt1, true);
                                }


                            }
                            catch (Exception e)
                            {
                                RunningLog.WriteError(VPModule.Infrastructure, "ICogImageContainer", "ToVPImage", "0x004112E0", $"SpaceName = {spaceName}\nException:\n{e.Message}");
                            }
                        }
                    }
                }
                
                // The shared 16-bit copy uses the doubled Cognex pitch, as elsewhere.
                var srcData = image.Get16GreyPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, image.Width, image.Height);
                if (vpImage.Stride == srcData.Stride * 2)
                {
                    Buffer.MemoryCopy(srcData.Scan0.ToPointer(), vpImage.DataPtr.ToPointer(),
                            vpImage.Stride * vpImage.Height, srcData.Stride * 2 * srcData.Height);
                }
                else
                {
                    var stride = Math.Min(vpImage.Stride, srcData.Stride*2);
                    for (int y = 0; y < vpImage.Height; y++)
                    {
                        Buffer.MemoryCopy((srcData.Scan0 + y * srcData.Stride * 2).ToPointer(),
                            (vpImage.DataPtr + y * vpImage.Stride).ToPointer(), stride, stride);
                    }
                }

            }
            else if (_control is Cognex.VisionPro.CogImage24PlanarColor imageColor)
            {
                imageColor.Get24PlanarColorPixelMemory(CogImageDataModeConstants.ReadWrite,
                    0, 0, imageColor.Width, imageColor.Height, out var pix0, out var pix1, out var pix2);
                // The color image is sized from plane 0.
                vpImage = new DALMELIO.Core.Image.VPImage24Color(pix0.Width, pix0.Height);
                
                var tb = vpImage.DataPtr;
                DALRENOHelper.Merge(pix2.Scan0, pix1.Scan0, pix0.Scan0, pix0.Width, pix0.Height, pix0.Stride,
                    ref tb, vpImage.Stride);
            }

            // The 2D spaces are taken from every image type, including range images whose 3D
            // spaces were already added above.
            var spaceList = _control.CoordinateSpaceTree.AllChildNames("@", CogSpaceTreePathnameConstants.Absolute, false);
            foreach (var spaceName in spaceList)
            {
                try
                {
                    var parent = "Root";
                    var sp = spaceName.Split('\\');
                    if (sp.Length > 1)
                    {

                        parent = String.Join("\\",
                            sp.Take(sp.Length - 1));
                        var name = sp.Last();
                        if (sp[0] == "@")
                        {
                            sp[0] = "Root";
                        }
                        else if (sp[0] == "#")
                        {
                            sp[0] = "Pixel";
                        }

                        var parPath = String.Join("/", sp.Take(sp.Length - 1));
                        // A transform that is not a CogTransform2DLinear becomes null after the
                        // cast, so conversion throws and the space is logged and skipped.
                        var tt2 = (_control.GetTransform(parent, spaceName) as CogTransform2DLinear);
                        var tt1 = CogTransform2DLinearToVPTransform(tt2);
                        // As in the 3D loop, the parent-to-space transform is inverted before it
                        // is appended.
                        tt1.Invert();
                        vpImage.AppendSpace(parPath, Guid.NewGuid().ToString(),
                            name,
                            tt1, true);
                    }


                }
                catch (Exception e)
                {
                    RunningLog.WriteError(VPModule.Infrastructure, "ICogImageContainer", "ToVPImage", "0x004112E0", $"SpaceName = {spaceName}\nException:\n{e.Message}");
                }
            }

            return vpImage;
        }

        /// <summary>
        /// Untyped access to the wrapped image; the explicit IContainer&lt;ICogImage&gt;.Control
        /// below returns the same object typed as ICogImage.
        /// </summary>
        public object Control => _control;
        public int Width => _control.Width;

        public int Height => _control.Height;

        /// <summary>
        /// Pixel data size in bytes, ignoring row padding: one, two or three bytes per pixel. For
        /// example, a 640×480 color image gives 921,600. Unknown types give 0.
        /// </summary>
        public int Size
        {
            get
            {
                if (_control is CogImage8Grey)
                {
                    return Width * Height;
                }
                else if (_control is CogImage16Grey or CogImage16Range)
                {
                    return Height * Width * 2;
                }
                else if(_control is CogImage24PlanarColor)
                {
                    return Width * Height * 3;
                }
                return 0;
            }
        }

        /// <summary>
        /// Range images report Gray16Bit, the same as 16-bit gray images, and any unknown type
        /// falls back to Gray.
        /// </summary>
        public DALMELIO.Core.PixelFormat Format
        {
            get
            {
                if (_control is CogImage8Grey)
                {
                    return DALMELIO.Core.PixelFormat.Gray;
                }
                else if (_control is CogImage16Grey or CogImage16Range)
                {
                    return DALMELIO.Core.PixelFormat.Gray16Bit;
                }
                else if(_control is CogImage24PlanarColor)
                {
                    return DALMELIO.Core.PixelFormat.RGB;
                }
                return DALMELIO.Core.PixelFormat.Gray;
            }
        }

        ICogImage IContainer<ICogImage>.Control => _control;

        public int IdbIndex
        {
            get => _idbIndex;
            set => _idbIndex = value;
        }

       
        

        public string Comment
        {
            get => _comment;
            set => _comment = value;
        }

        public string FilePath
        {
            get => _filePath;
            set => _filePath = value;
        }

        /// <summary>
        /// True for both 16-bit kinds, the same pair that ToBitmap, ToVPImage and Size treat alike.
        /// </summary>
        public bool Is16RangeOr16Gray => _control is CogImage16Range or CogImage16Grey;
        /// <summary>
        /// For a gray image, all four VPColor arguments are the grey value. For a color image, 255
        /// goes first, followed by r, g and b. 16-bit images and other types return default.
        /// </summary>
        public VPColor GetPixel(int x, int y)
        {
            if (_control is CogImage8Grey image)
            {
                var xs=image.GetPixel(x, y);
                return new VPColor(xs, xs, xs,xs);
            }
            if(_control is CogImage24PlanarColor imageColor)
            {
                imageColor.GetPixel(x, y, out byte r, out byte g2, out byte b);
                return new VPColor(255, r, g2, b);
            }
            return default;
        }


        /// <summary>
        /// Set by Dispose(bool) so that repeated calls return early instead of disposing the
        /// wrapped image again.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Standard dispose pattern: it runs the shared cleanup and then removes the object from
        /// finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);

        }

        /// <summary>
        /// Disposes the wrapped image if it implements IDisposable, then marks the container
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            (_control as IDisposable)?.Dispose();
            _disposed = true;
        }
    }
}
