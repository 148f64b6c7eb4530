/*
 * Edits one entry of a PLC struct. Its index and bit index are read and written straight through
 * to the model, and a write is applied only when no entry in the parent struct already holds that
 * position. The parent PlcStructDataInfoViewModel supplies the limits and data types, the base
 * Address for RealAddress, and the struct that is recompiled after a type or length change here.
 * Choosing the Bit type shows the bit index and caps the bit index and length by the bit size of
 * the parent's data type.
 */
using System;
using System.Linq;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.Presentation.ViewModels.Device.PLC
{
    /// <summary>
    /// 结构化数据项视图模型
    /// </summary>
    public class PlcStructItemInfoViewModel : PlcDataInfoViewModel
    {
        #region 构造函数

        /// <summary>
        /// 初始化PlcStructItemInfoViewModel类的新实例
        /// </summary>
        /// <param name="plcVm">Plc视图模型</param>
        /// <param name="plcStructDataVm">Plc的结构化数据视图模型</param>
        /// <param name="plcInfo">Plc的结构化数据项信息</param>
        public PlcStructItemInfoViewModel(PlcViewModeBase plcVm, PlcStructDataInfoViewModel plcStructDataVm,
            IPlcStructItemInfo plcInfo) : base(plcVm, plcInfo)
        {
            PlcStructDataVm = plcStructDataVm;
            PlcInfo = plcInfo;
        }

        #endregion 构造函数

        #region 属性读写

        /// <summary>
        /// 属性PlcStructDataVm读取
        /// </summary>
        public PlcStructDataInfoViewModel PlcStructDataVm { get; }

        /// <summary>
        /// 属性PlcStructItemInfo读取
        /// </summary>
        public IPlcStructItemInfo PlcInfo { get; }

        /// <summary>
        /// 属性Index读写
        /// </summary>
        public int Index
        {
            get => PlcInfo.Index;
            set
            {
                if (PlcInfo.Index != value)
                {
                    // When the check fails the model keeps its old index, but the address update
                    // and change notification still run, so a bound editor rereads and shows the
                    // kept value.
                    if (CheckIndexValue(value, BitIndex)) PlcInfo.Index = value;
                    UpdateRealAddress();
                    RaisePropertyChanged("Index");
                }
            }
        }

        /// <summary>
        /// 属性BitIndex读写
        /// </summary>
        public int BitIndex
        {
            get => PlcInfo.BitIndex;
            set
            {
                if (PlcInfo.BitIndex != value)
                {
                    // Same rule as Index: a rejected bit index leaves the model unchanged but
                    // still notifies the view.
                    if (CheckIndexValue(Index, value)) PlcInfo.BitIndex = value;
                    UpdateRealAddress();
                    RaisePropertyChanged("BitIndex");
                }
            }
        }

        private int _minIndex;

        /// <summary>
        /// 属性MinIndex读写
        /// </summary>
        public int MinIndex
        {
            get => _minIndex;
            set
            {
                if (_minIndex != value)
                {
                    _minIndex = value;
                    RaisePropertyChanged("MinIndex");
                }
            }
        }

        private int _maxIndex;

        /// <summary>
        /// 属性MaxIndex读写
        /// </summary>
        public int MaxIndex
        {
            get => _maxIndex;
            set
            {
                if (_maxIndex != value)
                {
                    _maxIndex = value;
                    RaisePropertyChanged("MaxIndex");
                }
            }
        }

        private int _minBitIndex;

        /// <summary>
        /// 属性MinBitIndex读写
        /// </summary>
        public int MinBitIndex
        {
            get => _minBitIndex;
            set
            {
                if (_minBitIndex != value)
                {
                    _minBitIndex = value;
                    RaisePropertyChanged("MinBitIndex");
                }
            }
        }

        private int _maxBitIndex;

        /// <summary>
        /// 属性MaxBitIndex读写
        /// </summary>
        public int MaxBitIndex
        {
            get => _maxBitIndex;
            set
            {
                if (_maxBitIndex != value)
                {
                    _maxBitIndex = value;
                    RaisePropertyChanged("MaxBitIndex");
                }
            }
        }

        private bool _isShowBitIndex = true;

        /// <summary>
        /// 属性IsShowBitIndex读写
        /// </summary>
        public bool IsShowBitIndex
        {
            get => _isShowBitIndex;
            set
            {
                if (_isShowBitIndex != value)
                {
                    _isShowBitIndex = value;
                    // Hiding the bit index resets it to 0 through the BitIndex setter, so that
                    // write goes through the same position check.
                    if (!value) BitIndex = 0;
                    RaisePropertyChanged("IsShowBitIndex");
                }
            }
        }

        private string _address = string.Empty;

        /// <summary>
        /// 属性RealAddress读写
        /// </summary>
        public string RealAddress
        {
            get => _address;
            private set
            {
                if (value != _address)
                {
                    _address = value;
                    RaisePropertyChanged(nameof(RealAddress));
                }
            }
        }

        #endregion 属性读写

        #region 验证

        /// <summary>
        /// 验证索引值是否合法
        /// </summary>
        /// <param name="index">索引值</param>
        /// <returns></returns>
        private bool CheckIndexValue(int index, int bitIndex)
        {
            // 位类型需要做地址判断
            PLCDataTypeEnum dataType = DataType;
            IPlcStructDataInfo structDataInfo = PlcStructDataVm.PlcInfo;
            // For Bit entries the index and bit index together must be free, e.g. index 4 bit 2 is
            // allowed beside index 4 bit 3; for other types any entry at the same index blocks the
            // write.
            if (dataType == PLCDataTypeEnum.Bit)
            {
                if (structDataInfo.Items.Where(
                        x => x.Index == index && x.BitIndex == bitIndex).ToArray().Any())
                    return false;
            }
            else
            {
                if (structDataInfo.Items.Where(x => x.Index == index).ToArray().Any()) return false;
            }
            return true;
        }

        #endregion 验证

        #region 编辑

        /// <summary>
        /// 设置数据类型
        /// </summary>
        /// <param name="dataTypeValue">数据类型</param>
        protected override void SetDataType(PLCDataTypeEnum dataTypeValue)
        {
            IsShowBitIndex = dataTypeValue == PLCDataTypeEnum.Bit;
            if (IsShowBitIndex)
            {
                // The bit limits come from the parent struct's data type, not this entry's. For a
                // 16-bit parent type, MaxBitIndex is 15 and Length is clamped to at most 16 before
                // MaxLength is lowered.
                int sizeOfBits = PLCHelper.GetSizeOfBits(PlcStructDataVm.DataType);
                // Math.Max keeps MaxBitIndex at 0 when the reported size is 0.
                MaxBitIndex = Math.Max(sizeOfBits - 1, 0);
                ushort maxLength = (ushort)sizeOfBits;
                Length = Math.Min(maxLength, Length);
                MaxLength = maxLength;
            }
            else
            {
                // Non-bit entries allow a length of up to 240.
                MaxLength = 240;
            }
            base.SetDataType(dataTypeValue);
            // The whole parent struct is recompiled after the base class records the type, and the
            // compile's completion handler refreshes every entry's RealAddress.
            PlcStructDataVm.PlcInfo.Compile();
        }

        /// <summary>
        /// 处理长度变化事件
        /// </summary>
        protected override void OnLengthChanged()
        {
            base.OnLengthChanged();
            // A length change here also recompiles the parent struct.
            PlcStructDataVm.PlcInfo.Compile();
        }

        /// <summary>
        /// 更新真实地址
        /// </summary>
        public void UpdateRealAddress()
        {
            // The PLC setting builds the address from the parent's Address and this entry. It is
            // null when the setting is not a PLCInputSettingBase.
            RealAddress = (Setting as PLCInputSettingBase)?.GetRealAddress(PlcStructDataVm.Address, PlcInfo);
        }

        #endregion 编辑
    }
}
