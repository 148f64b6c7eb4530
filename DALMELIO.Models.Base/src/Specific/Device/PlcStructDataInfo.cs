/*
 * Keeps an ordered list of struct items for a PLC data block, lays them out into unit and bit
 * positions, and reports layout errors through CompileCompleted. Each change the list reports
 * raises ItemsChanged and then recompiles unless the breaker is paused, which deserialization uses
 * while it adds loaded items. Compile walks the items in order, packing Boolean items into bits of
 * the current unit and giving other types whole units, then compares the units used against
 * Length. New items start as one Boolean with a name unique in the list and a prefix chosen by
 * Mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Utilities;

namespace DALMELIO.Models.Base.Specific.Device
{
    public class PlcStructDataInfo : PlcDataAddressInfoBase, IPlcStructDataInfo
    {
        private const string SegItems = nameof(Items);
        /// <summary>
        /// The list sends its changes to OnItemsChanged, which is what drives automatic
        /// recompiling.
        /// </summary>
        private readonly NotificationList<IPlcStructItemInfo> _items;
        private readonly ProcessingBreaker _breaker;
        /// <summary>
        /// Builds a new read-only wrapper over the live list on every call, so callers see later
        /// changes but cannot edit through it.
        /// </summary>
        public IReadOnlyCollection<IPlcStructItemInfo> Items => new ReadOnlyCollection<IPlcStructItemInfo>(_items);

        public event EventHandler<CollectionChangedArgs<IPlcStructItemInfo>> ItemsChanged;

        public event EventHandler<PlcStructCompileCompletedEventArgs> CompileCompleted;

        public PlcStructDataInfo(PlcDataReadWriteModeEnum mode)
            : base(mode)
        {
            _items = new NotificationList<IPlcStructItemInfo>(OnItemsChanged, 4);
            Name = mode.ToString();
            // Compile checks the layout against this unit count, so a new block allows 100 units
            // until it is changed.
            Length = 100;
            _breaker = new ProcessingBreaker();
        }

        void OnItemsChanged(object sender, CollectionChangedArgs<IPlcStructItemInfo> e)
        {
            OnItemsChanged(e);
        }

        /// <summary>
        /// Handlers get ItemsChanged before the compile runs; while the breaker is paused only the
        /// event is raised.
        /// </summary>
        protected virtual void OnItemsChanged(CollectionChangedArgs<IPlcStructItemInfo> e)
        {
            ItemsChanged?.Invoke(this, e);
            if (!_breaker.Paused)
            {
                Compile();
            }
        }

        public void AddItem()
        {
            var item = GenerateIPlcStructItemInfo();
            _items.Add(item);
        }

        public void Remove(IPlcStructItemInfo info)
        {
            _items.Remove(info);
        }

        public void Clear()
        {
            _items.Clear();
        }

        public void MoveIndex(int oldIndex, int newIndex)
        {
            _items.MoveIndex(oldIndex, newIndex);
        }

        protected override void OnSerialize(XElement ele)
        {
            base.OnSerialize(ele);
            var itemsEle = new XElement(SegItems);
            foreach (var item in _items)
            {
                itemsEle.Add(item.Serialize());
            }
            ele.Add(itemsEle);
        }

        protected override void OnDeSerialize(XElement ele)
        {
            // This clear is outside the pause, so it raises ItemsChanged, and the compile it
            // triggers returns at once because the list is now empty.
            _items.Clear();
            base.OnDeSerialize(ele);
            var itemsEle = ele.Element(SegItems);
            // Keeps each added item from triggering a compile while the list is only partly
            // loaded.
            using (_breaker.PauseProcessing())
            {
                foreach (var item in itemsEle.Elements())
                {
                    // Every child element is read as a PlcStructItemInfo, whatever its element
                    // name.
                    var info = new PlcStructItemInfo();
                    info.Deserialize(item);
                    _items.Add(info);
                }
            }
        }

        /// <summary>
        /// Tries suffixes 1, 2, 3 and so on and returns the first free name; with Addr_1 and Addr_3
        /// present in ReadWrite mode it returns Addr_2.
        /// </summary>
        protected string GenerateNewAddressName()
        {
            var index = 1;
            var namePrefix = GetAddressNamePrefix();
            while (_items.Any(x => x.Name == namePrefix + index.ToString()))
            {
                index++;
            }
            return namePrefix + index.ToString();
        }

        protected virtual string GetAddressNamePrefix()
        {
            switch (Mode)
            {
                case PlcDataReadWriteModeEnum.ReadWrite:
                    return "Addr_";
                case PlcDataReadWriteModeEnum.ReadOnly:
                    return "RAddr_";
                case PlcDataReadWriteModeEnum.WriteOnly:
                    return "WAddr_";
                default:
                    break;
            }
            return "Addr_";
        }

        /// <summary>
        /// Index and BitIndex are left for Compile to assign.
        /// </summary>
        protected virtual IPlcStructItemInfo GenerateIPlcStructItemInfo()
        {
            var name = GenerateNewAddressName();
            var info = new PlcStructItemInfo()
            {
                Name = name,
                DataType = PLCDataTypeEnum.Boolean,
                Length = 1,
            };
            return info;
        }

        protected override void OnDataAreaChanged()
        {
            base.OnDataAreaChanged();
        }

        /// <summary>
        /// Matches by ID only, so a different object with the same ID counts as contained.
        /// </summary>
        public bool Contains(IPlcStructItemInfo info)
        {
            return Contains(info.ID);
        }

        public bool Contains(string addressId)
        {
            return _items.Any(x => x.ID == addressId);
        }

        public void AddRange(IEnumerable<IPlcStructItemInfo> infos)
        {
            _items.AddRange(infos);
        }

        public IDisposable LockOnCollectionChanged()
        {
            return _items.LockOnCollectionChanged();
        }

        public void Compile()
        {
            // In these cases no CompileCompleted is raised, so listeners get no result at all.
            if (_items.Count == 0 || DataType == PLCDataTypeEnum.Empty)
            {
                return;
            }

            // bitSize bounds the bit positions inside one unit, and bitLen divides item byte sizes
            // to turn them into units.
            var bitSize = PLCHelper.GetSizeOfBits(DataType);
            var bitLen = PLCHelper.GetSizeOfByte(DataType);

            var maxBitIndex = bitSize - 1;

            var currentIndex = 0;
            var currentBitIndex = 0;

            IPlcStructItemInfo? preItem = null;

            var errors = new List<string>();

            var compileItemCount = 0;

            foreach (var item in _items)
            {
                if (item.DataType == PLCDataTypeEnum.Empty)
                {
                    continue;
                }

                // Stops once every unit is used, so items past the block length are left without a
                // new position and are only counted in the trailing error.
                if (currentIndex >= Length)
                {
                    break;
                }

                // Booleans share a unit: each takes Length bits from currentBitIndex, and once
                // that passes maxBitIndex layout moves to bit 0 of the next unit; with a 16-bit
                // unit, sixteen length-1 items fill unit 0 and the seventeenth starts unit 1.
                if (item.DataType == PLCDataTypeEnum.Boolean)
                {
                    item.Index = currentIndex;
                    item.BitIndex = currentBitIndex;
                    // An item running past the unit's last bit is still placed and only recorded
                    // as an error, and the next item then starts a fresh unit.
                    if (currentBitIndex + item.Length > bitSize)
                    {
                        errors.Add($"'{item.Name}' length error");
                    }
                    currentBitIndex += item.Length;
                    if (currentBitIndex > maxBitIndex)
                    {
                        currentBitIndex = 0;
                        currentIndex++;
                    }
                }
                else
                {
                    // A non-Boolean after a Boolean still in the current unit moves to the next
                    // unit so it never shares a unit with bits; if the Booleans just filled the
                    // unit, currentIndex has already advanced and no skip happens.
                    if (preItem != null && preItem.DataType == PLCDataTypeEnum.Boolean)
                    {
                        if (preItem.Index == currentIndex)
                        {
                            currentIndex += 1;
                        }

                    }

                    currentBitIndex = 0;
                    item.BitIndex = 0;
                    item.Index = currentIndex;

                    // String lengths count units directly; other types multiply their byte size by
                    // Length and divide by bitLen, rounding down but taking at least one, so with
                    // bitLen 2 a 4-byte type of length 3 takes 6 units and a 1-byte type of length
                    // 1 takes 1.
                    if (item.DataType == PLCDataTypeEnum.String)
                    {
                        currentIndex += item.Length;
                    }
                    else
                    {
                        var range = PLCHelper.GetSizeOfByte(item.DataType);
                        var len = Math.Max(1, range * item.Length / bitLen);
                        currentIndex += len;
                    }
                }
                // Counts only items that got a position, which lets the check below find items cut
                // off by the break.
                compileItemCount++;
                preItem = item;
            }
            // currentIndex is the next free unit, so Length is the highest value allowed
            // without an error.
            if (currentIndex > Length)
            {
                errors.Add($"Data length:({currentIndex}) is greater than setting value:({Length})");
            }
            else
            {
                // Counts non-Empty items left unplaced when the layout fits but the loop stopped
                // early; with Length 2 and three one-unit items, two are placed, currentIndex ends
                // at 2 and one is reported skipped.
                var skippedCount = _items.Count(x => x.DataType != PLCDataTypeEnum.Empty) - compileItemCount;
                if (skippedCount > 0)
                {
                    errors.Add($"Complie data length:({currentIndex}) match setting value:({Length}), but more address {skippedCount} not over length.");
                }
            }

            var msg = string.Empty;
            var errorCount = errors.Count;
            if (errorCount > 0)
            {
                msg = string.Join(", ", errors);
            }
            // Passes whether any error was found, with all errors joined by commas, or an empty
            // message when there are none.
            var args = new PlcStructCompileCompletedEventArgs(errorCount > 0, msg);
            OnCompileCompleted(args);
        }

        protected virtual void OnCompileCompleted(PlcStructCompileCompletedEventArgs e)
        {
            CompileCompleted?.Invoke(this, e);
        }

        public void InsertNew(int index)
        {
            var item = GenerateIPlcStructItemInfo();
            _items.Insert(index, item);
        }
    }
}
