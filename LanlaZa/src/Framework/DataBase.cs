using System;

namespace LanlaZa.Framework
{
    public abstract class DataBase : ModelBase, IDataBase
    {
        protected virtual void OnPreTimestampChanged()
        {

        }

        protected virtual void OnTimestampChanged()
        {

        }

        [Setting(Hidden = true)]
        public bool SaveValid { get; set; }

        /// <summary>
        /// Saved only when SaveValid is true.
        /// </summary>
        [Setting(Save= SaveType.Conditional, SaveConditionalProperty="SaveValid", Hidden = true)]
        public bool Valid
        {
            get
            {
                return mValid;
            }
            set
            {
                Set(ref mValid, value, () => Valid);
            }
        }
        bool mValid;

        public string Timestamp
        {
            get
            {
                return mTimestamp;
            }
            protected set
            {
                // These notifications run before Set and ignore its result, so both hooks fire
                // even when the value does not change.
                OnPropertyChanged("PreTimestamp");
                OnPreTimestampChanged();

                Set(ref mTimestamp, value, () => Timestamp);

                OnTimestampChanged();
            }
        }
        string mTimestamp;

        public string Message
        {
            get
            {
                return mMessage;
            }
            set
            {
                Set(ref mMessage, value, () => Message);
            }
        }

        string mMessage;

        bool active = true;

        public void SetTimestamp()
        {
            // Nothing is stamped while muted or while loading. The value is the local time text
            // plus ":" and the millisecond.
            if (active && ! IsLoading)
                Timestamp = DateTime.Now.ToString() + ":" + DateTime.Now.Millisecond.ToString();
        }

        public void ManualSetTimestamp(string timeString)
        {
            // Unlike SetTimestamp, this also applies while loading. Only muting blocks it.
            if (active)
                Timestamp = timeString;
        }

        public void UnmuteTimestamp()
        {
            // Unmuting stamps right away (unless loading), so edits made while muted surface as
            // one change.
            active = true;
            SetTimestamp();
        }

        public void MuteTimestamp()
        {
            active = false;
        }

        protected DataBase()
        {

        }
    }

}
