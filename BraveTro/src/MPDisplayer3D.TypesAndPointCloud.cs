/*
 * Converts one frame of per-pixel scanner data into the control's point-cloud buffers, and
 * declares the small callback, enum and view-state types the 3D display uses. Each conversion
 * method, for managed or unmanaged frames with float, fixed-point or Z-map pixel layouts, writes
 * the shared arrays m_PointMask, m_PointGray and m_PointCloud at the same index, so the three stay
 * aligned pixel for pixel. The frame-wide methods rebuild X and Y from the pixel's grid position
 * using the frame's PointScaleSetting and take Z from the pixel data. The shared needRatio and
 * narrowRatio fields decide whether all three coordinates are shrunk by one factor. Invalid pixels
 * only get their mask cleared, and their gray and coordinate slots keep whatever an earlier frame
 * left, so readers must check the mask first.
 */
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using System.Threading.Tasks;

using System.Reflection.Emit;

namespace BraveTro
{
    public partial class MPDisplayer3D : UserControl
    {
        /// <summary>
        /// Signature for handlers that receive one System.Drawing.Point.
        /// </summary>
        public delegate void SelPointChangedCallBackType(System.Drawing.Point point);
        /// <summary>
        /// Option sets for how the model is drawn, textured and rotated; none of the conversion
        /// methods here read them.
        /// </summary>
        public enum MPModelPolygonType { Point, Line, Fill };
        public enum MPModelTextureType { GrayImage,ColorDepthImage,GrayAndColorDepthMixed};
        public enum RotateModeEnumType { Disabled, Swing, RoundZ };

        /// <summary>
        /// Plain value type of nine floats with no logic of its own: two translations, a zoom
        /// factor and two sets of three per-axis rotations whose names mark them as degrees.
        /// </summary>
        public struct ViewMatrixStruct
        {
            public float XTrans;
            public float YTrans;
            public float Zoom;
            public float EyeXRotDeg;
            public float EyeYRotDeg;
            public float EyeZRotDeg;
            public float ObjXRotDeg;
            public float ObjYRotDeg;
            public float ObjZRotDeg;
        }

        /// <summary>
        /// Digest frame data and convert it to point cloud.
        /// </summary>
        void UnmanagedDataFrameFloat3D2PointCloud(long Idx)
        {
            // Converts a single pixel by index. Unlike the frame-wide methods, it reads the
            // managed float frame field and copies X, Y and Z straight from the pixel instead of
            // rebuilding X and Y from the grid. A pixel is kept only when the three lowest bits of
            // Mask are all clear: Mask 8 (binary 1000) passes, Mask 5 (binary 0101) fails.
            m_PointMask[Idx] = (m_ManagedDataFrameFloat3D.Data[Idx].Mask & 7) == 0;
            if (m_PointMask[Idx])
            {
                m_PointGray[Idx] = m_ManagedDataFrameFloat3D.Data[Idx].Gray;
                // needRatio selects uniform scaling: with narrowRatio 0.5, a pixel at (4, -2, 10)
                // is stored as (2, -1, 5).
                if (!needRatio)
                {
                    m_PointCloud[Idx].X = m_ManagedDataFrameFloat3D.Data[Idx].X;
                    m_PointCloud[Idx].Y = m_ManagedDataFrameFloat3D.Data[Idx].Y;
                    m_PointCloud[Idx].Z = m_ManagedDataFrameFloat3D.Data[Idx].Z;
                }
                else
                {
                    m_PointCloud[Idx].X = m_ManagedDataFrameFloat3D.Data[Idx].X * narrowRatio;
                    m_PointCloud[Idx].Y = m_ManagedDataFrameFloat3D.Data[Idx].Y * narrowRatio;
                    m_PointCloud[Idx].Z = m_ManagedDataFrameFloat3D.Data[Idx].Z * narrowRatio;
                }
            }
        }
        /// <summary>
        /// Rebuilds X and Y from the grid and takes Z as a float straight from the pixel.
        /// Resolution and scale come from the parameter, but pixel data is read through
        /// this.m_UnmanagedDataFrameFloat3D, the field of the same name. That field must hold the
        /// frame whose layout the parameter describes.
        /// </summary>
        unsafe public void UnmanagedDataFrameFloat3D2PointCloud(UnmanagedDataFrameFloat3DStruct m_UnmanagedDataFrameFloat3D)
        {
            // The resolutions are cast to int, and their product bounds the indices written, so
            // the three point arrays must hold at least XPixResolution times YPixResolution
            // entries.
            int yResolution = (int)m_UnmanagedDataFrameFloat3D.FrameInfo.DataInfo.YPixResolution;
            int xResolution = (int)m_UnmanagedDataFrameFloat3D.FrameInfo.DataInfo.XPixResolution;
            float X0 = m_UnmanagedDataFrameFloat3D.FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos;
            float XIncrement = m_UnmanagedDataFrameFloat3D.FrameInfo.PostProcessSettings.PointScaleSetting.XIncrement;
            float Y0 = m_UnmanagedDataFrameFloat3D.FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos;
            float YIncrement = m_UnmanagedDataFrameFloat3D.FrameInfo.PostProcessSettings.PointScaleSetting.YIncrement;
            // Each parallel iteration owns one column xIdx and walks all its rows, so no two
            // iterations write the same index and the shared arrays need no locking. The method
            // returns only after every column is done.
            System.Threading.Tasks.Parallel.For(0, xResolution,
            xIdx =>
            {
                for (int yIdx = 0; yIdx < yResolution; yIdx++)
                {
                    // Row-major index with x varying fastest: for xResolution 640, pixel (3, 2)
                    // maps to 3 + 2 * 640 = 1283.
                    int Idx = xIdx + yIdx * xResolution;
                    m_PointMask[Idx] = (this.m_UnmanagedDataFrameFloat3D.Data[Idx].Mask & 7) == 0;
                    // When the mask is false nothing else is written, so gray and coordinates at
                    // this index keep the values from an earlier frame.
                    if (m_PointMask[Idx])
                    {
                        m_PointGray[Idx] = this.m_UnmanagedDataFrameFloat3D.Data[Idx].Gray;
                        if (!needRatio)
                        {
                            // Grid position to world units: with X0 -10 and XIncrement 0.05,
                            // column 3 gives 3 * 0.05 - 10 = -9.85.
                            m_PointCloud[Idx].X = xIdx * XIncrement + X0;
                            m_PointCloud[Idx].Y = yIdx * YIncrement + Y0;
                            m_PointCloud[Idx].Z = this.m_UnmanagedDataFrameFloat3D.Data[Idx].Z;
                        }
                        else
                        {
                            // The ratio is applied after the origin is added, so it scales the
                            // origin too. The result is (xIdx * XIncrement + X0) * narrowRatio,
                            // not xIdx * XIncrement * narrowRatio + X0.
                            m_PointCloud[Idx].X = (xIdx * XIncrement + X0) * narrowRatio;
                            m_PointCloud[Idx].Y = (yIdx * YIncrement + Y0) * narrowRatio;
                            m_PointCloud[Idx].Z = this.m_UnmanagedDataFrameFloat3D.Data[Idx].Z * narrowRatio;
                        }

                    }
                }
            });

        }

        /// <summary>
        /// Digest unmanaged data and convert it to point cloud.
        /// </summary>
        unsafe public void UnmanagedDataFrameFixZMap2PointCloud(UnmanagedDataFrameFix3DStruct m_UnmanagedDataFrameFix3D)
        {
            int yResolution = (int)m_UnmanagedDataFrameFix3D.FrameInfo.DataInfo.YPixResolution;
            int xResolution = (int)m_UnmanagedDataFrameFix3D.FrameInfo.DataInfo.XPixResolution;
            float X0 = m_UnmanagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos;

            float XIncrement = m_UnmanagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.XIncrement;
            float Y0 = m_UnmanagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos;
            float YIncrement = m_UnmanagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.YIncrement;
            // Fix3D pixels hold Z in scaled units, so Z gets its own origin and step here, unlike
            // the float conversions that copy Z as is.
            float Z0 = m_UnmanagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;

            float ZIncrement = m_UnmanagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;

            System.Threading.Tasks.Parallel.For(0, xResolution,
            xIdx =>
            {
                for (int yIdx = 0; yIdx < yResolution; yIdx++)
                {
                    int Idx = xIdx + yIdx * xResolution;
                    // Same three-low-bit Mask test as the float frames; the pixel data again comes
                    // from the same-named field, not the parameter.
                    m_PointMask[Idx] = (this.m_UnmanagedDataFrameFix3D.Data[Idx].Mask & 7) == 0;
                    if (m_PointMask[Idx])
                    {
                        m_PointGray[Idx] = this.m_UnmanagedDataFrameFix3D.Data[Idx].Gray;
                        if (!needRatio)
                        {
                            m_PointCloud[Idx].X = xIdx * XIncrement + X0;
                            m_PointCloud[Idx].Y = yIdx * YIncrement + Y0;
                            // Z is decoded as Z * ZIncrement + Z0: a raw 1000 with ZIncrement
                            // 0.001 and Z0 5 gives 6.0, and the ratio branch with narrowRatio 0.5
                            // turns that into 3.0.
                            m_PointCloud[Idx].Z = this.m_UnmanagedDataFrameFix3D.Data[Idx].Z * ZIncrement + Z0;
                        }
                        else
                        {
                            m_PointCloud[Idx].X = (xIdx * XIncrement + X0) * narrowRatio;
                            m_PointCloud[Idx].Y = (yIdx * YIncrement + Y0) * narrowRatio;
                            m_PointCloud[Idx].Z = (this.m_UnmanagedDataFrameFix3D.Data[Idx].Z * ZIncrement + Z0) * narrowRatio;
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Same grid and Z decoding as the Fix3D conversion, but validity comes from each pixel's
        /// own IsValid flag instead of Mask bits.
        /// </summary>
        unsafe public void UnmanagedDataFixZMap2PointCloud(UnmanagedDataFrameFixZMapStruct m_UnmanagedDataFrameFixZMap)
        {
            int yResolution = (int)m_UnmanagedDataFrameFixZMap.FrameInfo.DataInfo.YPixResolution;
            int xResolution = (int)m_UnmanagedDataFrameFixZMap.FrameInfo.DataInfo.XPixResolution;


            float X0 = m_UnmanagedDataFrameFixZMap.FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos;
            float XIncrement = m_UnmanagedDataFrameFixZMap.FrameInfo.PostProcessSettings.PointScaleSetting.XIncrement;
            float Y0 = m_UnmanagedDataFrameFixZMap.FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos;
            float YIncrement = m_UnmanagedDataFrameFixZMap.FrameInfo.PostProcessSettings.PointScaleSetting.YIncrement;
            float Z0 = m_UnmanagedDataFrameFixZMap.FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;
            float ZIncrement = m_UnmanagedDataFrameFixZMap.FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;

            System.Threading.Tasks.Parallel.For(0, xResolution,
            xIdx =>
            {
                for (int yIdx = 0; yIdx < yResolution; yIdx++)
                {
                    int Idx = xIdx + yIdx * xResolution;
                    m_PointMask[Idx] = this.m_UnmanagedDataFrameFixZMap.Data[Idx].IsValid;
                    if (m_PointMask[Idx])
                    {
                        m_PointGray[Idx] = this.m_UnmanagedDataFrameFixZMap.Data[Idx].Gray;
                        if (!needRatio)
                        {
                            m_PointCloud[Idx].X = xIdx * XIncrement + X0;
                            m_PointCloud[Idx].Y = yIdx * YIncrement + Y0;
                            m_PointCloud[Idx].Z = this.m_UnmanagedDataFrameFixZMap.Data[Idx].Z * ZIncrement + Z0;
                        }
                        else
                        {
                            m_PointCloud[Idx].X = (xIdx * XIncrement + X0) * narrowRatio;
                            m_PointCloud[Idx].Y = (yIdx * YIncrement + Y0) * narrowRatio;
                            m_PointCloud[Idx].Z = (this.m_UnmanagedDataFrameFixZMap.Data[Idx].Z * ZIncrement + Z0) * narrowRatio;
                        }

                    }
                }
            });

        }
        /// <summary>
        /// Simple Z-map frames keep Z and gray in separate buffers. Validity is judged by the
        /// struct's static IsValid on the Z value alone, and gray comes from the optional
        /// AuxiliaryWhite buffer.
        /// </summary>
        unsafe public void UnmanagedDataFixZMap2PointCloudSimple(UnmanagedDataFrameFixZMapSimpleStruct m_UnmanagedDataFrameFixZMapSimple)
        {
            int yResolution = (int)m_UnmanagedDataFrameFixZMapSimple.FrameInfo.DataInfo.YPixResolution;
            int xResolution = (int)m_UnmanagedDataFrameFixZMapSimple.FrameInfo.DataInfo.XPixResolution;


            float X0 = m_UnmanagedDataFrameFixZMapSimple.FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos;
            float XIncrement = m_UnmanagedDataFrameFixZMapSimple.FrameInfo.PostProcessSettings.PointScaleSetting.XIncrement;
            float Y0 = m_UnmanagedDataFrameFixZMapSimple.FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos;
            float YIncrement = m_UnmanagedDataFrameFixZMapSimple.FrameInfo.PostProcessSettings.PointScaleSetting.YIncrement;
            float Z0 = m_UnmanagedDataFrameFixZMapSimple.FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;
            float ZIncrement = m_UnmanagedDataFrameFixZMapSimple.FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;

            System.Threading.Tasks.Parallel.For(0, xResolution,
            xIdx =>
            {
                for (int yIdx = 0; yIdx < yResolution; yIdx++)
                {
                    int Idx = xIdx + yIdx * xResolution;
                    // Because the mask depends only on Z, a pixel with a valid Z still becomes a
                    // point even when there is no gray buffer.
                    m_PointMask[Idx] = UnmanagedDataFrameFixZMapSimpleStruct.IsValid(this.m_UnmanagedDataFrameFixZMapSimple.Z[Idx]);
                    if (m_PointMask[Idx])
                    {
                        // AuxiliaryWhite is a raw byte pointer; when it is null, each valid point
                        // gets gray 0 instead of a read through the pointer.
                        if (this.m_UnmanagedDataFrameFixZMapSimple.AuxiliaryWhite != (byte*)0)
                            m_PointGray[Idx] = this.m_UnmanagedDataFrameFixZMapSimple.AuxiliaryWhite[Idx];
                        else
                            m_PointGray[Idx] = 0;
                        if (!needRatio)
                        {
                            m_PointCloud[Idx].X = xIdx * XIncrement + X0;
                            m_PointCloud[Idx].Y = yIdx * YIncrement + Y0;
                            // Z here is a separate buffer indexed by the same Idx as
                            // AuxiliaryWhite, so both buffers must cover the full resolution.
                            m_PointCloud[Idx].Z = this.m_UnmanagedDataFrameFixZMapSimple.Z[Idx] * ZIncrement + Z0;
                        }
                        else
                        {
                            m_PointCloud[Idx].X = (xIdx * XIncrement + X0) * narrowRatio;
                            m_PointCloud[Idx].Y = (yIdx * YIncrement + Y0) * narrowRatio;
                            m_PointCloud[Idx].Z = (this.m_UnmanagedDataFrameFixZMapSimple.Z[Idx] * ZIncrement + Z0) * narrowRatio;
                        }

                    }
                }
            });

        }
        /// <summary>
        /// Managed counterpart of the unmanaged float conversion: same Mask test, grid-derived X
        /// and Y, and Z copied without Z0 or ZIncrement. Pixel data is read from the same-named
        /// field rather than from the parameter.
        /// </summary>
        public void ManagedDataFrameFloat3D2PointCloud(ManagedDataFrameFloat3DStruct m_ManagedDataFrameFloat3D)
        {
            int yResolution = (int)m_ManagedDataFrameFloat3D.FrameInfo.DataInfo.YPixResolution;
            int xResolution = (int)m_ManagedDataFrameFloat3D.FrameInfo.DataInfo.XPixResolution;
            float X0 = m_ManagedDataFrameFloat3D.FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos;
            float XIncrement = m_ManagedDataFrameFloat3D.FrameInfo.PostProcessSettings.PointScaleSetting.XIncrement;
            float Y0 = m_ManagedDataFrameFloat3D.FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos;
            float YIncrement = m_ManagedDataFrameFloat3D.FrameInfo.PostProcessSettings.PointScaleSetting.YIncrement;
            System.Threading.Tasks.Parallel.For(0, xResolution,
            xIdx =>
            {
                for (int yIdx = 0; yIdx < yResolution; yIdx++)
                {
                    int Idx = xIdx + yIdx * xResolution;
                    m_PointMask[Idx] = (this.m_ManagedDataFrameFloat3D.Data[Idx].Mask & 7) == 0;
                    if (m_PointMask[Idx])
                    {
                        m_PointGray[Idx] = this.m_ManagedDataFrameFloat3D.Data[Idx].Gray;
                        if (!needRatio)
                        {
                            m_PointCloud[Idx].X = xIdx * XIncrement + X0;
                            m_PointCloud[Idx].Y = yIdx * YIncrement + Y0;
                            // Float frames carry Z in final units, so only narrowRatio is ever
                            // applied to it, never a Z origin or step.
                            m_PointCloud[Idx].Z = this.m_ManagedDataFrameFloat3D.Data[Idx].Z;
                        }
                        else
                        {
                            m_PointCloud[Idx].X = (xIdx * XIncrement + X0) * narrowRatio;
                            m_PointCloud[Idx].Y = (yIdx * YIncrement + Y0) * narrowRatio;
                            m_PointCloud[Idx].Z = this.m_ManagedDataFrameFloat3D.Data[Idx].Z * narrowRatio;
                        }
                    }
                }
            });

        }
        /// <summary>
        /// Managed counterpart of the unmanaged Fix3D conversion: the Mask bit test first, then Z
        /// decoded with the frame's Z0 and ZIncrement.
        /// </summary>
        public void ManagedDataFrameFix3D2PointCloud(ManagedDataFrameFix3DStruct m_ManagedDataFrameFix3D)
        {
            int yResolution = (int)m_ManagedDataFrameFix3D.FrameInfo.DataInfo.YPixResolution;
            int xResolution = (int)m_ManagedDataFrameFix3D.FrameInfo.DataInfo.XPixResolution;


            float X0 = m_ManagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos;
            float XIncrement = m_ManagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.XIncrement;
            float Y0 = m_ManagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos;
            float YIncrement = m_ManagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.YIncrement;
            float Z0 = m_ManagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;
            float ZIncrement= m_ManagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;

            System.Threading.Tasks.Parallel.For(0, xResolution,
            xIdx =>
            {
                for (int yIdx = 0; yIdx < yResolution; yIdx++)
                {
                    int Idx = xIdx + yIdx * xResolution;
                    // The mask is written for every pixel, valid or not, so it always reflects the
                    // current frame even where the gray and coordinate slots are stale.
                    m_PointMask[Idx] = (this.m_ManagedDataFrameFix3D.Data[Idx].Mask & 7) == 0;

                    if (m_PointMask[Idx])
                    {
                        m_PointGray[Idx] = this.m_ManagedDataFrameFix3D.Data[Idx].Gray;

                        if (!needRatio)
                        {
                            
                            m_PointCloud[Idx].X = xIdx * XIncrement + X0;
                            m_PointCloud[Idx].Y = yIdx * YIncrement + Y0;
                            m_PointCloud[Idx].Z = this.m_ManagedDataFrameFix3D.Data[Idx].Z * ZIncrement + Z0;
                            
                        }
                        else
                        {
                            m_PointCloud[Idx].X = (xIdx * XIncrement + X0) * narrowRatio;
                            m_PointCloud[Idx].Y = (yIdx * YIncrement + Y0) * narrowRatio;
                            m_PointCloud[Idx].Z = (this.m_ManagedDataFrameFix3D.Data[Idx].Z * ZIncrement + Z0) * narrowRatio;
                            
                        }
                    }
                    
                }
            });
        }
        /// <summary>
        /// Managed Z-map conversion: validity from the per-pixel IsValid flag, Z decoded with Z0
        /// and ZIncrement, and pixel data read through the same-named field.
        /// </summary>
        public void ManagedDataFixZMap2PointCloud(ManagedDataFrameFixZMapStruct m_ManagedDataFrameFixZMap)
        {
            int yResolution = (int)m_ManagedDataFrameFixZMap.FrameInfo.DataInfo.YPixResolution;
            int xResolution = (int)m_ManagedDataFrameFixZMap.FrameInfo.DataInfo.XPixResolution;


            float X0 = m_ManagedDataFrameFixZMap.FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos;
            float XIncrement = m_ManagedDataFrameFixZMap.FrameInfo.PostProcessSettings.PointScaleSetting.XIncrement;
            float Y0 = m_ManagedDataFrameFixZMap.FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos;
            float YIncrement = m_ManagedDataFrameFixZMap.FrameInfo.PostProcessSettings.PointScaleSetting.YIncrement;
            float Z0 = m_ManagedDataFrameFixZMap.FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;
            float ZIncrement = m_ManagedDataFrameFixZMap.FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;

            System.Threading.Tasks.Parallel.For(0, xResolution,
            xIdx =>
            {
                for (int yIdx = 0; yIdx < yResolution; yIdx++)
                {
                    int Idx = xIdx + yIdx * xResolution;
                    m_PointMask[Idx] = this.m_ManagedDataFrameFixZMap.Data[Idx].IsValid;
                    if (m_PointMask[Idx])
                    {
                        m_PointGray[Idx] = this.m_ManagedDataFrameFixZMap.Data[Idx].Gray;

                        if (!needRatio)
                        {
                            m_PointCloud[Idx].X = xIdx * XIncrement + X0;
                            m_PointCloud[Idx].Y = yIdx * YIncrement + Y0;
                            m_PointCloud[Idx].Z = this.m_ManagedDataFrameFixZMap.Data[Idx].Z * ZIncrement + Z0;
                        }
                        else
                        {
                            m_PointCloud[Idx].X = (xIdx * XIncrement + X0) * narrowRatio;
                            m_PointCloud[Idx].Y = (yIdx * YIncrement + Y0) * narrowRatio;
                            m_PointCloud[Idx].Z = (this.m_ManagedDataFrameFixZMap.Data[Idx].Z * ZIncrement + Z0) * narrowRatio;
                        }
                    }
                }
            });

        }
        /// <summary>
        /// Managed simple Z-map conversion. As in the unmanaged version, validity is judged from
        /// the Z value by the static IsValid, and gray comes from AuxiliaryWhite when it is
        /// present.
        /// </summary>
        public void ManagedDataFixZMap2PointCloudSimple(ManagedDataFrameFixZMapSimpleStruct m_ManagedDataFrameFixZMapSimple)
        {
            int yResolution = (int)m_ManagedDataFrameFixZMapSimple.FrameInfo.DataInfo.YPixResolution;
            int xResolution = (int)m_ManagedDataFrameFixZMapSimple.FrameInfo.DataInfo.XPixResolution;


            float X0 = m_ManagedDataFrameFixZMapSimple.FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos;
            float XIncrement = m_ManagedDataFrameFixZMapSimple.FrameInfo.PostProcessSettings.PointScaleSetting.XIncrement;
            float Y0 = m_ManagedDataFrameFixZMapSimple.FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos;
            float YIncrement = m_ManagedDataFrameFixZMapSimple.FrameInfo.PostProcessSettings.PointScaleSetting.YIncrement;
            float Z0 = m_ManagedDataFrameFixZMapSimple.FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;
            float ZIncrement = m_ManagedDataFrameFixZMapSimple.FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;

            System.Threading.Tasks.Parallel.For(0, xResolution,
            xIdx =>
            {
                for (int yIdx = 0; yIdx < yResolution; yIdx++)
                {
                    int Idx = xIdx + yIdx * xResolution;
                    m_PointMask[Idx] = ManagedDataFrameFixZMapSimpleStruct.IsValid(this.m_ManagedDataFrameFixZMapSimple.Z[Idx]);
                    if (m_PointMask[Idx])
                    {
                        // A null AuxiliaryWhite array gives every valid point gray 0. When it is
                        // present, it is indexed with the same Idx as Z, so it must be at least as
                        // long as the Z buffer.
                        if (this.m_ManagedDataFrameFixZMapSimple.AuxiliaryWhite != null)
                            m_PointGray[Idx] = this.m_ManagedDataFrameFixZMapSimple.AuxiliaryWhite[Idx];
                        else
                            m_PointGray[Idx] = 0;
                        if (!needRatio)
                        {
                            m_PointCloud[Idx].X = xIdx * XIncrement + X0;
                            m_PointCloud[Idx].Y = yIdx * YIncrement + Y0;
                            m_PointCloud[Idx].Z = this.m_ManagedDataFrameFixZMapSimple.Z[Idx] * ZIncrement + Z0;

                        }
                        else
                        {
                            m_PointCloud[Idx].X = (xIdx * XIncrement + X0) * narrowRatio;
                            m_PointCloud[Idx].Y = (yIdx * YIncrement + Y0) * narrowRatio;
                            // The ratio branch scales the decoded Z including its Z0 offset,
                            // matching how X and Y scale their origins.
                            m_PointCloud[Idx].Z = (this.m_ManagedDataFrameFixZMapSimple.Z[Idx] * ZIncrement + Z0) * narrowRatio;

                        }
                      }
                        
                }
            });

        }

    }
}
