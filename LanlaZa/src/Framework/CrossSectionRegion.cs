/*
 * Holds a straight section line between two integer points, (XStart, YStart) and (XEnd, YEnd),
 * placed by default across the middle of the first 3D model. Changing any endpoint bumps the
 * timestamp through FigureOut. Each new frame number reported by MSystem also bumps it, but only
 * for instances made by CreateInstance. That method subscribes the handler, and Dispose removes
 * it.
 */
using LanlaZa.Framework; // was DotNetApp, declared nowhere: what these files take from it stands here
// was MSizectorS.Constant, declared nowhere: its enums and constants stand in LanlaZa.Framework
using System.ComponentModel;
using System.Linq;

namespace LanlaZa.Framework
{
    public class CrossSectionRegion : ObserverBase, IDataBase
    {
        #region Private Field
        private int mXStart;
        private int mYStart;
        private int mXEnd;
        private int mYEnd;
        #endregion
        #region Public Property
        [Setting]
        public int XStart
        {
            get
            {
                return mXStart;
            }

            set
            {
                // Equal values return before Set. A change goes through FigureOut, which only
                // bumps the timestamp and always returns true.
                if (value == mXStart)
                    return;
                if (Set(ref mXStart, value))
                    FigureOut();
            }
        }

        [Setting]
        public int YStart
        {
            get
            {
                return mYStart;
            }

            set
            {
                if (value == mYStart)
                    return;
                if (Set(ref mYStart, value))
                    FigureOut();
            }
        }

        [Setting]
        public int XEnd
        {
            get
            {
                return mXEnd;
            }

            set
            {
                if (value == mXEnd)
                    return;
                if (Set(ref mXEnd, value))
                    FigureOut();
            }
        }

        [Setting]
        public int YEnd
        {
            get
            {
                return mYEnd;
            }

            set
            {
                if (value == mYEnd)
                    return;
                if (Set(ref mYEnd, value))
                    FigureOut();
            }
        }
        #endregion

        #region Override
        public override bool FigureOut()
        {
            SetTimestamp();
            return true;
        }
        #endregion
        #region Public Method
        /// <summary>
        /// The subscription to MSystem happens here and not in a constructor, so a section built
        /// with new does not react to frame changes.
        /// </summary>
        public static CrossSectionRegion CreateInstance(bool enableKey)
        {
            CrossSectionRegion instance = new CrossSectionRegion();
            instance.Valid = true;
            instance.SaveValid = true;
            InitRegion(instance);
            if (enableKey)
                instance.EnableKey();
            MSystem.GetInstance().PropertyChanged += instance.MSystem_PropertyChanged;
            return instance;
        }
        #endregion
        #region Override
        public override void Dispose()
        {
            base.Dispose();
            MSystem.GetInstance().PropertyChanged -= MSystem_PropertyChanged;
        }
        #endregion
        #region Event Handler
        private void MSystem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A new frame marks the section as updated even though its endpoints did not change.
            if (e.PropertyName == "FrameNumber")
            {
                SetTimestamp();
            }
        }
        #endregion
        /// <summary>
        /// Defaults to a horizontal line through the model center spanning 40% of its width. With
        /// no model data, all four coordinates are 50, a zero-length line. Example: width 641 and
        /// height 480 give x from (int)(320 - 128.2) = 191 to (int)(320 + 128.2) = 448 at y 240,
        /// since XResolution / 2 is integer division.
        /// </summary>
        public static void InitRegion(CrossSectionRegion region)
        {
            int xStart = 50, yStart = 50, xEnd = 50, yEnd = 50;
            var model = MSystem.GetInstance().Model3Ds.Count > 0 ? MSystem.GetInstance().Model3Ds[0] : null;
            if (model != null && model.Data != null)
            {
                xStart = (int)(model.XResolution / 2 - 0.2 * model.XResolution);
                yStart = model.YResolution / 2;
                xEnd = (int)(model.XResolution / 2 + 0.2 * model.XResolution);
                yEnd = model.YResolution / 2;
            }
            // The setters are used, so each changed coordinate bumps the timestamp.
            region.XStart = xStart;
            region.YStart = yStart;
            region.XEnd = xEnd;
            region.YEnd = yEnd;
        }

        /// <summary>
        /// Copies the four endpoints into the fields without FigureOut, so no timestamp is set.
        /// </summary>
        public void CopyFrom(CrossSectionRegion from)
        {
            if (from == null)
                return;
            {
                var from2 = from as CrossSectionRegion;
                if (from2 != null)
                {
                    mXStart = from2.XStart;
                    mYStart = from2.YStart;
                    mXEnd = from2.XEnd;
                    mYEnd = from2.YEnd;
                }
            }
        }
    }
}
