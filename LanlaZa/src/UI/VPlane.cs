/*
 * Draws a PlaneData entity as a rectangle outline, using a private copy that is refreshed from the
 * entity on each Timestamp notification. Paint stores its area in mRegion. CallRepaint invalidates
 * that stored area together with the area the copy covers now.
 */
using System;
using System.Drawing;
using System.ComponentModel;

namespace LanlaZa.UI
{
  /// <summary>
  /// 面显示类
  /// </summary>
  public class VPlane : VisualElement
  {
    private LanlaZa.Framework.PlaneData mEntity;
    private Rectangle mRegion = new Rectangle();
    /// <summary>
    /// The copy read by Paint, IntersectsWith and CallRepaint, so drawing never reads the entity
    /// directly.
    /// </summary>
    private LanlaZa.Framework.PlaneData mCurPlanePaintObj = LanlaZa.Framework.PlaneData.CreateInstance(false);

    public LanlaZa.Framework.PlaneData Entity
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
          mEntity.CopyTo(this.mCurPlanePaintObj);
          mCurPlanePaintObj.Name = mEntity.Name;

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
      if (mCurPlanePaintObj == null)
      {
        return false;
      }
      return this.GenRegion(this.mCurPlanePaintObj).IntersectsWith(rect);
    }

    /// <summary>
    /// 绘图
    /// </summary>
    public override void Paint()
    {
      // Refreshed before the guard, so an invalid copy stores an empty rectangle as the old area.
      this.mRegion = this.GenRegion(this.mCurPlanePaintObj);
      if (Graph == null || mCurPlanePaintObj == null || !mCurPlanePaintObj.Valid)
      {
        return;
      }

      GraphMutex.WaitOne();

      Pen pen = PenPurple;
      Graph.DrawRectangle(pen, this.mCurPlanePaintObj.XPixel, this.mCurPlanePaintObj.YPixel, this.mCurPlanePaintObj.WidthPixel, this.mCurPlanePaintObj.HeightPixel);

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
      this.mCurPlanePaintObj = null;
    }

    #region helper

    private Rectangle GetRegion()
    {
      return mRegion;
    }

    /// <summary>
    /// Grows the plane by Pen.Width on every side. With XPixel 10, YPixel 20, width 100, height 50
    /// and Pen.Width 2, the result is (8, 18, 104, 54).
    /// </summary>
    private Rectangle GenRegion(LanlaZa.Framework.PlaneData data)
    {
      if (data == null || !data.Valid)
      {
        return new Rectangle();
      }

      Rectangle ret = new Rectangle(
        (int)(data.XPixel - Pen.Width), 
        (int)(data.YPixel - Pen.Width),
        (int)(data.WidthPixel + 2f * Pen.Width), 
        (int)(data.HeightPixel + 2f * Pen.Width)
        );
      return ret;
    }

    private void CallRepaint()
    {
      if (RepaintRegionCallback != null)
      {
        Rectangle oldRegion = this.GetRegion();
        Rectangle newRegion = this.GenRegion(this.mCurPlanePaintObj);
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
      // Only Timestamp notifications refresh the copy; other property names are ignored.
      if (e.PropertyName == "Timestamp")
      {
        this.Entity.CopyTo(this.mCurPlanePaintObj);
        this.mCurPlanePaintObj.Name = this.Entity.Name;

        CallRepaint();
      }
    }
    #endregion
  }
}
