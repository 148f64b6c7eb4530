/*
 * Provides a procedure step that empties the receive cache of a configured communication device.
 * At run time the atom resolves its device as ICommunication and calls ClearCache with 0. It
 * returns FINISHED on success, or ERROR with a code when the device is missing or the call throws.
 * Its setting stores only the device ID, as an XML attribute.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO
{
    public class AtomClearData : AtomHaveDeviceBase
    {
        protected override AtomStatus OnDoRun()
        {
            ICommunication device = this.GetDevice<ICommunication>();
            // When no device is resolved, the atom fails with code 0x00450040 and an empty
            // message, before any device call.
            if (device is null)
            {
                this.SetErrorInfo($"0x00450040", string.Empty);
                return AtomStatus.ERROR;
            }

            try
            {
                // Passes 0 where the stream-reading atom passes its configured port; no port
                // setting exists for this atom.
                device.ClearCache(0);
            }
            catch (System.Exception e)
            {
                // The translated template receives the device display name and the exception
                // message as its two arguments.
                string info = string.Format(Translate("ClearDataRunFailed"), device.DisplayName, e.Message);
                this.SetErrorInfo($"0x00450041", info);
                return AtomStatus.ERROR;
            }
            return AtomStatus.FINISHED;
        }

        public override IAtom Clone()
        {
            AtomClearData newAtom = new AtomClearData();
            this.DoClone(newAtom);
            return newAtom;
        }

        //---------------------------------------------------------------------------
        protected override void CreateSetting() => this.Setting = new AtomClearDataSetting();

        /// <summary>
        /// 参数验证
        /// </summary>
        /// <returns></returns>
        public override bool Validate()
        {
            bool pass = base.Validate();
            // Device validation runs even after a base failure, and pass only ever moves from true
            // to false.
            if (!this.ValidateDevice())
            {
                pass = false;
            }

            return pass;
        }
    }

    public class AtomClearDataSetting : AtomHaveDeviceSetting
    {
        #region IProcedureSetting

        /// <summary>
        /// Only the device ID attribute is read; no child elements are expected.
        /// </summary>
        protected override void DoDeserialize(XElement ele) => this.DeviceID = ele.GetAttributeValue<string>(SegDeviceID);
        protected override XElement DoSerialize()
        {
            XElement node = new XElement(SegSetting);
            node.SetAttributeValue(SegDeviceID, this.DeviceID);
            return node;
        }

        #endregion IProcedureSetting
    }
}
