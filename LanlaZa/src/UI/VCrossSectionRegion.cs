/*
 * Draws a cross-section as a line between two circled end handles and lets the user drag either
 * handle or the whole line. During a drag the edits go to a private painting copy,
 * mCurrentPaintingObject. The Entity setter and Entity_PropertyChanged refill that copy from the
 * entity, and MouseUp writes the copy's coordinates back to it. InRange runs on MouseDown and on
 * hover moves and records in mCurMoveType which part was hit; the drag branch of MouseMove relies
 * on that value. Each change ends in CallRepaint, which invalidates the area painted last time
 * together with the area the copy now covers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LanlaZa.UI
{
  /// <summary>
  /// CrossSection显示类
  /// </summary>
  internal class VCrossSectionRegion : VisualElement
  {
    /// <summary>
    /// Set when MouseDown hits the element. Cleared by MouseUp or by assigning a null Entity. While
    /// it is set, MouseMove drags instead of hovering.
    /// </summary>
    private bool moving;
    /// <summary>
    /// While this is true, a nested MouseMove call takes the hover branch instead of applying a
    /// second delta.
    /// </summary>
    private bool inHandleMoving;
    /// <summary>
    /// Last pointer position seen during a drag. Each move applies only the difference from it and
    /// then replaces it.
    /// </summary>
    private Point currentPos_pixel;
    private LanlaZa.Framework.CrossSectionRegion mEntity;
    /// <summary>
    /// Copy that is painted, hit-tested and edited while dragging, so the entity changes only on
    /// MouseUp. It starts invalid, so the mouse handlers and IntersectsWith return false until an
    /// entity is assigned.
    /// </summary>
    private LanlaZa.Framework.CrossSectionRegion mCurrentPaintingObject = LanlaZa.Framework.CrossSectionRegion.CreateInstance(false);
    private Rectangle mRegion = new Rectangle();
    /// <summary>
    /// 使用的实体数据，被依赖
    /// </summary>
    public LanlaZa.Framework.CrossSectionRegion Entity
    {
      get
      {
        return mEntity;
      }
      set
      {
        // Assigning the same entity again does nothing, so the handler is never attached twice.
        if (mEntity == value) return;

        if (mEntity != null)
        {
          //反注册
          mEntity.PropertyChanged -= Entity_PropertyChanged;
        }

        mEntity = value;

        if (mEntity != null)
        {
          //onPaint时使用的实体要拷贝
          mCurrentPaintingObject.CopyFrom(mEntity);
          mCurrentPaintingObject.Name = mEntity.Name;
          mCurrentPaintingObject.Valid = true;

          //注册
          mEntity.PropertyChanged += Entity_PropertyChanged;
        }
        else
        {
          // Clearing the entity cancels any drag and marks the copy invalid. This makes every
          // mouse handler return early, which also keeps MouseUp from using the missing entity.
          this.moving = false;
          mCurrentPaintingObject.Valid = false;
        }

        //更新图像
        CallRepaint();
      }
    }

    /// <summary>
    /// 鼠标按下
    /// </summary>
    /// <param name="graphicsPosition">屏幕位置</param>
    /// <returns>响应情况</returns>
    public override bool MouseDown(Point graphicsPosition)
    {
      if (mCurrentPaintingObject == null || !mCurrentPaintingObject.Valid)
      {
        return false;
      }

      // InRange also sets mCurMoveType, which fixes the part that the next drag will move.
      bool ret = this.InRange(graphicsPosition);

      if (ret)
      {
        //moving
        this.moving = true;
        currentPos_pixel = graphicsPosition;
      }

      return ret;
    }

    /// <summary>
    /// 鼠标移动
    /// </summary>
    /// <param name="graphicsPosition">屏幕位置</param>
    /// <returns>响应情况</returns>
    public override bool MouseMove(Point graphicsPosition)
    {
      if (mCurrentPaintingObject == null || !mCurrentPaintingObject.Valid)
      {
        return false;
      }

      if (this.moving && !this.inHandleMoving)
      {
        //do moving operation
        this.inHandleMoving = true;
        // Example in StartPoint mode: last position (100,50) and pointer now at (104,47) give
        // deltaX 4 and deltaY -3, so only the start handle moves by (4,-3). In Line mode both ends
        // shift by the same delta, so the line keeps its length and direction.
        int curXStart = mCurrentPaintingObject.XStart;
        int curYStart = mCurrentPaintingObject.YStart;
        int curXEnd = mCurrentPaintingObject.XEnd;
        int curYEnd = mCurrentPaintingObject.YEnd;
        int deltaX = graphicsPosition.X - currentPos_pixel.X;
        int deltaY = graphicsPosition.Y - currentPos_pixel.Y;

        if (mCurMoveType == VCrossSectionRegionEnumType.StartPoint)
        {
          if (deltaX != 0)
            mCurrentPaintingObject.XStart = curXStart + deltaX;
          if (deltaY != 0)
            mCurrentPaintingObject.YStart = curYStart + deltaY;
        }
        else if (mCurMoveType == VCrossSectionRegionEnumType.EndPoint)
        {
          if (deltaX != 0)
            mCurrentPaintingObject.XEnd = curXEnd + deltaX;
          if (deltaY != 0)
            mCurrentPaintingObject.YEnd = curYEnd + deltaY;
        }
        else if (mCurMoveType == VCrossSectionRegionEnumType.Line)
        {
          if (deltaX != 0)
          {
            mCurrentPaintingObject.XStart = curXStart + deltaX;
            mCurrentPaintingObject.XEnd = curXEnd + deltaX;
          }

          if (deltaY != 0)
          {
            mCurrentPaintingObject.YStart = curYStart + deltaY;
            mCurrentPaintingObject.YEnd = curYEnd + deltaY;
          }
        }

        currentPos_pixel = graphicsPosition;

        CallRepaint();
        this.inHandleMoving = false;

        return true;
      }
      else
      {
        // Hover branch. InRange updates mCurMoveType, so the cursor is Arrow over the line body
        // and Hand over either handle. Repaints happen only when Highlight actually flips.
        if (this.InRange(graphicsPosition))
        {
          Cursor cursor;
          if (mCurMoveType == VCrossSectionRegionEnumType.Line)
          {
            cursor = Cursors.Arrow;
          }
          else
          {
            cursor = Cursors.Hand;
          }
          if (SetCursorCallback != null)
          {
            SetCursorCallback(cursor);
          }

          if (Highlight == false)
          {
            Highlight = true;
            CallRepaint();
          }
          return true;
        }
        else
        {
          if (Highlight == true)
          {
            Highlight = false;
            CallRepaint();
          }
          return false;
        }
      }
    }

    /// <summary>
    /// 鼠标弹出
    /// </summary>
    /// <param name="graphicsPosition">屏幕位置</param>
    /// <returns>响应情况</returns>
    public override bool MouseUp(Point graphicsPosition)
    {
      if (mCurrentPaintingObject == null || !mCurrentPaintingObject.Valid)
      {
        return false;
      }

      if (this.moving)
      {
        this.moving = false;

        int startX = mCurrentPaintingObject.XStart;
        int startY = mCurrentPaintingObject.YStart;
        int endX = mCurrentPaintingObject.XEnd;
        int endY = mCurrentPaintingObject.YEnd;
        //operation
        this.Entity.PropertyChanged -= Entity_PropertyChanged;

        this.Entity.XStart = startX;
        this.Entity.YStart = startY;
        this.Entity.XEnd = endX;
        this.Entity.PropertyChanged += Entity_PropertyChanged;
        this.Entity.YEnd = endY;

        this.Entity.UnmuteTimestamp();

        return true;
      }
      else
      {
        bool ret = this.InRange(graphicsPosition);
        return ret;
      }
    }

    #region helper

    /// <summary>
    /// Tests the start handle, then the end handle, then the line, and the first hit wins. A point
    /// inside both handle circles therefore counts as StartPoint. The handle radius is ModifierSize
    /// / 2 in integer division (9 gives 4), and the line test uses a tolerance of 20.0. On a miss,
    /// mCurMoveType keeps its previous value.
    /// </summary>
    private bool InRange(Point graphicsPosition)
    {
      LanlaZa.Algorithm.Point2 startPoint = new Algorithm.Point2(mCurrentPaintingObject.XStart, mCurrentPaintingObject.YStart);
      LanlaZa.Algorithm.Point2 endPoint = new Algorithm.Point2(mCurrentPaintingObject.XEnd, mCurrentPaintingObject.YEnd);
      LanlaZa.Algorithm.Point2 currentPoint = new Algorithm.Point2(graphicsPosition.X, graphicsPosition.Y);
 

      bool ret = false;
      //first point
      if (LanlaZa.Algorithm.Operator.InRangeCircle2D(startPoint, currentPoint, ModifierSize / 2))
      {
        ret = true;
        this.mCurMoveType = VCrossSectionRegionEnumType.StartPoint;
      }
      //second point
      else if (LanlaZa.Algorithm.Operator.InRangeCircle2D(endPoint, currentPoint, ModifierSize / 2))
      {
        ret = true;
        this.mCurMoveType = VCrossSectionRegionEnumType.EndPoint;
      }
      //line
      else if (LanlaZa.Algorithm.Operator.InRangeLine(new Algorithm.Point2(graphicsPosition.X, graphicsPosition.Y), new Algorithm.Point2(mCurrentPaintingObject.XStart, mCurrentPaintingObject.YStart), new Algorithm.Point2(mCurrentPaintingObject.XEnd, mCurrentPaintingObject.YEnd), 20.0))
      {
        ret = true;
        this.mCurMoveType = VCrossSectionRegionEnumType.Line;
      }

      return ret;
    }

    /// <summary>
    /// Only Timestamp and Valid notifications refresh the copy. A refresh replaces whatever the
    /// copy holds, including drag coordinates that have not been committed yet.
    /// </summary>
    private void Entity_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "Timestamp" || e.PropertyName == "Valid")
      {
        if (this.mCurrentPaintingObject != null)
        {
          this.mCurrentPaintingObject.CopyFrom(this.Entity);
          this.mCurrentPaintingObject.Name = this.Entity.Name;

          CallRepaint();
        }
      }
    }

    /// <summary>
    /// Computed from the copy, not read from mRegion, so it includes drag edits that have not been
    /// painted yet.
    /// </summary>
    public override bool IntersectsWith(Rectangle rect)
    {
      if (mCurrentPaintingObject == null || !mCurrentPaintingObject.Valid)
      {
        return false;
      }
      return this.GenRegion(this.mCurrentPaintingObject).IntersectsWith(rect);
    }

    /// <summary>
    /// Bounding box of both handle circles plus a margin. With ModifierSize 10 (radius 5,
    /// extraWidth 7), start (20,30) and end (60,10): x = 20-5-1-7 = 7, y = 10-13 = -3, width =
    /// 40+10+14 = 64, height = 20+10+14 = 44. Null or invalid data gives an empty rectangle.
    /// </summary>
    private Rectangle GenRegion(LanlaZa.Framework.CrossSectionRegion data)
    {
      if (data == null || !data.Valid)
      {
        return new Rectangle();
      }

      //the radius of circle
      int modifierRadius = ModifierSize / 2;
      //extra width to check, two for boarder and one for redius of circle
      int extraWidth = 2 + modifierRadius;
      int startX = Math.Min(data.XStart, data.XEnd) - modifierRadius - 1 - extraWidth;
      int startY = Math.Min(data.YStart, data.YEnd) - modifierRadius - 1 - extraWidth;
      int regionWidth = Math.Abs(data.XStart - data.XEnd) + ModifierSize + 2 * extraWidth;
      int regionHeight = Math.Abs(data.YStart - data.YEnd) + ModifierSize + 2 * extraWidth;

      Rectangle ret = new Rectangle(startX, startY, regionWidth, regionHeight);
      return ret;
    }

    /// <summary>
    /// None is only the initial value. InRange sets one of the other three whenever it returns
    /// true, so a drag never starts with None.
    /// </summary>
    private enum VCrossSectionRegionEnumType
    {
      StartPoint,
      EndPoint,
      Line,
      None
    }
    private VCrossSectionRegionEnumType mCurMoveType = VCrossSectionRegionEnumType.None;

    public override void Paint()
    {
      if (Graph == null || mCurrentPaintingObject == null)
      {
        return;
      }

      // Refreshed only when there is a Graph to draw on, so the next CallRepaint invalidates
      // exactly what this call draws.
      this.mRegion = this.GenRegion(this.mCurrentPaintingObject);

      GraphMutex.WaitOne();

      Pen pen = Highlight ? HighlightSemiTransparentPen : PenPurple;
 
      //draw start point
      Graph.DrawEllipse(pen, new Rectangle(mCurrentPaintingObject.XStart - ModifierSize / 2, mCurrentPaintingObject.YStart - ModifierSize / 2, ModifierSize, ModifierSize));
      //draw end point
      Graph.DrawEllipse(pen, new Rectangle(mCurrentPaintingObject.XEnd - ModifierSize / 2, mCurrentPaintingObject.YEnd - ModifierSize / 2, ModifierSize, ModifierSize));
      //draw lline
      Graph.DrawLine(pen, new Point(mCurrentPaintingObject.XStart, mCurrentPaintingObject.YStart), new Point(mCurrentPaintingObject.XEnd, mCurrentPaintingObject.YEnd));

      GraphMutex.ReleaseMutex();
    }

    /// <summary>
    /// Rectangle.Union with a default rectangle would stretch the result to include (0,0). When
    /// either side is empty, the other is used alone; when both are empty, an empty rectangle is
    /// passed on.
    /// </summary>
    private void CallRepaint()
    {
      if (RepaintRegionCallback != null)
      {
        Rectangle oldRegion = this.GetRegion();
        Rectangle newRegion = this.GenRegion(mCurrentPaintingObject);
        Rectangle rect3 = new Rectangle();
        Rectangle realRegion = Rectangle.Union(oldRegion, newRegion);
        if (oldRegion == rect3)
        {
          realRegion = newRegion;
        }
        if (newRegion == rect3)
        {
          realRegion = oldRegion;
        }

        RepaintRegionCallback(realRegion);
      }
    }

    private Rectangle GetRegion()
    {
      return mRegion;
    }

    #endregion helper
  }
}
