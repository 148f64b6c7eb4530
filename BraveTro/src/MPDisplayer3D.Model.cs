/*
 * Turns the latest depth frame into the control's OpenGL point cloud and mesh index tables.
 * Update3DModel relies on the grid size and the thresholds that UpdateScale stores from the
 * frame's pixel resolution and X/Y extent. When the size has changed, PrepareBuffer resizes the
 * CPU arrays and re-creates the GPU buffers. Update3DModel then picks one of eight fill methods by
 * LastRecType to write m_PointCloud, m_PointColor and m_PointMask, and passes the tables built by
 * CalculatePoint to CommitModel. GL calls and checkbox changes go to the control's thread through
 * Invoke, while the fill and mesh loops use Parallel.For, each iteration writing its own column or
 * row. SetDrawLines stores optional line geometry, and Screenshot grabs the rendered frame.
 */
namespace BraveTro
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using OpenTK;
    using OpenTK.Graphics;
    using OpenTK.Graphics.OpenGL;

    public partial class MPDisplayer3D : UserControl
    {
        /// <summary>
        /// Derives the field of view, the per-pixel step and the two thresholds used by
        /// CalculatePoint from the frame's X/Y extent and resolution. It then records the grid
        /// width, height and size that every later buffer and index calculation uses. Until the
        /// control has loaded it returns at once and changes nothing.
        /// </summary>
        private void UpdateScale(ushort XPixResolution, ushort YPixResolution, float XMax, float YMax)
        {
            Action updateui = null;
            if (!m_Loaded)
                return;
            // An X span wider than 100 is clamped to 100 and Y is shrunk by the same ratio. For
            // example, XMax 200 and YMax 150 give narrowRatio 0.5, XMax 100 and YMax 75. While
            // needRatio is set, CalculatePoint scales its depth window by narrowRatio.
            float maxxmal = 100.0f;
            if (XMax > maxxmal)
            {
                needRatio = true;
                narrowRatio = maxxmal / XMax;
                XMax = maxxmal;
                YMax *= narrowRatio;
            }
            else
            {
                // Cleared here so that after a narrower span CalculatePoint stops scaling the
                // depth window with an old narrowRatio.
                needRatio = false;
            }
            // With the clamped example, FOV = 100 / 0.75 ≈ 133.3. For a 640-pixel-wide frame the
            // step is m_DeviceDx = 100 / 0.75 / 640 ≈ 0.208.
            m_DeviceFOV = Math.Max(XMax, YMax) / 0.75f;
            m_DeviceDx = XMax / 0.75f / XPixResolution;
            // The depth-jump threshold is 20 pixel steps when there is more than one projection
            // and 5 steps otherwise. With the step above that is ≈ 4.17 or ≈ 1.04.
            m_dzTh = LastDisplayDataInfo.MultiHeadSettings.ProjectionNumber > 1 ? m_DeviceDx * 20 : m_DeviceDx * 5;
            // m_SlopTh is negative (≈ −0.417 in the example). CalculatePoint multiplies it by a
            // depth difference and compares the result with an X or Y difference.
            m_SlopTh = -m_DeviceDx * 2;
            // m_Width is assigned at the end of this method, so this test sees the width stored by
            // the previous call, not XPixResolution.
            if (m_Width > 1000)
                m_SlopTh = m_SlopTh * 2f;

            // The view is reset only when the field of view changes, so frames with an unchanged
            // FOV skip SetDefaultView and the checkbox changes below.
            if (m_DeviceFOV != m_LastDeviceFOV)
            {
                SetDefaultView();
                // decide if need to close UseMorm
  
                if (LastDisplayDataInfo.MultiHeadSettings.ProjectionNumber > 1)
                {
                    // The lambda sets WinForms checkboxes, so it goes through Invoke, which runs
                    // it on the thread that owns the control and blocks until it finishes. Any
                    // exception from the call, including one from the lambda, is swallowed and the
                    // method continues.
                    try
                    {
                        if (updateui == null)
                            updateui = new Action(() =>
                            {
                                m_UseNormVector = false;
                                UseNormCkb.Checked = false;

                                // The display filter is turned off as well, but only when the
                                // device firmware version exceeds 100.5.
                                if (LastDisplayDataInfo.DeviceInfo.FWVersion > 100.5f)
                                {
                                    m_EnableDisplayFilter = false;
                                    EnableDisplayFilterCkb.Checked = false;
                                }
                            });
                        Invoke(updateui);
                    }
                    catch { }
                }
            }
            // Called before width, height and size are stored, so any of those members it reads
            // still hold the previous call's values.
            CheckIfNeedUpdateViewMatrix(LastDisplayDataInfo);
            m_LastDeviceFOV = m_DeviceFOV;
            // These values define the grid for every array and buffer: m_Size = m_Width ×
            // m_Height, e.g. 640 × 480 = 307,200 samples.
            m_Width = XPixResolution;
            m_Height = YPixResolution;
            m_Size = m_Width * m_Height;
        }

        /// <summary>
        /// Grabs the current GL frame from the control.
        /// </summary>
        public Bitmap Screenshot
        {
            get
            {
                Bitmap tmpbmp = mGlControl.GrabScreenshot();
                // When transparent snapshots are on, pixels exactly matching m_BackgroundColor
                // become transparent in the returned bitmap.
                if (m_TransparentBackGroundSnapshot)
                    tmpbmp.MakeTransparent(m_BackgroundColor);
                return tmpbmp;
            }
        }

        /// <summary>
        /// Rebuilds the model for the most recent frame in four steps. It refreshes the texture
        /// channel, makes the buffers match the current grid size, fills points and colours from
        /// the frame type that arrived last, then builds the index tables and hands them to
        /// CommitModel. An unrecognised LastRecType returns before CalculatePoint, so nothing is
        /// committed.
        /// </summary>
        private void Update3DModel()
        {
            UpdateTextureImageChannels();

            // Allocated fresh on each call: one index triple and one validity flag per sample in
            // each pair, sized from the m_Size stored by UpdateScale. CalculatePoint fills them
            // row by row.
            uint[] ElementArrTmp1 = new uint[m_Size * 3];
            bool[] ElementValidTmp1 = new bool[m_Size];
            uint[] ElementArrTmp2 = new uint[m_Size * 3];
            bool[] ElementValidTmp2 = new bool[m_Size];
            if (!m_Loaded)
                return;

            // This must come before the fill step. When the grid size changed, the point, colour
            // and mask arrays are reallocated here, and filling the old arrays after a size
            // increase would index past their end.
            PrepareBuffer();

            if (LastRecType == typeof(ManagedDataFrameFloat3DStruct))
            {
                // Float and Fix frames from firmware strictly between 100 and 200 take the NoXY
                // path, which rebuilds X and Y from sensor geometry instead of reading them from
                // the frame. For example, 150 uses it, while 100 and 200 do not. The Z-map frame
                // types skip this check because their fill methods always rebuild X and Y.
                float fwv = m_ManagedDataFrameFloat3D.FrameInfo.DeviceInfo.FWVersion;
                if (fwv > 100 && fwv < 200)
                    Display3DDataNoXY = true;
                else
                    Display3DDataNoXY = false;
                PreparePointManagedFloat();
            }
            else if (LastRecType == typeof(ManagedDataFrameFix3DStruct))
            {
                float fwv = m_ManagedDataFrameFix3D.FrameInfo.DeviceInfo.FWVersion;
                if (fwv > 100 && fwv < 200)
                    Display3DDataNoXY = true;
                else
                    Display3DDataNoXY = false;
                PreparePointManagedFix();
            }
            else if (LastRecType == typeof(ManagedDataFrameFixZMapStruct))
                PreparePointManagedFixZMap();
            else if (LastRecType == typeof(ManagedDataFrameFixZMapSimpleStruct))
                PreparePointManagedFixZMapSimple();
            else if (LastRecType == typeof(UnmanagedDataFrameFloat3DStruct))
            {
                float fwv = m_UnmanagedDataFrameFloat3D.FrameInfo.DeviceInfo.FWVersion;
                if (fwv > 100 && fwv < 200)
                    Display3DDataNoXY = true;
                else
                    Display3DDataNoXY = false;
                PreparePointUnmanagedFloat();
            }
            else if (LastRecType == typeof(UnmanagedDataFrameFix3DStruct))
            {
                float fwv = m_UnmanagedDataFrameFix3D.FrameInfo.DeviceInfo.FWVersion;
                if (fwv > 100 && fwv < 200)
                    Display3DDataNoXY = true;
                else
                    Display3DDataNoXY = false;
                PreparePointUnmanagedFix();
            }
            else if (LastRecType == typeof(UnmanagedDataFrameFixZMapStruct))
                PreparePointUnmanagedFixZMap();
            else if (LastRecType == typeof(UnmanagedDataFrameFixZMapSimpleStruct))
                PreparePointUnmanagedFixZMapSimple();
            else
                return;

            // CalculatePoint reads the m_PointCloud just filled and the thresholds from
            // UpdateScale. Both index and validity pairs then go to CommitModel.
            CalculatePoint(ElementArrTmp1, ElementValidTmp1, ElementArrTmp2, ElementValidTmp2);
            // Model commit
            CommitModel(ElementArrTmp1, ElementValidTmp1, ElementArrTmp2, ElementValidTmp2);

        }
        /// <summary>
        /// Stores the three line arrays by reference, so later changes the caller makes to them
        /// show through. Inside PrepareBuffer they are uploaded only as part of a grid-size change
        /// and only when all three are non-null. Calling this alone does not upload anything.
        /// </summary>
        public void SetDrawLines(Vector3[] LinePoints, Color4[] LineColors, uint[] PointOrder)
        {
            m_LinePointCloud = LinePoints;
            m_LineColor = LineColors;
            m_ElementArray_line = PointOrder;
        }


        /// <summary>
        /// Reallocates the CPU arrays and re-creates the GPU buffer storage only when m_Size
        /// differs from the size last prepared; otherwise it does nothing. The new arrays start at
        /// zero and false, so points, colours and mask entries from earlier frames are dropped.
        /// </summary>
        private void PrepareBuffer()
        {
            Action preparebuffers = null;
            if (m_Size != m_LastSize)
            {
                m_PointGray = new byte[m_Size];
                // Three bytes per sample. The fill code reads the colour for index i from i × 3
                // through i × 3 + 2.
                m_PointRGB = new byte[m_Size * 3];
                m_PointMask = new bool[m_Size];

                m_PointCloud = new Vector3[m_Size];
                m_PointColor = new Color4[m_Size];
                m_NormCloud = new Vector3[m_Size];
                // Six indices per sample; for 640 × 480 that is 1,843,200 entries.
                m_ElementArray = new uint[m_Size * 6];
                if (preparebuffers == null)
                    preparebuffers = new Action(() =>
                    {

                        // The GL calls run through Invoke on the thread that owns the control
                        // rather than on the caller's thread. Each BufferData sizes its store from
                        // the new array; for example, 307,200 Vector3 points × 3 floats × 4 bytes
                        // = 3,686,400 bytes.
                        GL.BindBuffer(BufferTarget.ArrayBuffer, this.VboID);
                        GL.BufferData<Vector3>(BufferTarget.ArrayBuffer, (IntPtr)(m_PointCloud.Length * 3 * 4), m_PointCloud, BufferUsageHint.StaticDraw);

                        GL.BindBuffer(BufferTarget.ArrayBuffer, this.CboID);
                        GL.BufferData<Color4>(BufferTarget.ArrayBuffer, (IntPtr)(m_PointColor.Length * BlittableValueType.StrideOf(m_PointColor)), m_PointColor, BufferUsageHint.StaticDraw);

                        GL.BindBuffer(BufferTarget.ArrayBuffer, this.NboID);
                        GL.BufferData<Vector3>(BufferTarget.ArrayBuffer, (IntPtr)(m_NormCloud.Length * 3 * 4), m_NormCloud, BufferUsageHint.StaticDraw);

                        GL.BindBuffer(BufferTarget.ElementArrayBuffer, EboID);
                        GL.BufferData<uint>(BufferTarget.ElementArrayBuffer, (IntPtr)(m_ElementArray.Length * 4), m_ElementArray, BufferUsageHint.StaticDraw);

                        // Line geometry is uploaded only if SetDrawLines has supplied all three
                        // arrays; otherwise the line buffers are not touched.
                        if (m_LinePointCloud != null && m_LineColor != null && m_ElementArray_line != null)
                        {
                            GL.BindBuffer(BufferTarget.ArrayBuffer, this.VboID_line);
                            GL.BufferData<Vector3>(BufferTarget.ArrayBuffer, (IntPtr)(m_LinePointCloud.Length * 3 * 4), m_LinePointCloud, BufferUsageHint.StaticDraw);

                            GL.BindBuffer(BufferTarget.ArrayBuffer, this.CboID_line);
                            GL.BufferData<Color4>(BufferTarget.ArrayBuffer, (IntPtr)(m_LineColor.Length * BlittableValueType.StrideOf(m_PointColor)), m_LineColor, BufferUsageHint.StaticDraw);

                            GL.BindBuffer(BufferTarget.ElementArrayBuffer, EboID_line);
                            GL.BufferData<uint>(BufferTarget.ElementArrayBuffer, (IntPtr)(m_ElementArray_line.Length * 4), m_ElementArray_line, BufferUsageHint.StaticDraw);
                        }
                    });
                Invoke(preparebuffers);
                // Recorded after the upload, so a later call with the same size skips both
                // reallocation and upload.
                m_LastSize = m_Size;
            }
        }

        /// <summary>
        /// Pins the managed array so the pointer overload can read it. The pointer is valid only
        /// inside the fixed block, so that overload must not keep it. Under fixed, a null or empty
        /// array yields a null pointer.
        /// </summary>
        unsafe private void PrepareAuxiliaryImage(byte[] image, Auxiliary2DType type)
        {
            fixed (byte* p = image)
            {
                PrepareAuxiliaryImage(p, type);
            }
        }

        /// <summary>
        /// Fills m_PointCloud and m_PointColor from an unmanaged float frame. PrepareAuxiliaryImage
        /// runs before the loops, which read their colours from m_PointRGB.
        /// </summary>
        unsafe private void PreparePointUnmanagedFloat()
        {
            // Uses the white channel when m_TextureImageChannel is W and the RGB channel for any
            // other value.
            byte* image = m_TextureImageChannel == Auxiliary2DType.W ? m_UnmanagedDataFrameFloat3D.AuxiliaryWhite : m_UnmanagedDataFrameFloat3D.AuxiliaryRGB;
            PrepareAuxiliaryImage(image, m_TextureImageChannel);

            if (Display3DDataNoXY)
            {
                // get current resolution and position
                HeadPackStructType PostProcessSettings = m_UnmanagedDataFrameFloat3D.FrameInfo;
                // Binning state 1 selects the binned sensor size, which changes both steps
                // computed below.
                uint sensorWidth = PostProcessSettings.BasicSetings.BinningState == 1 ? PostProcessSettings.DeviceInfo.SensorBinningWidth : PostProcessSettings.DeviceInfo.SensorWidth;
                uint sensorHeight = PostProcessSettings.BasicSetings.BinningState == 1 ? PostProcessSettings.DeviceInfo.SensorBinningHeight : PostProcessSettings.DeviceInfo.SensorHeight;
                int xResolution = PostProcessSettings.DataInfo.XPixResolution;
                int yResolution = PostProcessSettings.DataInfo.YPixResolution;
                // The X step spreads 2·|X0Pos| across the sensor width. The Y step is negative, so
                // Y falls as the row index grows. For example, X0Pos −50 on a 1280-wide sensor
                // gives xIncrement = 100 / 1280 = 0.078125.
                float xIncrement = Math.Abs(PostProcessSettings.PostProcessSettings.PointScaleSetting.X0Pos * 2) / sensorWidth;
                float yIncrement = -Math.Abs(PostProcessSettings.PostProcessSettings.PointScaleSetting.Y0Pos * 2) / sensorHeight;
                float zIncrement = PostProcessSettings.PostProcessSettings.PointScaleSetting.ZIncrement;

                // The origin is shifted by the ROI start: the smaller of
                // sensorWidth·ROIX0Ratio/255 and sensorWidth − xResolution, which keeps start plus
                // resolution within the sensor. With ROIX0Ratio 51 and xResolution 640, min(256,
                // 640) = 256, so x0 = −50 + 0.078125·256 = −30.
                float x0 = PostProcessSettings.PostProcessSettings.PointScaleSetting.X0Pos + xIncrement * Math.Min(sensorWidth * PostProcessSettings.BasicSetings.ROIX0Ratio / 255, sensorWidth- xResolution);
                // Rows mirror the X formula: they start from −Y0Pos and move by the negative step.
                float y0 = -PostProcessSettings.PostProcessSettings.PointScaleSetting.Y0Pos + yIncrement * Math.Min(sensorHeight * PostProcessSettings.BasicSetings.ROIY0Ratio / 255, sensorHeight-yResolution);
                float z0 = PostProcessSettings.PostProcessSettings.PointScaleSetting.Z0Pos;

                // Each column runs as one parallel iteration and writes indices x·m_Height + y for
                // y below yResolution. Columns therefore touch separate slots as long as
                // yResolution does not exceed m_Height. Casting x + 0.5 to int truncates back to
                // x.
                Parallel.For(0, xResolution, (x) =>
                {
                    int x_offset = (int)(x + 0.5) * (int)m_Height;
                    Vector3 tmpVector3 = new Vector3();
                    for (int y = 0; y < yResolution; ++y)
                    {
                        int start_offset = (int)(x_offset + y);

                        tmpVector3.X = x0 + xIncrement * x;
                        tmpVector3.Y = y0 + yIncrement * y;
                        // A sample above z0 keeps its depth, and one equal to z0 is placed at z0.
                        // A sample below z0 has its mask entry cleared and is skipped, so its
                        // point and colour slots keep whatever they held before. This pass clears
                        // mask entries but does not set any back to true.
                        if (m_UnmanagedDataFrameFloat3D.Data[start_offset].Z > z0)
                        {
                            tmpVector3.Z = m_UnmanagedDataFrameFloat3D.Data[start_offset].Z;
                        }
                        else if (m_UnmanagedDataFrameFloat3D.Data[start_offset].Z == z0)
                        {
                            tmpVector3.Z = z0;
                        }
                        else
                        {
                            m_PointMask[start_offset] = false;
                            continue;
                        }

                        m_PointCloud[x_offset + y] = tmpVector3;
                        // Colour bytes are scaled from 0–255 to 0–1 with alpha fixed at 1; for
                        // example, byte 128 becomes ≈ 0.502.
                        m_PointColor[x_offset + y] = new Color4(m_PointRGB[(x_offset + y) * 3] / 255.0f, m_PointRGB[(x_offset + y) * 3 + 1] / 255.0f, m_PointRGB[(x_offset + y) * 3 + 2] / 255.0f, 1.0f);
                    }
                });
            }
            else
            {
                // Without NoXY, all m_Size samples are copied in index order with the frame's own
                // X, Y and Z. This path makes no z0 test and no mask update, and the frame data
                // must hold at least m_Size elements.
                ulong count = m_Size;
                Parallel.For(0L, (long)count, (dataPos) =>
                {
                    float pos = m_UnmanagedDataFrameFloat3D.Data[dataPos].Z;

                    m_PointCloud[dataPos] = new Vector3(m_UnmanagedDataFrameFloat3D.Data[dataPos].X, m_UnmanagedDataFrameFloat3D.Data[dataPos].Y, pos);
                    m_PointColor[dataPos] = new Color4(m_PointRGB[dataPos * 3] / 255.0f, m_PointRGB[dataPos * 3 + 1] / 255.0f, m_PointRGB[dataPos * 3 + 2] / 255.0f, 1.0f);
                });
            }
        }
        /// <summary>
        /// Fills points from an unmanaged fixed-point frame with the same NoXY layout and z0 rule
        /// as the float path. Outside NoXY, X and Y are computed from the sample index and the
        /// scale settings.
        /// </summary>
        unsafe private void PreparePointUnmanagedFix()
        {
            byte* image = m_TextureImageChannel == Auxiliary2DType.W ? m_UnmanagedDataFrameFix3D.AuxiliaryWhite : m_UnmanagedDataFrameFix3D.AuxiliaryRGB;
            PrepareAuxiliaryImage(image, m_TextureImageChannel);
            // These start and increment values are read only by the branch that is not NoXY,
            // further down.
            float X0 = m_UnmanagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos;
            float XIncrement = m_UnmanagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.XIncrement;
            float Y0 = m_UnmanagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos;
            float YIncrement = m_UnmanagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.YIncrement;
            float Z0 = m_UnmanagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;
            float ZIncrement = m_UnmanagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;
            if (Display3DDataNoXY)
            {
                // get current resolution and position
                HeadPackStructType PostProcessSettings = m_UnmanagedDataFrameFix3D.FrameInfo;
                uint sensorWidth = PostProcessSettings.BasicSetings.BinningState == 1 ? PostProcessSettings.DeviceInfo.SensorBinningWidth : PostProcessSettings.DeviceInfo.SensorWidth;
                uint sensorHeight = PostProcessSettings.BasicSetings.BinningState == 1 ? PostProcessSettings.DeviceInfo.SensorBinningHeight : PostProcessSettings.DeviceInfo.SensorHeight;
                int xResolution = PostProcessSettings.DataInfo.XPixResolution;
                int yResolution = PostProcessSettings.DataInfo.YPixResolution;
                float xIncrement = Math.Abs(PostProcessSettings.PostProcessSettings.PointScaleSetting.X0Pos * 2) / sensorWidth;
                float yIncrement = -Math.Abs(PostProcessSettings.PostProcessSettings.PointScaleSetting.Y0Pos * 2) / sensorHeight;
                float zIncrement = PostProcessSettings.PostProcessSettings.PointScaleSetting.ZIncrement;

                float x0 = PostProcessSettings.PostProcessSettings.PointScaleSetting.X0Pos + xIncrement * Math.Min(sensorWidth * PostProcessSettings.BasicSetings.ROIX0Ratio / 255, sensorWidth - xResolution);
                float y0 = -PostProcessSettings.PostProcessSettings.PointScaleSetting.Y0Pos + yIncrement * Math.Min(sensorHeight * PostProcessSettings.BasicSetings.ROIY0Ratio / 255, sensorHeight - yResolution);
                float z0 = PostProcessSettings.PostProcessSettings.PointScaleSetting.Z0Pos;

                Parallel.For(0, xResolution, (x) =>
                {
                    int x_offset = (int)(x + 0.5) * (int)m_Height;
                    Vector3 tmpVector3 = new Vector3();
                    for (int y = 0; y < yResolution; ++y)
                    {
                        int start_offset = (int)(x_offset + y);

                        tmpVector3.X = x0 + xIncrement * x;
                        tmpVector3.Y = y0 + yIncrement * y;
                        // Z is used as stored; ZIncrement is not applied on this path.
                        if (m_UnmanagedDataFrameFix3D.Data[start_offset].Z > z0)
                        {
                            tmpVector3.Z = m_UnmanagedDataFrameFix3D.Data[start_offset].Z;
                        }
                        else if (m_UnmanagedDataFrameFix3D.Data[start_offset].Z == z0)
                        {
                            tmpVector3.Z = z0;
                        }
                        else
                        {
                            m_PointMask[start_offset] = false;
                            continue;
                        }

                        m_PointCloud[x_offset + y] = tmpVector3;
                        m_PointColor[x_offset + y] = new Color4(m_PointRGB[(x_offset + y) * 3] / 255.0f, m_PointRGB[(x_offset + y) * 3 + 1] / 255.0f, m_PointRGB[(x_offset + y) * 3 + 2] / 255.0f, 1.0f);
                    }
                });
            }
            else
            {
                ulong count = m_Size;
                Parallel.For(0L, (long)count, (dataPos) =>
                {
                    float pos = m_UnmanagedDataFrameFix3D.Data[dataPos].Z;

                    // The index is split by integer division into column dataPos / m_Height and
                    // row dataPos % m_Height. With m_Height 480, dataPos 1000 is column 2, row 40,
                    // giving X = 2·XIncrement + X0 and Y = 40·YIncrement + Y0.
                    m_PointCloud[dataPos] = new Vector3(dataPos / m_Height * XIncrement + X0, dataPos % m_Height * YIncrement + Y0, pos);
                    m_PointColor[dataPos] = new Color4(m_PointRGB[dataPos * 3] / 255.0f, m_PointRGB[dataPos * 3 + 1] / 255.0f, m_PointRGB[dataPos * 3 + 2] / 255.0f, 1.0f);
                });
            }
        }
        /// <summary>
        /// Fills points from an unmanaged Z-map frame. It always uses the sensor-geometry X/Y grid,
        /// whatever Display3DDataNoXY holds, and converts stored depth with zIncrement.
        /// </summary>
        unsafe private void PreparePointUnmanagedFixZMap()
        {
            byte* image = m_TextureImageChannel == Auxiliary2DType.W ? m_UnmanagedDataFrameFixZMap.AuxiliaryWhite : m_UnmanagedDataFrameFixZMap.AuxiliaryRGB;
            PrepareAuxiliaryImage(image, m_TextureImageChannel);
            // get current resolution and position
            HeadPackStructType PostProcessSettings = m_UnmanagedDataFrameFixZMap.FrameInfo;
            uint sensorWidth = PostProcessSettings.BasicSetings.BinningState == 1 ? PostProcessSettings.DeviceInfo.SensorBinningWidth : PostProcessSettings.DeviceInfo.SensorWidth;
            uint sensorHeight = PostProcessSettings.BasicSetings.BinningState == 1 ? PostProcessSettings.DeviceInfo.SensorBinningHeight : PostProcessSettings.DeviceInfo.SensorHeight;
            int xResolution = PostProcessSettings.DataInfo.XPixResolution;
            int yResolution = PostProcessSettings.DataInfo.YPixResolution;
            float xIncrement = Math.Abs(PostProcessSettings.PostProcessSettings.PointScaleSetting.X0Pos * 2) / sensorWidth;
            float yIncrement = -Math.Abs(PostProcessSettings.PostProcessSettings.PointScaleSetting.Y0Pos * 2) / sensorHeight;
            float zIncrement = PostProcessSettings.PostProcessSettings.PointScaleSetting.ZIncrement;

            float x0 = PostProcessSettings.PostProcessSettings.PointScaleSetting.X0Pos + xIncrement * Math.Min(sensorWidth * PostProcessSettings.BasicSetings.ROIX0Ratio / 255, sensorWidth - xResolution);
            float y0 = -PostProcessSettings.PostProcessSettings.PointScaleSetting.Y0Pos + yIncrement * Math.Min(sensorHeight * PostProcessSettings.BasicSetings.ROIY0Ratio / 255, sensorHeight - yResolution);
            float z0 = PostProcessSettings.PostProcessSettings.PointScaleSetting.Z0Pos;

            Parallel.For(0, xResolution, (x) =>
            {
                int x_offset = (int)(x + 0.5) * (int)m_Height;
                Vector3 tmpVector3 = new Vector3();
                for (int y = 0; y < yResolution; ++y)
                {
                    int start_offset = (int)(x_offset + y);

                    tmpVector3.X = x0 + xIncrement * x;
                    tmpVector3.Y = y0 + yIncrement * y;
                    // The z0 test compares the raw stored value, and only values above z0 are
                    // multiplied by zIncrement. For example, raw 1000 with zIncrement 0.01 becomes
                    // 10, while a raw value equal to z0 is placed at z0 unscaled.
                    if (m_UnmanagedDataFrameFixZMap.Data[start_offset].Z > z0)
                    {
                        tmpVector3.Z = m_UnmanagedDataFrameFixZMap.Data[start_offset].Z * zIncrement;
                    }
                    else if (m_UnmanagedDataFrameFixZMap.Data[start_offset].Z == z0)
                    {
                        tmpVector3.Z = z0;
                    }
                    else
                    {
                        m_PointMask[x_offset + y] = false;
                        continue;
                    }

                    m_PointCloud[x_offset + y] = tmpVector3;
                    m_PointColor[x_offset + y] = new Color4(m_PointRGB[(x_offset + y) * 3] / 255.0f, m_PointRGB[(x_offset + y) * 3 + 1] / 255.0f, m_PointRGB[(x_offset + y) * 3 + 2] / 255.0f, 1.0f);
                }
            }
            );
        }
        /// <summary>
        /// Same grid and z0 rule as the Z-map path above, but depth is read from the frame's
        /// separate Z array instead of the Z member of each data element.
        /// </summary>
        unsafe private void PreparePointUnmanagedFixZMapSimple()
        {
            byte* image = m_TextureImageChannel == Auxiliary2DType.W ? m_UnmanagedDataFrameFixZMapSimple.AuxiliaryWhite : m_UnmanagedDataFrameFixZMapSimple.AuxiliaryRGB;
            PrepareAuxiliaryImage(image, m_TextureImageChannel);
            // get current resolution and position
            HeadPackStructType PostProcessSettings = m_UnmanagedDataFrameFixZMapSimple.FrameInfo;
            uint sensorWidth = PostProcessSettings.BasicSetings.BinningState == 1 ? PostProcessSettings.DeviceInfo.SensorBinningWidth : PostProcessSettings.DeviceInfo.SensorWidth;
            uint sensorHeight = PostProcessSettings.BasicSetings.BinningState == 1 ? PostProcessSettings.DeviceInfo.SensorBinningHeight : PostProcessSettings.DeviceInfo.SensorHeight;
            int xResolution = PostProcessSettings.DataInfo.XPixResolution;
            int yResolution = PostProcessSettings.DataInfo.YPixResolution;
            float xIncrement = Math.Abs(PostProcessSettings.PostProcessSettings.PointScaleSetting.X0Pos * 2) / sensorWidth;
            float yIncrement = -Math.Abs(PostProcessSettings.PostProcessSettings.PointScaleSetting.Y0Pos * 2) / sensorHeight;
            float zIncrement = PostProcessSettings.PostProcessSettings.PointScaleSetting.ZIncrement;

            float x0 = PostProcessSettings.PostProcessSettings.PointScaleSetting.X0Pos + xIncrement * Math.Min(sensorWidth * PostProcessSettings.BasicSetings.ROIX0Ratio / 255, sensorWidth - xResolution);
            float y0 = -PostProcessSettings.PostProcessSettings.PointScaleSetting.Y0Pos + yIncrement * Math.Min(sensorHeight * PostProcessSettings.BasicSetings.ROIY0Ratio / 255, sensorHeight - yResolution);
            float z0 = PostProcessSettings.PostProcessSettings.PointScaleSetting.Z0Pos;

            Parallel.For(0, xResolution, (x) =>
            {
                int x_offset = (int)(x + 0.5) * (int)m_Height;
                Vector3 tmpVector3 = new Vector3();
                for (int y = 0; y < yResolution; ++y)
                {
                    int start_offset = (int)(x_offset + y);

                    tmpVector3.X = x0 + xIncrement * x;
                    tmpVector3.Y = y0 + yIncrement * y;
                    // The raw value from the Z array is compared with z0 before any scaling,
                    // exactly as in the Z-map path.
                    if (m_UnmanagedDataFrameFixZMapSimple.Z[start_offset] > z0)
                    {
                        tmpVector3.Z = m_UnmanagedDataFrameFixZMapSimple.Z[start_offset] * zIncrement;
                    }
                    else if (m_UnmanagedDataFrameFixZMapSimple.Z[start_offset] == z0)
                    {
                        tmpVector3.Z = z0;
                    }
                    else
                    {
                        m_PointMask[x_offset + y] = false;
                        continue;
                    }

                    m_PointCloud[x_offset + y] = tmpVector3;
                    m_PointColor[x_offset + y] = new Color4(m_PointRGB[(x_offset + y) * 3] / 255.0f, m_PointRGB[(x_offset + y) * 3 + 1] / 255.0f, m_PointRGB[(x_offset + y) * 3 + 2] / 255.0f, 1.0f);
                }
            }
            );
        }

        /// <summary>
        /// Managed counterpart of the unmanaged float path. Its auxiliary image is a byte array,
        /// which the array overload of PrepareAuxiliaryImage pins before calling the pointer
        /// overload.
        /// </summary>
        private void PreparePointManagedFloat()
        {
            byte[] image = m_TextureImageChannel == Auxiliary2DType.W ? m_ManagedDataFrameFloat3D.AuxiliaryWhite : m_ManagedDataFrameFloat3D.AuxiliaryRGB;
            PrepareAuxiliaryImage(image, m_TextureImageChannel);

            if (Display3DDataNoXY)
            {
                // get current resolution and position
                HeadPackStructType PostProcessSettings = m_ManagedDataFrameFloat3D.FrameInfo;
                uint sensorWidth = PostProcessSettings.BasicSetings.BinningState == 1 ? PostProcessSettings.DeviceInfo.SensorBinningWidth : PostProcessSettings.DeviceInfo.SensorWidth;
                uint sensorHeight = PostProcessSettings.BasicSetings.BinningState == 1 ? PostProcessSettings.DeviceInfo.SensorBinningHeight : PostProcessSettings.DeviceInfo.SensorHeight;
                int xResolution = PostProcessSettings.DataInfo.XPixResolution;
                int yResolution = PostProcessSettings.DataInfo.YPixResolution;
                float xIncrement = Math.Abs(PostProcessSettings.PostProcessSettings.PointScaleSetting.X0Pos * 2) / sensorWidth;
                float yIncrement = -Math.Abs(PostProcessSettings.PostProcessSettings.PointScaleSetting.Y0Pos * 2) / sensorHeight;
                float zIncrement = PostProcessSettings.PostProcessSettings.PointScaleSetting.ZIncrement;

                float x0 = PostProcessSettings.PostProcessSettings.PointScaleSetting.X0Pos + xIncrement * Math.Min(sensorWidth * PostProcessSettings.BasicSetings.ROIX0Ratio / 255, sensorWidth - xResolution);
                float y0 = -PostProcessSettings.PostProcessSettings.PointScaleSetting.Y0Pos + yIncrement * Math.Min(sensorHeight * PostProcessSettings.BasicSetings.ROIY0Ratio / 255, sensorHeight - yResolution);
                float z0 = PostProcessSettings.PostProcessSettings.PointScaleSetting.Z0Pos;

                Parallel.For(0, xResolution, (x) =>
                {
                    int x_offset = (int)(x + 0.5) * (int)m_Height;
                    Vector3 tmpVector3 = new Vector3();
                    for (int y = 0; y < yResolution; ++y)
                    {
                        int start_offset = (int)(x_offset + y);

                        tmpVector3.X = x0 + xIncrement * x;
                        tmpVector3.Y = y0 + yIncrement * y;
                        if (m_ManagedDataFrameFloat3D.Data[start_offset].Z > z0)
                        {
                            tmpVector3.Z = m_ManagedDataFrameFloat3D.Data[start_offset].Z;
                        }
                        else if (m_ManagedDataFrameFloat3D.Data[start_offset].Z == z0)
                        {
                            tmpVector3.Z = z0;
                        }
                        else
                        {
                            m_PointMask[start_offset] = false;
                            continue;
                        }

                        m_PointCloud[x_offset + y] = tmpVector3;
                        m_PointColor[x_offset + y] = new Color4(m_PointRGB[(x_offset + y) * 3] / 255.0f, m_PointRGB[(x_offset + y) * 3 + 1] / 255.0f, m_PointRGB[(x_offset + y) * 3 + 2] / 255.0f, 1.0f);
                    }
                });
            }
            else
            {
                // Copies the frame's own X, Y and Z for every index below m_Size, so Data must
                // hold at least m_Size elements.
                ulong count = m_Size;
                Parallel.For(0L, (long)count, (dataPos) =>
                {
                    float pos = m_ManagedDataFrameFloat3D.Data[dataPos].Z;

                    m_PointCloud[dataPos] = new Vector3(m_ManagedDataFrameFloat3D.Data[dataPos].X, m_ManagedDataFrameFloat3D.Data[dataPos].Y, pos);
                    m_PointColor[dataPos] = new Color4(m_PointRGB[dataPos * 3] / 255.0f, m_PointRGB[dataPos * 3 + 1] / 255.0f, m_PointRGB[dataPos * 3 + 2] / 255.0f, 1.0f);
                });
            }
        }
        /// <summary>
        /// Managed counterpart of the unmanaged fixed-point path. Outside NoXY it derives X and Y
        /// from the index and the scale settings rather than from the frame.
        /// </summary>
        private void PreparePointManagedFix()
        {
            byte[] image = m_TextureImageChannel == Auxiliary2DType.W ? m_ManagedDataFrameFix3D.AuxiliaryWhite : m_ManagedDataFrameFix3D.AuxiliaryRGB;
            PrepareAuxiliaryImage(image, m_TextureImageChannel);
            float X0 = m_ManagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos;
            float XIncrement = m_ManagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.XIncrement;
            float Y0 = m_ManagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos;
            float YIncrement = m_ManagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.YIncrement;
            float Z0 = m_ManagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;
            float ZIncrement = m_ManagedDataFrameFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;

            if (Display3DDataNoXY)
            {
                // get current resolution and position
                HeadPackStructType PostProcessSettings = m_ManagedDataFrameFix3D.FrameInfo;
                uint sensorWidth = PostProcessSettings.BasicSetings.BinningState == 1 ? PostProcessSettings.DeviceInfo.SensorBinningWidth : PostProcessSettings.DeviceInfo.SensorWidth;
                uint sensorHeight = PostProcessSettings.BasicSetings.BinningState == 1 ? PostProcessSettings.DeviceInfo.SensorBinningHeight : PostProcessSettings.DeviceInfo.SensorHeight;
                int xResolution = PostProcessSettings.DataInfo.XPixResolution;
                int yResolution = PostProcessSettings.DataInfo.YPixResolution;
                float xIncrement = Math.Abs(PostProcessSettings.PostProcessSettings.PointScaleSetting.X0Pos * 2) / sensorWidth;
                float yIncrement = -Math.Abs(PostProcessSettings.PostProcessSettings.PointScaleSetting.Y0Pos * 2) / sensorHeight;
                float zIncrement = PostProcessSettings.PostProcessSettings.PointScaleSetting.ZIncrement;

                float x0 = PostProcessSettings.PostProcessSettings.PointScaleSetting.X0Pos + xIncrement * Math.Min(sensorWidth * PostProcessSettings.BasicSetings.ROIX0Ratio / 255, sensorWidth - xResolution);
                float y0 = -PostProcessSettings.PostProcessSettings.PointScaleSetting.Y0Pos + yIncrement * Math.Min(sensorHeight * PostProcessSettings.BasicSetings.ROIY0Ratio / 255, sensorHeight - yResolution);
                float z0 = PostProcessSettings.PostProcessSettings.PointScaleSetting.Z0Pos;

                Parallel.For(0, xResolution, (x) =>
                {
                    int x_offset = (int)(x + 0.5) * (int)m_Height;
                    Vector3 tmpVector3 = new Vector3();
                    for (int y = 0; y < yResolution; ++y)
                    {
                        int start_offset = (int)(x_offset + y);

                        tmpVector3.X = x0 + xIncrement * x;
                        tmpVector3.Y = y0 + yIncrement * y;
                        if (m_ManagedDataFrameFix3D.Data[start_offset].Z > z0)
                        {
                            tmpVector3.Z = m_ManagedDataFrameFix3D.Data[start_offset].Z;
                        }
                        else if (m_ManagedDataFrameFix3D.Data[start_offset].Z == z0)
                        {
                            tmpVector3.Z = z0;
                        }
                        else
                        {
                            m_PointMask[start_offset] = false;
                            continue;
                        }

                        m_PointCloud[x_offset + y] = tmpVector3;
                        m_PointColor[x_offset + y] = new Color4(m_PointRGB[(x_offset + y) * 3] / 255.0f, m_PointRGB[(x_offset + y) * 3 + 1] / 255.0f, m_PointRGB[(x_offset + y) * 3 + 2] / 255.0f, 1.0f);
                    }
                });
            }
            else
            {
                ulong count = m_Size;
                Parallel.For(0L, (long)count, (dataPos) =>
                {
                    float pos = m_ManagedDataFrameFix3D.Data[dataPos].Z;

                    // Same column and row split as the unmanaged path; in a 480-high grid, the
                    // last row of column 0 (dataPos 479) gets Y = 479·YIncrement + Y0.
                    m_PointCloud[dataPos] = new Vector3(dataPos / m_Height * XIncrement + X0, dataPos % m_Height * YIncrement + Y0, pos);
                    m_PointColor[dataPos] = new Color4(m_PointRGB[dataPos * 3] / 255.0f, m_PointRGB[dataPos * 3 + 1] / 255.0f, m_PointRGB[dataPos * 3 + 2] / 255.0f, 1.0f);
                });
            }
        }

        /// <summary>
        /// Managed counterpart of the unmanaged Z-map path, with the same ROI-shifted grid and
        /// raw-value z0 test.
        /// </summary>
        private void PreparePointManagedFixZMap()
        {
            byte[] image = m_TextureImageChannel == Auxiliary2DType.W ? m_ManagedDataFrameFixZMap.AuxiliaryWhite : m_ManagedDataFrameFixZMap.AuxiliaryRGB;
            PrepareAuxiliaryImage(image, m_TextureImageChannel);
            // get current resolution and position
            HeadPackStructType PostProcessSettings = m_ManagedDataFrameFixZMap.FrameInfo;
            uint sensorWidth = PostProcessSettings.BasicSetings.BinningState == 1 ? PostProcessSettings.DeviceInfo.SensorBinningWidth : PostProcessSettings.DeviceInfo.SensorWidth;
            uint sensorHeight = PostProcessSettings.BasicSetings.BinningState == 1 ? PostProcessSettings.DeviceInfo.SensorBinningHeight : PostProcessSettings.DeviceInfo.SensorHeight;
            int xResolution = PostProcessSettings.DataInfo.XPixResolution;
            int yResolution = PostProcessSettings.DataInfo.YPixResolution;
            float xIncrement = Math.Abs(PostProcessSettings.PostProcessSettings.PointScaleSetting.X0Pos * 2) / sensorWidth;
            float yIncrement = -Math.Abs(PostProcessSettings.PostProcessSettings.PointScaleSetting.Y0Pos * 2) / sensorHeight;
            float zIncrement = PostProcessSettings.PostProcessSettings.PointScaleSetting.ZIncrement;

            float x0 = PostProcessSettings.PostProcessSettings.PointScaleSetting.X0Pos + xIncrement * Math.Min(sensorWidth * PostProcessSettings.BasicSetings.ROIX0Ratio / 255, sensorWidth - xResolution);
            float y0 = -PostProcessSettings.PostProcessSettings.PointScaleSetting.Y0Pos + yIncrement * Math.Min(sensorHeight * PostProcessSettings.BasicSetings.ROIY0Ratio / 255, sensorHeight - yResolution);
            float z0 = PostProcessSettings.PostProcessSettings.PointScaleSetting.Z0Pos;
            Parallel.For(0, xResolution, (x) =>
            {
                int x_offset = (int)(x + 0.5) * (int)m_Height;
                Vector3 tmpVector3 = new Vector3();
                for (int y = 0; y < yResolution; ++y)
                {
                    tmpVector3.X = x0 + xIncrement * x;
                    tmpVector3.Y = y0 + yIncrement * y;
                    // Indexes the frame with x_offset + y directly, which is the slot the other
                    // fill methods call start_offset.
                    if (m_ManagedDataFrameFixZMap.Data[x_offset + y].Z > z0)
                    {
                        tmpVector3.Z = m_ManagedDataFrameFixZMap.Data[x_offset + y].Z * zIncrement;
                    }
                    else if (m_ManagedDataFrameFixZMap.Data[x_offset + y].Z == z0)
                    {
                        tmpVector3.Z = z0;
                    }
                    else
                    {
                        m_PointMask[x_offset + y] = false;
                        continue;
                    }

                    m_PointCloud[x_offset + y] = tmpVector3;
                    m_PointColor[x_offset + y] = new Color4(m_PointRGB[(x_offset + y) * 3] / 255.0f, m_PointRGB[(x_offset + y) * 3 + 1] / 255.0f, m_PointRGB[(x_offset + y) * 3 + 2] / 255.0f, 1.0f);
                }
            }
            );
        }
        /// <summary>
        /// Managed Z-map path that reads depth from the frame's separate Z array. Raw values above
        /// z0 are scaled by zIncrement, and values below z0 clear the mask.
        /// </summary>
        private void PreparePointManagedFixZMapSimple()
        {
            byte[] image = m_TextureImageChannel == Auxiliary2DType.W ? m_ManagedDataFrameFixZMapSimple.AuxiliaryWhite : m_ManagedDataFrameFixZMapSimple.AuxiliaryRGB;
            PrepareAuxiliaryImage(image, m_TextureImageChannel);
            // get current resolution and position
            HeadPackStructType PostProcessSettings = m_ManagedDataFrameFixZMapSimple.FrameInfo;
            uint sensorWidth = PostProcessSettings.BasicSetings.BinningState == 1 ? PostProcessSettings.DeviceInfo.SensorBinningWidth : PostProcessSettings.DeviceInfo.SensorWidth;
            uint sensorHeight = PostProcessSettings.BasicSetings.BinningState == 1 ? PostProcessSettings.DeviceInfo.SensorBinningHeight : PostProcessSettings.DeviceInfo.SensorHeight;
            int xResolution = PostProcessSettings.DataInfo.XPixResolution;
            int yResolution = PostProcessSettings.DataInfo.YPixResolution;
            float xIncrement = Math.Abs(PostProcessSettings.PostProcessSettings.PointScaleSetting.X0Pos * 2) / sensorWidth;
            float yIncrement = -Math.Abs(PostProcessSettings.PostProcessSettings.PointScaleSetting.Y0Pos * 2) / sensorHeight;
            float zIncrement = PostProcessSettings.PostProcessSettings.PointScaleSetting.ZIncrement;

            float x0 = PostProcessSettings.PostProcessSettings.PointScaleSetting.X0Pos + xIncrement * Math.Min(sensorWidth * PostProcessSettings.BasicSetings.ROIX0Ratio / 255, sensorWidth - xResolution);
            float y0 = -PostProcessSettings.PostProcessSettings.PointScaleSetting.Y0Pos + yIncrement * Math.Min(sensorHeight * PostProcessSettings.BasicSetings.ROIY0Ratio / 255, sensorHeight - yResolution);
            float z0 = PostProcessSettings.PostProcessSettings.PointScaleSetting.Z0Pos;
            Parallel.For(0, xResolution, (x) =>
            {
                int x_offset = (int)(x + 0.5) * (int)m_Height;
                Vector3 tmpVector3 = new Vector3();
                for (int y = 0; y < yResolution; ++y)
                {
                    int start_offset = (int)(x_offset + y);

                    tmpVector3.X = x0 + xIncrement * x;
                    tmpVector3.Y = y0 + yIncrement * y;
                    // As in the other Z-map paths, the comparison uses the raw value and the
                    // scaling happens only in the branch for values above z0.
                    if (m_ManagedDataFrameFixZMapSimple.Z[start_offset] > z0)
                    {
                        tmpVector3.Z = m_ManagedDataFrameFixZMapSimple.Z[start_offset] * zIncrement;
                    }
                    else if (m_ManagedDataFrameFixZMapSimple.Z[start_offset] == z0)
                    {
                        tmpVector3.Z = z0;
                    }
                    else
                    {
                        m_PointMask[x_offset + y] = false;
                        continue;
                    }

                    m_PointCloud[x_offset + y] = tmpVector3;
                    m_PointColor[x_offset + y] = new Color4(m_PointRGB[(x_offset + y) * 3] / 255.0f, m_PointRGB[(x_offset + y) * 3 + 1] / 255.0f, m_PointRGB[(x_offset + y) * 3 + 2] / 255.0f, 1.0f);
                }
            }
            );
        }
        /// <summary>
        /// Builds two index-triple tables and two validity tables over the m_Width × m_Height grid,
        /// indexing m_PointCloud as x + y·m_Width. Rows run in parallel: each row works on local
        /// arrays and writes only its own range of the shared outputs. Slot 0 of a first-table
        /// triple is the sample's own index, slot 1 is copied from the left neighbour, and slot 2
        /// is an index taken from the row above or from the left neighbour.
        /// </summary>
        private void CalculatePoint(uint[] ElementArrTmp1, bool[] ElementValidTmp1, uint[] ElementArrTmp2, bool[] ElementValidTmp2)
        {
            float colorDepthImageMin = m_ColorDepthImageMin;
            float colorDepthImageMax = m_ColorDepthImageMax;
            // When UpdateScale clamped the X span, the depth window is scaled by the same
            // narrowRatio; for example, ratio 0.5 turns 200–800 into 100–400.
            if (needRatio)
            {
                colorDepthImageMin = m_ColorDepthImageMin * narrowRatio;
                colorDepthImageMax = m_ColorDepthImageMax * narrowRatio;
            }
            Parallel.For(0L, m_Height, (y) =>
            {
                // The per-row scratch arrays keep every left-neighbour read inside one thread's
                // own data.
                UInt32[] localElementArrTmp1 = new UInt32[m_Width * 3]; bool[] localElementValidTmp1 = new bool[m_Width];
                for (uint x = 0; x < m_Width; ++x)
                {
                    // Every triple starts as (own index, 0, 0) and valid before the tests below.
                    localElementArrTmp1[x * 3] = (UInt32)(x + y * m_Width);
                    localElementArrTmp1[x * 3 + 1] = 0;
                    localElementArrTmp1[x * 3 + 2] = 0;
                    localElementValidTmp1[x] = true;
                    // A sample outside the depth window is marked invalid and all three of its
                    // slots are zeroed.
                    if (m_PointCloud[localElementArrTmp1[x * 3]].Z < colorDepthImageMin || m_PointCloud[localElementArrTmp1[x * 3]].Z > colorDepthImageMax)
                    {
                        localElementValidTmp1[x] = false;
                        for (int i = 0; i < 3; ++i)
                        {
                            localElementArrTmp1[x * 3 + i] = 0;
                        }
                        continue;
                    }
                    // A sample at or below m_dzTh is marked invalid but keeps its own index in
                    // slot 0, with slots 1 and 2 left at 0.
                    if (m_PointCloud[localElementArrTmp1[x * 3]].Z <= m_dzTh)
                    {
                        localElementValidTmp1[x] = false;
                        
                        continue;
                    }
                    // The left test fires when either depth is 0, or when the depth difference to
                    // the left is below m_dzTh and that difference times m_SlopTh is not below the
                    // X difference. With m_dzTh 1.04, m_SlopTh −0.42 and an X difference of 0.2:
                    // dz −3 gives 1.26, which is not below 0.2, so it fires; dz 0.5 gives −0.21,
                    // which is below 0.2, so it does not.
                    if (x > 0)
                    {
                        if (m_PointCloud[localElementArrTmp1[x * 3]].Z == 0 || m_PointCloud[localElementArrTmp1[x * 3 - 3]].Z == 0 ||
                            ((m_PointCloud[localElementArrTmp1[x * 3]].Z - m_PointCloud[localElementArrTmp1[x * 3 - 3]].Z < m_dzTh) &&
                                !((m_PointCloud[localElementArrTmp1[x * 3]].Z - m_PointCloud[localElementArrTmp1[x * 3-3]].Z) * m_SlopTh <
                                        (m_PointCloud[localElementArrTmp1[x * 3]].X - m_PointCloud[localElementArrTmp1[x * 3 - 3]].X))))
                        {
                            // When the test fires, the sample copies the left neighbour's validity
                            // and slot 1 and skips the row-above step, so its slot 2 stays 0.
                            localElementValidTmp1[x] = localElementValidTmp1[x - 1];
                            localElementArrTmp1[x * 3 + 1] = localElementArrTmp1[x * 3 - 2];
                            continue;
                        }
                    }
                    // Row 0 has no row above, so its slot 2 is set to its own index instead.
                    if (y > 0)
                    {
                        // For x = 0, slot 2 is the index directly above; for example, y = 3 with
                        // m_Width 640 gives 1,920. For x > 0 it is copied from the left
                        // neighbour's slot 2.
                        if (x == 0)
                            localElementArrTmp1[x * 3 + 2] = (UInt32)((x + (y - 1) * m_Width));
                        else
                            localElementArrTmp1[x * 3 + 2] = localElementArrTmp1[x * 3 - 1];

                        // The same depth and slope test as the left step, now against the slot 2
                        // sample and the Y difference. If it fires, the sample becomes invalid but
                        // keeps its slots.
                        if (m_PointCloud[localElementArrTmp1[x * 3]].Z == 0 || m_PointCloud[localElementArrTmp1[x * 3 + 2]].Z == 0 ||
                            ((m_PointCloud[localElementArrTmp1[x * 3]].Z - m_PointCloud[localElementArrTmp1[x * 3 + 2]].Z < m_dzTh) &&
                            !((m_PointCloud[localElementArrTmp1[x * 3]].Z - m_PointCloud[localElementArrTmp1[x * 3 + 2]].Z) * m_SlopTh <
                                    (m_PointCloud[localElementArrTmp1[x * 3]].Y - m_PointCloud[localElementArrTmp1[x * 3 + 2]].Y))))
                        {
                            localElementValidTmp1[x] = false;
                        }
                    }
                    else
                        localElementArrTmp1[x * 3 + 2] = localElementArrTmp1[x * 3];
                }
                // The second pass gives a sample a valid second flag only if both it and its right
                // neighbour are valid; the last column uses its own flag alone. Its second triple
                // is (the right neighbour's slot 2 or its own index, its own slot 1, its own
                // index).
                for(int x=0;x<m_Width;++x)
                {
                    ElementValidTmp2[y*m_Width+x]=(x+1<m_Width)?localElementValidTmp1[x]&&localElementValidTmp1[x+1]:localElementValidTmp1[x];
                    // The right neighbour's slot 2 is used only when y − 1 > 0 and that neighbour
                    // exists and is valid. Because of the y test, rows 0 and 1 always take their
                    // own index.
                    ElementArrTmp2[3*(y*m_Width+x)]=(y-1>0 && x+1<m_Width && localElementValidTmp1[x+1])?localElementArrTmp1[3*(x+1)+2]:localElementArrTmp1[(3*x)];
                    ElementArrTmp2[3*(y*m_Width+x)+1]=localElementArrTmp1[(3*x)+1];
                    ElementArrTmp2[3*(y*m_Width+x)+2]=localElementArrTmp1[(3*x)];

                }
                // Each row copies its results to offset y·m_Width (times 3 for the indices), so
                // parallel rows never overlap. For example, row 2 of a 640-wide grid fills index
                // entries from 3,840 on.
                Array.Copy(localElementArrTmp1, 0, ElementArrTmp1, y * m_Width * 3, m_Width * 3);
                Array.Copy(localElementValidTmp1, 0, ElementValidTmp1, y * m_Width, m_Width);
                }
            );
        }
    }
}
