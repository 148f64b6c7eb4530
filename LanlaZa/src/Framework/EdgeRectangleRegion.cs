/*
 * Adds the same six edge-search settings to a rectangle region, with DirectionEnum as the type of
 * the search direction. Edge type and direction call SetTimestamp only when Set returns true,
 * while window size, outlier threshold, edge number and edge order call it after every assignment.
 * CopyFrom copies base state and then the six backing fields directly, bypassing the setters.
 * Clone builds a fresh region through CreateInstance, which runs RectangleRegion.InitRegion, and
 * copies this region into it.
 */
using System.Linq;
using System.Linq.Expressions;

namespace LanlaZa.Framework
{
    public class EdgeRectangleRegion : RectangleRegion
    {
        /// <summary>
        /// Defaults of 1, 10, 1 and 1 keep window size, outlier threshold, edge number and edge
        /// order at or above their declared minimum of 1 from construction.
        /// </summary>
        private int mWindowSize = 1;
        private double mOutlierThreshold = 10;
        private int mEdgeNumber = 1;
        private int mEdgeOrder = 1;

        private EdgeType mEdgeType;

        [Setting(DisplayTitle = "LanlaZa.EdgeType")]
        public EdgeType EdgeType
        {
            get { return mEdgeType; }
            set
            {
                if (Set(ref mEdgeType, value, () => EdgeType))
                {
                    SetTimestamp();
                }
            }
        }

        private DirectionEnum mEdgeSearchDirection;

        [Setting(DisplayTitle = "LanlaZa.EdgeSearchDirection")]
        public DirectionEnum EdgeSearchDirection
        {
            get {
                return mEdgeSearchDirection;
            }

            set
            {
                if (Set(ref mEdgeSearchDirection, value, () => EdgeSearchDirection))
                {
                    SetTimestamp();
                }
            }
        }

        [Setting(
            DisplayTitle = "LanlaZa.FilterWindowSize",
            TitleTooltip = "LanlaZa.FilterWindowSizeTooltip",
            MinCheck = true, MinValue = 1)]
        public int WindowSize
        {
            get
            {
                return mWindowSize;
            }

            set
            {
                // SetTimestamp follows unconditionally, so assigning the value already held still
                // stamps the region. The three numeric setters below behave the same way.
                Set(ref mWindowSize, value, () => WindowSize);
                SetTimestamp();
            }
        }

        [Setting(
            DisplayTitle = "LanlaZa.OutlierThreshold",
            TitleTooltip = "LanlaZa.OutlierThresholdTooltip",
            MinCheck = true, MinValue = 1)]
        public double OutlierThreshold
        {
            get
            {
                return mOutlierThreshold;
            }

            set
            {
                Set(ref mOutlierThreshold, value, () => OutlierThreshold);
                SetTimestamp();
            }
        }

        [Setting(
            DisplayTitle = "LanlaZa.EdgeNumber",
            TitleTooltip = "LanlaZa.EdgeNumberTooltip",
            MinCheck = true, MinValue = 1)]
        public int EdgeNumber
        {
            get
            {
                return mEdgeNumber;
            }

            set
            {
                Set(ref mEdgeNumber, value, () => EdgeNumber);
                SetTimestamp();
            }
        }


        [Setting(
            DisplayTitle = "LanlaZa.EdgeOrder",
            TitleTooltip = "LanlaZa.EdgeOrderTooltip",
            MinCheck = true, MinValue = 1)]
        public int EdgeOrder
        {
            get
            {
                return mEdgeOrder;
            }

            set
            {
                Set(ref mEdgeOrder, value, () => EdgeOrder);
                SetTimestamp();
            }
        }

        public override void CopyFrom(RegionBase from)
        {
            base.CopyFrom(from);
            // The base copy has already run with the possibly null source, and this return only
            // skips the edge fields.
            if (from == null) return;
            // Any other region type leaves the six edge fields as they are.
            if (from is EdgeRectangleRegion)
            {
                EdgeRectangleRegion fromRegion = from as EdgeRectangleRegion;
                mEdgeType = fromRegion.EdgeType;
                mEdgeSearchDirection = fromRegion.EdgeSearchDirection;
                mWindowSize = fromRegion.WindowSize;
                mOutlierThreshold = fromRegion.OutlierThreshold;
                mEdgeNumber = fromRegion.EdgeNumber;
                mEdgeOrder = fromRegion.EdgeOrder;
            }
        }

        public override RegionBase Clone()
        {
            // Key presence carries over: only a region whose Key differs from ModelBase.NullKey
            // yields a keyed clone.
            EdgeRectangleRegion to = CreateInstance(Key != ModelBase.NullKey);
            to.CopyFrom(this);

            return to;
        }

        public static EdgeRectangleRegion CreateInstance(bool enableKey)
        {
            EdgeRectangleRegion ret = new EdgeRectangleRegion();
            ret.Valid = true;
            ret.SaveValid = true;

            // Default rectangle geometry is set before the key is enabled; when called from Clone,
            // CopyFrom then replaces it.
            RectangleRegion.InitRegion(ret);
            
            if (enableKey)
            {
                ret.EnableKey();
            }
            return ret;
        }
    }
}
