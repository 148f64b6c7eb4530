/*
 * Wraps one numbered input data item created through an input setting. Initialize names the item
 * from Id, and Clone builds a new item with the same Id, name and type from the same setting
 * instead of sharing the original.
 */
using System;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow
{
    public class DataItemInfo
    {
        #region Properties

        private IInputSetting _setting;
        private RefInputItem _data;

        public int Id { get; set; }

        public string Name
        {
            get
            {
                if (Data != null)
                {
                    return Data.Name;
                }

                return string.Empty;
            }
        }

        public RefInputItem Data
        {
            get { return _data; }
            set { _data = value; }
        }
        #endregion

        #region Constructor
        public DataItemInfo(IInputSetting setting)
        {
            _setting = setting;
        }

        /// <summary>
        /// Id must be set first, since the name comes from it: Id 2 gives "Data_2". The type
        /// defaults to object.
        /// </summary>
        public void Initialize(Type type = null)
        {
            var name = $"Data_{Id}";
            _data = _setting.CreateRefInputItem(name, type == null ? typeof(object) : type);
        }

        public DataItemInfo Clone()
        {
            var datas = new DataItemInfo(_setting);
            datas.Id = Id;
            // Data must not be null here; a fresh item is created rather than the reference being
            // copied.
            datas.Data = _setting.CreateRefInputItem(this.Name, this.Data.Type);

            return datas;
        }
        #endregion
    }
}
