/*
 * Base for elements that are drawn and edited with the mouse; they share one static Graphics and
 * the same pens, brushes, handle size and font. Subclasses draw while holding GraphMutex. The Zoom
 * setter takes the same mutex while it rescales the shared sizes, so a paint holding it sees all
 * of them either before or after the change. The host wires the four callbacks, and Dispose clears
 * them.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using LanlaZa.Framework;
using LanlaZa.Algorithm;
using System.Drawing.Drawing2D;

namespace LanlaZa.UI
{
    /// <summary>
    /// 可视元素接口，绘图画刷，缩放倍数等。
    /// </summary>
    public abstract class VisualElement : IDisposable
    {
        protected static Pen Pen = new Pen(Color.FromArgb(255, 200, 0, 0), 1);
        protected static Pen PenPurple = new Pen(Color.FromArgb(255, 200, 0, 200), 1);
        protected static Pen HighlightSemiTransparentPen = new Pen(Color.FromArgb(160, 200, 0, 0), 1);
        protected static Brush Brush = new SolidBrush(Color.FromArgb(255, 200, 0, 0));
        protected static Brush HighlightSemiTransparentBrush = new SolidBrush(Color.FromArgb(80, 200, 0, 0));
        protected static Brush TransparentBrush = new SolidBrush(Color.FromArgb(0, 0, 0, 0));
        /// <summary>
        /// Handle square size in pixels. It starts at 4 and is recomputed only when Zoom changes,
        /// because setting the same value returns early.
        /// </summary>
        protected static int ModifierSize = 4;
        protected static int StrOffsetY = 25;
        protected static Font Font = new Font("Microsoft YaHei", 12);                                         // 操作区域字体

        private static float mZoom = 1;
        public static readonly Mutex GraphMutex = new Mutex();

        public static Graphics Graph { get; set; }

        public static float Zoom
        { 
            get { return mZoom; }
            set
            {
                if (mZoom == value)
                    return;
                GraphMutex.WaitOne();
                mZoom = value;
                // Sizes scale inversely with zoom and have floors. At zoom 0.5, ModifierSize is 24
                // and the pen width is Math.Round(2.5), which rounds to even, giving 2. At zoom 2,
                // ModifierSize is 6, the pen width is 1 and the font stays at its floor of 12.
                ModifierSize = Math.Max((int)Math.Round(12 / mZoom), 2);
                Pen.Width = Math.Max((int)Math.Round(1 / mZoom + 0.5), 1);
                HighlightSemiTransparentPen.Width = Pen.Width;
                PenPurple.Width = Math.Max((int)Math.Round(1 / mZoom + 0.5), 1);
                Font = new Font("Arial", Math.Max((int)Math.Round(12 / mZoom), 12));
                GraphMutex.ReleaseMutex();
            }
        }

        public CaptureMouse CaptureMouseCallback;
        public ReleaseMouse ReleaseMouseCallback;
        public SetCursor SetCursorCallback;
        public RepaintRegion RepaintRegionCallback;
        public delegate void CaptureMouse(VisualElement who);
        public delegate void ReleaseMouse(VisualElement who);
        public delegate void RepaintRegion(Rectangle rect);
        public delegate void SetCursor(Cursor cursor);
        protected bool Highlight;

        /// <summary>
        /// Defaults report no hit; each returns whether the element handled the event.
        /// </summary>
        public virtual bool MouseDown(Point graphicsPosition) => false;
        public virtual bool MouseUp(Point graphicsPosition) => false;
        public virtual bool MouseMove(Point graphicsPosition) => false;

        public abstract void Paint();
        public abstract bool IntersectsWith(Rectangle rect);
        public virtual void Dispose()
        {
            CaptureMouseCallback = null;
            ReleaseMouseCallback = null;
            SetCursorCallback = null;
            RepaintRegionCallback = null;
        }
    }
}
