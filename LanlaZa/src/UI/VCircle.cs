/*
 * Draws a circle outline for a CircleData entity and tells the host which area to redraw. The
 * Entity setter and the entity's Timestamp notifications copy the entity into a private painting
 * object. Paint, IntersectsWith and the repaint request read that copy, not the entity. Paint
 * records the area it drew in mRegion, so CallRepaint can ask for the union of the old and new
 * areas and clear the previous outline.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LanlaZa.Algorithm;
using LanlaZa.Framework;

namespace LanlaZa.UI
{
    public class VCircle : VisualElement
    {
        private CircleData mEntity;
        private Rectangle mRegion = new Rectangle();
        /// <summary>
        /// Painting copy, filled from Entity by CopyTo and set to null by Dispose; every method
        /// here except the setter reads this instead of the entity.
        /// </summary>
        CircleData mCurrentPaintingObject = CircleData.CreateInstance(false);

        public CircleData Entity
        {
            get => mEntity;

            set
            {
                // Setting the same instance returns early, so the handler is never subscribed
                // twice.
                if (ReferenceEquals(mEntity, value))
                    return;
                if (mEntity != null)
                    mEntity.PropertyChanged -= Entity_PropertyChanged;
                mEntity = value;
                if (mEntity != null)
                {
                    mEntity.PropertyChanged += Entity_PropertyChanged;
                    mEntity.CopyTo(this.mCurrentPaintingObject);
                    mCurrentPaintingObject.Name = mEntity.Name;
                }
                CallRepaint();
            }
        }

        public override bool IntersectsWith(Rectangle rect)
        {
            if (this.mCurrentPaintingObject == null)
                return false;
            return GenRegion(mCurrentPaintingObject).IntersectsWith(rect);
        }

        public override void Paint()
        {
            // mRegion is updated before the early return, so an invalid copy leaves an empty
            // region and the next CallRepaint covers only the new area.
            mRegion = GenRegion(this.mCurrentPaintingObject);
            if (Graph == null || this.mCurrentPaintingObject == null || !mCurrentPaintingObject.Valid)
                return;
            GraphMutex.WaitOne();
            Pen tmpPen = PenPurple;
            Graph.DrawEllipse(tmpPen, (float)(mCurrentPaintingObject.Center.XPixel - mCurrentPaintingObject.RadiusPixel), (float)(mCurrentPaintingObject.Center.YPixel - mCurrentPaintingObject.RadiusPixel), (float)(2 * mCurrentPaintingObject.RadiusPixel), (float)(2 * mCurrentPaintingObject.RadiusPixel));
            GraphMutex.ReleaseMutex();
        }

        public override void Dispose()
        {
            // base.Dispose clears RepaintRegionCallback first, so the Entity = null below
            // unsubscribes the handler without requesting a repaint.
            base.Dispose();
            Entity = null;
            this.mCurrentPaintingObject = null;
        }

        private Rectangle GetRegion() =>
            this.mRegion;

        /// <summary>
        /// Bounding box of the circle, grown by Pen.Width on every side. For example, centre
        /// (100,50), radius 10 and width 1 give X 89, Y 39, and width and height 22. Null or
        /// invalid data gives the empty rectangle.
        /// </summary>
        private Rectangle GenRegion(CircleData data)
        {
            if (data == null || !data.Valid)
                return new Rectangle();
            return new Rectangle((int)(data.Center.XPixel - data.RadiusPixel - Pen.Width), (int)(data.Center.YPixel - data.RadiusPixel - Pen.Width), (int)(2 * data.RadiusPixel + 2 * Pen.Width), (int)(2 * data.RadiusPixel + 2 * Pen.Width));
        }

        private void CallRepaint()
        {
            if (RepaintRegionCallback != null)
            {
                Rectangle rect1 = GetRegion();
                Rectangle rect2 = GenRegion(this.mCurrentPaintingObject);
                Rectangle zero = new Rectangle();
                Rectangle rec3 = Rectangle.Union(rect1, rect2);
                // A union with an empty rectangle at (0,0) would stretch the area to the origin,
                // so an empty side is dropped. Old (10,10,20,20) with an empty new area repaints
                // just (10,10,20,20).
                if (rect1.Equals(zero))
                    rec3 = rect2;
                else if (rect2.Equals(zero))
                    rec3 = rect1;
                RepaintRegionCallback(rec3);
            }
        }

        private void Entity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Timestamp changes refresh the copy; other notifications are ignored.
            if (e.PropertyName == "Timestamp")
            {
                Entity.CopyTo(this.mCurrentPaintingObject);
                mCurrentPaintingObject.Name = Entity.Name;
                CallRepaint();
            }
        }
    }
}
