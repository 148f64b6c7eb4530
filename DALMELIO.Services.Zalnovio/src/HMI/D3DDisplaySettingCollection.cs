/*
 * Keeps an ordered list of D3DisplaySetting entries that all share one IInputSetting, and reads or
 * writes the whole list as one XML element. It re-raises the list's change notifications as
 * ItemsChanged. Entries are always created here, so each gets the shared input setting. Entries
 * are looked up by Id, and removing by Id also releases both limit references from the input
 * setting.
 */
using DALMELIO.Models.Base.Specific;
using System;
using DALMELIO.Core.Collections;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;

namespace DALMELIO.Services.Zalnovio.HMI
{
    public class D3DDisplaySettingCollection : ISerialize
    {
        public const string SegD3DDisplaySettingCollection = "D3DDisplaySettingCollection";
        private readonly IInputSetting _inputSetting;

        public event CollectionChangedEventHandler<D3DisplaySetting> ItemsChanged;

        public D3DDisplaySettingCollection(IInputSetting inputSetting)
        {
            this._inputSetting = inputSetting;
            // The list calls OnColletionChanged on each change, which re-raises it as ItemsChanged
            // with this collection as sender.
            this.Items = new NotificationList<D3DisplaySetting>(this.OnColletionChanged, 4);
        }

        private void OnColletionChanged(Object sender, CollectionChangedArgs<D3DisplaySetting> e)
        {
            this.ItemsChanged?.Invoke(this, e);
        }

        public void Add()
        {
            // The new entry gets a Guid-based Id and the default 0 to 65535 limits from its
            // constructor.
            this.Items.Add(new D3DisplaySetting(this._inputSetting));
        }

        public void RemoveAt(int index)
        {
            // Out-of-range indexes, including negatives, are ignored instead of throwing.
            if (index < 0 || index >= this.Items.Count)
                return;

            this.Items.RemoveAt(index);
        }

        public void Add(String id)
        {
            this.Items.Add(new D3DisplaySetting(this._inputSetting, id));
        }

        public NotificationList<D3DisplaySetting> Items { get; private set; }

        public D3DisplaySetting Get(String id)
        {
            // Returns the first entry whose Id matches, or null when none does; the indexer below
            // goes through this too.
            return this.Items.FirstOrDefault(x => x.Id == id);
        }

        public void Remove(String id)
        {
            var dispSetting = this.Items.FirstOrDefault(x => x.Id == id);
            if (dispSetting != null)
            {
                this.Items.Remove(dispSetting);
                // After the entry leaves the list, both of its limit RefItems are passed to
                // RemoveReference on the shared input setting.
                _inputSetting.RemoveReference(dispSetting.LimitMaxValue);
                _inputSetting.RemoveReference(dispSetting.LimitMinValue);
            }
        }

        public void Move(int oldIndex, int newIndex)
        {
            this.Items.MoveIndex(oldIndex, newIndex);
        }

		public void Deserialize(XElement ele)
		{
			// Clear runs before LockOnCollectionChanged is entered, and only child elements named
			// D3DisplaySetting are read; other children are skipped.
			this.Items.Clear();
			using (this.Items.LockOnCollectionChanged())
			{
				foreach (var elem in ele.Elements(D3DisplaySetting.SegD3DisplaySetting))
				{
					var displaySetting = new D3DisplaySetting(this._inputSetting);
					displaySetting.Deserialize(elem);

					this.Items.Add(displaySetting);
				}
			}
		}

		public XElement Serialize()
        {
            var ele = new XElement(SegD3DDisplaySettingCollection);
            foreach (var dispSetting in this.Items)
            {
                ele.Add(dispSetting.Serialize());
            }

            return ele;
        }

        public D3DisplaySetting this[String id]
        {
            get { return this.Get(id); }
        }
    }
}
