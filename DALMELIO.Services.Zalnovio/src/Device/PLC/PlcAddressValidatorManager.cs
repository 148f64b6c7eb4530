/*
 * Keeps a protocol-to-validator table for PLC addresses. The static constructor registers one
 * shared GeneralPlcAddressValidator, which defers to PLCInputSettingBase.ValidatePlcAddress, for
 * all eight listed protocols. Register and UnRegister replace or remove entries, and Validate
 * looks up the validator by protocol, either given directly or taken from a PLC's Profinet.
 */
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    /// <summary>
    /// A disposable whose constructor and Dispose do nothing.
    /// </summary>
    public class EmptyLocker : System.IDisposable
    {
        public EmptyLocker()
        {
        }
        public void Dispose()
        {

        }
    }

    public class GeneralPlcAddressValidator : IPlcAddressValidator
    {
        public PlcAddressValidateResultEnum Validate(string address)
        {
            return PLCInputSettingBase.ValidatePlcAddress(address);
        }
    }

    public static class PlcAddressValidatorManager
    {
        private static readonly Dictionary<PLCProfinetEnum, IPlcAddressValidator> _validators;

        static PlcAddressValidatorManager()
        {
            _validators = new Dictionary<PLCProfinetEnum, IPlcAddressValidator>(10);
            var generalValidator = new GeneralPlcAddressValidator();
            Register(PLCProfinetEnum.MC3E_Binary_100, generalValidator);
            Register(PLCProfinetEnum.MC3E_Ascii_200, generalValidator);
            Register(PLCProfinetEnum.MC1E_Ascii_300, generalValidator);
            Register(PLCProfinetEnum.MC1E_Binary_400, generalValidator);
            Register(PLCProfinetEnum.SLMP_3E_500, generalValidator);
            Register(PLCProfinetEnum.SLMP_1E_600, generalValidator);
            Register(PLCProfinetEnum.S7_700, generalValidator);
            Register(PLCProfinetEnum.ModBus_800, generalValidator);

        }

        public static void Register(PLCProfinetEnum plcProfinet, IPlcAddressValidator plcAddressValidator)
        {
            // Register and UnRegister lock the table; registering a protocol again replaces its
            // validator.
            lock (_validators)
            {
                _validators[plcProfinet] = plcAddressValidator;
            }
        }

        public static void UnRegister(PLCProfinetEnum plcProfinet)
        {
            lock (_validators)
            {
                _validators.Remove(plcProfinet);
            }
        }

        public static PlcAddressValidateResultEnum Validate(PLCProfinetEnum plcProfinet, string address)
        {
            // A protocol with no registered validator makes the dictionary indexer throw
            // KeyNotFoundException.
            return _validators[plcProfinet].Validate(address);
        }
        /// <summary>
        /// E.g. a PLCModBus reports ModBus_800 and so is checked by the general validator.
        /// </summary>
        public static PlcAddressValidateResultEnum Validate(IPLC plc, string address)
        {
            return PlcAddressValidatorManager.Validate(plc.Profinet, address);
        }
    }
}
