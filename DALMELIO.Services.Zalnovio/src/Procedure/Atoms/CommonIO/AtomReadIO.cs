/*
 * Reads one digital input from an IO device as a procedure step and publishes the value as the
 * boolean output "Value". The input is found by comparing each input's BitIndex, as text, with the
 * IOAddress string from the setting. OnDoRun, Validate and Search all use that same lookup.
 */
using System;
using System.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO
{
    public class AtomReadIO : AtomHaveDeviceBase
    {
        #region Seg
        private const string SegOutputValue = "Value";
        private const string SegOutputValueDisplayName = "Value";

        #endregion
        protected override AtomStatus OnDoRun()
        {
            var ioCard = GetDevice<IIO>();
            if (ioCard == null)
            {
                SetErrorInfo("0x00450042");  //设备Null
                return AtomStatus.FAILED;
            }

            // Example: IOAddress "3" matches the input whose BitIndex is 3. With no match, the
            // step fails before any read.
            var ioInfo = ioCard.Inputs.FirstOrDefault(p => p.BitIndex.ToString() == Setting.IOAddress);
            if (ioInfo == null)
            {
                SetErrorInfo("0x00450045"); //IO设置为Null
                return AtomStatus.FAILED;
            }

            // An exception from the read becomes a failed status with a translated message that
            // names the input, instead of propagating.
            try
            {
                var readValue = ioCard.ReadIO(ioInfo);
                OutputItems.SetValueByName(SegOutputValue, readValue);

                CommonResultItems.SetValueByName(AtomBase.SegRunResult, true);
            }
            catch(Exception ex)
            {
                var errMsg = string.Format(Translate("ReadFailed"), ioInfo.Name, ex.Message);
                SetErrorInfo("0x0045005E", errMsg);
                return AtomStatus.FAILED;
            }

            return AtomStatus.PASS;
        }

        protected override void CreateSetting()
        {
            Setting = new AtomReadIOSetting();
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            //输出项
            AddOutputItem(SegOutputValue, true, typeof(bool), SegOutputValueDisplayName);
        }

        public override IAtom Clone()
        {
            var atom = new AtomReadIO();
            DoClone(atom);
            return atom;
        }


        private AtomReadIOSetting Setting
        {
            get { return base.Setting as AtomReadIOSetting; }
            set { base.Setting = value; }
        }

        public override bool Validate()
        {
            // Checks run without stopping. The address-exists check runs only when the device
            // resolves and the address is set, so an empty address reports a single message.
            var ok = base.Validate();
            if (!ValidateDevice())
            {
                ok = false;
            }
            var ioCard = GetDevice<IIO>();
            var address = Setting.IOAddress;
            //输入验证
            if(string.IsNullOrEmpty(address))
            {
                AppendBuildMessage("0x0045005A");  //选择的IO地址为null
                ok = false;
            }

            if (ioCard != null &&
                !string.IsNullOrEmpty(address) &&
                ioCard.Inputs.FindIndex(x => x.BitIndex.ToString() == address) == -1)
            {
                AppendBuildMessage("0x0045005B");  //选择的IO地址不存在
                ok = false;
            }     

            return ok;
        }

        protected override string Translate(string content)
        {
            // Prefixes every key, so Translate("ReadFailed") looks up "Atom.ReadIO.ReadFailed".
            return TranslateHelper.Translate("Atom.ReadIO." + content);
        }

        public  override bool Search(string condition)
        {
            // An empty condition never matches. A device-name match returns true before the
            // configured input is looked up, and ioInfo may be null when no input matches the
            // address.
            if (string.IsNullOrEmpty(condition))
            {
                return false;
            }

            if (MatchDeviceName(condition))
            {
                return true;
            }

            var ioCard = GetDevice<IIO>();
            if (ioCard == null)
            {
                return false;
            }
            var ioInfo = ioCard.Inputs.FirstOrDefault(p => p.BitIndex.ToString() == Setting.IOAddress);
            return ioCard.Math(condition, ioInfo);
        }
    }
}
