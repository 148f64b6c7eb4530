using System.Text.RegularExpressions;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.OPC.Device
{
    /// <summary>
    /// Checks OPC UA addresses, which are node ids such as "ns=4;s=Addr_0": an optional namespace
    /// index, then a numeric (i=), string (s=), GUID (g=) or Base64 (b=) identifier.
    /// </summary>
    public class OpcAddressValidator : IPlcAddressValidator
    {
        private static readonly Regex NodeIdFormat = new Regex(
            @"^(ns=\d+;)?(i=\d+|s=.+|g=[0-9a-fA-F]{8}(-[0-9a-fA-F]{4}){3}-[0-9a-fA-F]{12}|b=[A-Za-z0-9+/]+={0,2})$",
            RegexOptions.Singleline);

        public PlcAddressValidateResultEnum Validate(string address)
        {
            return ValidateNodeId(address);
        }

        public static PlcAddressValidateResultEnum ValidateNodeId(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
                return PlcAddressValidateResultEnum.CannotBeEmpty;

            return NodeIdFormat.IsMatch(address) ? PlcAddressValidateResultEnum.Success : PlcAddressValidateResultEnum.IllegalFormat;
        }
    }
}
