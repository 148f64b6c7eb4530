/*
 * Holds a line as two PointData endpoints plus an infinite-length flag, all exposed as Setting
 * properties. CreateInstance is what gives both endpoints objects. Clone and CopyTo read the
 * endpoints without null checks and so rely on them being set.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace LanlaZa.Framework
{
    public class LineData : DataBase
    {
        #region 可存储属性

        private PointData mStartPoint;

        [Setting]
        public PointData StartPoint
        {
            get { return mStartPoint; }
            set
            {
                Set(ref mStartPoint, value, () => StartPoint);
            }
        }

        private PointData mEndPoint;

        [Setting]
        public PointData EndPoint
        {
            get { return mEndPoint; }
            set
            {
                Set(ref mEndPoint, value, () => EndPoint);
            }
        }

        private bool mInfiniteLength;

        [Setting]
        public bool InfiniteLength
        {
            get { return mInfiniteLength; }
            set
            {
                Set(ref mInfiniteLength, value, () => InfiniteLength);
            }
        }

        #endregion

        /// <summary>
        /// Builds the new line through the property setters and clones each endpoint with the same
        /// enableKey flag, so the key choice applies to the line and both points alike.
        /// </summary>
        public LineData Clone(bool enableKey)
        {
            LineData to = new LineData();

            to.InfiniteLength = InfiniteLength;
            to.StartPoint = StartPoint.Clone(enableKey);
            to.EndPoint = EndPoint.Clone(enableKey);
            to.Valid = Valid;

            if (enableKey)
            {
                to.EnableKey();
            }

            return to;
        }

        public void CopyTo(LineData to)
        {
            if (to == null) return;
            // Copies into the target's existing endpoint objects rather than assigning new ones,
            // so the target keeps its own StartPoint and EndPoint references.
            StartPoint.CopyTo(to.StartPoint);
            EndPoint.CopyTo(to.EndPoint);
            to.InfiniteLength = InfiniteLength;
            to.Valid = Valid;
        }

        public static LineData CreateInstance(bool enableKey)
        {
            LineData ret = new LineData();
            ret.StartPoint = new PointData();
            ret.EndPoint = new PointData();

            if (enableKey)
            {
                // With keys enabled, the line and each of its endpoints get a key of their own.
                ret.EnableKey();
                ret.StartPoint.EnableKey();
                ret.EndPoint.EnableKey();
            }

            return ret;
        }
    }
}
