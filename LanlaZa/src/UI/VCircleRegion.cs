/*
 * Draws a ring sector (a CircleRegion) and lets the user move and resize it with the mouse. The
 * entity is copied into mCurCircleRegionPaintObj, and all painting, hit-testing and dragging work
 * on that copy. A drag starts in MouseDown, which hit-tests with InRange and calls
 * Component_MouseDown. MouseMove then calls Component_MouseMove, which shifts the centre or
 * changes a radius on the copy. MouseUp writes the rounded results back to the entity in
 * Component_MouseUp. Paint stores each part's rectangle in componentRangeDict, and the Text entry
 * doubles as the last painted area for CallRepaint.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using LanlaZa.Framework;
using LanlaZa.Algorithm;
using System.Drawing.Drawing2D;
using MathNet.Numerics.LinearAlgebra.Double;

namespace LanlaZa.UI
{
    public class VCircleRegion : VisualElement
    {
        private CircleRegion mEntity;
        /// <summary>
        /// Screen rectangle of each part as last painted; the constructor creates the keys and
        /// Paint updates the values.
        /// </summary>
        private Dictionary<VRectangleComponentType, Rectangle> componentRangeDict = new Dictionary<VRectangleComponentType, Rectangle>();
        private VRectangleComponentType[] componentTypes;
        /// <summary>
        /// Working copy that is painted and edited during a drag; the entity only receives its
        /// values on mouse up.
        /// </summary>
        private CircleRegion mCurCircleRegionPaintObj = CircleRegion.CreateInstance(false);
        /// <summary>
        /// Mouse position at the previous drag step, used to turn each move into a delta.
        /// </summary>
        private Point currentPos_pixel;
        /// <summary>
        /// True from mouse down until mouse up; while set, every move and the release go to
        /// movingComponent, even when the pointer has left that part.
        /// </summary>
        private bool moving;
        private VRectangleComponentType movingComponent;
        /// <summary>
        /// Parts that are drawn and hit-tested, in the order Paint draws them.
        /// </summary>
        static VRectangleComponentType[] ControllableVisualCircleComponentTypes = new VRectangleComponentType[4] { VRectangleComponentType.OuterSizer, VRectangleComponentType.Rectangle, VRectangleComponentType.Text, VRectangleComponentType.InnerSizer };
        /// <summary>
        /// Set while a drag step runs, so a nested move during that step is ignored.
        /// </summary>
        private bool inHandleMoving;

        public CircleRegion Entity
        {
            get => mEntity;

            set
            {
                if (ReferenceEquals(mEntity, value))
                    return;
                if (mEntity != null)
                    mEntity.PropertyChanged -= Entity_PropertyChanged;

                mEntity = value;
                if (mEntity != null)
                {
                    mEntity.PropertyChanged += Entity_PropertyChanged;
                    mCurCircleRegionPaintObj.CopyFrom(mEntity);
                    mCurCircleRegionPaintObj.Name = mEntity.Name;
                }
                CallRepaint();
            }
        }

        public VCircleRegion()
        {
            // Every type gets an empty rectangle up front, so GetRegion's lookup of the Text entry
            // works before the first Paint.
            this.componentTypes = ControllableVisualCircleComponentTypes;
            foreach (VRectangleComponentType componentType in this.componentTypes)
                componentRangeDict.Add(componentType, new Rectangle());
        }

        public override bool MouseDown(Point graphicsPosition)
        {
            // Without a valid copy nothing can be hit, so the element reports no hit.
            if (mCurCircleRegionPaintObj == null || !mCurCircleRegionPaintObj.Valid)
                return false;
            VRectangleComponentType retType = VRectangleComponentType.Rectangle;
            bool inRange = InRange(graphicsPosition, out  retType);
            if (inRange)
                Component_MouseDown(retType, graphicsPosition);
            return inRange;
        }

        public override bool MouseMove(Point graphicsPosition)
        {
            if (mCurCircleRegionPaintObj == null || !mCurCircleRegionPaintObj.Valid)
                return false;
            // During a drag every move goes to the grabbed part, even outside its hit area, and
            // counts as handled.
            if (this.moving)
            {
                Component_MouseMove(movingComponent, graphicsPosition);
                return true;
            }

            VRectangleComponentType retType = VRectangleComponentType.DownLeftSizer;

            bool inRange = InRange(graphicsPosition, out  retType);

            // Highlight turns on when the pointer enters and off when it leaves, each time with a
            // repaint so the fill and the semi-transparent pen appear or vanish.
            if (!this.Highlight)
                if (inRange)
                {
                    this.Highlight = true;
                    CallRepaint();
                }
            // Outside a drag this only updates the cursor for the part under the pointer.
            if (inRange)
                Component_MouseMove(retType, graphicsPosition);
            if (this.Highlight && !inRange)
            {
                this.Highlight = false;
                this.CallRepaint();
            }
            return inRange;
        }

        public override bool MouseUp(Point graphicsPosition)
        {
            if (mCurCircleRegionPaintObj == null || !mCurCircleRegionPaintObj.Valid)
                return false;
            // A drag ends on mouse up wherever the pointer is.
            if (moving)
            {
                Component_MouseUp(movingComponent, graphicsPosition);
                return true;
            }


            VRectangleComponentType retType = VRectangleComponentType.DownLeftSizer;
            bool inRange = this.InRange(graphicsPosition, out retType);
            if (inRange)
                this.Component_MouseUp(retType, graphicsPosition);
            return inRange;
        }

        public override bool IntersectsWith(Rectangle rect)
        {
            if (mCurCircleRegionPaintObj == null || !mCurCircleRegionPaintObj.Valid)
                return false;
            return this.GenRegion(this.mCurCircleRegionPaintObj).IntersectsWith(rect);
        }

        public override void Paint()
        {
            if (VisualElement.Graph == null || this.mCurCircleRegionPaintObj == null || !mCurCircleRegionPaintObj.Valid)
                return;
            GraphMutex.WaitOne();
            Pen tmpPen = Highlight ? HighlightSemiTransparentPen : VisualElement.Pen;
            Brush tmpBrush = Highlight ? VisualElement.HighlightSemiTransparentBrush : VisualElement.Brush;
            Font tmpFont = Font;
            // Sweeps of 360 or more in either direction are clamped to one full turn, so -400
            // becomes 360. This writes to the painting copy.
            if (Math.Abs(mCurCircleRegionPaintObj.SweepAngle) >= 360)
                mCurCircleRegionPaintObj.SweepAngle = 360;
            //圆环画图数据
            Rectangle rect;
            // Corner points in pixels: angles are in degrees, converted to radians, and y grows
            // downward. For example, centre (100,100), inner radius 20, outer radius 50, start 0
            // and sweep 90 give innerStart (120,100), innerStop (100,120), outerStart (150,100)
            // and outerStop (100,150).
            Point innerStart = new Point((int)Math.Round(mCurCircleRegionPaintObj.CenterX + mCurCircleRegionPaintObj.InnerRadius * Math.Cos(mCurCircleRegionPaintObj.StartAngle / 180 * Math.PI)),
                (int)Math.Round(mCurCircleRegionPaintObj.CenterY + mCurCircleRegionPaintObj.InnerRadius * Math.Sin(mCurCircleRegionPaintObj.StartAngle / 180 * Math.PI)));
            Point innerStop = new Point((int)Math.Round(mCurCircleRegionPaintObj.CenterX + mCurCircleRegionPaintObj.InnerRadius * Math.Cos((mCurCircleRegionPaintObj.StartAngle + mCurCircleRegionPaintObj.SweepAngle) / 180 * Math.PI)),
                (int)Math.Round(mCurCircleRegionPaintObj.CenterY + mCurCircleRegionPaintObj.InnerRadius * Math.Sin((mCurCircleRegionPaintObj.StartAngle + mCurCircleRegionPaintObj.SweepAngle) / 180 * Math.PI)));
            Point outerStart = new Point((int)Math.Round(mCurCircleRegionPaintObj.CenterX + mCurCircleRegionPaintObj.OuterRadius * Math.Cos(mCurCircleRegionPaintObj.StartAngle / 180 * Math.PI)),
                (int)Math.Round(mCurCircleRegionPaintObj.CenterY + mCurCircleRegionPaintObj.OuterRadius * Math.Sin(mCurCircleRegionPaintObj.StartAngle / 180 * Math.PI)));
            Point outerStop = new Point((int)Math.Round(mCurCircleRegionPaintObj.CenterX + mCurCircleRegionPaintObj.OuterRadius * Math.Cos((mCurCircleRegionPaintObj.StartAngle + mCurCircleRegionPaintObj.SweepAngle) / 180 * Math.PI)),
                (int)Math.Round(mCurCircleRegionPaintObj.CenterY + mCurCircleRegionPaintObj.OuterRadius * Math.Sin((mCurCircleRegionPaintObj.StartAngle + mCurCircleRegionPaintObj.SweepAngle) / 180 * Math.PI)));

            GraphicsPath gp = new GraphicsPath();
            foreach (VRectangleComponentType componentType in this.componentTypes)
            {
                switch (componentType)
                {
                    //绘制可拉伸框:外侧 用红色矩形绘制
                    case VRectangleComponentType.OuterSizer:
                        // Outer handle: a ModifierSize square centred on outerStop. With
                        // ModifierSize 4 and outerStop (100,150) it is (98,148,4,4); ModifierSize
                        // / 2 is integer division.
                        rect = new Rectangle((int)Math.Round((double)outerStop.X - VisualElement.ModifierSize / 2), (int)Math.Round((double)outerStop.Y - VisualElement.ModifierSize / 2), VisualElement.ModifierSize, VisualElement.ModifierSize);
                        this.componentRangeDict[componentType] = rect;
                        Graph.FillRectangle(tmpBrush, rect);
                        break;
                    //绘制可拉伸框:内侧 用红色矩形绘制
                    case VRectangleComponentType.InnerSizer:
                        // Inner handle: the same square centred on innerStart, so the two handles
                        // sit at opposite ends of the sector.
                        rect = new Rectangle((int)Math.Round((double)innerStart.X - VisualElement.ModifierSize / 2), (int)Math.Round((double)innerStart.Y - VisualElement.ModifierSize / 2), VisualElement.ModifierSize, VisualElement.ModifierSize);
                        this.componentRangeDict[componentType] = rect;
                        Graph.FillRectangle(tmpBrush, rect);
                        break;
                    //绘制可拉伸框:中间 用红色椭圆绘制
                    case VRectangleComponentType.Rectangle:
                        // Square bounding the outer circle, which DrawArc and AddArc take; it is
                        // also stored as this part's range.
                        rect = new Rectangle((int)Math.Round(mCurCircleRegionPaintObj.CenterX - mCurCircleRegionPaintObj.OuterRadius), (int)Math.Round(mCurCircleRegionPaintObj.CenterY - mCurCircleRegionPaintObj.OuterRadius), (int)Math.Round(2 * mCurCircleRegionPaintObj.OuterRadius), (int)Math.Round(2 * mCurCircleRegionPaintObj.OuterRadius));
                        this.componentRangeDict[componentType] = rect;

                        // The path joins the start edge, the outer arc, the end edge and the inner
                        // arc; it is filled only while highlighted.
                        gp.AddLine(innerStart.X, innerStart.Y, outerStart.X, outerStart.Y);
                        gp.AddArc(rect, mCurCircleRegionPaintObj.StartAngle, mCurCircleRegionPaintObj.SweepAngle);

                        Graph.DrawArc(tmpPen, rect, mCurCircleRegionPaintObj.StartAngle, mCurCircleRegionPaintObj.SweepAngle);
                        // rect now bounds the inner circle.
                        rect = new Rectangle((int)Math.Round(mCurCircleRegionPaintObj.CenterX - mCurCircleRegionPaintObj.InnerRadius), (int)Math.Round(mCurCircleRegionPaintObj.CenterY - mCurCircleRegionPaintObj.InnerRadius), (int)Math.Round(2 * mCurCircleRegionPaintObj.InnerRadius), (int)Math.Round(2 * mCurCircleRegionPaintObj.InnerRadius));

                        gp.AddLine(outerStop.X, outerStop.Y, innerStop.X, innerStop.Y);
                        // With inner radius 0 the inner circle's square is empty, so the inner arc
                        // is left out of the path and not drawn.
                        if (mCurCircleRegionPaintObj.InnerRadius != 0)
                            gp.AddArc(rect, mCurCircleRegionPaintObj.StartAngle, mCurCircleRegionPaintObj.SweepAngle);

                        if (Highlight)
                            Graph.FillPath(tmpBrush, gp);
                        if (mCurCircleRegionPaintObj.InnerRadius != 0)
                            Graph.DrawArc(tmpPen, rect, mCurCircleRegionPaintObj.StartAngle, mCurCircleRegionPaintObj.SweepAngle);

                        // A sweep that is a multiple of 360, including 0, draws no radial edges;
                        // after the clamp above, a full ring is exactly 360.
                        if (mCurCircleRegionPaintObj.SweepAngle % 360 == 0)
                            break;

                        Graph.DrawLine(tmpPen, outerStart, innerStart);
                        Graph.DrawLine(tmpPen, outerStop, innerStop);
                        break;
                    //绘制文字
                    case VRectangleComponentType.Text:
                        // The label area from GenRegion; storing it here makes it the area
                        // GetRegion reports at the next repaint.
                        rect = GenRegion(this.mCurCircleRegionPaintObj);
                        this.componentRangeDict[componentType] = rect;
                        Graph.DrawString(mCurCircleRegionPaintObj.Name, tmpFont, tmpBrush, (RectangleF)rect, null);
                        break;

                }
            }
            GraphMutex.ReleaseMutex();
        }

        public override void Dispose()
        {
            base.Dispose();
            // base.Dispose clears the callbacks first, so this unsubscribes without requesting a
            // repaint.
            Entity = null;
            this.mCurCircleRegionPaintObj = null;
        }

        /// <summary>
        /// Screen area covering the ring, its handles and the label above it. The box from
        /// Operator.CalculaMinRectangleOfRing2D is widened by n1 on the left, right and bottom and
        /// by n2 on top, then made at least 150 wide. With ModifierSize 4 and StrOffsetY 25, n1 is
        /// 4 and n2 is 27, so (100,100,50,50) becomes (96,73,58,81) and then (96,73,150,81).
        /// </summary>
        private Rectangle GenRegion(CircleRegion data)
        {
            if (data == null || !data.Valid)
                return new Rectangle();
            int n1 = 2 + ModifierSize / 2;
            int n2 = ModifierSize / 2 + StrOffsetY;
            Rectangle rec = Operator.CalculaMinRectangleOfRing2D(data);
            rec.X -= n1;
            rec.Width += 2 * n1;
            rec.Y -= n2;
            rec.Height += n2 + n1;
            if (rec.Width < 150)
                rec.Width = 150;
            return rec;
        }

        private void CallRepaint()
        {
            if (RepaintRegionCallback != null)
            {
                Rectangle rect1 = GetRegion();
                Rectangle rect2 = GenRegion(this.mCurCircleRegionPaintObj);
                Rectangle zero = new Rectangle();
                // An empty side is dropped rather than united, because a union with the empty
                // rectangle at (0,0) would reach to the origin.
                Rectangle rec3 = Rectangle.Union(rect1, rect2);
                if (rect1.Equals(zero))
                    rec3 = rect2;
                else if (rect2.Equals(zero))
                    rec3 = rect1;
                RepaintRegionCallback(rec3);
            }
        }

        private void Entity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Timestamp and Valid changes re-copy the entity and repaint; other notifications are
            // ignored.
            if (e.PropertyName == "Timestamp"
                || e.PropertyName == "Valid")
            {
                mCurCircleRegionPaintObj.CopyFrom(Entity);
                mCurCircleRegionPaintObj.Name = Entity.Name;
                CallRepaint();
            }
        }

        /// <summary>
        /// The Text rectangle holds the GenRegion result from the last Paint, so it is the area
        /// drawn last time.
        /// </summary>
        private System.Drawing.Rectangle GetRegion() =>
            this.componentRangeDict[VRectangleComponentType.Text];

        /// <summary>
        /// 判断鼠标某一位置(graphicsPosition)是否在某个区域范围内, 返回值retType
        /// </summary>
        /// <param name="graphicsPosition"></param>
        /// <param name="retType"></param>
        /// <returns></returns>
        private bool InRange(Point graphicsPosition, out VRectangleComponentType retType)
        {
            // Hit-test order is outer handle, inner handle, then the ring body via
            // Operator.InRangeRing2D, so a handle wins where it overlaps the ring. Each handle
            // point is tested with Operator.InRangeCircle2D and ModifierSize / 2, which is 2 for
            // ModifierSize 4.
            bool inRange = false;
            retType = VRectangleComponentType.Rectangle;
            Point2 clickedPointOfMouse = new Point2(graphicsPosition.X, graphicsPosition.Y);
            // Hit points match Paint: the outer handle at the end angle, the inner handle at the
            // start angle.
            Point2 pt1 = new Point2((int)Math.Round(mCurCircleRegionPaintObj.CenterX + mCurCircleRegionPaintObj.OuterRadius * Math.Cos((mCurCircleRegionPaintObj.StartAngle + mCurCircleRegionPaintObj.SweepAngle) / 180 * Math.PI)),
                (int)Math.Round(mCurCircleRegionPaintObj.CenterY + mCurCircleRegionPaintObj.OuterRadius * Math.Sin((mCurCircleRegionPaintObj.StartAngle + mCurCircleRegionPaintObj.SweepAngle) / 180 * Math.PI)));
            Point2 pt2 = new Point2((int)Math.Round(mCurCircleRegionPaintObj.CenterX + mCurCircleRegionPaintObj.InnerRadius * Math.Cos(mCurCircleRegionPaintObj.StartAngle / 180 * Math.PI)),
                (int)Math.Round(mCurCircleRegionPaintObj.CenterY + mCurCircleRegionPaintObj.InnerRadius * Math.Sin(mCurCircleRegionPaintObj.StartAngle / 180 * Math.PI)));
            Rectangle c = this.GenRegion(mCurCircleRegionPaintObj);
            if (Operator.InRangeCircle2D(pt1, clickedPointOfMouse, ModifierSize / 2))
            {
                inRange = true;
                retType = VRectangleComponentType.OuterSizer;
            }
            else if (Operator.InRangeCircle2D(pt2, clickedPointOfMouse, ModifierSize / 2))
            {
                inRange = true;
                retType = VRectangleComponentType.InnerSizer;
            } else if (Operator.InRangeRing2D(mCurCircleRegionPaintObj, clickedPointOfMouse))
            {
                inRange = true;
                retType = VRectangleComponentType.Rectangle;
            }
            else
                inRange = false;
            return inRange;
        }

        private void Component_MouseMove(VRectangleComponentType type, Point pos)
        {
            Point point1;
            // Only one step runs at a time; the guard stays set until CallRepaint returns.
            if (this.moving && !inHandleMoving)
            {
                inHandleMoving = true;

                point1 = pos;
                // centerX and centerY hold the centre before the move and are the reference for
                // resizing.
                double centerX = mCurCircleRegionPaintObj.CenterX;
                double centerY = mCurCircleRegionPaintObj.CenterY;
                bool do_update = false;
                // Defaults to the current relative centre, used when UpdatePositionReletive
                // reports no update.
                double new_centerx_relative = mCurCircleRegionPaintObj.CenterXRelative;
                double new_centery_relative = mCurCircleRegionPaintObj.CenterYRelative;

                switch (type)
                {
                    case VRectangleComponentType.Rectangle:
                        centerX = mCurCircleRegionPaintObj.CenterX;
                        centerY = mCurCircleRegionPaintObj.CenterY;
                        // Moving the body shifts the centre by the mouse delta since the last
                        // step. Operator.UpdatePositionReletive turns the new pixel centre into
                        // relative coordinates, which are stored only when it sets do_update.
                        centerX += point1.X - this.currentPos_pixel.X;
                        centerY += point1.Y - this.currentPos_pixel.Y;
                        Operator.UpdatePositionReletive(mCurCircleRegionPaintObj.UseXCordReference, mCurCircleRegionPaintObj.UseYCordReference
                            , centerX, centerY, mCurCircleRegionPaintObj.CenterXRelative, mCurCircleRegionPaintObj.CenterYRelative
                            , mCurCircleRegionPaintObj.XCordReference, mCurCircleRegionPaintObj.YCordReference
                            , out do_update, out new_centerx_relative, out new_centery_relative);

                        if (do_update)
                        {
                            mCurCircleRegionPaintObj.CenterXRelative = new_centerx_relative;
                            mCurCircleRegionPaintObj.CenterYRelative = new_centery_relative;
                        }
                        break;
                    case VRectangleComponentType.OuterSizer:
                        // The radius changes by the growth of |dx| plus |dy| measured from the
                        // centre. With centre (100,100), previous mouse (130,100) and new mouse
                        // (135,104), (35 - 30) + (4 - 0) adds 9 to the outer radius.
                        this.mCurCircleRegionPaintObj.OuterRadius += Math.Abs(point1.X - centerX) - Math.Abs(this.currentPos_pixel.X - centerX) + (Math.Abs(point1.Y - centerY) - Math.Abs(this.currentPos_pixel.Y - centerY));
                        break;
                    case VRectangleComponentType.InnerSizer:
                        // The inner handle uses the same rule on InnerRadius.
                        this.mCurCircleRegionPaintObj.InnerRadius += Math.Abs(point1.X - centerX) - Math.Abs(this.currentPos_pixel.X - centerX) + (Math.Abs(point1.Y - centerY) - Math.Abs(this.currentPos_pixel.Y - centerY));
                        break;
                    default:
                        break;
                }
                // Moving the anchor makes the next step incremental.
                this.currentPos_pixel = point1;
                CallRepaint();

                inHandleMoving = false;
            }
            else if (!moving)
            {
                Cursor cursor = Cursors.Hand;
                switch (type)
                {
                    case VRectangleComponentType.OuterSizer:
                        cursor = Cursors.SizeNWSE;
                        break;
                    case VRectangleComponentType.InnerSizer:
                        cursor = Cursors.SizeNWSE;
                        break;
                    default:
                        break;
                }
                if (SetCursorCallback != null)
                    SetCursorCallback(cursor);
            }
        }

        private void Component_MouseUp(VRectangleComponentType type, Point pos)
        {
            if (moving)
            {
                moving = false;
                // Only now does the entity change: the centre and radii are rounded to whole
                // numbers and written back, then the timestamp is unmuted, pairing with
                // MuteTimestamp in Component_MouseDown.
                Entity.CenterXRelative = (int)Math.Round(mCurCircleRegionPaintObj.CenterXRelative);
                Entity.CenterYRelative = (int)Math.Round(mCurCircleRegionPaintObj.CenterYRelative);
                Entity.InnerRadius = (int)Math.Round(mCurCircleRegionPaintObj.InnerRadius);
                Entity.OuterRadius = (int)Math.Round(mCurCircleRegionPaintObj.OuterRadius);

                mCurCircleRegionPaintObj.Name = Entity.Name;
                Entity.UnmuteTimestamp();
                // Releases the capture requested in Component_MouseDown.
                if (ReleaseMouseCallback != null)
                    ReleaseMouseCallback(this);
            }
        }

        private void Component_MouseDown(VRectangleComponentType type, Point pos)
        {
            // Asks the host, through the callback, to capture the mouse for this element before
            // the drag starts.
            if (CaptureMouseCallback != null)
                CaptureMouseCallback(this);
            // Anchor for the first drag delta.
            this.currentPos_pixel = pos;
            Entity.MuteTimestamp();
            this.moving = true;
            movingComponent = type;
        }
    }
}
