/*
 * Draws a LineData entity as a straight line, using a private copy that is refreshed from the
 * entity on each Timestamp notification. Paint stores the area it covers in mRegion. CallRepaint
 * invalidates that stored area together with the area the copy covers now.
 */
using System;
using System.Drawing;
using System.ComponentModel;

namespace LanlaZa.UI
{
  /// <summary>
  /// 线 显示类
  /// </summary>
  public class VLine : VisualElement
  {
    private LanlaZa.Framework.LineData mEntity;
    private Rectangle mRegion = new Rectangle();
    /// <summary>
    /// The copy read by Paint, IntersectsWith and CallRepaint, so drawing never reads the entity
    /// directly.
    /// </summary>
    private LanlaZa.Framework.LineData mCurLinePaintObject = LanlaZa.Framework.LineData.CreateInstance(false);

    public LanlaZa.Framework.LineData Entity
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
          mEntity.CopyTo(this.mCurLinePaintObject);
          mCurLinePaintObject.Name = mEntity.Name;

          //注册
          mEntity.PropertyChanged += Entity_PropertyChanged;
        }

        //更新图像
        CallRepaint();
      }
    }

    /// <summary>
    /// 包不包含这个区域
    /// </summary>
    /// <param name="rect">给定区域</param>
    /// <returns>判定结果</returns>
    public override bool IntersectsWith(Rectangle rect)
    {
      if (mCurLinePaintObject == null)
      {
        return false;
      }
      return this.GenRegion(this.mCurLinePaintObject).IntersectsWith(rect);
    }

    /// <summary>
    /// 绘图
    /// </summary>
    public override void Paint()
    {
      // mRegion is refreshed before the guard. An invalid copy therefore stores an empty
      // rectangle, and the next repaint covers only the new area.
      this.mRegion = this.GenRegion(this.mCurLinePaintObject);
      if (Graph == null || mCurLinePaintObject == null || !mCurLinePaintObject.Valid)
      {
        return;
      }

      GraphMutex.WaitOne();

      Pen pen = PenPurple;
      Graph.DrawLine(pen, (float)mCurLinePaintObject.StartPoint.XPixel, (float)mCurLinePaintObject.StartPoint.YPixel, (float)mCurLinePaintObject.EndPoint.XPixel, (float)mCurLinePaintObject.EndPoint.YPixel);

      GraphMutex.ReleaseMutex();
    }

    /// <summary>
    /// 用于Dispose方法，正确析构对象
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();

      // Clearing Entity detaches the handler and requests a repaint while the copy still exists.
      // Nulling the copy afterwards makes IntersectsWith return false and Paint return.
      Entity = null;
      this.mCurLinePaintObject = null;
    }

    #region helper

    private Rectangle GetRegion()
    {
      return mRegion;
    }

    /// <summary>
    /// Pixel bounding box of the two ends, widened by one pixel on each side; the casts truncate
    /// toward zero. Start (10.4,20) and end (50,5) give x = 10-1 = 9, y = 4, width = 39+3 = 42,
    /// height = 15+3 = 18.
    /// </summary>
    private Rectangle GenRegion(LanlaZa.Framework.LineData data)
    {
      if (data == null || !data.Valid)
      {
        return new Rectangle();
      }

      Rectangle ret = new Rectangle(
          (int)Math.Min(data.StartPoint.XPixel, data.EndPoint.XPixel) - 1,
          (int)Math.Min(data.StartPoint.YPixel, data.EndPoint.YPixel) - 1,
          (int)Math.Abs(data.StartPoint.XPixel - data.EndPoint.XPixel) + 3,
          (int)Math.Abs(data.StartPoint.YPixel - data.EndPoint.YPixel) + 3
          );
      return ret;
    }

    private void CallRepaint()
    {
      if (RepaintRegionCallback != null)
      {
        Rectangle oldRegion = this.GetRegion();
        Rectangle newRegion = this.GenRegion(this.mCurLinePaintObject);
        Rectangle rect3 = new Rectangle();
        // A union with a default rectangle would reach (0,0), so an empty side is dropped.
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

    private void Entity_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only Timestamp notifications refresh the copy.
      if (e.PropertyName == "Timestamp")
      {
        this.Entity.CopyTo(this.mCurLinePaintObject);
        this.mCurLinePaintObject.Name = this.Entity.Name;

        CallRepaint();
      }
    }
    #endregion
  }
}
