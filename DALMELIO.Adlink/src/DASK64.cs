using System.Runtime.InteropServices;

namespace DALMELIO.Adlink
{
    /// <summary>
    /// The calls of the AdLink IO card driver (64-bit PCI-DASK library) that the AdLink IO card
    /// connector makes: register a card, read a digital input line, write a digital output line.
    /// Each returns the driver's code: a card number (0 or more) from Register_Card, and 0 for
    /// success, negative for an error, from the line calls.
    /// </summary>
    public static class DASK64
    {
        private const string DaskDll = "PCI-Dask64.dll";

        [DllImport(DaskDll)]
        public static extern short Register_Card(ushort cardType, ushort cardNo);

        [DllImport(DaskDll)]
        public static extern short DI_ReadLine(ushort cardNumber, ushort port, ushort line, out ushort state);

        [DllImport(DaskDll)]
        public static extern short DO_WriteLine(ushort cardNumber, ushort port, ushort line, ushort value);
    }
}
