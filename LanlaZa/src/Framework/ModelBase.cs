/*
 * Gives models an integer Key registry shared across the process, per-type Id counters, a Name
 * that can follow another model's Name, and PropertyChanged raising through Set. Key and Id state
 * live in static dictionaries shared by every instance, so assigning a Key or Id to one model can
 * move another model's Key or raise its type's Id ceiling. EnableKey and AllocateId draw fresh
 * numbers from those counters, and the static loading flag makes EnableKey do nothing. Dispose
 * drops the model from the Key registry and announces a "Dispose" property change that observers
 * react to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace LanlaZa.Framework
{
    public abstract class ModelBase : IModelBase
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public static int NullKey = 0;
        /// <summary>
        /// Highest Key assigned so far; fresh keys come from ++maxKey, so they stay above every key
        /// already in use.
        /// </summary>
        static int maxKey = 0;

        static Dictionary<int, ModelBase> modelDict = new Dictionary<int, ModelBase>();

        int mKey;

        [Setting(Hidden = true, Order = SettingOrderEnum.Highest)]
        public int Key
        {
            get
            {
                return mKey;
            }
            set
            {
                // A key already owned by another model is taken over: that model first moves to
                // ++maxKey, then this model frees its old key and registers the new one. Example:
                // A holds 3 and maxKey is 5; B sets Key = 3, so A becomes 6, maxKey becomes 6, and
                // B takes 3. The early return keeps a model from bumping itself off its own key.
                if (mKey == value)
                    return;

                if (modelDict.ContainsKey(value))
                {
                    var model = modelDict[value];
                    model.Key = ++maxKey;
                }
                var oldKey = mKey;
                if (modelDict.ContainsKey(oldKey))
                    modelDict.Remove(oldKey);
                mKey = value;
                modelDict.Add(mKey, this);

                if (mKey > maxKey)
                    maxKey = mKey;
            }
        }

        [Setting(Hidden = true, Order = SettingOrderEnum.Highest)]
        public virtual int Id
        {
            get { return mId; }
            set
            {
                // Besides storing the value, the setter raises the ceiling that AllocateId counts
                // up from. The ceiling is keyed by the concrete type's full name, so each subclass
                // counts separately.
                Set(ref mId, value, () => Id);
                string name = GetType().FullName;
                if (!modelName_maxIdDict.ContainsKey(name))
                {
                    modelName_maxIdDict.Add(name, 0);
                }
                if (mId > modelName_maxIdDict[name])
                    modelName_maxIdDict[name] = mId;
            }
        }

        private int mId = 1;

        public static ModelBase GetModelByKey(int key)
        {
            if (modelDict.ContainsKey(key))
                return modelDict[key];
            return null;
        }

        [Setting(DisplayTitle = "LanlaZa.Name", Order = SettingOrderEnum.Highest)]
        public string Name
        {
            get { return mName; }
            set { Set(ref mName, value, () => Name); }
        }

        private string mName = "";

        protected ModelBase()
        {

        }

        protected  void AllocateId()
        {
            string name = GetType().FullName;
            if (!modelName_maxIdDict.ContainsKey(name))
            {
                modelName_maxIdDict.Add(name, 0);
            }

            // Each call hands out one more than the highest Id seen for this concrete type; with
            // no Ids seen yet, the counter goes from 0 to 1.
            modelName_maxIdDict[name]++;
            //for 到舊版沒有ID的Model 及 id == 0 的部分
            if (modelName_maxIdDict[name] <= 0)
                modelName_maxIdDict[name] = 1;
            mId = modelName_maxIdDict[name];
        }

        public static bool ContainsKey(int key)
        {
            return modelDict.ContainsKey(key);
        }
        public static ModelBase[] GetAllKeyedModels()
        {
            return modelDict.Values.ToArray();
        }
        
        /// <summary>
        /// Highest Id per concrete type name. Both the Id setter and AllocateId feed it.
        /// </summary>
        static Dictionary<string, int> modelName_maxIdDict = new Dictionary<string, int>();
        static object locker = new object();
        bool disposed;

        /// <summary>
        /// 啟動KEY功能。
        /// 此功能若啟動，資料及相依資料於xml中將可分別儲存與讀取，有函其他類別物件之references
        /// 且xml中本物件以value為key。
        /// </summary>
        public void EnableKey()
        {
            // While the static loading flag is set, the call does nothing and Key is left to be
            // set directly.
            if (isLoading)
                return;
            Key = ++maxKey;
        }

        /// <summary>
        /// Returns the member named in a lambda such as () =&gt; Name. A value-type property is
        /// boxed to object in the lambda, which wraps the member in a Convert UnaryExpression, so
        /// its Operand is unwrapped first. A body that is not a member access throws on the cast,
        /// and a null expression gives null.
        /// </summary>
        public static string GetMemberName(Expression<Func<object>> expr)
        {
            if (expr != null)
            {
                LambdaExpression lambda = expr;
                MemberExpression body;
                if (lambda.Body is UnaryExpression)
                    body = (MemberExpression)((UnaryExpression)lambda.Body).Operand;
                else
                    body = (MemberExpression)lambda.Body;
                return body.Member.Name;
            }
            return null;
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Assigns and notifies only when the value differs under the default equality comparer,
        /// and returns whether it changed. With broadcast false the field still changes but no
        /// event is raised.
        /// </summary>
        protected virtual bool Set<T>(ref T field, T newValue, Expression<Func<T>> expr, bool broadcast = true)
        {
            if (EqualityComparer<T>.Default.Equals(field, newValue))
                return false;

            field = newValue;
            LambdaExpression lambda = expr;
            MemberExpression body;
            if (lambda.Body is UnaryExpression)
                body = (MemberExpression)((UnaryExpression)lambda.Body).Operand;
            else
                body = (MemberExpression)lambda.Body;
            if (broadcast)
                OnPropertyChanged(body.Member.Name);
            return true;
        }

        // Setter form that takes the property name from the calling property.
        protected bool Set<T>(ref T field, T newValue, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, newValue))
                return false;

            field = newValue;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Makes Name track the relator's Name as prefix + relator.Name + postfix, so "A-" and "X"
        /// give "A-X". The previous relator is unsubscribed first, so only one model drives Name.
        /// The handler is called once at the end to sync at once, and a null relator stops tracking
        /// and leaves Name as it is.
        /// </summary>
        public void RelateNameWith(ModelBase relator,string prefix = null, string postfix = null)
        {
            if (mNameRelator != null)
                mNameRelator.PropertyChanged -= NameRelator_PropertyChanged;
            mNameRelator = relator;
            mNameReltorPrefix = (prefix == null) ? "" : prefix;
            mNameReltorPostfix = (postfix == null) ? "" : postfix;

            if (mNameRelator != null)
                mNameRelator.PropertyChanged += NameRelator_PropertyChanged;

            NameRelator_PropertyChanged(mNameRelator, new System.ComponentModel.PropertyChangedEventArgs("Name"));
        }

        ModelBase mNameRelator;
        string mNameReltorPrefix;
        string mNameReltorPostfix;        

        void NameRelator_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name" && mNameRelator != null)
            {
                Name = mNameReltorPrefix + mNameRelator.Name + mNameReltorPostfix;
            }
        }


        /// <summary>
        /// A second call returns at once. The model leaves the Key registry and its key becomes
        /// NullKey before "Dispose" is raised, so listeners see it already unregistered.
        /// </summary>
        public virtual void Dispose()
        {
            if (disposed)
                return;

            if (modelDict.ContainsKey(Key))
                modelDict.Remove(Key);
            mKey = NullKey;
            disposed = true;
            OnPropertyChanged("Dispose");
        }

        #region Loading
        static bool isLoading = false;

        public static void SetLoadingStatus()
        {
            isLoading = true;
        }
        public static void UnsetLoadingStatus()
        {
            isLoading = false;
        }
        public static bool IsLoading
        {
            get { return isLoading; }
        }
        #endregion Loading

        #region Model Setting Properties
        /// <summary>
        /// Collects public properties carrying SettingAttribute, grouped from Highest to Lowest,
        /// keeping reflection order within each group. Properties without the attribute, or with an
        /// Order outside these seven values, are left out.
        /// </summary>
        public static  PropertyInfo[] GetOderedSettingProperties(object obj)
        {
            var theType = obj.GetType();
            var properties = theType.GetProperties();

            List<PropertyInfo> result = new List<PropertyInfo>();
            foreach (SettingOrderEnum order in new SettingOrderEnum[] {
                SettingOrderEnum.Highest,
                SettingOrderEnum.Higher,
                SettingOrderEnum.High,
                SettingOrderEnum.Normal,
                SettingOrderEnum.Low,
                SettingOrderEnum.Lower,
                SettingOrderEnum.Lowest })
            {
                foreach (var p in properties)
                {
                    var setting = (SettingAttribute)Attribute.GetCustomAttribute(p, typeof(SettingAttribute));
                    if (setting != null)
                        if (setting.Order == order)
                            result.Add(p);
                }
            }

            return result.ToArray();
        }
        #endregion Model Setting Properties
    }
}
