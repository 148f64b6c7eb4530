/*
 * Abstract base for measurement regions, sharing a Z range, a binning state that follows MSystem,
 * and optional references that tie position and rotation to other data. Subclasses supply
 * UpdatePosition and UpdateRotate. FigureOut runs the forward direction (relative to absolute)
 * without timestamps, then calls SetTimestamp once. Switching an active reference, or a use flag,
 * runs the reverse direction, which recomputes the relative values unless a model is loading. Such
 * changes also rebuild the source update monitors. The constructor subscribes to MSystem property
 * changes, and Dispose unsubscribes.
 */
using LanlaZa.Framework; // was DotNetApp, declared nowhere: what these files take from it stands here
using LanlaZa.Algorithm;
// was MSizectorS.Constant, declared nowhere: its enums and constants stand in LanlaZa.Framework
using System;
using System.ComponentModel;
using System.Linq;

namespace LanlaZa.Framework
{
    public abstract class RegionBase : ObserverBase, IDataBase, IModelBase
    {
        #region Private Filed
        /// <summary>
        /// Subclasses rescale their values in OnBinningStateChanged when this changes.
        /// </summary>
        private BinningStateEnum mBinningState;
        protected float mZStart;
        protected float mZEnd;
        #endregion

        #region Public Property
        [Setting]
        public BinningStateEnum BinningState
        {
            get
            {
                return mBinningState;
            }

            set
            {
                // The old state is read before Set so the override sees both states.
                // OnBinningStateChanged runs only when Set reports a change.
                var oldState = BinningState;
                if (Set(ref mBinningState, value))
                    OnBinningStateChanged(oldState, mBinningState);
            }
        }

        [Setting]
        public float ZStart
        {
            get
            {
                return mZStart;
            }

            set
            {
                if (value == mZStart)
                    return;
                // Keeps ZStart below ZEnd by moving ZEnd by the same step, preserving the range
                // width. Example: with Z 0..10, setting ZStart to 15 moves ZEnd to 10 + 15 - 0 =
                // 25.
                if (value >= ZEnd)
                {
                    ZEnd = ZEnd + value - mZStart;
                }
                Set(ref mZStart, value);
                SetTimestamp();
            }
        }

        [Setting]
        public float ZEnd
        {
            get
            {
                return mZEnd;
            }

            set
            {
                if (value == mZEnd)
                    return;
                // Symmetric to ZStart. Example: with Z 0..10, setting ZEnd to -5 moves ZStart to 0
                // + (-5) - 10 = -15, keeping the width of 10.
                if (value <= ZStart)
                {
                    ZStart = ZStart + value - mZEnd;
                }
                Set(ref mZEnd, value);
                SetTimestamp();
            }
        }
        #endregion
        #region Constructor
        public RegionBase()
        {
            // Assigned to the field, so no OnBinningStateChanged runs for the initial state.
            mBinningState = MSystem.BinningState;
            // Dispose removes this handler, so a region must be disposed to detach from the
            // MSystem instance.
            MSystem.GetInstance().PropertyChanged += RegionBase_PropertyChanged;
        }
        #endregion
        #region Override
        public override void Dispose()
        {
            base.Dispose();
            MSystem.GetInstance().PropertyChanged -= RegionBase_PropertyChanged;
        }
        #endregion

        #region Public Method
        /// <summary>
        /// 不同Binning下的特殊数值变换
        /// </summary>
        public virtual void OnBinningStateChanged(BinningStateEnum oldBinningState, BinningStateEnum newBinningState)
        {

        }

        /// <summary>
        /// 位置更新
        /// </summary>
        /// <param name="reverselyUpdate">是否逆向更新(若是, 为更新相对位置)</param>
        protected abstract void UpdatePosition(bool reverselyUpdate = false, bool setTimestamp = true);
        /// <summary>
        /// 角度更新
        /// </summary>
        /// <param name="reverselyUpdate">是否逆向更新(若是, 为更新相对角度)</param>
        protected abstract void UpdateRotate(bool reverselyUpdate = false, bool setTimestamp = true);
        /// <summary>
        /// Copies binning state, Z range and Valid through fields, so no Z shifting, no
        /// OnBinningStateChanged and no timestamp happen here.
        /// </summary>
        public virtual void CopyFrom(RegionBase from)
        {
            if (from == null)
                return;

            mBinningState = from.BinningState;
            mZStart = from.ZStart;
            mZEnd = from.ZEnd;
            Valid = from.Valid;
        }
        public abstract RegionBase Clone();
        #endregion
        /********************************除相对角度, 相对坐标外作用在Region三维实现中****************************************/
        #region Variable Rotate
        //旋转参考线
        protected LineData mRotateReference;

        [Setting(Type = SettingType.LineData, SetFilter = true, FilterProperty = "RotateReferenceFilter", BindingVisible = true, VisibleProperty = "UseRotateReference")]
        public LineData RotateReference
        {
            get
            {
                return mRotateReference;
            }
            set
            {
                // A new reference triggers the reverse update and monitor rebuild only while
                // UseRotateReference is on; otherwise the value is just stored.
                if (Set(ref mRotateReference, value) && UseRotateReference)
                {
                    // While a model loads, the stored relative values are kept instead of being
                    // recomputed, but the monitors are still rebuilt.
                    if (!ModelBase.IsLoading)
                    {
                        UpdateRotate(true);
                    }
                    SetSourceUpdateMonitor();
                }
            }
        }


        protected bool mUseRotateReference;

        [Setting(Hidden = true)]
        public bool UseRotateReference
        {
            get
            {
                return mUseRotateReference;
            }

            set
            {
                // Turning the flag on and turning it off both run the reverse update, so the
                // relative angle is recomputed for the new reference situation.
                if (Set(ref mUseRotateReference, value))
                {
                    if (!ModelBase.IsLoading)
                    {
                        UpdateRotate(true);
                    }
                    SetSourceUpdateMonitor();
                }
            }
        }

        //使用第一组数据(Set1)还是第二组数据(Set2)作为起始角度参照
        protected RotateReferType mRotateReferCord;
        [Setting(BindingVisible = true, VisibleProperty = "UseRotateReference")]
        public RotateReferType RotateReferCord
        {
            get
            {
                return mRotateReferCord;
            }

            set
            {
                // Switching between Set1 and Set2 recomputes the relative angle outside loading
                // but does not rebuild the monitors, which track the reference object itself.
                if (Set(ref mRotateReferCord, value) && !ModelBase.IsLoading)
                    UpdateRotate(true);
            }
        }
        #endregion


        #region Variable X-Position
        //X坐标参考物
        protected DataBase mXCordReference; 

        [Setting(Type = SettingType.CombinedFeatureData, DisplayTitle = "LanlaZa.XCordReference"
            , CombinedFeatureDataTypes = new SettingType[] {SettingType.PointData, SettingType.LineData}
            , SetFilter = true, FilterProperty = "XCordReferenceFilter"
            , BindingVisible = true, VisibleProperty = "UseXCordReference")]
        public DataBase XCordReference
        {
            get
            {
                return mXCordReference;
            }
            set
            {
                // Same pattern as RotateReference, but through UpdatePosition.
                if (Set(ref mXCordReference, value) && UseXCordReference)
                {
                    if (!ModelBase.IsLoading)
                    {
                        UpdatePosition(true);
                    }
                    SetSourceUpdateMonitor();
                }
            }
        }

        //Y坐标参考物
        protected DataBase mYCordReference;

        [Setting(Type = SettingType.CombinedFeatureData, DisplayTitle = "LanlaZa.YCordReference"
            , CombinedFeatureDataTypes = new SettingType[] { SettingType.PointData, SettingType.LineData }
            , SetFilter = true, FilterProperty = "YCordReferenceFilter"
            , BindingVisible = true, VisibleProperty = "UseYCordReference")]
        public DataBase YCordReference
        {
            get
            {
                return mYCordReference;
            }
            set
            {
                if (Set(ref mYCordReference, value) && UseYCordReference)
                {
                    if (!ModelBase.IsLoading)
                    {
                        UpdatePosition(true);
                    }
                    SetSourceUpdateMonitor();
                }
            }
        }
        /// <summary>
        /// Filter arrays named by FilterProperty in the Setting attributes; this class only stores
        /// them.
        /// </summary>
        public object[] XCordReferenceFilter
        {
            get;
            set;
        }
        public object[] YCordReferenceFilter { get; set; }

        public object[] RotateReferenceFilter { get; set; }

        protected bool mUseXCordReference;
        [Setting(Hidden = true)]
        public bool UseXCordReference
        {
            get
            {
                return mUseXCordReference;
            }
            set
            {
                if (Set(ref mUseXCordReference, value))
                {
                    if (!ModelBase.IsLoading)
                    {
                        UpdatePosition(true);
                    }
                    SetSourceUpdateMonitor();
                }
            }
        }

        protected bool mUseYCordReference;
        [Setting(Hidden = true)]
        public bool UseYCordReference
        {
            get
            {
                return mUseYCordReference;
            }
            set
            {
                if (Set(ref mUseYCordReference, value))
                {
                    if (!ModelBase.IsLoading)
                    {
                        UpdatePosition(true);
                    }
                    SetSourceUpdateMonitor();
                }
            }
        } 
        #endregion
        #region Override
        /// <summary>
        /// The forward updates run with setTimestamp false, so the region bumps its timestamp
        /// exactly once, even if both operators succeed.
        /// </summary>
        public override bool FigureOut()
        {
            //不能在FigureOut时就刷新ZStart,ZEnd, 否则会影响检测范围的选择
            UpdatePosition(false, false);
            UpdateRotate(false, false);
            SetTimestamp();
            return true;
        }
        #endregion

        #region Event Handler
        private void RegionBase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Follows the system binning state through the property setter, so
            // OnBinningStateChanged runs on a change.
            if(e.PropertyName == "BinningState")
            {
                BinningState = MSystem.BinningState;
            }
            else if(e.PropertyName == "FrameNumber" && !UseRotateReference && !UseXCordReference && !UseYCordReference)
            {
                // Regions that use any reference do not bump their timestamp here on a new frame.
                SetTimestamp();
            }
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Clears all monitors first, then watches each reference whose use flag is on, so a
        /// disabled or replaced reference stops being watched. Each monitor gets a selector naming
        /// the reference property.
        /// </summary>
        private void SetSourceUpdateMonitor()
        {
            RemoveAllSourceUpdateMonitor();
            if (UseRotateReference)
            {
                MonitorSourceUpdate(RotateReference, () => RotateReference);
            }

            if (UseXCordReference)
            {
                MonitorSourceUpdate(XCordReference, () => XCordReference);
            }

            if (UseYCordReference)
            {
                MonitorSourceUpdate(YCordReference, () => YCordReference);
            }
        }
        #endregion
    }
}
