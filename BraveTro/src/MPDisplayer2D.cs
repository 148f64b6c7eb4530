/*
 * A WinForms control that draws a bitmap scaled by a zoom factor at an origin offset. Left-drag
 * pans, the wheel zooms about the cursor and a middle click refits the image. Mouse moves report
 * the bitmap pixel under the cursor through PixelCordChange and CurPixelCord. Painting, refitting
 * and hit-testing all share m_Zoom and m_ImageOrigin, and Binning doubles the drawn size.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BraveTro
{
    public partial class MPDisplayer2D : UserControl
    {
        /// <summary>
        /// Screen pixels per bitmap pixel, before the binning factor of two is applied.
        /// </summary>
        private float m_Zoom = 1;
        private Point MoveStartPoint;
        private Point m_ImageOrigin = new Point(0, 0);
        private Bitmap m_Bitmap = null;
        private Boolean m_Binning = false;
        /// <summary>
        /// True only while Paint is drawing the bitmap.
        /// </summary>
        public Boolean InPainting = false;

        public MPDisplayer2D()
        {
            InitializeComponent();
            // Double-buffered user painting draws each redraw off-screen first, so the repeated
            // Invalidate calls during pan and zoom do not flicker.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
        }
        private Boolean IsUnderMove = false;

        public float Zoom
        {
            get { return m_Zoom; }
            set
            {
                // A value above 180000 is ignored and the previous zoom is kept. There is no lower
                // bound.
                if (value > 180000) return;
                m_Zoom = value;
            }
        }
        public Point ImageOrigin
        {
            get { return m_ImageOrigin; }
            set { m_ImageOrigin = value; }
        }
        public Bitmap Bitmap
        {
            get { return m_Bitmap; }
            set
            {
                // The view is refitted only when a bitmap replaces none, so swapping in a new
                // bitmap keeps the user's zoom and pan. Setting null stores it without a repaint.
                Boolean JustReloaded = m_Bitmap == null;
                m_Bitmap = value;
                if (value == null) return;
                if(JustReloaded) ResetView();
                this.Invalidate();
            }
        }
        public Boolean Binning
        {
            get { return m_Binning; }
            set
            {
                // Neither repaints nor refits the view. The change shows at the next paint.
                m_Binning = value;
            }
        }
        private void MPDisplayer2D_Paint(object sender, PaintEventArgs e)
        {
            if (m_Bitmap == null) return; InPainting=true;
            Graphics g = e.Graphics;

            g.InterpolationMode = InterpolationMode.NearestNeighbor;
            g.SmoothingMode = SmoothingMode.HighSpeed;

            // The drawn size is width × zoom × binning factor. For example, a 100-pixel-wide
            // bitmap at zoom 1.5 with binning is drawn 300 pixels wide.
            g.DrawImage(m_Bitmap, m_ImageOrigin.X, m_ImageOrigin.Y, m_Bitmap.Width * m_Zoom * (m_Binning ? 2 : 1), m_Bitmap.Height * m_Zoom * (m_Binning ? 2 : 1));
            InPainting = false;
        }

        private Point GetImagePosition(Point p)
        {
            int px;
            int py;
            // Ignores the binning factor and truncates. For example, p.X 250, origin 50 and zoom 2
            // give 100. The wheel handler only compares two results of this method, so those units
            // are consistent.
            px = (int)((p.X - m_ImageOrigin.X) / m_Zoom);
            py = (int)((p.Y - m_ImageOrigin.Y) / m_Zoom);
            return new Point(px, py);
        }

        private void ResetView()
        {
            // Fits the whole image and centres it. For example, a 594×413 control and a 200×100
            // bitmap without binning give zoom min(2.97, 4.13) = 2.97 and origin (0, (413−297)/2 =
            // 58). Max with 0 keeps the origin from going negative.
            Zoom = Math.Min(((float)this.Width)/(float)(m_Bitmap.Width *  (m_Binning ? 2 : 1)),((float)this.Height)/(float)(m_Bitmap.Height *  (m_Binning ? 2 : 1)));
            m_ImageOrigin = new Point(Math.Max((int)(((float)this.Width) - (m_Bitmap.Width * m_Zoom * (m_Binning ? 2 : 1))) / 2,0), Math.Max((int)(((float)this.Height) - (m_Bitmap.Height * m_Zoom * (m_Binning ? 2 : 1))) / 2,0)); ;
        }

        private void MPDisplayer2D_MouseWheel(object sender, MouseEventArgs e)
        {
            Point mouseImagePositionBefore = GetImagePosition(e.Location);
            float ParaA;
            // Each wheel event steps by ±10% whatever the size of Delta. Zoom 2 becomes 2.2 or
            // 1.8, and zooming in then out gives 1.98, not 2.
            ParaA = (float)((e.Delta > 0) ? 1 : -1);
            Zoom = (Zoom) * (ParaA * 0.1f + 1);
            Point mouseImagePositionAfter = GetImagePosition(e.Location);
            // Shifting the origin by the change in image position times the new zoom keeps the
            // point under the cursor in place, up to integer rounding. If the Zoom setter rejected
            // the value, both positions match and nothing moves.
            m_ImageOrigin = new Point(m_ImageOrigin.X + (int)((mouseImagePositionAfter.X - mouseImagePositionBefore.X) * m_Zoom), m_ImageOrigin.Y + (int)((mouseImagePositionAfter.Y - mouseImagePositionBefore.Y) * m_Zoom));
            HandledMouseEventArgs h = e as HandledMouseEventArgs;
            // Marks the wheel event handled so it is not processed further, such as by a scrolling
            // parent.
            if (h != null)
                h.Handled = true;
            this.Invalidate();
        }

        private void MPDisplayer2D_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                IsUnderMove = true;
                MoveStartPoint = e.Location;
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                ResetView();
                this.Invalidate();
            }
        }

        private void MPDisplayer2D_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left) IsUnderMove = false;
        }

        private void MPDisplayer2D_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsUnderMove)
            {
                Point CurPoint = e.Location;
                // Panning applies the delta since the last move and then resets the start point,
                // so deltas are not counted twice.
                m_ImageOrigin = new Point(m_ImageOrigin.X + CurPoint.X - MoveStartPoint.X, m_ImageOrigin.Y + CurPoint.Y - MoveStartPoint.Y);
                MoveStartPoint = CurPoint;
                this.Invalidate();
            }
            else
            {
                Point LastPosition = m_CurPixelCord;
                if (m_Bitmap != null)
                {
                    // Divides by the binning factor and rounds to nearest. For example, e.X 155,
                    // origin 50, zoom 2 with binning gives 105/2/2 = 26.25, so 26.
                    m_CurPixelCord.X = (int)(Math.Round(((float)e.X - m_ImageOrigin.X) / m_Zoom / (Binning ? 2 : 1)));
                    m_CurPixelCord.Y = (int)(Math.Round(((float)e.Y - m_ImageOrigin.Y) / m_Zoom / (Binning ? 2 : 1)));
                    if (m_CurPixelCord.X < 0 || m_CurPixelCord.Y < 0 || m_CurPixelCord.X >= m_Bitmap.Width || m_CurPixelCord.Y >= m_Bitmap.Height) m_CurPixelCord = new Point(-1, -1);
                }
                else m_CurPixelCord = new Point(-1, -1);
                // Fires only when the pixel changes, including entering or leaving the bitmap, and
                // not while dragging. The EventArgs is null, so handlers read CurPixelCord
                // instead.
                if (LastPosition != m_CurPixelCord) if (PixelCordChange != null) PixelCordChange(this, null);
            }
        }

        public event EventHandler PixelCordChange;

        /// <summary>
        /// (-1, -1) means no bitmap is set or the cursor is outside it.
        /// </summary>
        private Point m_CurPixelCord = new Point(-1,-1);
        public Point CurPixelCord
        {
            get { return m_CurPixelCord; }
        }
    }
}
