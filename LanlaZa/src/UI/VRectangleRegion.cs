/*
 * Draws an editable, possibly rotated rectangle region on a graphics surface and lets the user
 * move, resize and rotate it with the mouse. A working copy of the bound RectangleRegion is edited
 * and painted during a drag, and the entity receives rounded values only when the mouse is
 * released. Paint computes the four corners A to D that InRange later hit-tests, so no handle
 * responds before the first paint. MouseDown captures the mouse and locks the grabbed component,
 * MouseMove reshapes the copy while the opposite corner or edge stays put, and MouseUp commits.
 * Repaints are requested through a callback with the union of the previous label area and the new
 * bounds.
 */
using System;
using System.Drawing;


#pragma warning disable 1591
namespace LanlaZa.UI
{
    public class VRectangleRegion : VisualElement
    {
        /// <summary>
        /// Backing field for Entity; it is written only on mouse release, while the working copy
        /// below carries the live drag state.
        /// </summary>
        private LanlaZa.Framework.RectangleRegion mEntity = null;

        /// <summary>
        /// Working copy that is drawn, hit-tested and reshaped during drags; it is refreshed from
        /// the entity on subscription and on Timestamp or Valid changes.
        /// </summary>
        private Framework.RectangleRegion mCurrentPaintingObject = Framework.RectangleRegion.CreateInstance(false);

        /// <summary>
        /// Order in which Paint draws the components; set once in the constructor.
        /// </summary>
        private VRectangleComponentType[] componentTypes;

        /// <summary>
        /// Label rectangle from the last Paint, used by CallRepaint as the old area to invalidate;
        /// it stays empty until the Text component has been drawn.
        /// </summary>
        private System.Drawing.Rectangle mRegion = new Rectangle();

        /// <summary>
        /// Mouse position at the previous drag step; each move measures its pixel delta from here
        /// and then stores the new position.
        /// </summary>
        private Point currentPos_pixel;

        /// <summary>
        /// moving is true from a hit in MouseDown until MouseUp, and movingComponent keeps the
        /// component grabbed at that moment so the drag continues even when the pointer leaves the
        /// handle; inHandleMoving blocks re-entry while one move step is running.
        /// </summary>
        private bool moving = false;
        private VRectangleComponentType movingComponent;
        private bool inHandleMoving = false;

        //四边形ABCD
        private Algorithm.Point2[] currentPointABCD = null;

        /// <summary>
        /// Paint walks this list in order, so the eight sizers are filled first, then the rotator
        /// and the polygon are drawn over them, and the label last; OuterSizer and InnerSizer are
        /// absent, so this class never draws them and InRange never returns them.
        /// </summary>
        private static VRectangleComponentType[] ControllableVisualCubeComponentTypes = new VRectangleComponentType[]{
                VRectangleComponentType.UpLeftSizer,
                VRectangleComponentType.UpSizer,
                VRectangleComponentType.UpRightSizer,
                VRectangleComponentType.LeftSizer,
                VRectangleComponentType.RightSizer,
                VRectangleComponentType.DownLeftSizer,
                VRectangleComponentType.DownSizer,
                VRectangleComponentType.DownRightSizer,

                VRectangleComponentType.Rotator,
                VRectangleComponentType.Rectangle,
                VRectangleComponentType.Text};

        /// <summary>
        /// Bound model region; setting it moves the PropertyChanged subscription to the new value
        /// and copies that value into the working copy.
        /// </summary>
        public LanlaZa.Framework.RectangleRegion Entity
        {
            get { return mEntity; }
            set
            {
                // Returning on the same reference keeps the handler from being attached twice.
                if (mEntity == value)
                    return;
                if (mEntity != null)
                {
                    // Detaching first stops the previous entity from driving this view's redraws.
                    mEntity.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(Entity_PropertyChanged);
                }
                mEntity = value;
                if (mEntity != null)
                {
                    mEntity.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Entity_PropertyChanged);
                    // CopyFrom takes the shape, and the name is set on its own line after it.
                    mCurrentPaintingObject.CopyFrom(mEntity);
                    mCurrentPaintingObject.Name = mEntity.Name;
                }
                // This runs even when the new value is null; the working copy is not cleared, so
                // its last shape remains what Paint and the repaint area use.
                CallRepaint(); //Perform first draw
            }
        }

        /// <summary>
        /// All instances share the static draw-order list.
        /// </summary>
        public VRectangleRegion()
        {
            componentTypes = ControllableVisualCubeComponentTypes;
        }

        private Rectangle GetRegion()
        {
            return mRegion;
        }

        /// <summary>
        /// Returns true only when the point hits a component, which tells the caller the press was
        /// taken; an invalid working copy ignores the press.
        /// </summary>
        public override bool MouseDown(Point graphicsPosition)
        {
            //Check for null arguments.
            if (this.mCurrentPaintingObject == null || !this.mCurrentPaintingObject.Valid)
                return false;

            // Placeholder only; InRange overwrites it, and the value is used only when a hit is
            // reported.
            VRectangleComponentType type = VRectangleComponentType.DownLeftSizer;
            bool ret = InRange(graphicsPosition, ref type);
            if (ret)
            {
                Component_MouseDown(type, graphicsPosition);
            }
            return ret;
        }

        /// <summary>
        /// Returns true while dragging and otherwise reports whether the pointer is over any
        /// component.
        /// </summary>
        public override bool MouseMove(Point graphicsPosition)
        {
            if (this.mCurrentPaintingObject == null || !this.mCurrentPaintingObject.Valid)
                return false;

            // During a drag every move goes to the grabbed component, regardless of what lies
            // under the pointer now.
            if (moving)
            {
                Component_MouseMove(movingComponent, graphicsPosition);
                return true;
            }
            else
            {
                // Same placeholder as in MouseDown.
                VRectangleComponentType type = VRectangleComponentType.DownLeftSizer;
                bool ret = InRange(graphicsPosition, ref type);
                //判断是否需要更新颜色
                if (!Highlight)
                {
                    // Highlight is switched only on a change of hover state, so a repaint is
                    // requested only when entering or leaving the region.
                    if (ret)
                    {
                        Highlight = true;
                        CallRepaint();
                    }
                }
                if (ret)
                {
                    // With moving false, Component_MouseMove only picks a cursor for the hovered
                    // component.
                    Component_MouseMove(type, graphicsPosition);
                }

                //判断是否需要更新颜色
                if (Highlight)
                {
                    if (!ret)
                    {
                        Highlight = false;
                        CallRepaint();
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Ends a drag, and returns true in that case; otherwise it just reports whether the point
        /// hits a component.
        /// </summary>
        public override bool MouseUp(Point graphicsPosition)
        {
            //Check for null arguments.    
            if (this.mCurrentPaintingObject == null || !this.mCurrentPaintingObject.Valid)
                return false;

            if (moving)
            {
                Component_MouseUp(movingComponent, graphicsPosition);
                return true;
            }
            else
            {
                VRectangleComponentType type = VRectangleComponentType.DownLeftSizer;
                // Component_MouseUp acts only while moving, so on this path the call has no effect
                // and only the hit result matters.
                bool ret = InRange(graphicsPosition, ref type);
                if (ret)
                {
                    Component_MouseUp(type, graphicsPosition);
                }
                return ret;
            }
        }

        /// <summary>
        /// Hit-tests the point against the corners from the last Paint: each handle is a circle of
        /// radius ModifierSize / 2 (integer division, so a size of 9 gives 4), and the first match
        /// in the order below wins.
        /// </summary>
        private bool InRange(Point graphicsPosition,
            ref VRectangleComponentType retType)
        {
            bool result = false;

            // Corners exist only after Paint has run once, so before that nothing can be hit.
            if (currentPointABCD == null)
            {
                return result;
            }
            Algorithm.Point2 pt = new Algorithm.Point2(graphicsPosition.X,
                                       graphicsPosition.Y);

            retType = VRectangleComponentType.DownLeftSizer;
            int offset = ModifierSize / 2;
            // Midpoints are in doubles here, while Paint places its handles at integer midpoints
            // of rounded corners, so the two can differ by about a pixel.
            Algorithm.Point2 pointLeft = (currentPointABCD[0] + currentPointABCD[1]) / 2;
            Algorithm.Point2 pointUp = (currentPointABCD[1] + currentPointABCD[2]) / 2;
            Algorithm.Point2 pointRight = (currentPointABCD[2] + currentPointABCD[3]) / 2;
            Algorithm.Point2 pointDown = (currentPointABCD[3] + currentPointABCD[0]) / 2;
            // The middle of diagonal AC is the centre of the shape and the rotation handle.
            Algorithm.Point2 pointRotate = (currentPointABCD[0] + currentPointABCD[2]) / 2;

            // Corner A maps to UpLeftSizer, B to DownLeftSizer, C to DownRightSizer and D to
            // UpRightSizer; the midpoints map as A-B to LeftSizer, B-C to DownSizer, C-D to
            // RightSizer and D-A to UpSizer, matching where Paint draws each handle.
            if (Algorithm.Operator.InRangeCircle2D(
                currentPointABCD[0], pt, offset))
            {
                result = true;
                retType = VRectangleComponentType.UpLeftSizer;
            }
            else if (Algorithm.Operator.InRangeCircle2D(
                pointLeft, pt, offset))
            {
                result = true;
                retType = VRectangleComponentType.LeftSizer;
            }
            else if (Algorithm.Operator.InRangeCircle2D(
                currentPointABCD[1], pt, offset))
            {
                result = true;
                retType = VRectangleComponentType.DownLeftSizer;
            }
            else if (Algorithm.Operator.InRangeCircle2D(
                pointUp, pt, offset))
            {
                result = true;
                retType = VRectangleComponentType.DownSizer;
            }
            else if (Algorithm.Operator.InRangeCircle2D(
                currentPointABCD[2], pt, offset))
            {
                result = true;
                retType = VRectangleComponentType.DownRightSizer;
            }
            else if (Algorithm.Operator.InRangeCircle2D(
                pointRight, pt, offset))
            {
                result = true;
                retType = VRectangleComponentType.RightSizer;
            }
            else if (Algorithm.Operator.InRangeCircle2D(
                currentPointABCD[3], pt, offset))
            {
                result = true;
                retType = VRectangleComponentType.UpRightSizer;
            }
            else if (Algorithm.Operator.InRangeCircle2D(
                pointDown, pt, offset))
            {
                result = true;
                retType = VRectangleComponentType.UpSizer;
            }
            else if (Algorithm.Operator.InRangeCircle2D(
                pointRotate, pt, offset))
            {
                result = true;
                retType = VRectangleComponentType.Rotator;
            }
            else if (Algorithm.Operator.InRangequadrangle2D(pt, currentPointABCD[0],
                currentPointABCD[1], currentPointABCD[2],
                currentPointABCD[3]))
            {
                result = true;
                retType = VRectangleComponentType.Rectangle;
            }
            return result;
        }

        /// <summary>
        /// Tests the padded bounds from GenRegion, including the label area, not just the polygon.
        /// </summary>
        public override bool IntersectsWith(Rectangle rect)
        {
            if (this.mCurrentPaintingObject == null || !this.mCurrentPaintingObject.Valid)
                return false;
            else
                return GenRegion(mCurrentPaintingObject).IntersectsWith(rect);
        }

        /// <summary>
        /// Axis-aligned bounds of the rotated region widened for handles and the label; an invalid
        /// or null region yields an empty rectangle, which CallRepaint treats as absent.
        /// </summary>
        private Rectangle GenRegion(LanlaZa.Framework.RectangleRegion data)
        {
            if (data == null || !data.Valid)
                return new Rectangle();
            // With ModifierSize 10, xOffset is 7: the box grows 7 pixels on the left, right and
            // bottom, and by 5 + StrOffsetY at the top, where the label goes.
            int xOffset = 2 + ModifierSize / 2;
            int yOffset = ModifierSize / 2 + StrOffsetY;
            //根据当前的图形位置和旋转角度，计算外切矩形的大小
            Rectangle rect = Algorithm.Operator.GetMinRectangleOfRectangleRegion2D(data);

            rect.X -= xOffset;
            rect.Width += 2 * xOffset;
            rect.Y -= yOffset;
            // The top grows by yOffset through the Y shift above, and the bottom by xOffset
            // through this extra height.
            rect.Height += yOffset + xOffset;
            // A floor of 150 pixels keeps room for the name drawn into this rectangle; a 40-wide
            // region with ModifierSize 10 would be 54 and is raised to 150.
            if (rect.Width < 150)
            {
                rect.Width = 150;
            }
            return rect;
        }


        /// <summary>
        /// Invalidates the old label area together with the new bounds so that no trace of the
        /// previous position is left on screen.
        /// </summary>
        private void CallRepaint()
        {
            if (RepaintRegionCallback != null)
            {
                Rectangle nowRect = GetRegion();
                Rectangle testRect = GenRegion(mCurrentPaintingObject);

                Rectangle emptyRect = new Rectangle();
                // Rectangle.Union takes the min and max of both edges, so an empty rectangle at
                // the origin would stretch the area to (0,0); the two checks below use the other
                // rectangle alone in that case.
                Rectangle realRepaintRect = Rectangle.Union(nowRect, testRect); ;
                //have previous region
                if (nowRect == emptyRect)
                    realRepaintRect = testRect;
                if (testRect == emptyRect)
                    realRepaintRect = nowRect;
                RepaintRegionCallback(realRepaintRect);

            }
        }

        /// <summary>
        /// Only Timestamp and Valid changes resync the working copy; other property notifications
        /// are ignored, and any unsaved drag state in the copy is overwritten.
        /// </summary>
        private void Entity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Timestamp" || e.PropertyName == "Valid")
            {
                if (mCurrentPaintingObject != null)
                {
                    mCurrentPaintingObject.CopyFrom(Entity);
                    mCurrentPaintingObject.Name = Entity.Name;
                    CallRepaint();
                }
            }
        }

        /// <summary>
        /// Clearing Entity goes through the setter, which detaches the handler and requests a last
        /// repaint while the working copy is still set.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this.Entity = null;
            mCurrentPaintingObject = null;
        }




        /// <summary>
        /// While dragging, turns the pointer position into a new width, height, top-left and angle
        /// for the working copy; when not dragging, only picks a cursor.
        /// </summary>
        private void Component_MouseMove(VRectangleComponentType type, Point pos)
        {
            //拖动矩形框的移动操作;
            if (moving && (!inHandleMoving))
            {
                inHandleMoving = true;
                // Deltas are incremental because currentPos_pixel is moved to the pointer after
                // every step; only the Rectangle and Rotator cases use them.
                Point pos_pixel = pos;
                //get movement distance
                int xChange_pixel_x = (pos_pixel.X - currentPos_pixel.X);
                int yChange_pixel_y = (pos_pixel.Y - currentPos_pixel.Y);

                //得到当前鼠标在绝对坐标系的位置
                Algorithm.Point2 pt = new Algorithm.Point2(pos.X, pos.Y);

                //获取当前的模型数据状态
                double width = mCurrentPaintingObject.Width;
                // The current values are the defaults, so each case overrides only what it
                // changes; x and y are the top-left before rotation, derived below as centre minus
                // half size.
                double height = mCurrentPaintingObject.Height;
                double x = mCurrentPaintingObject.XStart;
                double y = mCurrentPaintingObject.YStart;
                double radius1 = 0;
                double rotateAngle = mCurrentPaintingObject.RotateAngle;


                //获取减去偏转角度后基于本地坐标系的位置
                double xStartRelative = mCurrentPaintingObject.XStartRelative;
                double yStartRelative = mCurrentPaintingObject.YStartRelative;
                double rotateAngleRelative = mCurrentPaintingObject.RotateAngleRelative;



                // Every corner drag keeps the diagonally opposite corner fixed and takes the
                // centre as the midpoint of that corner and the pointer; every edge drag keeps the
                // opposite edge fixed and leaves the other dimension alone.
                switch (type)
                {
                    // A plain move shifts the top-left by the pixel delta and keeps size and
                    // angle.
                    case VRectangleComponentType.Rectangle:
                        x += xChange_pixel_x;
                        y += yChange_pixel_y;
                        break;
                    // The pointer becomes the new A and C stays fixed: the height is the distance
                    // to line BC and the width the distance to line CD.
                    case VRectangleComponentType.UpLeftSizer:
                        Algorithm.Point2 pointA = new Algorithm.Point2(pt.X, pt.Y);

                        height = Algorithm.Operator.CalculaDistancePointToLine2D(
                            pointA,
                            this.currentPointABCD[1], this.currentPointABCD[2]);
                        width = Algorithm.Operator.CalculaDistancePointToLine2D(
                            pointA,
                            this.currentPointABCD[2], this.currentPointABCD[3]);
                        // Unrotated example with C at (100,80) and the pointer at (20,30): height
                        // 50, width 80, centre (60,55), so x = 20 and y = 30, the pointer itself.
                        double xCenter = (pointA.X + this.currentPointABCD[2].X) / 2;
                        double yCenter = (pointA.Y + this.currentPointABCD[2].Y) / 2;
                        x = xCenter - width / 2;
                        y = yCenter - height / 2;

                        break;
                    // Moves edge DA while edge BC stays put: disY is the growth of the height, and
                    // A is pushed along the B-to-A direction by the same fraction of the old
                    // height.
                    case VRectangleComponentType.UpSizer:
                        double disY = Algorithm.Operator.CalculaDistancePointToLine2D(
                            pt,
                            this.currentPointABCD[1], this.currentPointABCD[2])
                            - mCurrentPaintingObject.Height;
                        // Dividing by the old height turns the growth into a fraction of side AB.
                        double change = disY / mCurrentPaintingObject.Height;
                        // Unrotated example with A (0,0), B (0,50), height 50 and the pointer at y
                        // = -10: disY is 10, change 0.2, and the new A is (0,-10).
                        Algorithm.Point2 pointOnLineAB =
                            new Algorithm.Point2(
                                this.currentPointABCD[0].X + (this.currentPointABCD[0].X - this.currentPointABCD[1].X) * change,
                                this.currentPointABCD[0].Y + (this.currentPointABCD[0].Y - this.currentPointABCD[1].Y) * change
                                );
                        // Continuing the example with C at (80,50): the centre is (40,20), the
                        // height 60, so x = 0 and y = -10 while the width is unchanged.
                        xCenter = (pointOnLineAB.X + this.currentPointABCD[2].X) / 2;
                        yCenter = (pointOnLineAB.Y + this.currentPointABCD[2].Y) / 2;
                        height = Algorithm.Operator.CalculaDistancePointToLine2D(
                            pt,
                            this.currentPointABCD[1], this.currentPointABCD[2]);

                        x = xCenter - mCurrentPaintingObject.Width / 2;
                        y = yCenter - height / 2;

                        break;
                    // The pointer becomes the new D and B stays fixed; dropping perpendiculars
                    // onto lines AB and BC gives the width and height as distances to their feet.
                    case VRectangleComponentType.UpRightSizer:

                        Algorithm.Point2 pointOutX = new Algorithm.Point2(pos.X, pos.Y);

                        //构造一个完整的平行四边形，需要求到两个的端点
                        pointOnLineAB = Algorithm.Operator.CalDropPointOnLine2D(
                            pointOutX,
                            this.currentPointABCD[0],
                            this.currentPointABCD[1]);

                        Algorithm.Point2 pointOnLineBC = Algorithm.Operator.CalDropPointOnLine2D(
                            pointOutX,
                            this.currentPointABCD[1],
                            this.currentPointABCD[2]);

                        width = Algorithm.Operator.CalculaDistancePointToPoint2D(
                            pointOutX, pointOnLineAB);
                        height = Algorithm.Operator.CalculaDistancePointToPoint2D(
                            pointOutX, pointOnLineBC);

                        // Unrotated example with B (0,50) and the pointer (90,-10): the feet are
                        // (0,-10) and (90,50), width 90, height 60, centre (45,20), so x = 0 and y
                        // = -10.
                        xCenter = (pointOutX.X + this.currentPointABCD[1].X) / 2;
                        yCenter = (pointOutX.Y + this.currentPointABCD[1].Y) / 2;
                        x = xCenter - width / 2;
                        y = yCenter - height / 2;

                        break;
                    // Moves edge AB while edge CD stays put: the width is the pointer's distance
                    // to line CD, and A is pushed away from D by the fractional growth.
                    case VRectangleComponentType.LeftSizer:
                        double disX = Algorithm.Operator.CalculaDistancePointToLine2D(
                            pt,
                            this.currentPointABCD[2], this.currentPointABCD[3])
                            - mCurrentPaintingObject.Width;
                        change = disX / mCurrentPaintingObject.Width;
                        width = Algorithm.Operator.CalculaDistancePointToLine2D(
                            pt,
                            this.currentPointABCD[2], this.currentPointABCD[3]);
                        // The shifted A and the fixed C give the new centre; the height is
                        // unchanged.
                        pointOnLineAB =
                        new Algorithm.Point2(
                            this.currentPointABCD[0].X + (this.currentPointABCD[0].X - this.currentPointABCD[3].X) * change,
                            this.currentPointABCD[0].Y + (this.currentPointABCD[0].Y - this.currentPointABCD[3].Y) * change
                            );

                        xCenter = (pointOnLineAB.X + this.currentPointABCD[2].X) / 2;
                        yCenter = (pointOnLineAB.Y + this.currentPointABCD[2].Y) / 2;
                        x = xCenter - width / 2;
                        y = yCenter - mCurrentPaintingObject.Height / 2;

                        break;
                    // Moves edge CD while edge AB stays put: width plus disX equals the pointer's
                    // distance to AB, and C is pushed away from B by the same fraction.
                    case VRectangleComponentType.RightSizer:
                        disX = Algorithm.Operator.CalculaDistancePointToLine2D(
                            pt,
                            this.currentPointABCD[0], this.currentPointABCD[1])
                            - mCurrentPaintingObject.Width;
                        change = disX / mCurrentPaintingObject.Width;
                        width = mCurrentPaintingObject.Width + disX;
                        pointOnLineBC =
                        new Algorithm.Point2(
                            this.currentPointABCD[2].X + (this.currentPointABCD[2].X - this.currentPointABCD[1].X) * change,
                            this.currentPointABCD[2].Y + (this.currentPointABCD[2].Y - this.currentPointABCD[1].Y) * change
                            );

                        xCenter = (this.currentPointABCD[0].X + pointOnLineBC.X) / 2;
                        yCenter = (this.currentPointABCD[0].Y + pointOnLineBC.Y) / 2;
                        x = xCenter - width / 2;
                        y = yCenter - mCurrentPaintingObject.Height / 2;
                        break;
                    // The pointer becomes the new B and D stays fixed: the width is the distance
                    // to line CD and the height the distance to line AD.
                    case VRectangleComponentType.DownLeftSizer:
                        Algorithm.Point2 point2 = new Algorithm.Point2(pos.X, pos.Y);
                        width = Algorithm.Operator.CalculaDistancePointToLine2D(
                            point2,
                            this.currentPointABCD[2], this.currentPointABCD[3]);
                        height = Algorithm.Operator.CalculaDistancePointToLine2D(
                            point2,
                            this.currentPointABCD[0], this.currentPointABCD[3]);
                        xCenter = (this.currentPointABCD[3].X + point2.X) / 2;
                        yCenter = (this.currentPointABCD[3].Y + point2.Y) / 2;
                        x = xCenter - width / 2;
                        y = yCenter - height / 2;
                        break;
                    // Moves edge BC while edge AD stays put: the height is the pointer's distance
                    // to AD, and C is pushed away from D by the fractional growth.
                    case VRectangleComponentType.DownSizer:
                        disY = Algorithm.Operator.CalculaDistancePointToLine2D(
                            pt,
                            this.currentPointABCD[0], this.currentPointABCD[3])
                            - mCurrentPaintingObject.Height;
                        change = disY / mCurrentPaintingObject.Height;

                        height = Algorithm.Operator.CalculaDistancePointToLine2D(
                            pt,
                            this.currentPointABCD[0], this.currentPointABCD[3]);

                        pointOnLineBC =
                        new Algorithm.Point2(
                            this.currentPointABCD[2].X + (this.currentPointABCD[2].X - this.currentPointABCD[3].X) * change,
                            this.currentPointABCD[2].Y + (this.currentPointABCD[2].Y - this.currentPointABCD[3].Y) * change
                            );
                        xCenter = (this.currentPointABCD[0].X + pointOnLineBC.X) / 2;
                        yCenter = (this.currentPointABCD[0].Y + pointOnLineBC.Y) / 2;

                        x = xCenter - mCurrentPaintingObject.Width / 2;
                        y = yCenter - height / 2;

                        break;
                    // The pointer becomes the new C and A stays fixed: the width is the distance
                    // to line AB and the height the distance to line AD.
                    case VRectangleComponentType.DownRightSizer:
                        pointOnLineBC = new Algorithm.Point2(pos.X, pos.Y);
                        width = Algorithm.Operator.CalculaDistancePointToLine2D(
                            pointOnLineBC,
                            this.currentPointABCD[0], this.currentPointABCD[1]);
                        height = Algorithm.Operator.CalculaDistancePointToLine2D(
                            pointOnLineBC,
                            this.currentPointABCD[0], this.currentPointABCD[3]);
                        xCenter = (this.currentPointABCD[0].X + pointOnLineBC.X) / 2;
                        yCenter = (this.currentPointABCD[0].Y + pointOnLineBC.Y) / 2;

                        x = xCenter - width / 2;
                        y = yCenter - height / 2;
                        break;
                    // Rotation is applied only when the angle is already non-zero, so a region at
                    // exactly 0 cannot be turned by dragging.
                    case VRectangleComponentType.Rotator:
                        if (mCurrentPaintingObject.RotateAngle != 0)
                        {
                            //测量角度的时候，y方向相反
                            radius1 = xChange_pixel_x + yChange_pixel_y;
                            // The angle grows by the sum of both deltas: a drag 3 right and 2 down
                            // adds 5, one 3 right and 3 up adds nothing.
                            rotateAngle += radius1;
                        }
                        break;
                }
                //进行控件坐标刷新
                currentPos_pixel = pos_pixel;

                //图形宽度和高度的变化幅度太小，区域消失，无法进行选择
                mCurrentPaintingObject.Width = width < 1 ? 1 : width;
                // Keeping both sizes at least 1 also keeps the divisors of the edge cases non-zero
                // on later steps.
                mCurrentPaintingObject.Height = height < 1 ? 1 : height;


                //得到调整矩形框图中心位置
                //判断旋转角度参考方向是否要改变，旋转角度是否要相应的改变；
                bool isRotateChange = false;

                // The new angle is not stored directly; it reaches the working copy only as
                // RotateAngleRelative, and only when the helper reports a change.
                Algorithm.Operator.UpdateRotateRelative(
                    mCurrentPaintingObject.UseRotateReference,
                    rotateAngle, mCurrentPaintingObject.RotateAngleRelative,
                    mCurrentPaintingObject.RotateReference,
                    mCurrentPaintingObject.RotateReferCord, out isRotateChange, out rotateAngleRelative);

                if (isRotateChange)
                    mCurrentPaintingObject.RotateAngleRelative = rotateAngleRelative;

                //进行中心位置的更新
                Algorithm.Operator.UpdatePositionReletive(
                    mCurrentPaintingObject.UseXCordReference,
                    mCurrentPaintingObject.UseYCordReference,
                    x, y, mCurrentPaintingObject.XStartRelative, mCurrentPaintingObject.YStartRelative,
                    mCurrentPaintingObject.XCordReference, mCurrentPaintingObject.YCordReference,
                    out isRotateChange, out xStartRelative, out yStartRelative);

                // The same flag variable now carries the position helper's result; x and y reach
                // the copy only as relative start values.
                if (isRotateChange)
                {
                    mCurrentPaintingObject.XStartRelative = xStartRelative;
                    mCurrentPaintingObject.YStartRelative = yStartRelative;
                }

                // The repaint covers the old label area and the new bounds; the corners used for
                // hit-testing are refreshed only when Paint runs.
                CallRepaint();

                // Clearing the guard last means a move that arrives during this step is dropped
                // rather than applied twice.
                inHandleMoving = false;

                return;
            }
            else if (!moving)
            {
                //鼠标移动经过不同的区域设置不同的移动鼠标样式

                System.Windows.Forms.Cursor cur = System.Windows.Forms.Cursors.Hand;

                // Rectangle and Text keep the Hand cursor; corner sizers get diagonal cursors that
                // match their opposite corners.
                switch (type)
                {
                    case VRectangleComponentType.UpLeftSizer:
                    case VRectangleComponentType.DownRightSizer:
                        cur = System.Windows.Forms.Cursors.SizeNWSE;
                        break;
                    case VRectangleComponentType.UpRightSizer:
                    case VRectangleComponentType.DownLeftSizer:
                        cur = System.Windows.Forms.Cursors.SizeNESW;
                        break;
                    case VRectangleComponentType.UpSizer:
                    case VRectangleComponentType.DownSizer:
                        cur = System.Windows.Forms.Cursors.SizeNS;
                        break;
                    case VRectangleComponentType.LeftSizer:
                    case VRectangleComponentType.RightSizer:
                        cur = System.Windows.Forms.Cursors.SizeWE;
                        break;
                    case VRectangleComponentType.Rotator:
                        cur = System.Windows.Forms.Cursors.Arrow;
                        break;
                }
                // The cursor is set only through the callback; without one the hover gives no
                // cursor feedback.
                if (this.SetCursorCallback != null)
                {
                    this.SetCursorCallback(cur);
                }
            }
        }

        /// <summary>
        /// Commits the working copy to the entity when a drag ends; without a drag it does nothing.
        /// </summary>
        private void Component_MouseUp(VRectangleComponentType type, Point pos)
        {
            if (moving)
            {
                //确认坐标位置发生变化
                moving = false;


                // Size and relative start are rounded to whole pixels; the second
                // RotateAngleRelative assignment overwrites the first, so the entity keeps the
                // rounded angle.
                Entity.Width = (int)Math.Round(mCurrentPaintingObject.Width);
                Entity.Height = (int)Math.Round(mCurrentPaintingObject.Height);
                Entity.RotateAngleRelative = mCurrentPaintingObject.RotateAngleRelative;
                Entity.XStartRelative = (int)Math.Round(mCurrentPaintingObject.XStartRelative);
                Entity.YStartRelative = (int)Math.Round(mCurrentPaintingObject.YStartRelative);
                Entity.RotateAngleRelative = (int)Math.Round(mCurrentPaintingObject.RotateAngleRelative);

                // The entity's timestamp is unmuted only after all values are written; this pairs
                // with the mute in Component_MouseDown.
                Entity.UnmuteTimestamp();
                // Releasing the capture taken in Component_MouseDown.
                if (this.ReleaseMouseCallback != null)
                {
                    this.ReleaseMouseCallback(this);
                }
            }

        }

        /// <summary>
        /// Starts a drag: capture, remember the start position, mute the entity's timestamp and
        /// lock the grabbed component until release.
        /// </summary>
        private void Component_MouseDown(VRectangleComponentType type, Point pos)
        {
            //按下矩形框，捕获鼠标进行操作
            if (CaptureMouseCallback != null)
            {
                CaptureMouseCallback(this);
            }
            // Without this, the first move delta would be measured from a stale position and the
            // shape would jump.
            currentPos_pixel = pos;
            Entity.MuteTimestamp();
            moving = true;
            movingComponent = type;
        }


        /// <summary>
        /// Draws the working copy and refreshes the corner points and the label rectangle that
        /// hit-testing and repaint rely on; it does nothing without a graphics object or a valid
        /// copy.
        /// </summary>
        public override void Paint()
        {
            if (Graph == null || this.mCurrentPaintingObject == null
                || !this.mCurrentPaintingObject.Valid)
                return;

            // Drawing runs under the shared mutex, released at the end of the method.
            GraphMutex.WaitOne();

            //If the cube is being highlighted, use translucent colors
            Pen pen = Highlight ? HighlightSemiTransparentPen : Pen;
            Brush brush = Highlight ? HighlightSemiTransparentBrush : Brush;
            Font font = Font;

            //计算并获取当前区域的四边形点坐标
            this.currentPointABCD = Algorithm.Operator.GetRectanglePoints2D(this.mCurrentPaintingObject);
            // Corners are kept in doubles for hit-testing and rounded to whole pixels only for
            // drawing.
            Point ptA = new Point((int)Math.Round(currentPointABCD[0].X), (int)Math.Round(currentPointABCD[0].Y));

            Point ptB = new Point((int)Math.Round(currentPointABCD[1].X),
                (int)Math.Round(currentPointABCD[1].Y));
            Point ptC = new Point((int)Math.Round(currentPointABCD[2].X),
                (int)Math.Round(currentPointABCD[2].Y));
            Point ptD = new Point((int)Math.Round(currentPointABCD[3].X),
                (int)Math.Round(currentPointABCD[3].Y));

            //旋转参考中心为对角线的中点
            Algorithm.Point2 pointRotate = (currentPointABCD[0] + currentPointABCD[2]) / 2;

            // Reused by each case for the bounds of the current handle or label.
            Rectangle rect;


            //绘制各个拖动手柄进行拉伸变形
            foreach (VRectangleComponentType type in componentTypes)
            {
                switch (type)
                {
                    case VRectangleComponentType.UpLeftSizer:
                        rect = new Rectangle(ptA.X - ModifierSize / 2, ptA.Y - ModifierSize / 2,
                            ModifierSize, ModifierSize);
                        Graph.FillEllipse(brush, rect);
                        break;
                    case VRectangleComponentType.UpSizer:
                        // Handles are placed where InRange looks for them, the UpSizer handle on
                        // edge DA.
                        Point ptUp = new Point((ptA.X + ptD.X) / 2, (ptA.Y + ptD.Y) / 2);
                        rect = new Rectangle(ptUp.X - ModifierSize / 2, ptUp.Y - ModifierSize / 2,
                            ModifierSize, ModifierSize);
                        Graph.FillEllipse(brush, rect);
                        break;
                    case VRectangleComponentType.UpRightSizer:
                        rect = new Rectangle(ptD.X - ModifierSize / 2, ptD.Y - ModifierSize / 2,
                            ModifierSize, ModifierSize);
                        Graph.FillEllipse(brush, rect);
                        break;
                    case VRectangleComponentType.LeftSizer:
                        Point ptLeft = new Point((ptA.X + ptB.X) / 2, (ptA.Y + ptB.Y) / 2);
                        rect = new Rectangle(ptLeft.X - ModifierSize / 2, ptLeft.Y - ModifierSize / 2,
                            ModifierSize, ModifierSize);
                        Graph.FillEllipse(brush, rect);
                        break;
                    case VRectangleComponentType.RightSizer:
                        Point ptRight = new Point((ptC.X + ptD.X) / 2, (ptC.Y + ptD.Y) / 2);
                        rect = new Rectangle(ptRight.X - ModifierSize / 2, ptRight.Y - ModifierSize / 2,
                            ModifierSize, ModifierSize);
                        Graph.FillEllipse(brush, rect);
                        break;
                    case VRectangleComponentType.DownLeftSizer:
                        rect = new Rectangle(ptB.X - ModifierSize / 2, ptB.Y - ModifierSize / 2,
                            ModifierSize, ModifierSize);
                        Graph.FillEllipse(brush, rect);
                        break;
                    case VRectangleComponentType.DownSizer:
                        Point ptDown = new Point((ptB.X + ptC.X) / 2, (ptB.Y + ptC.Y) / 2);
                        rect = new Rectangle(ptDown.X - ModifierSize / 2, ptDown.Y - ModifierSize / 2,
                            ModifierSize, ModifierSize);
                        Graph.FillEllipse(brush, rect);
                        break;
                    case VRectangleComponentType.DownRightSizer:
                        rect = new Rectangle(ptC.X - ModifierSize / 2, ptC.Y - ModifierSize / 2,
                            ModifierSize, ModifierSize);
                        Graph.FillEllipse(brush, rect);
                        break;
                    // The rotator sits at the centre and its outline appears only while
                    // highlighted.
                    case VRectangleComponentType.Rotator:
                        rect = new Rectangle((int)(Math.Round
                            (pointRotate.X - ModifierSize / 2)),
                            (int)(Math.Round(pointRotate.Y - ModifierSize / 2)), ModifierSize, ModifierSize);
                        if (Highlight)
                            Graph.DrawEllipse(pen, rect);
                        break;
                    // The outline is always drawn; the translucent fill appears only while
                    // highlighted.
                    case VRectangleComponentType.Rectangle:
                        Point[] pointArr = new Point[]{
                                ptA,ptB,ptC,ptD
                            };
                        Graph.DrawPolygon(pen, pointArr);
                        if (Highlight)
                            Graph.FillPolygon(HighlightSemiTransparentBrush, pointArr);
                        break;
                    // The label uses the padded bounds, and storing them here gives CallRepaint
                    // the area to clear on the next change.
                    case VRectangleComponentType.Text:
                        rect = GenRegion(mCurrentPaintingObject);
                        mRegion = rect;
                        Graph.DrawString(mCurrentPaintingObject.Name, font, brush, rect);
                        break;
                }
            }
            // Releasing here lets other drawers take the graphics again.
            GraphMutex.ReleaseMutex();
        }
    }
}
