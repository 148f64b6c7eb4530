/*
 * Draws a PointData entity as a circle with a cross through it, sized by ModifierSize, using a
 * private copy that is refreshed from the entity on each Timestamp notification. Paint stores the
 * circle's bounds in mRegion. CallRepaint invalidates that stored area together with the area the
 * copy covers now.
 */
using System;
using System.Drawing;
using System.ComponentModel;

namespace LanlaZa.UI
{
  /// <summary>
  /// 点显示类
  /// </summary>
  public class VPoint : VisualElement
  {
    private LanlaZa.Framework.PointData mEntity;
    private Rectangle mRegion = new Rectangle();
    /// <summary>
    /// The copy read by Paint, IntersectsWith and CallRepaint, so drawing never reads the entity
    /// directly.
    /// </summary>
    private LanlaZa.Framework.PointData mCurPointPaintObj = LanlaZa.Framework.PointData.CreateInstance(false);

    public LanlaZa.Framework.PointData Entity
    {
      get
      {
        return mEntity;
      }
      set
      {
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
          mEntity.CopyTo(this.mCurPointPaintObj);
          mCurPointPaintObj.Name = mEntity.Name;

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
      if (mCurPointPaintObj == null)
      {
        return false;
      }
      return this.GenRegion(this.mCurPointPaintObj).IntersectsWith(rect);
    }

    /// <summary>
    /// 绘图
    /// </summary>
    public override void Paint()
    {
      // mRegion is also the circle's bounds, so it must be refreshed before it is drawn.
      this.mRegion = this.GenRegion(this.mCurPointPaintObj);
      if (Graph == null || mCurPointPaintObj == null || !mCurPointPaintObj.Valid)
      {
        return;
      }

      GraphMutex.WaitOne();

      Pen pen = PenPurple;
      Graph.DrawEllipse(pen, this.mRegion);
      // Each cross arm extends ModifierSize / 2 pixels (integer division) from the point, so the
      // cross stays inside the circle.
      Graph.DrawLine(pen, (int)(this.mCurPointPaintObj.XPixel - ModifierSize / 2), (int)this.mCurPointPaintObj.YPixel, (int)(this.mCurPointPaintObj.XPixel + ModifierSize / 2), (int)this.mCurPointPaintObj.YPixel);
      Graph.DrawLine(pen, (int)this.mCurPointPaintObj.XPixel, (int)(this.mCurPointPaintObj.YPixel - ModifierSize / 2), (int)this.mCurPointPaintObj.XPixel, (int)(this.mCurPointPaintObj.YPixel + ModifierSize / 2));

      GraphMutex.ReleaseMutex();
    }

    /// <summary>
    /// 用于Dispose方法，正确析构对象
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();

      // Clearing Entity detaches the handler and repaints while the copy still exists. Nulling the
      // copy afterwards makes IntersectsWith return false and Paint return.
      Entity = null;
      this.mCurPointPaintObj = null;
    }

    #region helper

    private Rectangle GetRegion()
    {
      return mRegion;
    }

    /// <summary>
    /// Only the validity check reads data; the box itself comes from mCurPointPaintObj, which is
    /// the object every call here passes in. With ModifierSize 10 and point (30.7,40), the box is x
    /// = (int)25.7 = 25, y = 35, 10 by 10.
    /// </summary>
    private Rectangle GenRegion(LanlaZa.Framework.PointData data)
    {
      if (data == null || !data.Valid)
      {
        return new Rectangle();
      }

      Rectangle ret = new Rectangle(
        (int)(this.mCurPointPaintObj.XPixel - ModifierSize / 2),
        (int)(this.mCurPointPaintObj.YPixel - ModifierSize / 2),
        ModifierSize,
        ModifierSize);
      return ret;
    }

    private void CallRepaint()
    {
      if (RepaintRegionCallback != null)
      {
        Rectangle oldRegion = this.GetRegion();
        Rectangle newRegion = this.GenRegion(this.mCurPointPaintObj);
        Rectangle rect3 = new Rectangle();
        // A union with a default rectangle would reach (0,0), so an empty side is dropped, and two
        // empty sides give an empty rectangle.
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
      // Only Timestamp notifications refresh the copy; other property names are ignored.
      if (e.PropertyName == "Timestamp")
      {
        this.Entity.CopyTo(this.mCurPointPaintObj);
        this.mCurPointPaintObj.Name = this.Entity.Name;

        CallRepaint();
      }
    }
    #endregion
  }
}
