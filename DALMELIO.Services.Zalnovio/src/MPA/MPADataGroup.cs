/*
 * Groups lists of MPAData under a display name and keeps an ordered, observable list of such
 * groups with unique generated names. MPADataGroup stores its items in an MPASetting and writes
 * them under an MPAGroup element. MPAGroupSetting creates, copies, removes and reorders groups and
 * writes them under an MPAGroupSetting element. Rename changes no group: it raises
 * RenameEventHandler with the name to apply, and a subscriber must set it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.MPA;

namespace DALMELIO.Services.Zalnovio.MPA
{
    public class MPADataGroup : IMPADataGroup
    {
        private const string SegMPAGroup = "MPAGroup";
        private IMPASetting<IMPAData> _setting;
        private string _displayName = "";

        public MPADataGroup()
        {
            _setting = new MPASetting();
        }

        public string DisplayName
        {
            get => _displayName;
            set
            {
                _displayName = value;
            }
        }
    
        public IMPASetting<IMPAData> Setting
        {
            get
            {
                return _setting;
            }
            set
            {
                _setting = value;
            }
        }

        /// <summary>
        /// Treats every child element as one MPAData and appends it straight to the setting's list,
        /// keeping its stored name. Existing items are not cleared first.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            var settingEle = ele;
            DisplayName = settingEle.GetAttributeValue<string>("DisplayName");

            if (settingEle != null && settingEle.HasElements)
            {
                foreach (var itemEle in settingEle.Elements())
                {
                    IMPAData data = new MPAData();
                    data.Deserialize(itemEle);
                    _setting.DataTemplates.Add(data);
                }
            }
        }

        public XElement Serialize()
        {
            var settingEle = new XElement(SegMPAGroup);
            settingEle.SetAttributeValue("DisplayName", DisplayName);
            foreach (var data in _setting.DataTemplates)
            {
                settingEle.Add(data.Serialize());
            }
            return settingEle;
        }

        /// <summary>
        /// Copies through XML; the name survives because it is an attribute, and
        /// MPAGroupSetting.Copy then replaces it.
        /// </summary>
        public IMPADataGroup Clone()
        {
            var result = new MPADataGroup();
            result.Deserialize(Serialize());
            return result;
        }
    }

    public class MPAGroupSetting : IMPASetting<IMPADataGroup>
    {
        public event EventHandler<string> RenameEventHandler;
        public NotificationList<IMPADataGroup> DataTemplates => _dataTemplates;

        private NotificationList<IMPADataGroup> _dataTemplates;
        private const string SegImageTemplate = "Group";
        private const string SegMPASetting = "MPAGroupSetting";

        public MPAGroupSetting()
        {
            _dataTemplates = new NotificationList<IMPADataGroup>();
        }

        public IMPADataGroup Add()
        {
            IMPADataGroup imageData = new MPADataGroup();
            imageData.DisplayName = CreateDisplayName();
            _dataTemplates.Add(imageData);
            return imageData;
        }

        public void Remove(IMPADataGroup imageData)
        {
            if (_dataTemplates.Contains(imageData))
            {
                _dataTemplates.Remove(imageData);
            }
        }

        public void Copy(IMPADataGroup data)
        {
            IMPADataGroup newData = data.Clone();
            newData.DisplayName = CreateDisplayName();
            _dataTemplates.Add(newData);
        }

        public void ChangeIndex(int oldIndex, int newIndex)
        {
            DataTemplates.MoveIndex(oldIndex, newIndex);
        }

        /// <summary>
        /// Compares newName, by reference identity of items, against every other group; on a clash
        /// the event carries the group's current name instead. For example, with Group1 and Group2,
        /// renaming Group2 to Group1 raises the event with Group2.
        /// </summary>
        public void Rename(IMPADataGroup imageDate, string newName)
        {
            var name = newName;
            foreach (var item in _dataTemplates)
            {
                if (item != imageDate && item.DisplayName == newName)
                {
                    name = imageDate.DisplayName;
                    break;
                }
            }
            RenameEventHandler?.Invoke(imageDate, name);
        }


        /// <summary>
        /// Ignores any element not named MPAGroupSetting. Each child goes through the private Add
        /// overload, which keeps its stored name, and is appended after existing groups.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            if (ele.Name != SegMPASetting)
            {
                return;
            }
            var settingEle = ele;

            if (settingEle != null && settingEle.HasElements)
            {
                foreach (var item in settingEle.Elements())
                {
                    Add(item);
                }

            }

        }

        public XElement Serialize()
        {
            var settingEle = new XElement(SegMPASetting);
            foreach (var data in _dataTemplates)
            {
                settingEle.Add(data.Serialize());
            }

            return settingEle;
        }

        /// <summary>
        /// Starts at the count plus one and counts up until no group has that name. With Group1 and
        /// Group3 the count is 2, so Group3 is tried, found taken, and Group4 is returned; the free
        /// Group2 is never chosen.
        /// </summary>
        private string CreateDisplayName()
        {
            int addIndex = 1;
            var newName = SegImageTemplate + (_dataTemplates.Count + addIndex);
            while (_dataTemplates.FirstOrDefault(p => p.DisplayName == newName) != null)
            {
                addIndex += 1;
                newName = SegImageTemplate + (_dataTemplates.Count + addIndex);
            }
            return newName;
        }

        private void Add(XElement ele)
        {
            IMPADataGroup data = new MPADataGroup();
            data.Deserialize(ele);
            _dataTemplates.Add(data);
        }

        /// <summary>
        /// Clears and drops the list and all rename subscribers. Afterwards DataTemplates is null
        /// and any member using the list throws, so the instance must not be used again.
        /// </summary>
        public void Clean()
        {
            _dataTemplates?.Clear();
            _dataTemplates = null;
            RenameEventHandler = null;
        }
    }
}
