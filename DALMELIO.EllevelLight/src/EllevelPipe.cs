/*
 * Serial pipe that builds ELLEVEL commands as ASCII text. Before each write it stores the expected
 * reply length in _receiveDataLen, then checks the device's echo in CheckReceivedResult.
 * ChangeSpMode records the SpMode flag, and SetLight and MultiSetLight read that flag to choose
 * the reply length and echo text. ELLEVEL8 and ELLEVEL12 address channels by two-digit number and
 * send three-digit values. The other models use the base channel text and four-digit values.
 * ELLEVEL12 replies are never checked for content.
 */
using System;
using System.Text;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.LightController;
using DALMELIO.Services.Zalnovio.Device.LightController.Cst;

namespace DALMELIO.EllevelLight
{
    public class EllevelPipe : CstPipe
    {
        /// <summary>
        /// These defaults are overwritten by the constructor, so they only hold before it runs.
        /// </summary>
        int _channelNum = 4;
        LightModelEnum _model = LightModelEnum.Ellevel;
        //查询指令不同
        bool _useDigitalChannel = false;

        public EllevelPipe(int chNum, LightModelEnum model) : base(chNum)
        {
            _channelNum = chNum;
            _model = model;

            // ELLEVEL8 and ELLEVEL12 address channels by two-digit number instead of the base channel
            // text, so query and set commands differ.
            _useDigitalChannel = (_model == LightModelEnum.Ellevel_12) || (_model == LightModelEnum.Ellevel_8);

        }

        /// <summary>
        /// The command carries no value: each channel from 1 to ChNum gets the prefix, its channel
        /// text and "#", and all of them go out in one write.
        /// </summary>
        public override ILightRunResult ChangeSpMode(bool spMode)
        {
            if (IsOpened())
            {
                _spMode = spMode;
                StringBuilder sb = new StringBuilder();
                for (int ch = 1; ch <= ChNum; ch++)
                {
                    if (_useDigitalChannel)
                    {
                        sb.Append(CmdPrefix + ch.ToString("D2") + "#");
                    }
                    else
                    {
                        var v = (LightChannelIndexEnum)ch;
                        sb.Append(CmdPrefix + GetCmdChannelText(v) + "#");
                    }
                }
                var cmd = sb.ToString();
                // The expected reply is 6 bytes per channel with SpMode on and 5 with it off, for
                // example 4 channels with SpMode off gives 20.
                _receiveDataLen = ChNum * (spMode ? 6 : 5);
                Write(cmd);
                // The predicate accepts any data, so the outcome depends only on the serial read
                // status and on whether the reply contains "NG".
                var result = CheckReceivedResult(b => true);
                if (_useDigitalChannel)
                {
                    // The seed string is non-empty only so the loop runs at least once. Reads then
                    // repeat until one returns no text, which drains whatever the digital-channel
                    // models leave in the input buffer.
                    string reply = "CleanReadFifo";
                    while (string.Empty != reply)
                    {
                        var r = SPReceived(true);
                        reply = Encoding.ASCII.GetString(r.Item2) ?? string.Empty;
                    }
                }
                return result;
            }
            else
            {
                return new LightRunResult(false, "Com Not Opened");
            }
        }


        public override ILightRunResult SetLight(LightChannelIndexEnum channel, byte value)
        {
            if (IsOpened())
            {

                // For example, value 50 becomes "050" for ELLEVEL8 and ELLEVEL12 and "0050" for
                // the other models, and a byte never needs more than three digits.
                string valueText = value.ToString().PadLeft(_useDigitalChannel ? 3 : 4, '0');
                string channelText = _useDigitalChannel ? ((int)channel).ToString("D2") : GetCmdChannelText(channel);
                string cmd = CmdPrefix + channelText + valueText + "#";
                int receiveLen = _spMode ? 2 : 1;
                // With SpMode on, the first 2 reply bytes must contain "P" plus the channel text.
                // With it off, the first byte is checked: the unpadded channel number on digital
                // models (channel 3 gives "3"), otherwise the channel text.
                string receiveText = _spMode ? "P" + channelText : _useDigitalChannel ? ((int)channel).ToString() : channelText;
                // ELLEVEL8 always echoes "_" plus the two-digit channel in 3 bytes, whatever the
                // reply mode.
                if (_model == LightModelEnum.Ellevel_8)
                {
                    receiveLen = 3;
                    receiveText = "_" + channelText;
                }
                _receiveDataLen = receiveLen;

                Write(cmd);
                // Only the first receiveLen bytes are decoded, and the echo only has to appear
                // within them, not match them exactly.
                return CheckReceivedResult((b) => Encoding.ASCII.GetString(b, 0, receiveLen).Contains(receiveText));
            }
            else
            {
                return new LightRunResult(false, "Com Not Opened");
            }
        }

        public override ILightRunResult MultiSetLight(LightChannelIndexEnum[] channels, byte[] values)
        {
            if (IsOpened())
            {
                StringBuilder sb = new StringBuilder();
                StringBuilder sbReceive = new StringBuilder();

                for (int i = 0; i < channels.Length; i++)
                {
                    // values is indexed by channel position, so it needs at least as many entries
                    // as channels.
                    byte value = values[i];
                    LightChannelIndexEnum channel = channels[i];

                    string valueText = value.ToString().PadLeft(_useDigitalChannel ? 3 : 4, '0');
                    string channelText = _useDigitalChannel ? ((int)channel).ToString("D2") : GetCmdChannelText(channel);
                    string cmd = CmdPrefix + channelText + valueText + "#";

                    string receiveText = _spMode ? "P" + channelText : _useDigitalChannel ? ((int)channel).ToString() : channelText;
                    if (_model == LightModelEnum.Ellevel_8)
                    {
                        receiveText = "_" + channelText;
                    }


                    sb.Append(cmd);
                    sbReceive.Append(receiveText);
                }

                // The reply length is the per-channel echo length times the channel count, e.g. 3
                // channels in reply mode expect 6 bytes, and ELLEVEL8 expects 3 bytes per channel
                // whatever the reply mode.
                int receiveLen = (_spMode ? 2 : 1) * channels.Length;
                if (_model == LightModelEnum.Ellevel_8)
                {
                    receiveLen = 3 * channels.Length;
                }
                _receiveDataLen = receiveLen;

                Write(sb.ToString());
                // Unlike SetLight, the whole reply must equal the joined echoes. For example,
                // ELLEVEL8 channels 1 and 2 must return exactly "_01_02" in 6 bytes.
                return CheckReceivedResult((b) => Encoding.ASCII.GetString(b, 0, receiveLen) == sbReceive.ToString());
            }
            else
            {
                return new LightRunResult(false, "Com Not Opened");
            }
        }

        protected override ILightRunResult CheckReceivedResult(Predicate<byte[]> func)
        {
            // One read collects the reply. Its raw text and length go into ErrorMsg, and into
            // Result for every model except ELLEVEL12, so the raw reply can be seen even on
            // success.
            var result = SPReceived(true);
            var ackData = Encoding.ASCII.GetString(result.Item2) ?? string.Empty;

            //添光源实际数据有点乱 测试人员需要将返回数据也上传 所以将数据放到result、msg中 上传
            string toString = $"Data={ackData};Length={ackData.Length}";


            LightRunResult runResult = new LightRunResult()
            {
                Result = _model == LightModelEnum.Ellevel_12 ? "" : toString,
                ErrorMsg = toString
            };


            // A failed read keeps IsSuccess at the value set by the LightRunResult constructor and
            // reports the serial status text plus the raw data.
            if (result.Item1 == SpResult.Success)
            {
                // A reply containing "NG" leaves IsSuccess at the constructor's value, with only
                // the raw data text in ErrorMsg.
                if (!ackData.Contains("NG"))
                {
                    //12路协议回包有问题 没办法检查数据正确性
                    var isSuceess = _model == LightModelEnum.Ellevel_12 ? true : func(result.Item2);
                    runResult.IsSuccess = isSuceess;
                    // A mismatch gets exactly one more read, checked with the same predicate. A
                    // match then clears ErrorMsg. A second mismatch, or a read with no data, sets
                    // a "Receive Data Error." message.
                    if (!isSuceess)
                    {
                        //丢包
                        result = SPReceived(true);
                        if (result.Item2 != null)
                        {
                            isSuceess = func(result.Item2);
                            runResult.IsSuccess = isSuceess;
                            runResult.ErrorMsg = isSuceess ? "" : "Receive Data Error." + toString;
                        }
                        else
                        {
                            runResult.ErrorMsg = "Receive Data Error." + toString;
                        }
                    }
                }
            }
            else
            {
                runResult.ErrorMsg = SerialPipe.GetMsg(result.Item1) + "," + toString;
            }

            return runResult;
        }
    }
}
