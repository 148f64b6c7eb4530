/*
 * Shows a grid-indexed point cloud and its triangle mesh in an OpenGL control, and turns mouse and
 * key input into camera changes. CommitModel packs the valid triangle indices, uploads vertex,
 * color, normal and index data on the control's thread, then renders. Input handlers change
 * m_ViewMatrix, assign it back through ViewMatrix (which fills the text boxes and reloads the
 * modelview matrix), then Invalidate so Paint redraws. Picking uses the live GL matrices to cast a
 * ray from the cursor and find the nearest masked grid point. Settings handlers pass checkbox and
 * radio states to properties.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Cudafy;
using Cudafy.Host;
using Cudafy.Translator;

using Bitmap = System.Drawing.Bitmap;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using PointF = System.Drawing.PointF;
using Encoding = System.Text.Encoding;


using OpenTK;
using OpenTK.Graphics.OpenGL;
using Vector3 = OpenTK.Vector3;
using Matrix4 = OpenTK.Matrix4;
using Color4 = OpenTK.Graphics.Color4;

namespace BraveTro
{
    /// <summary>
    /// 3D displayer control
    /// </summary>
    public partial class MPDisplayer3D : UserControl
    {
        /// <summary>
        /// Packs up to two candidate triangles per grid slot into m_ElementArray, keeping only
        /// those flagged valid, then uploads all GPU buffers and redraws. Each input index array
        /// needs 3*m_Size entries and each flag array m_Size entries. m_ElementArray is written
        /// through raw pointers with no bounds check, so it must hold up to 6*m_Size entries.
        /// </summary>
        private unsafe void CommitModel(uint[] ElementArrTmp1, bool[] ElementValidTmp1, uint[] ElementArrTmp2, bool[] ElementValidTmp2)
        {
            // Running count of packed indices, always a multiple of 3. Example: m_Size=2,
            // valid1={true,false}, valid2={true,true} gives 9 indices (arr1[0..2], arr2[0..2],
            // arr2[3..5]).
            int tmpEleDispCount = 0;
            fixed (bool* pTmpEleValid1 = ElementValidTmp1, pTmpEleVali2 = ElementValidTmp2) {
                fixed (uint* pTmpEleArr1 = ElementArrTmp1, pTmpEleArr2 = ElementArrTmp2,
                             pMTmpEleArr = m_ElementArray) {
                    int i = 0, o = 0;
                    for (i = 0; i < m_Size; i++) {
                        // Slot i owns the three consecutive indices starting at i*3 in both input
                        // arrays.
                        o = i * 3;
                        if (pTmpEleValid1[i]) {
                            pMTmpEleArr[tmpEleDispCount] = pTmpEleArr1[o]; pMTmpEleArr[tmpEleDispCount + 1] = pTmpEleArr1[o + 1]; pMTmpEleArr[tmpEleDispCount + 2] = pTmpEleArr1[o + 2];
                            tmpEleDispCount += 3;
                        }
                        if (pTmpEleVali2[i]) {
                            pMTmpEleArr[tmpEleDispCount] = pTmpEleArr2[o]; pMTmpEleArr[tmpEleDispCount + 1] = pTmpEleArr2[o + 1]; pMTmpEleArr[tmpEleDispCount + 2] = pTmpEleArr2[o + 2];
                            tmpEleDispCount += 3;
                        }
                    }
                }
            }
            // Both fields name the same array, so the display data is the packed array itself.
            m_ElementArrayDisplay = m_ElementArray;
            m_ElementDisplayCount = tmpEleDispCount;

            // GL calls must run on the thread that owns the control and its context, so the upload
            // is marshalled with Invoke. Any exception from the upload or the Invoke is swallowed.
            try {
                Action tmpAction = delegate() {
                    GL.BindBuffer(BufferTarget.ArrayBuffer, VboID);
                    // Byte size is 12 per Vector3 (three 4-byte floats). BufferSubData only
                    // overwrites storage, so each buffer must already be allocated at least this
                    // large.
                    GL.BufferSubData<Vector3>(BufferTarget.ArrayBuffer, (IntPtr)0, (IntPtr)(m_PointCloud.Length * 3 * 4), m_PointCloud);
                    GL.BindBuffer(BufferTarget.ArrayBuffer, CboID);
                    GL.BufferSubData<Color4>(BufferTarget.ArrayBuffer, (IntPtr)0, (IntPtr)(m_PointColor.Length * BlittableValueType.StrideOf<Color4>(m_PointColor)), m_PointColor);
                    if (m_UseNormVector) {
                        GL.BindBuffer(BufferTarget.ArrayBuffer, NboID);
                        GL.BufferSubData<Vector3>(BufferTarget.ArrayBuffer, (IntPtr)0, (IntPtr)(m_NormCloud.Length * 3 * 4), m_NormCloud);
                    }
                    GL.BindBuffer(BufferTarget.ElementArrayBuffer, EboID);
                    // Only the packed prefix is uploaded: 4 bytes per uint index times
                    // m_ElementDisplayCount.
                    GL.BufferSubData<uint>(BufferTarget.ElementArrayBuffer, (IntPtr)0, (IntPtr)(m_ElementDisplayCount * 4), m_ElementArrayDisplay);
                    // Line buffers are refreshed only when all three line arrays exist and line
                    // drawing is on.
                    if (m_LinePointCloud != null && m_LineColor != null && m_ElementArray_line != null) {
                        if (DrawLineEnable) {
                            GL.BindBuffer(BufferTarget.ArrayBuffer, VboID_line);
                            GL.BufferSubData<Vector3>(BufferTarget.ArrayBuffer, (IntPtr)0, (IntPtr)(m_LinePointCloud.Length * 3 * 4), m_LinePointCloud);
                            GL.BindBuffer(BufferTarget.ArrayBuffer, CboID_line);
                            GL.BufferSubData<Color4>(BufferTarget.ArrayBuffer, (IntPtr)0, (IntPtr)(m_LineColor.Length * BlittableValueType.StrideOf<Color4>(m_LineColor)), m_LineColor);
                            GL.BindBuffer(BufferTarget.ElementArrayBuffer, EboID_line);
                            GL.BufferSubData<uint>(BufferTarget.ElementArrayBuffer, (IntPtr)0, (IntPtr)(m_ElementDisplayCount * 4), m_ElementArrayDisplay);
                        }
                    }
                    // Drawing here shows the new model at once instead of waiting for a paint
                    // message.
                    mGlControl_render();
                };
                this.Invoke(tmpAction);
            }
            catch { }
        }

        private void mGlControl_Paint(object sender, PaintEventArgs e)
        {
            // Paint can arrive before the GL context is set up, so nothing is drawn until m_Loaded
            // is true.
            if (!m_Loaded) return;
            mGlControl.MakeCurrent();
            mGlControl_render();
        }

        #region Change view

        /// <summary>
        /// Assigning this property is how every handler applies a camera change. It stores the
        /// struct, mirrors each field to its text box with three decimals, and reloads the GL
        /// modelview matrix, so a GL context must be current.
        /// </summary>
        public ViewMatrixStruct ViewMatrix
        {
            get { return m_ViewMatrix; }
            set
            {
                m_ViewMatrix = value;

                XTransTbx.Text = value.XTrans.ToString("F3");
                YTransTbx.Text = value.YTrans.ToString("F3");
                ZoomTbx.Text = value.Zoom.ToString("F3");
                ERXTbx.Text = value.EyeXRotDeg.ToString("F3");
                ERYTbx.Text = value.EyeYRotDeg.ToString("F3");
                ERZTbx.Text = value.EyeZRotDeg.ToString("F3");
                ORXTbx.Text = value.ObjXRotDeg.ToString("F3");
                ORYTbx.Text = value.ObjYRotDeg.ToString("F3");
                ORZTbx.Text = value.ObjZRotDeg.ToString("F3");
                ApplyViewMatrix();
            }
        }

        /// <summary>
        /// Builds the modelview matrix from the view struct. The eye sits at (-XTrans, -YTrans,
        /// 4*Zoom), so Zoom 30 puts it at Z=120.
        /// </summary>
        private void ApplyViewMatrix()
        {
            float eyeX = -m_ViewMatrix.XTrans, eyeY = -m_ViewMatrix.YTrans, eyeZ = 4 * m_ViewMatrix.Zoom;
            // Degrees to radians, e.g. 90 degrees becomes pi/2.
            float eyeXRotRad = (float)(m_ViewMatrix.EyeXRotDeg / 180f * Math.PI), eyeYRotRad = (float)(m_ViewMatrix.EyeYRotDeg / 180f * Math.PI), eyeZRotRad = (float)(m_ViewMatrix.EyeZRotDeg / 180f * Math.PI); 
            float distToTurnPoint = -1000;
            // The look-at target lies 1000 units from the pan offset in the direction set by the
            // eye X and Y angles. With both at zero it is (-XTrans, -YTrans, -1000), so the camera
            // looks straight down -Z.
            float lookAtX = (float)(distToTurnPoint * Math.Cos(eyeXRotRad) * Math.Sin(eyeYRotRad) - m_ViewMatrix.XTrans), lookAtY = (float)(-distToTurnPoint * Math.Sin(eyeXRotRad) - m_ViewMatrix.YTrans),
                lookAtZ = (float)(distToTurnPoint * Math.Cos(eyeXRotRad) * Math.Cos(eyeYRotRad));
            // The up vector turns in the XY plane by the eye Z angle. At 0 it is (0,1,0); at 90
            // degrees it is (1,0,0).
            float upVecX = (float)Math.Sin(eyeZRotRad), upVecY = (float)Math.Cos(eyeZRotRad), upVecZ = 0;
            float objXAngle = m_ViewMatrix.ObjXRotDeg, objYAngle = m_ViewMatrix.ObjYRotDeg, objZAngle = m_ViewMatrix.ObjZRotDeg;

            Matrix4 tmpMtx = Matrix4.LookAt(eyeX, eyeY, eyeZ, lookAtX, lookAtY, lookAtZ, upVecX, upVecY, upVecZ);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadMatrix(ref tmpMtx);

            // Object rotations are multiplied after LookAt. In fixed-function GL the last call (Z)
            // acts on vertices first, then Y, then X.
            GL.Rotate(m_ViewMatrix.ObjXRotDeg, 1, 0, 0);
            GL.Rotate(m_ViewMatrix.ObjYRotDeg, 0, 1, 0);
            GL.Rotate(m_ViewMatrix.ObjZRotDeg, 0, 0, 1);
        }

        private void RecoverFromViewPoseMatrix()
        {

        }


        /// <summary>
        /// Clears colour and depth, draws the mesh if any indices are packed, and presents the back
        /// buffer.
        /// </summary>
        private void mGlControl_render()
        {
            if (!m_Loaded) return;
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
            // On the first frame the current view is pushed through the ViewMatrix setter so the
            // text boxes and modelview matrix are set once the context is ready.
            if (IsFirstRender) {
                ViewMatrix = m_ViewMatrix;
                IsFirstRender = false;
            }


            if (m_ElementArrayDisplay != null && m_ElementDisplayCount != 0)
                Draw3DModel();

            mGlControl.SwapBuffers();
        }


        /// <summary>
        /// Draws the packed triangles from the bound VBOs with client-state arrays, plus the line
        /// overlay if it is on.
        /// </summary>
        private void Draw3DModel()
        {
            // Sets the current GL colour. While the color array is enabled, per-vertex colours
            // take its place.
            GL.Color3(Color.Silver);
            // Clockwise winding is treated as front-facing, which matters once lighting uses the
            // normals.
            GL.FrontFace(FrontFaceDirection.Cw);
            switch (m_ModelPolygon) {
                case MPModelPolygonType.Point:
                    GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Point);
                    break;
                case MPModelPolygonType.Line:
                    GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Line);
                    break;
                case MPModelPolygonType.Fill:
                    GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Fill);
                    break;
            }

            // Enable vertices
            GL.EnableClientState(ArrayCap.VertexArray);
            GL.EnableClientState(ArrayCap.ColorArray);

            // Bind vertex data
            GL.BindBuffer(BufferTarget.ArrayBuffer, VboID);
            GL.VertexPointer(3, VertexPointerType.Float, 0, new IntPtr(0));

            // Bind color data
            GL.BindBuffer(BufferTarget.ArrayBuffer, CboID);
            // The stride is the Color4 size, four floats per vertex, matching the RGBA data
            // uploaded in CommitModel.
            GL.ColorPointer(4, ColorPointerType.Float, BlittableValueType.StrideOf<Color4>(m_PointColor), new IntPtr(0));

            // Normals take part only when the normal buffer was filled. GL_NORMALIZE rescales them
            // to unit length before lighting, so unnormalised input is accepted.
            if (m_UseNormVector) {
                GL.Enable(EnableCap.Normalize);
                GL.Enable(EnableCap.Lighting);
                GL.EnableClientState(ArrayCap.NormalArray);
                GL.BindBuffer(BufferTarget.ArrayBuffer, NboID);
                GL.NormalPointer(NormalPointerType.Float, 0, new IntPtr(0));
            }
            else {
                // Lighting and the normal array are turned off explicitly because the GL state set
                // by an earlier frame persists.
                GL.Disable(EnableCap.Normalize);
                GL.Disable(EnableCap.Lighting);
                GL.DisableClientState(ArrayCap.NormalArray);
            }

            GL.BindBuffer(BufferTarget.ElementArrayBuffer, EboID);
            // The count is the number of indices, not triangles; 9 indices draw 3 triangles.
            GL.DrawElements(PrimitiveType.Triangles, m_ElementDisplayCount, DrawElementsType.UnsignedInt, IntPtr.Zero);

            // Draw lines
            if (mDrawLineEnable) {
                GL.BindBuffer(BufferTarget.ArrayBuffer, VboID_line);
                GL.VertexPointer(3, VertexPointerType.Float, 0, new IntPtr(0));
                GL.BindBuffer(BufferTarget.ArrayBuffer, CboID_line);
                GL.ColorPointer(4, ColorPointerType.Float, BlittableValueType.StrideOf<Color4>(m_LineColor), new IntPtr(0));
                GL.BindBuffer(BufferTarget.ElementArrayBuffer, EboID_line);
                GL.DrawElements(PrimitiveType.Lines, m_ElementDisplayCount, DrawElementsType.UnsignedInt, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Cross product of (p0-p1) and (p0-p2), giving the triangle's normal. Its length is twice
        /// the triangle area, and it is not normalised. Swapping p1 and p2 flips its sign.
        /// </summary>
        private void CalNormFromPointSafe(out Vector3 norm, Vector3 p0, Vector3 p1, Vector3 p2)
        {
            float x1 = p0.X - p1.X, y1 = p0.Y - p1.Y, z1 = p0.Z - p1.Z;
            float x2 = p0.X - p2.X, y2 = p0.Y - p2.Y, z2 = p0.Z - p2.Z;
            norm.X = y1 * z2 - z1 * y2;
            norm.Y = z1 * x2 - x1 * z2;
            norm.Z = x1 * y2 - y1 * x2;
        }

        /// <summary>
        /// Resets rotation and pan, then applies the result through ViewMatrix.
        /// </summary>
        private void SetDefaultView()
        {
            m_ViewMatrix.EyeXRotDeg = 0;
            m_ViewMatrix.EyeYRotDeg = 0;
            m_ViewMatrix.EyeZRotDeg = 0;
            m_ViewMatrix.ObjXRotDeg = 0;
            // In the special view mode the object starts turned 180 degrees about Y and Z instead
            // of 0.
            if (!inUsingSpecialViewMatrix) {
                m_ViewMatrix.ObjYRotDeg = 0;
                m_ViewMatrix.ObjZRotDeg = 0;
            }
            else {
                m_ViewMatrix.ObjYRotDeg = 180;
                m_ViewMatrix.ObjZRotDeg = 180;
            }
            m_ViewMatrix.XTrans = 0;
            m_ViewMatrix.YTrans = 0;
            // The start distance scales with the device FOV. FOV 100 gives Zoom 30, so the eye is
            // at Z=120.
            m_ViewMatrix.Zoom = m_DeviceFOV * 0.30f;
            ViewMatrix = m_ViewMatrix;
        }

        #endregion

        #region Mouse & Key events

        /// <summary>
        /// Resets the viewport to the new size and records the time so MouseMove ignores drag
        /// deltas for 100 ms.
        /// </summary>
        private void mGlControl_Resize(object sender, EventArgs e)
        {
            if (!m_Loaded) return;
            mGlControl.MakeCurrent();
            SetupViewport();
            mGlControl.Invalidate();
            m_LastResizeTime = DateTime.Now;
        }

        /// <summary>
        /// Stores the press position as the first drag reference.
        /// </summary>
        private void mGlControl_MouseDown(object sender, MouseEventArgs e)
        {
            m_LastPos = e.Location;
            // The middle button resets the view. With Shift held, only the eye rotations are
            // cleared, keeping object rotation, pan and zoom.
            if (e.Button == MouseButtons.Middle) {
                if (!m_IsShiftPressed) {
                    SetDefaultView();
                }
                else {
                    m_ViewMatrix.EyeXRotDeg = 0;
                    m_ViewMatrix.EyeYRotDeg = 0;
                    m_ViewMatrix.EyeZRotDeg = 0;
                }
                ViewMatrix = m_ViewMatrix;
                mGlControl.Invalidate();
            }
            else if (e.Button == MouseButtons.Left) {
                // Button flags, not e.Button in MouseMove, decide the drag mode, so both buttons
                // can be held together.
                m_IsMouseLeftBtnPressed = true;
            }
            else if (e.Button == MouseButtons.Right) {
                m_IsMouseRightBtnPressed = true;
            }
        }

        private void mGlControl_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left) {
                m_IsMouseLeftBtnPressed = false;
            }
            else if (e.Button == MouseButtons.Right) {
                m_IsMouseRightBtnPressed = false;
            }
        }

        /// <summary>
        /// Key flags are tracked by hand because the wheel and drag logic reads them between
        /// events. Other keys are ignored.
        /// </summary>
        private void mGlControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ShiftKey)
                m_IsShiftPressed = true;
            else if (e.KeyCode == Keys.ControlKey)
                m_IsCtrlPressed = true;
            else if (e.KeyCode == Keys.CapsLock)
                m_IsCapsLockPressed = true;
        }

        private void mGlControl_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ShiftKey)
                m_IsShiftPressed = false;
            else if (e.KeyCode == Keys.ControlKey)
                m_IsCtrlPressed = false;
            else if (e.KeyCode == Keys.CapsLock)
                m_IsCapsLockPressed = false;
        }

        /// <summary>
        /// Turns drags into camera changes, reports the hovered grid point, and always measures
        /// movement from m_LastPos.
        /// </summary>
        private void mGlControl_MouseMove(object sender, MouseEventArgs e)
        {
            float diffX = e.Location.X - m_LastPos.X, diffY = e.Location.Y - m_LastPos.Y;
            // Ctrl alone (exact modifier match) cuts the step to 1/20 for fine control.
            if (Control.ModifierKeys == Keys.Control) { diffX /= 20f; diffY /= 20f; }
            if ((DateTime.Now - m_LastResizeTime).TotalMilliseconds < 100) return; // Block down when resize window

            // The hover callback fires on every move, buttons or not, once a point mask exists.
            if (SelPointChangedCallBack != null && m_PointMask != null) {
                float err;
                Point result = ConvertScreenToWorldIndex(out err, e.X, e.Y, fastSearch: true);
                SelPointChangedCallBack(result);
            }

            // Both buttons held: a horizontal drag spins the object about Z.
            if (m_IsMouseLeftBtnPressed && m_IsMouseRightBtnPressed) {
                rotateBy(0, 0, diffX);
            }
            else if (m_IsMouseLeftBtnPressed) {
                // With Shift the eye orbits at 1/10 speed; vertical drag maps to the eye X angle
                // and horizontal to the eye Y angle.
                if (ModifierKeys == Keys.Shift)
                    rotateEyeBy(diffY / 10f, diffX / 10f, 0);
                else if (m_IsCapsLockPressed)
                    rotateBy(0, 0, diffX);
                else
                    rotateBy(diffY, diffX, 0);
            }
            else if (m_IsMouseRightBtnPressed) {
                // Panning scales with Zoom so the image follows the cursor at any distance. Zoom
                // 30 and a 100 px drag give 0.006*100*30 = 18 units. Y is negated because screen Y
                // grows downward.
                translationBy(0.006f * diffX * m_ViewMatrix.Zoom, -0.006f * diffY * m_ViewMatrix.Zoom);
            }
            else
                return;
            // Reached only while dragging. Plain hover returns earlier, so m_LastPos keeps the
            // press point until the first drag move.
            m_LastPos = e.Location;
            ViewMatrix = m_ViewMatrix;
            mGlControl.Invalidate();
        }

        /// <summary>
        /// Casts a ray from cursor pixel (x,y) through the current projection and modelview.
        /// Returns the grid cell (column, row) of the masked point closest to the ray, with err as
        /// that distance. If no masked point is found, it returns (0,0) and err is
        /// sqrt(float.MaxValue). Point arrays are indexed row-major as i + j*m_Width.
        /// </summary>
        private Point ConvertScreenToWorldIndex(out float err, int x, int y, bool fastSearch = true)
        {
            // Unit steps right, up, left and down, used to probe outward along the axes.
            Point[] RectPoints = new Point[4] { new Point(1, 0), new Point(0, -1), new Point(-1, 0), new Point(0, 1) };
            int[] Matrix4Param = new int[4];
            // The reflection of the world coordinates
            Matrix4 projection, modelView;
            GL.GetFloat(GetPName.ModelviewMatrix, out modelView);
            GL.GetFloat(GetPName.ProjectionMatrix, out projection);
            GL.GetInteger(GetPName.Viewport, Matrix4Param);

            // Normalized the screen coordinate [-1, 1]
            Vector4 screenSpace = new Vector4(2.0f * x / (Matrix4Param[2] - 1f) - 1,
                -(2.0f * y / (Matrix4Param[3] - 1f) - 1), 0, 1);

            Vector4 _v = UnProject(ref projection, modelView, screenSpace); // 左手坐标系 v为屏幕的近裁面的坐标
            screenSpace.Z = 0.96f; // 与field的far平面表示屏幕的坐标 –1.0表示屏幕上的点在观察坐标系里离照相机最近，0.96表示最远
            Vector4 _w = UnProject(ref projection, modelView, screenSpace);

            // A is the ray origin on the near plane and v the unit direction toward the far
            // sample.
            Vector3 A = _v.Xyz, v = _w.Xyz - _v.Xyz; // k1, k2, v: Start point, Direction vector of the viewpoint-vertex line
            v.Normalize();

            int width = (int)m_Width, height = (int)m_Height;
            Size FirstBias = new Size(0, 0);
            Point[] RoundRectPoints = new Point[4] { new Point(width / 4, height / 4) + FirstBias,
            new Point(3 * width / 4, height / 4) + FirstBias, new Point(width / 4, 3 * height / 4) + FirstBias,
            new Point(3 * width / 4, 3 * height / 4) + FirstBias }; // For searching points
            width /= 2; height /= 2; // For mouse picking
            float minDist = float.MaxValue;
            int rx = 0, ry = 0;

            // Find the nearest point in the model project from the eye of the view to the mouse point
            // Fast search
            bool searchInConinue = true;
            if (fastSearch) {
                // 二分查找思想，优化：搜索起点为图形的中心
                Point centerPoint = new Point((int)m_Width / 2, (int)m_Height / 2);
                // A hit closer than n=4 pixel pitches (m_DeviceDx*4) ends the jump phase.
                int cnt = 0, n = 4; float delta = m_DeviceDx * n, deltaSquare = delta * delta;
                while (searchInConinue) {
                    cnt++;
                    searchInConinue = false;

                    int i = centerPoint.X, j = centerPoint.Y, cc = 0;
                    i = i < 0 ? 0 : i; i = i >= m_Width ? (int)m_Width - 1 : i;
                    j = j < 0 ? 0 : j; j = j >= m_Height ? (int)m_Height - 1 : j;
                    Int64 index = i + j * m_Width;
                    int nowI = i, nowJ = j;
                    // Probes outward from the centre along alternating axes at growing distance:
                    // cc=1 goes to row j-1, cc=2 to column i-2, cc=3 to row j+3, cc=4 to column
                    // i+4, for up to m_Width probes. Out-of-grid probes are skipped and keep the
                    // previous index.
                    while (!m_PointMask[index] && cc < m_Width) {
                        cc++;
                        i = nowI + cc * RectPoints[cc % 4].X;
                        j = nowJ + cc * RectPoints[cc % 4].Y;
                        if (i < 0 || i >= m_Width || j < 0 || j >= m_Height) continue;
                        index = i + j * m_Width;
                    }
                    if (m_PointMask[index]) {
                        Vector3 p = m_PointCloud[index];
                        // t is the projection of (p-A) on v, so A+t*v is the ray point closest to
                        // p, and DistVector is the gap between them.
                        float t = Vector3.Dot(p, v) - Vector3.Dot(A, v);
                        Vector3 DistVector = A + t * v - p;
                        float distSquare = DistVector.X * DistVector.X + DistVector.Y * DistVector.Y + DistVector.Z * DistVector.Z;
                        if (distSquare < deltaSquare) {
                            // Close enough: scan columns i-n..i+n and rows j-n..j+n-1 around the
                            // hit for the exact minimum, then stop.
                            for (int k = -n + i; k <= n + i; k++)
                                for (int l = -n + j; l < n + j; l++) {
                                    if (k < 0 || k >= m_Width || l < 0 || l >= m_Height) continue;
                                    index = k + l * m_Width;
                                    if (m_PointMask[index]) {
                                        p = m_PointCloud[index];
                                        t = Vector3.Dot(p, v) - Vector3.Dot(A, v);
                                        DistVector = A + t * v - p;
                                        distSquare = DistVector.X * DistVector.X + DistVector.Y * DistVector.Y + DistVector.Z * DistVector.Z;
                                        if (distSquare < minDist) {
                                            minDist = distSquare;
                                            rx = k; ry = l;
                                        }
                                    }
                                }
                            searchInConinue = false;
                        }
                        else if (distSquare < minDist) {
                            minDist = distSquare;
                            rx = i; ry = j;
                            int distX = (int)Math.Round(DistVector.X / m_DeviceDx), distY = -(int)Math.Round(DistVector.Y / m_DeviceDx);
                            centerPoint = new Point(i + distX, j + distY);
                            searchInConinue = true;
                        }
                    }
                }
            }
            // Slow search: O(n)
            else {
                // Exhaustive scan over every grid cell, for when accuracy matters more than speed.
                for (int i = 0; i < m_Width; i++)
                    for (int j = 0; j < m_Height; j++) {
                        Int64 index = i + j * m_Width;
                        if (m_PointMask[index]) {
                            Vector3 p = m_PointCloud[index];
                            float t = Vector3.Dot(p, v) - Vector3.Dot(A, v);
                            Vector3 DistVector = A + t * v - p;
                            float distSquare = DistVector.X * DistVector.X + DistVector.Y * DistVector.Y + DistVector.Z * DistVector.Z;
                            if (distSquare < minDist) {
                                minDist = distSquare;
                                rx = i; ry = j;
                                searchInConinue = true;
                            }
                        }
                    }
            }

            err = (float)Math.Sqrt(minDist);

            return new Point(rx, ry);
        }

        /// <summary>
        /// Maps a clip-space point back to world space through the inverted projection, then the
        /// inverted view. It divides by W unless W is within float.Epsilon of zero, in which case
        /// the point is returned undivided.
        /// </summary>
        private Vector4 UnProject(ref Matrix4 projection, Matrix4 view, Vector4 vec)
        {
            Matrix4 viewInv = Matrix4.Invert(view);
            Matrix4 projInv = Matrix4.Invert(projection);
            Vector4.Transform(ref vec, ref projInv, out vec);
            Vector4.Transform(ref vec, ref viewInv, out vec);
            if (vec.W > float.Epsilon || vec.W < -float.Epsilon) {
                vec.X = vec.X / vec.W; vec.Y = vec.Y / vec.W; vec.Z = vec.Z / vec.W;
            }
            return vec;
        }

        /// <summary>
        /// Wheel zoom with a step that scales with the distance to the point under the cursor, so
        /// far points close in fast and near ones slowly. With Shift, it turns the eye about Z
        /// instead.
        /// </summary>
        private void mGlControl_MouseWheel(object sender, MouseEventArgs e)
        {
            int delta = 0; float nearDist = 0, deltaDist = 0, err;
            Point pCoord = new Point(); Matrix4 Matrix44, Matrix45;
            Vector4 tmpV4P = new Vector4(); bool isExceptional = false;
            int[] Matrix4Param = new int[4];
            try {
                m_LastPos = e.Location;
                // Takes focus so KeyDown and KeyUp on this control keep the Shift, Ctrl and
                // CapsLock flags current.
                this.Focus();
                // Returning here, or at the index check below, skips zooming entirely, unlike an
                // exception, which falls through to the minimum step.
                if (!m_Loaded || m_PointMask == null) return;
                if (ModifierKeys == Keys.Shift) {
                    if (e.Delta > 0) {
                        // One notch turns the eye 1 degree, or 0.1 degree while Ctrl is held.
                        m_ViewMatrix.EyeZRotDeg += m_IsCtrlPressed ? 0.1f : 1f;
                    }
                    else {
                        m_ViewMatrix.EyeZRotDeg -= m_IsCtrlPressed ? 0.1f : 1f;
                    }
                    ViewMatrix = m_ViewMatrix;
                    mGlControl.Invalidate();
                    return;
                }

                // Wheel forward (positive Delta) gives -1, which lowers Zoom and moves the eye
                // closer.
                delta = e.Delta > 0 ? -1 : 1;
                pCoord = new Point(m_LastPos.X, m_LastPos.Y);
                Point ij = ConvertScreenToWorldIndex(out err, pCoord.X, pCoord.Y);
                int FindPointIndex = (int)(ij.X + ij.Y * m_Width);
                if (FindPointIndex < 0 || FindPointIndex >= m_PointCloud.Length) return;
                tmpV4P.X = m_PointCloud[FindPointIndex].X; tmpV4P.Y = m_PointCloud[FindPointIndex].Y; tmpV4P.Z = m_PointCloud[FindPointIndex].Z;
                tmpV4P.W = 1.0f;
                GL.GetFloat(GetPName.ModelviewMatrix, out Matrix44);
                GL.GetFloat(GetPName.ProjectionMatrix, out Matrix45);
                GL.GetInteger(GetPName.Viewport, Matrix4Param);
                Vector4.Transform(ref tmpV4P, ref Matrix44, out tmpV4P);
                // Eye-space distance to the picked point, less the near-plane distance.
                nearDist = (float)Math.Sqrt((tmpV4P.X * tmpV4P.X + tmpV4P.Y * tmpV4P.Y + tmpV4P.Z * tmpV4P.Z)) - perspectiveNear;

                // Since the eye sits at 4*Zoom, a Zoom step of nearDist/20 moves the eye
                // nearDist/5. With the point 105 away and near plane 5, nearDist is 100, the Zoom
                // step is 5 and the eye moves 20.
                deltaDist = delta * nearDist / 5 / 4f;
            }
            catch { isExceptional = true; }
            // Minimum step so the zoom never stalls near a surface or after an exception. FOV 100
            // gives 0.1.
            if (Math.Abs(deltaDist) < m_DeviceFOV * 0.001f) deltaDist = delta * m_DeviceFOV * 0.001f;
            if (ModifierKeys == Keys.Control) deltaDist /= 20;

            zoomBy(deltaDist);
            ViewMatrix = m_ViewMatrix;
            mGlControl.Invalidate();
        }

        private void rotateBy(float xAngle, float yAngle, float zAngle)
        {
            m_ViewMatrix.ObjXRotDeg += xAngle;
            m_ViewMatrix.ObjYRotDeg += yAngle;
            m_ViewMatrix.ObjZRotDeg += zAngle;
        }

        private void rotateEyeBy(float xAngle, float yAngle, float zAngle)
        {
            m_ViewMatrix.EyeXRotDeg += xAngle;
            m_ViewMatrix.EyeYRotDeg += yAngle;
            m_ViewMatrix.EyeZRotDeg += zAngle;
        }

        /// <summary>
        /// The pan direction flips when Zoom is zero or negative.
        /// </summary>
        private void translationBy(float x, float y)
        {
            var direction = m_ViewMatrix.Zoom > 0 ? 1 : -1;
            m_ViewMatrix.XTrans += direction * x;
            m_ViewMatrix.YTrans += direction * y;
        }

        /// <summary>
        /// Zoom changes are dropped, not clamped, once they would fall below -220. Zoom -219 with
        /// step -2 stays at -219.
        /// </summary>
        private void zoomBy(float z)
        {
            float tmpZoom = m_ViewMatrix.Zoom + z;
            if (tmpZoom < -220) return;
            m_ViewMatrix.Zoom = tmpZoom;
        }

        #endregion

        #region Display 3D settings

        private void SettingsExpandBtn_Click(object sender, EventArgs e)
        {
            Display3DSettingsTbc.Visible = !Display3DSettingsTbc.Visible;
            // Flips Visible off and straight back on, so after the settings panel toggles this
            // control ends with the same visibility.
            this.Visible = !this.Visible; this.Visible = !this.Visible;
        }

        /// <summary>
        /// CheckedChanged fires on the button being cleared as well, so only the newly checked
        /// button sets the texture.
        /// </summary>
        private void TextureGrayRbt_CheckedChanged(object sender, EventArgs e)
        {
            if (TextureGrayRbt.Checked) ModelTexture = MPModelTextureType.GrayImage;
        }

        private void TextureColorDepthRbt_CheckedChanged(object sender, EventArgs e)
        {
            if (TextureColorDepthRbt.Checked) ModelTexture = MPModelTextureType.ColorDepthImage;
        }

        private void TextureMixedRbt_CheckedChanged(object sender, EventArgs e)
        {
            if (TextureMixedRbt.Checked) ModelTexture = MPModelTextureType.GrayAndColorDepthMixed;
        }

        /// <summary>
        /// Reads the colour-depth range in the current culture's number format and rebuilds the
        /// model. A parse failure or min &gt;= max shows a message and leaves the range unchanged.
        /// </summary>
        private void SetRangeBtn_Click(object sender, EventArgs e)
        {
            float tmpMin, tmpMax;
            try {
                tmpMin = float.Parse(RangeMinTbx.Text);
                tmpMax = float.Parse(RangeMaxTbx.Text);
            }
            catch { MessageBox.Show("Invalid input, shoud be float and min < max."); return; }

            if (tmpMin >= tmpMax) {
                MessageBox.Show("Invalid input, shoud be float and min < max.");
                return;
            }

            ColorDepthImageMin = tmpMin;
            ColorDepthImageMax = tmpMax;
            Update3DModel();
        }

        /// <summary>
        /// Each setting checkbox forwards its state straight to the matching property, which
        /// applies the change.
        /// </summary>
        private void UseNormCkb_CheckedChanged(object sender, EventArgs e)
        {
            UseNormVector = UseNormCkb.Checked;
        }

        private void SpecularReflectionCkb_CheckedChanged(object sender, EventArgs e)
        {
            SpecularReflection = SpecularReflectionCkb.Checked;
        }

        private void EnableDisplayFilterCkb_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisplayFilter = EnableDisplayFilterCkb.Checked;
        }
        #endregion
    }
}
