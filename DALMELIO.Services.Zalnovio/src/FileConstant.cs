namespace DALMELIO.Services.Zalnovio
{
    /// <summary>
    /// AES key and IV of the encrypted solution file. The first commit holds no key bytes; they are
    /// zero-filled, as in DALMELIO.Core.CryptoService.
    /// </summary>
    internal static class FileConstant
    {
        public static readonly byte[] Key = new byte[32];

        public static readonly byte[] IV = new byte[16];
    }
}
