/*
 * Keeps an ordered, observable list of MPAData items with unique generated names and reads and
 * writes them as children of an MPASetting element. It follows the same pattern as
 * MPAGroupSetting: Add and Copy name new items, Rename only raises RenameEventHandler for a
 * subscriber to apply, and Clean ends the instance's use.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific.MPA;

namespace DALMELIO.Services.Zalnovio.MPA
{
    public class MPASetting : IMPASetting<IMPAData>
    {
        public event EventHandler<string> RenameEventHandler;
        public NotificationList<IMPAData> DataTemplates => _dataTemplates;

        private NotificationList<IMPAData> _dataTemplates;
        private const string SegImageTemplate = "Item";
        private const string SegMPASetting = "MPASetting";
        private const string SegMPADataItem = "DataItem";


        public MPASetting()
        {
            _dataTemplates = new NotificationList<IMPAData>();
        }

        public IMPAData Add()
        {
            IMPAData imageData = new MPAData();
            imageData.DisplayName = CreateDisplayName();
            _dataTemplates.Add(imageData);
            return imageData;
        }

        public void Remove(IMPAData imageData)
        {
            if(_dataTemplates.Contains(imageData))
            {
                _dataTemplates.Remove(imageData);
            }
        }

        /// <summary>
        /// Cloning drops the item's name and update time, so the copy gets a fresh generated name
        /// before it is appended.
        /// </summary>
        public void Copy(IMPAData data)
        {
            IMPAData newData = data.Clone();
            newData.DisplayName = CreateDisplayName();
            _dataTemplates.Add(newData);
        }

        public void ChangeIndex(int oldIndex, int newIndex)
        {
            DataTemplates.MoveIndex(oldIndex, newIndex);
        }

        public void Rename(IMPAData imageDate, string newName)
        {
            var name = newName;
            foreach (var item in _dataTemplates)
            {
                if (item != imageDate && item.DisplayName == newName)
                {
                    name= imageDate.DisplayName;
                    break;
                }
            }
            RenameEventHandler?.Invoke(imageDate, name);
        }


        /// <summary>
        /// Unlike MPAGroupSetting, this does not check the element's name; every child is read as
        /// an MPAData and appended with its stored name.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            var settingEle = ele;

            if (settingEle != null && settingEle.HasElements)
            {
                foreach(var item in settingEle.Elements())
                {
                    Add(item);
                }
                
            }

        }

        public XElement Serialize()
        {
            var ele = new XElement(SegMPASetting);
            foreach(var data in _dataTemplates)
            {
                ele.Add(data.Serialize());
            }

            return ele;
        }

       

        /// <summary>
        /// Names are Item plus a number starting at the count plus one. With no items the first is
        /// Item1, and with Item1 and Item2 the next is Item3; on a clash the number moves up until
        /// a free name is found.
        /// </summary>
        private string CreateDisplayName()
        {
            int addIndex = 1;
            var newName = SegImageTemplate + (_dataTemplates.Count+addIndex);
            while(_dataTemplates.FirstOrDefault(p=>p.DisplayName == newName) !=null)
            {
                addIndex += 1;
                newName = SegImageTemplate + (_dataTemplates.Count + addIndex);
            }
            return newName;
        }

        private void Add(XElement ele)
        {
            IMPAData data = new MPAData();
            data.Deserialize(ele);
            _dataTemplates.Add(data);
        }

        public void Clean()
        {
            _dataTemplates?.Clear();
            _dataTemplates = null;
            RenameEventHandler = null;
        }
    }
}
