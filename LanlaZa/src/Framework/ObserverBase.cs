/*
 * Runs an observer's FigureOut computation when the data it depends on changes, driven by
 * property-change events. The constructor hooks the MSystem singleton, whose FrameNumber changes
 * trigger OnNewFrame, and the observer's own PropertyChanged, which runs FigureOut for any name
 * registered through MonitorSinglePropertyUpdate. Sources registered with MonitorSourceUpdate form
 * a group: each Timestamp change stamps that source with the current frame number, and FigureOut
 * runs only once every enabled source carries that frame. When a grouped source reports "Dispose",
 * the observer's properties holding it are cleared and its monitor is removed. Dispose detaches
 * every hook and disposes AutoDispose setting values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace LanlaZa.Framework
{
    public abstract class ObserverBase : DataBase
    {
        #region SourceMonitor

        /// <summary>
        /// Names of this observer's own properties whose change runs FigureOut directly, with no
        /// frame matching.
        /// </summary>
        List<string> MonitorSingleProperties = new List<string>();


        /// <summary>
        /// Per-source bookkeeping: the frame number of the source's last Timestamp change, whether
        /// the source takes part in the frame check, and the names of the observer's properties
        /// that hold the source.
        /// </summary>
        class SourceUpdateMonitor
        {
            public IDataBase Object;
            // this will allow us to logic AND all objects' number EQs NEW frame number
            public UInt64 UniformUpdateNumber;
            public bool Enabled;
            public List<string> DependentPropertyNames;
        }

        /// <summary>
        /// Single sources run FigureOut on every Timestamp change, while sources in sourceDict go
        /// through ConditionFigureOut. A source may sit in both, with separate monitors and
        /// handlers.
        /// </summary>
        Dictionary<IDataBase, SourceUpdateMonitor> singleSourceDict = new Dictionary<IDataBase, SourceUpdateMonitor>();
        Dictionary<IDataBase, SourceUpdateMonitor> sourceDict = new Dictionary<IDataBase, SourceUpdateMonitor>();

        [Setting(DisplayTitle="LanlaZa.Enable")]
        public bool Enable
        {
            get
            {
                return mEnable;
            }
            set
            {
                Set(ref mEnable, value, () => Enable);
            }
        }

        bool mEnable = true;

        //預設目標類別為：MSystem，事件為：每次FrameNumber 改變時call back
        public ObserverBase()
        {

            // The singleton keeps a reference to this observer through the handler, so Dispose
            // must unsubscribe it for the observer to stop receiving frame events.
            MSystem.GetInstance().PropertyChanged += System_PropertyChanged;

            // for self check if properties are updated
            PropertyChanged += ModuleBase_PropertyChanged;
        }

        /// <summary>
        /// 判斷物件之屬性(object.property)之更新事件的call back函數
        /// </summary>
        protected bool MonitorSinglePropertyUpdate(Expression<Func<object>> property_expr)
        {
            return MonitorSinglePropertyUpdate(GetMemberName(property_expr));
        }

        /// <summary>
        /// Only names of existing public properties of this observer are accepted. A duplicate is
        /// ignored and the call still returns true.
        /// </summary>
        protected bool MonitorSinglePropertyUpdate(string propertyName)
        {
            if (disposed)
                return false;

            if (!HasProperty(propertyName))
                return false;

            if (!MonitorSingleProperties.Contains(propertyName))
            {
                MonitorSingleProperties.Add(propertyName);
            }

            return true;
        }

        protected bool RemoveSinglePropertyUpdateMonitor(Expression<Func<object>> property_expr)
        {
            var propertyName = GetMemberName(property_expr);
            return RemoveSinglePropertyUpdateMonitor(propertyName);      

        }

        protected bool RemoveSinglePropertyUpdateMonitor(string propertyName)
        {
            if (MonitorSingleProperties.Contains(propertyName))
            {
                MonitorSingleProperties.Remove(propertyName);
            }

            return true;
        }

        protected bool RemoveAllSinglePropertyUpdateMonitor()
        {
            // Copying the list first avoids changing it while it is being enumerated; the other
            // RemoveAll methods copy the dictionary keys for the same reason.
            var pns = MonitorSingleProperties.ToList();
            foreach (var pn in pns)
            {
                RemoveSinglePropertyUpdateMonitor(pn);
            }

            return true;
        }

        bool MonitorSingleSourceUpdate(IDataBase source, Expression<Func<object>> dependentProperty_expr, bool enableMonitor)
        {
            return MonitorSingleSourceUpdate(source, GetMemberName(dependentProperty_expr), enableMonitor);
        }

        bool MonitorSingleSourceUpdate(IDataBase source, string dependentPropertyName, bool enableMonitor)
        {
            if (disposed)
                return false;

            if (source == null)
                return false;

            AddSourceUpdateMonitor(source, dependentPropertyName, enableMonitor, true);

            var monitor = singleSourceDict[source];
            monitor.Enabled = enableMonitor;

            return true;
        }

        bool RemoveSingleSourceUpdateMonitor(IDataBase source)
        {
            if (source == null || !singleSourceDict.ContainsKey(source))
                return false;

            source.PropertyChanged -= SingleSource_PropertyChanged;
            singleSourceDict.Remove(source);

            return true;
        }

        bool RemoveAllSingleSourceUpdateMonitor()
        {
            var infos = singleSourceDict.Keys.ToList();
            foreach (var i in infos)
            {
                RemoveSingleSourceUpdateMonitor(i);
            }

            return true;
        }

        protected bool MonitorSourceUpdate(IDataBase source, Expression<Func<object>> dependentProperty_expr, bool enableMonitor = true)
        {
            return MonitorSourceUpdate(source, GetMemberName(dependentProperty_expr), enableMonitor);
        }

        /// <summary>
        /// A repeated call for the same source reuses its monitor, adds the dependent name if it is
        /// new, and overwrites Enabled with the latest value.
        /// </summary>
        protected bool MonitorSourceUpdate(IDataBase source, string dependentPropertyName, bool enableMonitor)
        {
            if (disposed)
                return false;

            if (source == null)
                return false;

            AddSourceUpdateMonitor(source, dependentPropertyName, enableMonitor, false);

            var monitor = sourceDict[source];
            monitor.Enabled = enableMonitor;

            return true;
        }

        protected bool RemoveSourceUpdateMonitor(IDataBase source)
        {
            if (source == null || !sourceDict.ContainsKey(source))
                return false;

            source.PropertyChanged -= Source_PropertyChanged;            
            sourceDict.Remove(source);

            return true;
        }

        protected bool RemoveAllSourceUpdateMonitor()
        {
            var infos = sourceDict.Keys.ToList();
            foreach (var i in infos)
            {
                RemoveSourceUpdateMonitor(i);
            }

            return true;
        }

        bool AddSourceUpdateMonitor(IDataBase source, string dependentPropertyName, bool enableMonitor, bool isSingleSource)
        {
            if (disposed)
                return false;

            if (source == null)
                return false;

            SourceUpdateMonitor monitor;

            // Each dictionary holds one monitor and one handler subscription per source, because
            // the handler is attached only when the monitor is created. A new monitor starts at
            // the current frame number, so a source added during a frame counts as up to date for
            // that frame. The dependent name is recorded only if this observer has such a
            // property; the monitor is created either way.
            var targetDict = isSingleSource ? singleSourceDict : sourceDict;

            if (targetDict.ContainsKey(source))
            {
                monitor = targetDict[source];
            }
            else
            {
                monitor = new SourceUpdateMonitor()
                {
                    Object = source,
                    UniformUpdateNumber = MSystem.FrameNumber,
                    Enabled = enableMonitor,
                    DependentPropertyNames = new List<string>()
                };
                targetDict.Add(source, monitor);

                if (isSingleSource)
                    source.PropertyChanged += SingleSource_PropertyChanged;
                else source.PropertyChanged += Source_PropertyChanged;
            }

            if (HasProperty(dependentPropertyName) && !monitor.DependentPropertyNames.Contains(dependentPropertyName))
                monitor.DependentPropertyNames.Add(dependentPropertyName);

            return true;
        }

        /// <summary>
        /// GetProperty throws for an ambiguous name, for example a property redeclared with new;
        /// that case is treated as not found, and so is a null name.
        /// </summary>
        bool HasProperty(string propertyName)
        {
            if (propertyName == null)
                return false;

            PropertyInfo pi = null;
            try
            {
                pi = GetType().GetProperty(propertyName);
            }
            catch (Exception)
            {
                pi = null;
            }

            return pi != null;
        }

        /// <summary>
        /// 監控相依　物件 的call back function
        /// </summary>
        void Source_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var source = sender as IDataBase;

            // A Timestamp change marks the source as updated in the current frame and then retests
            // the whole group.
            if (e.PropertyName == "Timestamp")
            {

                if (sourceDict.ContainsKey(source))
                {
                    sourceDict[source].UniformUpdateNumber = MSystem.FrameNumber;

                    ConditionFigureOut();
                }
            }
            else if (e.PropertyName == "Dispose")
            {
                // Every dependent property is visited: one holding an IDataBase is set to null,
                // whatever object it holds, and a list has the source removed. The source then
                // leaves monitoring, so its handler is detached.
                if (sourceDict.ContainsKey(source))
                {
                    var pns = sourceDict[source].DependentPropertyNames;

                    var thisType = GetType();
                    foreach (var pn in pns)
                    {
                        var pi = thisType.GetProperty(pn);
                        var dependent = pi.GetValue(this, null);
                        if (dependent != null)
                        {
                            if (dependent is IDataBase)
                                pi.SetValue(this, null, null);
                            else if (dependent is System.Collections.IList)
                                (dependent as System.Collections.IList).Remove(source);
                        }                        
                    }

                    RemoveSourceUpdateMonitor(source);
                }
            }
        }

        //個別source Update 時均會call
        bool ConditionFigureOut()
        {

            // Example: enabled sources A and B, frame 10. A's Timestamp change stamps A with 10
            // while B still holds 9, so nothing runs; when B changes in frame 10 both match and
            // FigureOut runs. Disabled monitors never hold the computation back, and Enable false
            // stops it entirely.
            if (!Enable)
                return false;

            bool shouldCalculate = true;
            foreach (var m in sourceDict.Values)
            {
                if (m.Enabled && m.UniformUpdateNumber != MSystem.FrameNumber)
                {
                    shouldCalculate = false;
                    break;
                }
            }

            if (!shouldCalculate)
                return false;

            FigureOut();
            return true;
        }

        private void System_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // OnNewFrame runs first, then OnSystemPropertyChanged, which sees every MSystem
            // property change including FrameNumber.
            if (e.PropertyName == "FrameNumber")
            {
                OnNewFrame();
            }

            OnSystemPropertyChanged(sender, e);
        }

        private void ModuleBase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to registered own properties run FigureOut at once, without checking Enable.
            if (MonitorSingleProperties.Contains(e.PropertyName))
            {
                FigureOut();
            }
        }

        void SingleSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Unlike grouped sources, single sources get no frame matching and no Enable check.
            if (e.PropertyName == "Timestamp")
            {
                FigureOut();
            }
        }
        #endregion SourceMonitor

        /// <summary>
        /// Each observer implements its computation here; none of the callers in this class use the
        /// returned value.
        /// </summary>
        public abstract bool FigureOut();

        public virtual void OnNewFrame() { }
        public virtual void OnSystemPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        bool disposed;
        /// <summary>
        /// After the base disposal, all three kinds of monitor and both event subscriptions are
        /// removed. Then every setting property whose value is a ModelBase and whose
        /// SettingAttribute has AutoDispose set is disposed too. The disposed flag is set last, and
        /// after that the Monitor methods refuse new registrations.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            RemoveAllSinglePropertyUpdateMonitor();
            RemoveAllSingleSourceUpdateMonitor();
            RemoveAllSourceUpdateMonitor();
            PropertyChanged -= ModuleBase_PropertyChanged;
            MSystem.GetInstance().PropertyChanged -= System_PropertyChanged;

            var matchedProperties = LanlaZa.Framework.ModelBase.GetOderedSettingProperties(this);
            foreach (var p in matchedProperties)
            {
                object propertyValue = p.GetValue(this, null);
                SettingAttribute setting = (SettingAttribute)Attribute.GetCustomAttribute(p, typeof(SettingAttribute));

                if (propertyValue is ModelBase && setting.AutoDispose)
                    (propertyValue as ModelBase).Dispose();
            }
            disposed = true;
        }
    }
}
