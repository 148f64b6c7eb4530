/*
 * Extends the circle region with six edge-search settings: edge type, circular search direction,
 * filter window size, outlier threshold, edge number and edge order. Each setter goes through Set
 * and calls SetTimestamp only when Set returns true. CopyFrom runs the base copy and then writes
 * the backing fields directly, so copying triggers neither setters nor timestamps. Clone makes a
 * fresh instance through CreateInstance, which marks it valid and save-valid and runs
 * CircleRegion.InitRegion, and then overwrites that instance with this region's state.
 */
using System.Linq;
using System.Linq.Expressions;

namespace LanlaZa.Framework
{
    /// <summary>
    /// Circle region that also carries edge-search settings. A change to any of the edge-search
    /// settings stamps the timestamp here.
    /// </summary>
    public class EdgeCircleRegion : CircleRegion
    {
        /// <summary>
        /// Window size, edge number and edge order start at 1 and the outlier threshold at 10, so a
        /// new region already sits at or above the MinValue = 1 floor that the Setting attributes
        /// declare for all four.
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
                // SetTimestamp runs only when Set returns true; the other five setters in this
                // class follow the same pattern.
                if (Set(ref mEdgeType, value, () => EdgeType))
                {
                    SetTimestamp();
                }
            }
        }

        private CircleSearchDirectionEnum mEdgeSearchDirection;

        [Setting(DisplayTitle = "LanlaZa.EdgeSearchDirection")]
        public CircleSearchDirectionEnum EdgeSearchDirection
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
                if (Set(ref mWindowSize, value, () => WindowSize))
                {
                    SetTimestamp();
                }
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
                if (Set(ref mOutlierThreshold, value, () => OutlierThreshold))
                {
                    SetTimestamp();
                }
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
                if (Set(ref mEdgeNumber, value, () => EdgeNumber))
                {
                    SetTimestamp();
                }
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
                if (Set(ref mEdgeOrder, value, () => EdgeOrder))
                {
                    SetTimestamp();
                }
            }
        }

        public override void CopyFrom(RegionBase from)
        {
            base.CopyFrom(from);
            // base.CopyFrom is called before this check, so it also receives a null source; the
            // check only keeps the edge fields from being read.
            if (from == null) return;
            // A source of any other region type contributes only its base state, and the six edge
            // fields keep this region's values.
            if (from is EdgeCircleRegion)
            {
                EdgeCircleRegion fromRegion = from as EdgeCircleRegion;
                // Assigning fields rather than properties skips Set and SetTimestamp for each of
                // the six copied values.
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
            // The clone gets a key of its own only when this region's Key is not
            // ModelBase.NullKey, so a keyless region yields a keyless clone.
            EdgeCircleRegion to = CreateInstance(Key != ModelBase.NullKey);
            to.CopyFrom(this);

            return to;
        }

        public static EdgeCircleRegion CreateInstance(bool enableKey)
        {
            EdgeCircleRegion ret = new EdgeCircleRegion();
            ret.Valid = true;
            ret.SaveValid = true;

            // InitRegion fills in the base circle geometry before any key is enabled, and the edge
            // settings keep their field defaults.
            CircleRegion.InitRegion(ret);

            if (enableKey)
            {
                ret.EnableKey();
            }
            return ret;
        }
    }
}
