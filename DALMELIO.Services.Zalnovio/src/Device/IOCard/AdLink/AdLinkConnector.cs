/*
 * Connects to an AdLink IO card through the DASK64 driver and reads or writes single digital lines
 * on it. Connect registers a card with the driver at most once per model and card number, caching
 * the returned handle in the static _validCardSet so later connectors reuse it, while the static
 * _connectCardSet stops two connectors from holding the same card at once. A _cardNum of 32 marks
 * an instance with no usable handle, so Read and Write fail before Connect succeeds and again
 * after DisConnect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Adlink;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.IOCard.AdLink
{
    /// <summary>
    /// AdLink IO 卡片连接服务
    /// </summary>
    internal class AdLinkConnector : IOCardConnectorBase
    {
        /// <summary>
        /// Cards already registered with the driver, as (type, card number, handle); shared by all
        /// instances, and nothing in this class removes entries.
        /// </summary>
        public static HashSet<(ushort cardType, ushort cardNo, short cardNum)> _validCardSet = new HashSet<(ushort cardType, ushort cardNo, short cardNum)>();
        /// <summary>
        /// Cards currently held by a connected instance; a successful Connect adds the entry and
        /// DisConnect removes it.
        /// </summary>
        public static HashSet<(ushort cardType, ushort cardNo, short cardNum)> _connectCardSet = new HashSet<(ushort cardType, ushort cardNo, short cardNum)>();
        /// <summary>
        /// Set only after Connect succeeds; it makes a repeated Connect a no-op and decides whether
        /// DisConnect does anything.
        /// </summary>
        private bool _isConnected = false;

        /// <summary>
        /// IO 卡型号
        /// </summary>
        public IOCardModelEnum Model { get; }

        /// <summary>
        /// IO 卡索引
        /// </summary>
        private short _cardNum = 32;

        /// <summary>
        /// Card number passed to Register_Card and used in every set lookup; the constructor always
        /// replaces the 32 default.
        /// </summary>
        private ushort _cardNo = 32;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="model">IO卡型号</param>
        /// <param name="cardNo">IO卡序号</param>
        public AdLinkConnector(IOCardModelEnum model, ushort cardNo)
        {
            Model = model;
            _cardNo = cardNo;
        }

        /// <summary>
        /// 获取卡片类型
        /// </summary>
        /// <param name="model">卡片型号</param>
        /// <returns>卡片类型</returns>
        private static ushort GetCardType(IOCardModelEnum model)
        {
            // Maps the model to the driver's card type code, the reverse of GetCardModel; any
            // other model throws, which makes Connect throw for it.
            switch (model)
            {
                case IOCardModelEnum.AdLinkPci7230:
                    return 6;
                case IOCardModelEnum.AdLinkPci7432:
                    return 16;
                case IOCardModelEnum.AdLinkPci7442:
                    return 37;
                default:
                    throw new ArgumentOutOfRangeException("model");
            }
        }

        /// <summary>
        /// 获取卡片型号
        /// </summary>
        /// <param name="type">卡片类型</param>
        /// <returns>卡片型号</returns>
        private static IOCardModelEnum GetCardModel(ushort type)
        {
            // Reverse of GetCardType; an unknown type code throws ArgumentOutOfRangeException.
            switch (type)
            {
                case 6:
                    return IOCardModelEnum.AdLinkPci7230;
                case 16:
                    return IOCardModelEnum.AdLinkPci7432;
                case 37:
                    return IOCardModelEnum.AdLinkPci7442;
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        /// <summary>
        /// 连接到IO卡
        /// </summary>
        /// <returns>true: 成功; false: 失败</returns>
        public override bool Connect()
        {
            // A second Connect on the same instance succeeds without touching either set.
            if (_isConnected)
            {
                RunningLog.WriteInfo(VPModule.DEVICE_00, "AdLink", $"CardType={Model.ToString()}, CardNo={_cardNo}, CardNum={_cardNum} is already connected, avoid repeat connect.");
                return true;
            }
            bool ret = false;
            _isConnected = false;
            ushort cardType = 0;
            // Fails when another instance already holds this model and card number; the handle is
            // not compared, so the card counts as occupied whatever handle it got.
            if (_connectCardSet.Where(item => item.cardType == GetCardType(Model) && item.cardNo == _cardNo).Count() > 0)
            {
                RunningLog.WriteError(VPModule.DEVICE_00, "IOcard", "AdLink", "0x00700018", $"Connect CardType={Model.ToString()}, CardNo={_cardNo}, CardNum={_cardNum} failed， due to CardNo is already be occupied.");
                return ret;
            }

            // Reuses a handle from an earlier registration instead of registering again, e.g. a
            // Pci7432 card 1 first registered as handle 0 leaves (16, 1, 0), and a later Connect
            // for it sets _cardNum to 0 without calling Register_Card.
            var cardInfoList = _validCardSet.Where(item => item.cardType == GetCardType(Model) && item.cardNo == _cardNo);
            if (cardInfoList.Count() > 0)
            {
                cardType = GetCardType(Model);
                _cardNum = cardInfoList.ElementAt(0).cardNum;
                ret = true;

                RunningLog.WriteInfo(VPModule.DEVICE_00, "AdLink", $"Connect CardType={Model.ToString()}, CardNo={_cardNo}, CardNum={_cardNum} success , avoid repeat resigter card.");
            }
            else
            {
                cardType = GetCardType(Model);
                // Register_Card returns the handle and a negative value on failure; after a
                // failure _cardNum keeps that negative value rather than 32.
                _cardNum = DASK64.Register_Card(cardType, _cardNo);

                ret = _cardNum >= 0;
                if (ret)
                {
                    RunningLog.WriteInfo(VPModule.DEVICE_00, "AdLink", $"Connect CardType={Model.ToString()}, CardNo={_cardNo}, CardNum={_cardNum} success.");
                    // AdLink 驱动注册IO 卡之后，会自动释放。因此保存已经注册的卡片信息，并在自动释放时自动更新
                    _validCardSet.Add((cardType, _cardNo, _cardNum));
                }
                else
                {
                    RunningLog.WriteError(VPModule.DEVICE_00, "IOcard", "AdLink", "0x00700018", $"Connect CardType={Model.ToString()}, CardNo={_cardNo}, CardNum={_cardNum} failed.");
                }
            }
            // Only a successful connection claims the card in _connectCardSet.
            if (ret)
            {
                _connectCardSet.Add((cardType, _cardNo, _cardNum));
                _isConnected = ret;
            }
            return ret;
        }

        /// <summary>
        /// 断开IO卡连接
        /// </summary>
        public override void DisConnect()
        {
            if (_isConnected)
            {
                _isConnected = false;
                // Back to the 32 marker so Read and Write refuse; the driver registration and the
                // _validCardSet entry stay, so the next Connect reuses the handle.
                _cardNum = 32;

                // AdLink 驱动注册IO 卡之后，会自动释放。因此只删除已经注册的卡片信息，由Register时自动更新
                var cards = _connectCardSet.Where(item => item.cardType == GetCardType(Model) && item.cardNo == _cardNo);
                // Removes only the first matching entry; when none is found this is just logged.
                if (cards.Count() > 0)
                {
                    _connectCardSet.Remove(cards.ElementAt(0));
                    RunningLog.WriteInfo(VPModule.DEVICE_00, "AdLink", $"Disconnect and remove CardType={Model.ToString()}, CardNo={_cardNo}, CardNum={_cardNum} from list.");
                }
                else
                {
                    RunningLog.WriteInfo(VPModule.DEVICE_00, "AdLink", $"Disconnect not need disConnect CardType={Model.ToString()}, CardNo={_cardNo}, CardNum={_cardNum} due to not connected, reset to 32.");
                }
            }
            else
            {
                RunningLog.WriteInfo(VPModule.DEVICE_00, "AdLink", $"Skip disconnect  CardType={Model.ToString()}, CardNo={_cardNo}, CardNum={_cardNum} due to it is not connected.");
            }
        }

        /// <summary>
        /// 读取IO卡值
        /// </summary>
        /// <param name="ioInfo">IO信息</param>
        /// <param name="value">返回的IO值</param>
        /// <returns>true ： 成功； false： 失败</returns>
        public override bool Read(IOInfo ioInfo, out bool value)
        {
            // 32 is the value left by construction and by DisConnect for an instance with no
            // usable handle.
            if (_cardNum == 32)
            {
                RunningLog.WriteInfo(VPModule.DEVICE_00, "AdLink", $"Read failed due to not connect.");
                value = false;
                return false;
            }
            value = false;
            ushort status = 100;
            short ret = 0;
            ushort realBitIndex = (ushort)ioInfo.BitIndex;
            if (realBitIndex < 32)
            {
                ret = DASK64.DI_ReadLine((ushort)_cardNum, 0, realBitIndex, out status);
            }
            else
            {
                ret = DASK64.DI_ReadLine((ushort)_cardNum, 1, (ushort)(realBitIndex - 32), out status);
            }
            if (Core.Log.InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.DEVICE_00, "AdLink", $"Read IOInfo={ioInfo.DisplayName}, ret={ret}, value={value}.");
            }

            // A return of 0 is treated as success, and any nonzero line status then reads as true.
            if (ret == 0)
            {
                value = status > 0;
                return true;
            }
            RunningLog.WriteError(VPModule.DEVICE_00, "IOcard", "AdLink", "0x0070001D", $"CardType={Model.ToString()}, CardNo={_cardNo}, CardNum={_cardNum} failed.");
            return false;
        }

        /// <summary>
        /// 写入IO卡
        /// </summary>
        /// <param name="ioInfo">IO信息</param>
        /// <param name="value">要写入的IO值</param>
        /// <returns>true ： 成功； false： 失败</returns>
        public override bool Write(IOInfo ioInfo, bool value)
        {
            if (_cardNum == 32)
            {
                RunningLog.WriteInfo(VPModule.DEVICE_00, "AdLink", $"Write failed due to not connect.");
                return false;
            }
            short ret = 0;
            ushort realBitIndex = (ushort)ioInfo.BitIndex;
            if (realBitIndex < 32)
            {
                ret = DASK64.DO_WriteLine((ushort)_cardNum, 0, realBitIndex, (ushort)(value ? 1 : 0));
            }
            else
            {
                ret = DASK64.DO_WriteLine((ushort)_cardNum, 1, (ushort)(realBitIndex - 32), (ushort)(value ? 1 : 0));
            }
            if (Core.Log.InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.DEVICE_00, "AdLink", $"Write IOInfo={ioInfo.DisplayName}, ret={ret}, value={value}.");
            }
            // Any nonzero return is logged with the bit, the value and the returned code, and
            // reported as failure.
            if (ret == 0)
            {
                return true;
            }
            RunningLog.WriteError(VPModule.DEVICE_00, "IOcard", "AdLink", "0x0070001E", $"BitIndex={(int)realBitIndex},Value={value}, ErrorCode={ret}");
            return false;
        }
    }
}
